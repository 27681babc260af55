namespace MSWData.Performanse
{
    /// <summary>
    /// Koeficijent sa svojim ključem; vrednost se menja iz polja na ekranu.
    /// </summary>
    public class Koeficijent
    {
        public short index { get; set; }
        public decimal value { get; set; }
    }
}
