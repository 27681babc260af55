using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MSWData
{
    /// <summary>
    /// Porudžbina na koju se korpa odnosi.
    /// </summary>
    public class PorudzbineSignalling
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int pID { get; set; }
        public string brojPorudzbine { get; set; }
    }
}
