/*
 * Tests the two barcode processors and the sound player against TestRegistar, an in-memory
 * cross-reference. Its list has a null barcode and one barcode shared by two articles. It throws
 * on GRESKA, and it records its cache calls in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using SELVAROData.CrossReference;
using WelneDex;
using WelneDex.CrossRefProc;
using Xunit;

namespace WelneDex.Tests
{
    public class TestRegistar : ActiveCrossReference
    {
        /// <summary>
        /// "96385074" belongs to both 7 and 8, so first-match lookups return 7. Article 7 also has
        /// a null barcode and a 13-character one.
        /// </summary>
        public static readonly List<BarcodeCrossRef> Barkodovi = new List<BarcodeCrossRef>
        {
            new BarcodeCrossRef { barkod = null, artID = 7 },
            new BarcodeCrossRef { barkod = "96385074", artID = 7 },
            new BarcodeCrossRef { barkod = "4006381333931", artID = 7 },
            new BarcodeCrossRef { barkod = "12345", artID = 8 },
            new BarcodeCrossRef { barkod = "96385074", artID = 8 }
        };
        /// <summary>
        /// Static, so the last cache call stays visible after the processor that made it.
        /// </summary>
        public static int[] Kes;

        public override void loadBarcodeCache(int[] pIDs) { Kes = pIDs; }
        public override void clearBarcodeCache() { Kes = null; }
        public override int? getArtikalID(string barkod) { return getBarcodeRef(barkod)?.artID; }
        public override List<BarcodeCrossRef> findBarcodeForArtID(int artID) { return Barkodovi.Where(b => b.artID == artID).ToList(); }
        public override BarcodeCrossRef getBarcodeRef(string barkod)
        {
            // Stands in for a failing database, so the error path can be tested.
            if (barkod == "GRESKA")
                throw new InvalidOperationException("Baza nije dostupna.");
            return Barkodovi.FirstOrDefault(b => b.barkod == barkod);
        }
        public override void Dispose() { }
    }

    public class BarcodeTests
    {
        /// <summary>
        /// Feeds the text one character at a time and returns the codes in the order the generic
        /// processor raised them.
        /// </summary>
        private static List<string> Skeniraj(string ulaz)
        {
            var kodovi = new List<string>();
            var proc = new GenericBarcodeProcessor();
            proc.gotBarcode += (s, e) => kodovi.Add(e.barkod);
            foreach (char c in ulaz)
                proc.processCharacter(c);
            return kodovi;
        }

        [Fact]
        public void GenericProcessorRaisesEachCodeEndedByCrOrLf()
        {
            // CR, LF and CRLF each end a code, and CRLF adds no empty code. Blank or
            // whitespace-only lines raise nothing, and text with no terminator raises nothing.
            Assert.Equal(new[] { "111", "222", "333" }, Skeniraj("111\r222\n333\r\n"));
            Assert.Empty(Skeniraj("\n   \r\n"));
            Assert.Empty(Skeniraj("444"));
        }

        [Fact]
        public void LookupRaisesTheCrossRefOrNullFromAPoolThread()
        {
            var proc = new BarCodeProcessor<TestRegistar>();
            var stigli = new List<CPEventArgs>();
            var signal = new SemaphoreSlim(0);
            proc.gotBarcode += (s, e) => { lock (stigli) stigli.Add(e); signal.Release(); };

            // A known code, an unknown code and a blank line. The blank line raises no event, so
            // exactly two signals come and a third wait times out.
            foreach (char c in "4006381333931\n99999\n \n")
                proc.processCharacter(c);

            Assert.True(signal.Wait(5000));
            Assert.True(signal.Wait(5000));
            Assert.False(signal.Wait(200));
            Assert.Contains(stigli, e => e.BarCode != null && e.BarCode.artID == 7 && e.BarCode.barkod == "4006381333931");
            Assert.Contains(stigli, e => e.BarCode == null);
            Assert.Equal(7, proc.getArtikalID("96385074"));
            Assert.Null(proc.getArtikalID("000"));

            // A failed lookup must not throw from the pool thread's callback. The test host swallows
            // such exceptions, so the callback is called here on a finished lookup.
            var tip = typeof(BarCodeProcessor<>).GetNestedType("processBarCodeDelegate", BindingFlags.NonPublic).MakeGenericType(typeof(TestRegistar));
            var del = Delegate.CreateDelegate(tip, proc, "processBarCode");
            var res = (IAsyncResult)tip.GetMethod("BeginInvoke").Invoke(del, new object[] { "GRESKA", null, del });
            res.AsyncWaitHandle.WaitOne();
            // Calls barCodeDone on the test thread, so an exception from it would surface here
            // through Invoke.
            proc.GetType().GetMethod("barCodeDone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(proc, new object[] { res });
            Assert.False(signal.Wait(200));
        }

        [Fact]
        public void BestBarcodePrefersThirteenCharactersThenFirstNonNull()
        {
            var proc = new BarCodeProcessor<TestRegistar>();
            // Article 7 has a null, an 8-character and a 13-character barcode, and the
            // 13-character one wins. Article 8 has none of 13 characters, so it gets its first
            // non-null one, "12345". Article 9 has none at all and gets null.
            Assert.Equal("4006381333931", proc.findBestBarcodeForArtID(7).barkod);
            Assert.Equal("12345", proc.findBestBarcodeForArtID(8).barkod);
            Assert.Null(proc.findBestBarcodeForArtID(9));
        }

        [Fact]
        public void CacheCallsReachTheCrossReference()
        {
            var proc = new BarCodeProcessor<TestRegistar>();
            // updateCache hands the same ids to loadBarcodeCache, and clearCache resets them to
            // null.
            proc.updateCache(new[] { 3, 5 });
            Assert.Equal(new[] { 3, 5 }, TestRegistar.Kes);
            proc.clearCache();
            Assert.Null(TestRegistar.Kes);
        }

        [Fact]
        public void PlaySoundReturnsWithAndWithoutSync()
        {
            var zvuk = new AudioIndicator();
            zvuk.playSound(AudioIndicator.SOUNDS.OK, true);
            zvuk.playSound(AudioIndicator.SOUNDS.ERROR);
            zvuk.playSound(AudioIndicator.SOUNDS.INVALID);
            // The unsynced sound is read on a pool thread; give it time to fail if it would.
            Thread.Sleep(1000);
            zvuk.playSound(AudioIndicator.SOUNDS.INVALID, true);
        }
    }
}
