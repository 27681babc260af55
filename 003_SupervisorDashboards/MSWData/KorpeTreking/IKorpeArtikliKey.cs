namespace MSWData.KorpeTreking
{
    /// <summary>
    /// Ključ reda korpe: korpa, artikal i porudžbina.
    /// </summary>
    public interface IKorpeArtikliKey
    {
        short kpID { get; }
        int artID { get; }
        int? pID { get; }
    }
}
