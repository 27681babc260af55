using System.ComponentModel.DataAnnotations;

namespace MSWData
{
    /// <summary>
    /// Komad odvojene robe.
    /// </summary>
    public class Komadi
    {
        [Key]
        public int komadID { get; set; }
        public int dorID { get; set; }
    }
}
