/*
 * Entity for one article on a pallet: the needed amount and the time, linked by paletaID and
 * artID. potrebno is stored as decimal(18,3).
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MSWData
{
    /// <summary>
    /// Artikal na paleti.
    /// </summary>
    public class PaleteArtikli
    {
        [Key]
        public int paID { get; set; }
        public int paletaID { get; set; }
        public int artID { get; set; }
        public decimal potrebno { get; set; }
        public DateTime vreme { get; set; }
    }
}
