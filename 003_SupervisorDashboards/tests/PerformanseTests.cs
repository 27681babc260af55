/*
 * Pins the performance arithmetic of PTuple and SkupPodataka to worked examples. It also checks
 * how ExtractMessage joins nested exception messages, and that SQLRowVersion compares by value.
 */
using System;
using BasicUtils;
using MSWData;
using MSWData.Performanse;
using Xunit;

namespace SupervisorDashboards.Tests
{
    public class PerformanseTests
    {
        [Fact]
        public void PTupleFiguresFollowTheExport()
        {
            // 7200 seconds is 2 hours, so 120 done gives 60 per hour. 120 times koef_i 1.5 gives
            // 180 points. 120 of 150 assigned gives 0.8, and the expected 160 equals 80 percent
            // times koef_i_p 2.
            var t = new PTuple { ispunjeno = 120, zadato = 150, koef_i = 1.5m, koef_i_p = 2, vreme = 7200 };
            Assert.Equal(2m, t.vremeH);
            Assert.Equal(60m, t.isp_po_satu);
            Assert.Equal(180m, t.poen);
            Assert.Equal(0.8m, t.ispunjeno_p);
            Assert.Equal(160m, t.poen_p);
        }

        [Fact]
        public void PTupleWithoutHoursOrAssignmentGivesZeroes()
        {
            // Zero hours give a rate of 0 rather than a division error. Nothing assigned leaves
            // the percentage null and its points 0. The plain points are still 40 times 3, or 120.
            var t = new PTuple { ispunjeno = 40, zadato = 0, koef_i = 3, koef_i_p = 2, vreme = 0 };
            Assert.Equal(0m, t.isp_po_satu);
            Assert.Null(t.ispunjeno_p);
            Assert.Equal(0m, t.poen_p);
            Assert.Equal(120m, t.poen);
        }

        [Fact]
        public void SkupPodatakaSumsThePointsOfItsMetrics()
        {
            var sp = new SkupPodataka
            {
                BrojLinija = new PTuple { ispunjeno = 10, koef_i = 2 },
                BrojDokumenata = new PTuple { ispunjeno = 3, koef_i = 5, zadato = 3, koef_i_p = 100 }
            };
            // Masa and BrojPikova are missing outside stocktaking; poen_p is not part of the sum.
            Assert.Equal(35m, sp.zbirPoena);
            // With no metrics set the sum is 0 and nothing throws.
            Assert.Equal(0m, new SkupPodataka().zbirPoena);
        }

        [Fact]
        public void ExtractMessageJoinsInnerMessagesAndToleratesNull()
        {
            var ex = new Exception("Spolja.", new InvalidOperationException("Sredina.", new Exception("Unutra.")));
            // The messages are joined outer to inner with single spaces, and null gives an empty
            // string.
            Assert.Equal("Spolja. Sredina. Unutra.", ExceptionProcessing.ExtractMessage(ex));
            Assert.Equal(string.Empty, ExceptionProcessing.ExtractMessage(null));
        }

        [Fact]
        public void RowVersionsCompareByValue()
        {
            SQLRowVersion a = new byte[] { 0, 0, 0, 1 };
            SQLRowVersion b = new byte[] { 0, 0, 0, 1 };
            SQLRowVersion c = new byte[] { 0, 0, 0, 2 };
            // The cast picks the byte-array conversion, which turns null into a null reference.
            SQLRowVersion nista = (byte[])null;
            Assert.True(a == b);
            // Equal contents must give equal hashes, or dictionaries and sets would treat them as
            // different keys.
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.True(a != c);
            Assert.True(nista == null);
            Assert.False(a == nista);
        }
    }
}
