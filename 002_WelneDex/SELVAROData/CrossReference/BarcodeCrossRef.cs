namespace SELVAROData.CrossReference
{
    /// <summary>
    /// Jedan barkod jednog artikla.
    /// </summary>
    public class BarcodeCrossRef
    {
        public string barkod { get; set; }
        public int artID { get; set; }
    }
}
