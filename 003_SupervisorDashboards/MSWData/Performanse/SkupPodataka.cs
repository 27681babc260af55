using System.Linq;

namespace MSWData.Performanse
{
    /// <summary>
    /// Jedna aktivnost jednog operatera sa svojim merama; Masa i BrojPikova postoje samo kod popisa.
    /// </summary>
    public class SkupPodataka
    {
        public PTipoviAktivnosti TipAktivnosti { get; set; }
        public PTipoviTerminala TipTerminala { get; set; }
        public string Naziv { get; set; }
        public string Opis { get; set; }
        public PTuple BrojPikova { get; set; }
        public PTuple Masa { get; set; }
        public PTuple BrojLinija { get; set; }
        public PTuple BrojDokumenata { get; set; }

        /// <summary>
        /// Zbir poena svih mera koje aktivnost ima.
        /// </summary>
        public decimal zbirPoena
        {
            get
            {
                return new[] { BrojPikova, Masa, BrojLinija, BrojDokumenata }
                    .Where(m => m != null).Sum(m => m.poen);
            }
        }
    }
}
