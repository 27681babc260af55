using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;

namespace MSWData
{
    /// <summary>
    /// Na .NET-u EF6 ne čita provajdera iz konfiguracije, pa se SQL Server provajder registruje
    /// ovde. Baza se ne inicijalizuje: šemu pravi Sql/MSW.sql.
    /// </summary>
    public class MSWDbConfiguration : DbConfiguration
    {
        public MSWDbConfiguration()
        {
            SetProviderFactory("System.Data.SqlClient", SqlClientFactory.Instance);
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
            SetDatabaseInitializer<MSWEntities>(null);
        }
    }
}
