/*
 * One operator's row in the performance report, as a flat set of decimal properties so each figure
 * can be its own grid column. Every activity block repeats the same shape: what was done, the rate
 * per hour, the points, the hours, and a points sum. The delivery blocks add assigned amounts and
 * fulfilment percentages. Nothing here computes a value; whoever fills the row sets every figure.
 * Unset figures stay 0, so an activity the operator never did shows zeros, not blanks.
 */
using System.Collections.Generic;

namespace MSWData.Performanse
{
    /// <summary>
    /// Red jednog operatera: brojke svake aktivnosti (US_ prijem na stanicama, UMOk_/UMMo_/UMVi_
    /// ulaganje ispravno/manjak/višak, ISTN_/ISMo_ isporuka sa stanica/mobilnih, POMo_ popis) i zbirovi.
    /// </summary>
    public class PDataItem
    {
        /// <summary>
        /// Same short type as the Korisnici key, so the row can be matched to a user.
        /// </summary>
        public short uID { get; set; }
        public string operater { get; set; }
        /// <summary>
        /// Keyed by short, like the Koeficijenti table key. It has no initializer, so it is null
        /// until the filler sets it.
        /// </summary>
        public Dictionary<short, Koeficijent> Koeficijenti { get; set; }
        /// <summary>
        /// US block: done, per hour and points for picks, weight, documents and lines, then hours
        /// and the block sum.
        /// </summary>
        public decimal US_brojPikova_ispunjeno { get; set; }
        public decimal US_tezina_ispunjeno { get; set; }
        public decimal US_brojDokumenata_ispunjeno { get; set; }
        public decimal US_brojLinija_ispunjeno { get; set; }
        public decimal US_brojPikova_poSatu { get; set; }
        public decimal US_tezina_poSatu { get; set; }
        public decimal US_brojDokumenata_poSatu { get; set; }
        public decimal US_brojLinija_poSatu { get; set; }
        public decimal US_brojPikova_poen { get; set; }
        public decimal US_tezina_poen { get; set; }
        public decimal US_brojDokumenata_poen { get; set; }
        public decimal US_brojLinija_poen { get; set; }
        public decimal US_vremeTotal_H { get; set; }
        public decimal US_zbir_poena { get; set; }
        /// <summary>
        /// UMOk, UMMo and UMVi repeat the US block's fourteen figures in the same order.
        /// </summary>
        public decimal UMOk_brojPikova_ispunjeno { get; set; }
        public decimal UMOk_tezina_ispunjeno { get; set; }
        public decimal UMOk_brojDokumenata_ispunjeno { get; set; }
        public decimal UMOk_brojLinija_ispunjeno { get; set; }
        public decimal UMOk_brojPikova_poSatu { get; set; }
        public decimal UMOk_tezina_poSatu { get; set; }
        public decimal UMOk_brojDokumenata_poSatu { get; set; }
        public decimal UMOk_brojLinija_poSatu { get; set; }
        public decimal UMOk_brojPikova_poen { get; set; }
        public decimal UMOk_tezina_poen { get; set; }
        public decimal UMOk_brojDokumenata_poen { get; set; }
        public decimal UMOk_brojLinija_poen { get; set; }
        public decimal UMOk_vremeTotal_H { get; set; }
        public decimal UMOk_zbir_poena { get; set; }
        public decimal UMMo_brojPikova_ispunjeno { get; set; }
        public decimal UMMo_tezina_ispunjeno { get; set; }
        public decimal UMMo_brojDokumenata_ispunjeno { get; set; }
        public decimal UMMo_brojLinija_ispunjeno { get; set; }
        public decimal UMMo_brojPikova_poSatu { get; set; }
        public decimal UMMo_tezina_poSatu { get; set; }
        public decimal UMMo_brojDokumenata_poSatu { get; set; }
        public decimal UMMo_brojLinija_poSatu { get; set; }
        public decimal UMMo_brojPikova_poen { get; set; }
        public decimal UMMo_tezina_poen { get; set; }
        public decimal UMMo_brojDokumenata_poen { get; set; }
        public decimal UMMo_brojLinija_poen { get; set; }
        public decimal UMMo_vremeTotal_H { get; set; }
        public decimal UMMo_zbir_poena { get; set; }
        public decimal UMVi_brojPikova_ispunjeno { get; set; }
        public decimal UMVi_tezina_ispunjeno { get; set; }
        public decimal UMVi_brojDokumenata_ispunjeno { get; set; }
        public decimal UMVi_brojLinija_ispunjeno { get; set; }
        public decimal UMVi_brojPikova_poSatu { get; set; }
        public decimal UMVi_tezina_poSatu { get; set; }
        public decimal UMVi_brojDokumenata_poSatu { get; set; }
        public decimal UMVi_brojLinija_poSatu { get; set; }
        public decimal UMVi_brojPikova_poen { get; set; }
        public decimal UMVi_tezina_poen { get; set; }
        public decimal UMVi_brojDokumenata_poen { get; set; }
        public decimal UMVi_brojLinija_poen { get; set; }
        public decimal UMVi_vremeTotal_H { get; set; }
        public decimal UMVi_zbir_poena { get; set; }
        /// <summary>
        /// ISTN adds the assigned (zadato) figures before the done ones, in the same metric order.
        /// </summary>
        public decimal ISTN_brojPikova_zadato { get; set; }
        public decimal ISTN_tezina_zadato { get; set; }
        public decimal ISTN_brojDokumenata_zadato { get; set; }
        public decimal ISTN_brojLinija_zadato { get; set; }
        public decimal ISTN_brojPikova_ispunjeno { get; set; }
        public decimal ISTN_tezina_ispunjeno { get; set; }
        public decimal ISTN_brojDokumenata_ispunjeno { get; set; }
        public decimal ISTN_brojLinija_ispunjeno { get; set; }
        public decimal ISTN_brojPikova_poSatu { get; set; }
        public decimal ISTN_tezina_poSatu { get; set; }
        public decimal ISTN_brojDokumenata_poSatu { get; set; }
        public decimal ISTN_brojLinija_poSatu { get; set; }
        public decimal ISTN_brojPikova_poen { get; set; }
        public decimal ISTN_tezina_poen { get; set; }
        public decimal ISTN_brojDokumenata_poen { get; set; }
        public decimal ISTN_brojLinija_poen { get; set; }
        public decimal ISTN_vremeTotal_H { get; set; }
        /// <summary>
        /// Fulfilment percentages come with their own points. Here lines come before documents,
        /// unlike the blocks above.
        /// </summary>
        public decimal ISTN_brojPikova_ispProc { get; set; }
        public decimal ISTN_tezina_ispProc { get; set; }
        public decimal ISTN_brojLinija_ispProc { get; set; }
        public decimal ISTN_brojDokumenata_ispProc { get; set; }
        public decimal ISTN_brojPikova_poen_p { get; set; }
        public decimal ISTN_tezina_poen_p { get; set; }
        public decimal ISTN_brojLinija_poen_p { get; set; }
        public decimal ISTN_brojDokumenata_poen_p { get; set; }
        /// <summary>
        /// ISTN's block sum, placed after the percentage points.
        /// </summary>
        public decimal ISTN_zbir_poena { get; set; }
        /// <summary>
        /// ISMo mirrors ISTN figure for figure and in the same order.
        /// </summary>
        public decimal ISMo_brojPikova_zadato { get; set; }
        public decimal ISMo_tezina_zadato { get; set; }
        public decimal ISMo_brojDokumenata_zadato { get; set; }
        public decimal ISMo_brojLinija_zadato { get; set; }
        public decimal ISMo_brojPikova_ispunjeno { get; set; }
        public decimal ISMo_tezina_ispunjeno { get; set; }
        public decimal ISMo_brojDokumenata_ispunjeno { get; set; }
        public decimal ISMo_brojLinija_ispunjeno { get; set; }
        public decimal ISMo_brojPikova_poSatu { get; set; }
        public decimal ISMo_tezina_poSatu { get; set; }
        public decimal ISMo_brojDokumenata_poSatu { get; set; }
        public decimal ISMo_brojLinija_poSatu { get; set; }
        public decimal ISMo_brojPikova_poen { get; set; }
        public decimal ISMo_tezina_poen { get; set; }
        public decimal ISMo_brojDokumenata_poen { get; set; }
        public decimal ISMo_brojLinija_poen { get; set; }
        public decimal ISMo_vremeTotal_H { get; set; }
        public decimal ISMo_brojPikova_ispProc { get; set; }
        public decimal ISMo_tezina_ispProc { get; set; }
        public decimal ISMo_brojLinija_ispProc { get; set; }
        public decimal ISMo_brojDokumenata_ispProc { get; set; }
        public decimal ISMo_brojPikova_poen_p { get; set; }
        public decimal ISMo_tezina_poen_p { get; set; }
        public decimal ISMo_brojLinija_poen_p { get; set; }
        public decimal ISMo_brojDokumenata_poen_p { get; set; }
        public decimal ISMo_zbir_poena { get; set; }
        /// <summary>
        /// POMo has only picks and weight, with no documents, lines or assigned figures.
        /// </summary>
        public decimal POMo_brojPikova_ispunjeno { get; set; }
        public decimal POMo_tezina_ispunjeno { get; set; }
        public decimal POMo_brojPikova_poSatu { get; set; }
        public decimal POMo_tezina_poSatu { get; set; }
        public decimal POMo_brojPikova_poen { get; set; }
        public decimal POMo_tezina_poen { get; set; }
        public decimal POMo_vremeTotal_H { get; set; }
        public decimal POMo_zbir_poena { get; set; }
        /// <summary>
        /// Totals over all blocks. They are plain properties, so they match the block sums only if
        /// the filler makes them match.
        /// </summary>
        public decimal TotalPoena { get; set; }
        public decimal TotalVremena { get; set; }
    }
}
