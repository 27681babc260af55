using System.Collections.ObjectModel;

namespace SupervisorDashboards.Korpe
{
    /// <summary>
    /// Lista redova korpi koju prikazuje grid.
    /// </summary>
    public class KorpeObservable<T> : ObservableCollection<T>
    {
    }
}
