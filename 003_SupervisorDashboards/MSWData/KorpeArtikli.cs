/*
 * Entity for an article in a basket. The key is the pair kpID then artID, in that order. The
 * rowversion in version makes EF check it on update and reject a save when the row changed in
 * between.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MSWData
{
    /// <summary>
    /// Artikal u korpi; ključ je korpa i artikal.
    /// </summary>
    public class KorpeArtikli
    {
        [Key]
        [Column(Order = 0)]
        public short kpID { get; set; }
        [Key]
        [Column(Order = 1)]
        public int artID { get; set; }
        public int? pID { get; set; }
        public decimal? kolicina { get; set; }
        public DateTime? vreme { get; set; }
        [Timestamp]
        public byte[] version { get; set; }
    }
}
