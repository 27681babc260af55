/*
 * Row of the direct-separation grid. It copies the entity's columns and adds the customer name and
 * a goods flag. The separated amount, time and count can change while the row is shown, so only
 * their setters raise PropertyChanged.
 */
using System;
using System.ComponentModel;

namespace SupervisorDashboards.Prijem
{
    /// <summary>
    /// Red grida direktnog odvajanja. Odvojena količina, vreme i broj se menjaju dok je red
    /// prikazan, pa javljaju promenu.
    /// </summary>
    public class DirektnoOdvajanjeModel : INotifyPropertyChanged
    {
        private decimal? _odvKolicina;
        private DateTime? _odvVreme;
        private int? _odvCount;

        public event PropertyChangedEventHandler PropertyChanged;

        public int doID { get; set; }
        public int priDobID { get; set; }
        public string brojIsporukeDob { get; set; }
        public int kupacID { get; set; }
        public string imeKupca { get; set; }
        public string pReferenca { get; set; }
        public string pOpisArtikla { get; set; }
        public string tipRobe { get; set; }
        public string tipAmbalaze { get; set; }
        public decimal zaOdvajanje { get; set; }
        public decimal? procenat { get; set; }
        public bool? pBezMaterijala { get; set; }
        public string stampac { get; set; }
        public int status { get; set; }
        /// <summary>
        /// A string here, while DirektnoOdvajanje stores tipNaloga as an int.
        /// </summary>
        public string tipNaloga { get; set; }
        public string napomena { get; set; }
        public bool doRobeExist { get; set; }

        /// <summary>
        /// Raises the event on every set, even when the value is unchanged.
        /// </summary>
        public decimal? odvKolicina { get { return _odvKolicina; } set { _odvKolicina = value; RaisePropertyChanged("odvKolicina"); } }
        public DateTime? odvVreme { get { return _odvVreme; } set { _odvVreme = value; RaisePropertyChanged("odvVreme"); } }
        public int? odvCount { get { return _odvCount; } set { _odvCount = value; RaisePropertyChanged("odvCount"); } }

        private void RaisePropertyChanged(string name)
        {
            // With no subscriber the null check skips the call, so setting the value still works.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
