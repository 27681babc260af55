using System.Collections.ObjectModel;
using System.Linq;

namespace SupervisorDashboards.Prijem
{
    /// <summary>
    /// Redovi direktnog odvajanja koje prikazuje grid.
    /// </summary>
    public class DirektnoOdvajanjeObservable<T> : ObservableCollection<T> where T : DirektnoOdvajanjeModel
    {
        /// <summary>
        /// Red sa datim doID, ili null.
        /// </summary>
        public T getItemByKey(int doID)
        {
            return this.FirstOrDefault(i => i.doID == doID);
        }
    }
}
