namespace MSWData.Performanse
{
    /// <summary>
    /// Jedna mera jedne aktivnosti: ispunjeno, zadato, koeficijenti i vreme online u sekundama,
    /// sa izvedenim satima, učinkom po satu i poenima.
    /// </summary>
    public class PTuple
    {
        public decimal ispunjeno { get; set; }
        public decimal zadato { get; set; }
        public decimal koef_i { get; set; }
        public decimal koef_i_p { get; set; }
        public long vreme { get; set; }
        public string Naziv { get; set; }
        public string Opis { get; set; }

        public decimal vremeH
        {
            get { return vreme / 3600m; }
        }

        /// <summary>
        /// Bez vremena online učinak po satu je 0.
        /// </summary>
        public decimal isp_po_satu
        {
            get { return vremeH == 0 ? 0 : ispunjeno / vremeH; }
        }

        public decimal poen
        {
            get { return ispunjeno * koef_i; }
        }

        /// <summary>
        /// Udeo ispunjenog u zadatom (0.85 za 85%); null kad ništa nije zadato.
        /// </summary>
        public decimal? ispunjeno_p
        {
            get { return zadato == 0 ? (decimal?)null : ispunjeno / zadato; }
        }

        /// <summary>
        /// Procenat ispunjenja puta koeficijent koef_i_p; 0 kad ništa nije zadato.
        /// </summary>
        public decimal poen_p
        {
            get { return ispunjeno_p.HasValue ? ispunjeno_p.Value * 100 * koef_i_p : 0; }
        }
    }
}
