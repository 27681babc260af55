/*
 * Entity for a scoring coefficient. The short key is not generated by the database, so the caller
 * supplies it. vrednost is stored as decimal(18,4).
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MSWData
{
    /// <summary>
    /// Koeficijent za obračun poena performansi.
    /// </summary>
    public class Koeficijenti
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public short koeficijent { get; set; }
        public decimal vrednost { get; set; }
    }
}
