/*
 * Builds the EF model of MSWEntities without a database and checks it against the MSW.sql schema
 * script. It checks every table, every column, and each decimal's precision and scale. It also
 * checks that the script defines each stored procedure the performance code calls.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MSWData;
using Xunit;

namespace SupervisorDashboards.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Builds MSWEntities' model for SQL Server without a database, through the context's own
        /// configuration and OnModelCreating.
        /// </summary>
        private class ModelEntities : MSWEntities
        {
            /// <summary>
            /// The connection string is never opened, because Build only builds a model.
            /// </summary>
            public ModelEntities() : base("Data Source=(none)") { }

            /// <summary>
            /// A new builder gets OnModelCreating's settings, then every DbSet element type on
            /// MSWEntities is registered. The model is built for the SqlClient provider with
            /// manifest token 2008.
            /// </summary>
            public DbModel Build()
            {
                var mb = new DbModelBuilder();
                OnModelCreating(mb);
                foreach (var p in typeof(MSWEntities).GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)))
                    mb.RegisterEntityType(p.PropertyType.GetGenericArguments()[0]);
                return mb.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));
            }
        }

        [Fact]
        public void EveryMappedTableAndColumnIsInTheSchemaScript()
        {
            DbModel model;
            using (var ent = new ModelEntities())
                model = ent.Build();
            string sql = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MSW.sql"));

            var skupovi = model.StoreModel.Container.EntitySets.ToList();
            // Twelve DbSets give twelve entity sets, so a new table means changing this count.
            Assert.Equal(12, skupovi.Count);
            foreach (var set in skupovi)
            {
                // Tables carry the class names, with no pluralizing.
                Assert.Equal(set.ElementType.Name, set.Table);
                // Takes the body of CREATE TABLE up to the first line that is exactly ");" and not
                // a parenthesis inside the body.
                var tabela = Regex.Match(sql, @"CREATE TABLE " + set.Table + @" \((.*?)\n\);", RegexOptions.Singleline);
                Assert.True(tabela.Success, set.Table);
                foreach (var kolona in set.ElementType.Properties)
                {
                    // Each column must begin a four-space-indented line and be followed by a
                    // space. The extra space appended to the body covers a name at its very end.
                    Assert.Matches(@"\n    " + kolona.Name + " ", tabela.Groups[1].Value + " ");
                    // A decimal column keeps the precision and scale that the script gives it.
                    if (kolona.TypeName == "decimal")
                        Assert.Contains("\n    " + kolona.Name + " decimal(" + kolona.Precision + "," + kolona.Scale + ") ", tabela.Groups[1].Value);
                }
            }
        }

        [Fact]
        public void SchemaScriptHasEveryProcedureThatPerformanseCalls()
        {
            string sql = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MSW.sql"));
            foreach (var proc in new[] { "LoadUlaganjaStanice", "LoadUlaganjeMobOk", "LoadUlaganjeMobManjak", "LoadUlaganjeMobVisak", "LoadIsporukaStanice", "LoadIsporukaMob", "LoadPopisMob" })
                Assert.Contains("CREATE PROCEDURE MSW_SP_" + proc + "\n", sql);
        }
    }
}
