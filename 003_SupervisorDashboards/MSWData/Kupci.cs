/*
 * Entity for a customer row, keyed by kupacID, with its name.
 */
using System.ComponentModel.DataAnnotations;

namespace MSWData
{
    /// <summary>
    /// Kupac.
    /// </summary>
    public class Kupci
    {
        [Key]
        public int kupacID { get; set; }
        public string imeKupca { get; set; }
    }
}
