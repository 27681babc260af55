/*
 * Reads scanner input from the console one character at a time and feeds it to two processors. The
 * first echoes each finished code. The second looks the code up in a small in-memory registry and
 * plays an OK or INVALID sound. Main counts the echoed codes and then waits for that many lookup
 * results before it exits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SELVAROData.CrossReference;
using WelneDex;
using WelneDex.CrossRefProc;

namespace WelneDex.Example
{
    /// <summary>
    /// Mali registar artikala u memoriji, umesto baze sa kojom skener radi.
    /// </summary>
    public class PrimerRegistar : ActiveCrossReference
    {
        /// <summary>
        /// The registry's only data; lookups search this list in order.
        /// </summary>
        private static readonly List<BarcodeCrossRef> barkodovi = new List<BarcodeCrossRef>
        {
            new BarcodeCrossRef { barkod = "4006381333931", artID = 101 },
            new BarcodeCrossRef { barkod = "96385074", artID = 102 },
            new BarcodeCrossRef { barkod = "5901234123457", artID = 103 }
        };

        /// <summary>
        /// There is no cache to fill or clear, so both cache calls do nothing.
        /// </summary>
        public override void loadBarcodeCache(int[] pIDs) { }

        public override void clearBarcodeCache() { }

        public override int? getArtikalID(string barkod)
        {
            // Returns null when no entry has this exact barcode.
            return getBarcodeRef(barkod)?.artID;
        }

        public override List<BarcodeCrossRef> findBarcodeForArtID(int artID)
        {
            return barkodovi.Where(b => b.artID == artID).ToList();
        }

        public override BarcodeCrossRef getBarcodeRef(string barkod)
        {
            // Takes the first entry whose text matches exactly; an unknown code gives null.
            return barkodovi.FirstOrDefault(b => b.barkod == barkod);
        }

        public override void Dispose() { }
    }

    class Program
    {
        static void Main(string[] args)
        {
            var zvuk = new AudioIndicator();
            var generic = new GenericBarcodeProcessor();
            var lookup = new BarCodeProcessor<PrimerRegistar>();
            int poslato = 0;
            // Starts at zero and is released once for each lookup result. The int.MaxValue limit
            // keeps Release from ever going over the maximum.
            var gotovo = new Semaphore(0, int.MaxValue);

            generic.gotBarcode += (s, e) =>
            {
                Console.WriteLine("Barkod: " + e.barkod);
                // Oba procesora odbacuju iste prazne kodove, pa svaki ispisani kod čeka i pretragu.
                poslato++;
            };
            lookup.gotBarcode += (s, e) =>
            {
                // Pretrage stižu sa niti iz pool-a, a zvuk se pušta jedan po jedan.
                lock (zvuk)
                {
                    if (e.BarCode != null)
                    {
                        Console.WriteLine("Artikal {0} za barkod {1}", e.BarCode.artID, e.BarCode.barkod);
                        zvuk.playSound(AudioIndicator.SOUNDS.OK, true);
                    }
                    else
                    {
                        Console.WriteLine("Barkod je nepoznat (unknown).");
                        zvuk.playSound(AudioIndicator.SOUNDS.INVALID, true);
                    }
                }
                gotovo.Release();
            };

            int c;
            // Read returns -1 at the end of input, so c is cast to char only after that check.
            // Text after the last CR or LF raises no generic event and so adds nothing to poslato.
            while ((c = Console.In.Read()) != -1)
            {
                generic.processCharacter((char)c);
                lookup.processCharacter((char)c);
            }
            // Waits once per echoed code, so the program does not exit while lookups are still
            // running.
            for (int i = 0; i < poslato; i++)
            {
                gotovo.WaitOne();
            }
        }
    }
}
