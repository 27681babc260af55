/*
 * Entity for a pallet of a receipt, tied to it by priDobID, with load and pallet references and a
 * time. It collects the articles on the pallet. The constructor starts that collection empty, so
 * articles can be added to a new pallet at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MSWData
{
    /// <summary>
    /// Paleta jednog prijema.
    /// </summary>
    public class Palete
    {
        public Palete()
        {
            PaleteArtikli = new HashSet<PaleteArtikli>();
        }

        [Key]
        public int paletaID { get; set; }
        public int priDobID { get; set; }
        public string loadNumber { get; set; }
        public string palletReference { get; set; }
        public DateTime vreme { get; set; }
        public virtual ICollection<PaleteArtikli> PaleteArtikli { get; set; }
    }
}
