namespace SupervisorDashboards.Prijem
{
    /// <summary>
    /// Verzija redova paleta.
    /// </summary>
    public class PaleteRedoviVersion
    {
    }
}
