namespace SupervisorDashboards.Odrzavanje.Barkodovi
{
    /// <summary>
    /// Barkod koji nije prošao proveru, sa vrstom greške i ispravljenim kodom kad je greška u
    /// kontrolnoj cifri.
    /// </summary>
    public class BarcodeCheckResult
    {
        public enum ERRTYPE
        {
            ISNULL,
            LENGTH,
            CHECK,
            PARSE
        }

        public int barkodID { get; set; }
        public string barkod { get; set; }
        public ERRTYPE errType { get; set; }
        public string correctedbarcode { get; set; }

        public BarcodeCheckResult(string barkod, int barkodID, ERRTYPE errType, string correctedbarcode)
        {
            this.barkod = barkod;
            this.barkodID = barkodID;
            this.errType = errType;
            this.correctedbarcode = correctedbarcode;
        }
    }
}
