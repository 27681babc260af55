using System.Configuration;

namespace MSWData
{
    /// <summary>
    /// Podešavanja iz konfiguracionog fajla aplikacije.
    /// </summary>
    public static class Preferences
    {
        /// <summary>
        /// Konekcija ka bazi MSW, za MSWEntities.
        /// </summary>
        public static string connectionString
        {
            get { return ConfigurationManager.ConnectionStrings["MSW"]?.ConnectionString; }
        }

        /// <summary>
        /// Ista baza, za procedure koje se pozivaju preko ADO.NET-a.
        /// </summary>
        public static string SqlConnectionString
        {
            get { return connectionString; }
        }

        /// <summary>
        /// Početni folder dijaloga za fajlove.
        /// </summary>
        public static string dataPath
        {
            get { return ConfigurationManager.AppSettings["dataPath"]; }
        }
    }
}
