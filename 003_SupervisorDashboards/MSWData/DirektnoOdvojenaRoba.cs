/*
 * Entity for one separated amount, with its time, for a direct-separation row found by doID. It
 * also collects its pieces. The constructor starts that collection empty, so pieces can be added
 * to a new row at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MSWData
{
    /// <summary>
    /// Odvojena količina za jedan red direktnog odvajanja.
    /// </summary>
    public class DirektnoOdvojenaRoba
    {
        public DirektnoOdvojenaRoba()
        {
            Komadi = new HashSet<Komadi>();
        }

        [Key]
        public int dorID { get; set; }
        public int doID { get; set; }
        public decimal kolicina { get; set; }
        public DateTime vreme { get; set; }
        public virtual ICollection<Komadi> Komadi { get; set; }
    }
}
