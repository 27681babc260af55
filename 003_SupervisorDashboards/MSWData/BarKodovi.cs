/*
 * Entity for a barcode row, keyed by barkodID, that holds the barcode text.
 */
using System.ComponentModel.DataAnnotations;

namespace MSWData
{
    /// <summary>
    /// Barkod artikla.
    /// </summary>
    public class BarKodovi
    {
        [Key]
        public int barkodID { get; set; }
        public string barkod { get; set; }
    }
}
