using System.Collections.ObjectModel;

namespace SupervisorDashboards.Prijem
{
    /// <summary>
    /// Lista redova paleta
    /// </summary>
    public class PaleteRedList : ObservableCollection<PaleteRedModel>
    {
        /// <summary>
        /// Gets/sets verziju redova paleta
        /// </summary>
        public PaleteRedoviVersion PaleteRedoviVersion { get; set; }
    }
}
