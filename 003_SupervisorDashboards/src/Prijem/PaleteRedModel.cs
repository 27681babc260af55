/*
 * Holds one row of the pallet file: its receipt, load number, pallet reference, article and needed
 * quantity.
 */
namespace SupervisorDashboards.Prijem
{
    /// <summary>
    /// Jedan red fajla sa paletama.
    /// </summary>
    public class PaleteRedModel
    {
        public int priDobID { get; set; }
        public string LoadNumber { get; set; }
        public string PalletReference { get; set; }
        public string Artikal { get; set; }
        public decimal Potrebno { get; set; }
    }
}
