/*
 * EF6 context for the MSW database: one DbSet per table, twelve tables in all. OnModelCreating
 * keeps each table named after its class and sets the decimal precisions to match the schema
 * script. ModelTests checks these settings against MSW.sql.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace MSWData
{
    /// <summary>
    /// EF6 model baze MSW; šemu pravi Sql/MSW.sql.
    /// </summary>
    [DbConfigurationType(typeof(MSWDbConfiguration))]
    public class MSWEntities : DbContext
    {
        /// <summary>
        /// Passes the string on to DbContext as the connection string or name.
        /// </summary>
        public MSWEntities(string connectionString)
            : base(connectionString)
        {
        }

        public virtual DbSet<Artikli> Artikli { get; set; }
        public virtual DbSet<BarKodovi> BarKodovi { get; set; }
        public virtual DbSet<DirektnoOdvajanje> DirektnoOdvajanje { get; set; }
        public virtual DbSet<DirektnoOdvojenaRoba> DirektnoOdvojenaRoba { get; set; }
        public virtual DbSet<Koeficijenti> Koeficijenti { get; set; }
        public virtual DbSet<Komadi> Komadi { get; set; }
        public virtual DbSet<Korisnici> Korisnici { get; set; }
        public virtual DbSet<KorpeArtikli> KorpeArtikli { get; set; }
        public virtual DbSet<Kupci> Kupci { get; set; }
        public virtual DbSet<Palete> Palete { get; set; }
        public virtual DbSet<PaleteArtikli> PaleteArtikli { get; set; }
        public virtual DbSet<PorudzbineSignalling> PorudzbineSignalling { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Tabele nose imena klasa.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // Količine su u šemi decimal(18,3), a koeficijenti decimal(18,4).
            modelBuilder.Properties<decimal>().Configure(p => p.HasPrecision(18, 3));
            modelBuilder.Entity<Koeficijenti>().Property(k => k.vrednost).HasPrecision(18, 4);
        }
    }
}
