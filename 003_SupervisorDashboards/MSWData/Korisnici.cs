/*
 * Entity for a system user. The short uID is given by the caller, not generated by the database.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MSWData
{
    /// <summary>
    /// Korisnik (operater) sistema.
    /// </summary>
    public class Korisnici
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public short uID { get; set; }
        public string ime { get; set; }
    }
}
