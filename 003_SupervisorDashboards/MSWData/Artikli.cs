/*
 * Entity for an article row in the Artikli table, with artID as its key.
 */
using System.ComponentModel.DataAnnotations;

namespace MSWData
{
    /// <summary>
    /// Artikal iz šifarnika.
    /// </summary>
    public class Artikli
    {
        [Key]
        public int artID { get; set; }
        public string artikal { get; set; }
        public string opis { get; set; }
    }
}
