/*
 * Entity for one row of a direct-separation list, tied to a receipt by priDobID. It holds the
 * customer, the item details, the amount to separate, the status and the order type. Through
 * kupacID it reaches the customer, and it collects the goods separated for this row. Its decimals
 * are stored as decimal(18,3) by the context's convention.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MSWData
{
    /// <summary>
    /// Red liste direktnog odvajanja jednog prijema.
    /// </summary>
    public class DirektnoOdvajanje
    {
        /// <summary>
        /// Starts with an empty set, so separated goods can be added to a new row without a null
        /// check.
        /// </summary>
        public DirektnoOdvajanje()
        {
            DirektnoOdvojenaRoba = new HashSet<DirektnoOdvojenaRoba>();
        }

        [Key]
        public int doID { get; set; }
        public int priDobID { get; set; }
        public string brojIsporukeDob { get; set; }
        public int kupacID { get; set; }
        public string pReferenca { get; set; }
        public string pOpisArtikla { get; set; }
        public string tipRobe { get; set; }
        public string tipAmbalaze { get; set; }
        public decimal zaOdvajanje { get; set; }
        public decimal? procenat { get; set; }
        public bool? pBezMaterijala { get; set; }
        public string stampac { get; set; }
        public int status { get; set; }
        public int tipNaloga { get; set; }
        public string napomena { get; set; }
        /// <summary>
        /// Ties the Kupci navigation to the kupacID column instead of a generated key.
        /// </summary>
        [ForeignKey("kupacID")]
        public virtual Kupci Kupci { get; set; }
        public virtual ICollection<DirektnoOdvojenaRoba> DirektnoOdvojenaRoba { get; set; }
    }
}
