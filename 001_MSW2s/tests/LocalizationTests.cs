/*
 * Checks the Serbian grid texts and the project's image resources. Every text is read through a
 * newly installed SerbianRadGridLocalizationProvider, and the resource images are found by
 * reflection.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using MSW2s.Localization;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;
using Xunit;

namespace MSW2s.Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// Replaces the process-wide CurrentProvider on every call, so each read uses the Serbian
        /// provider even if other code installed a different one.
        /// </summary>
        private static string Tekst(string id)
        {
            RadGridLocalizationProvider.CurrentProvider = new SerbianRadGridLocalizationProvider();
            return RadGridLocalizationProvider.CurrentProvider.GetLocalizedString(id);
        }

        [Fact]
        public void GridIdsGetSerbianTexts()
        {
            Assert.Equal("Nema podataka za prikaz.", Tekst(RadGridStringId.NoDataText));
            Assert.Equal("Grupiši po:", Tekst(RadGridStringId.GroupingPanelHeader));
            // Filter functions are spaced, filter operators are joined into one word.
            Assert.Equal("Ne sadrži", Tekst(RadGridStringId.FilterFunctionDoesNotContain));
            Assert.Equal("NeSadrži", Tekst(RadGridStringId.FilterOperatorDoesNotContain));
            Assert.Equal("Prilagođen", Tekst(RadGridStringId.FilterFunctionsCustom));
            // A raw string id works as well as a RadGridStringId constant.
            Assert.Equal("Primeni", Tekst("ConditionalFormattingBtnApply"));
            // The expected value is the English text, so this id keeps its untranslated wording.
            Assert.Equal("Drag a column header from the\ngrid here to remove it from\nthe current view.", Tekst(RadGridStringId.ColumnChooserFormMessage));
        }

        [Fact]
        public void UnknownIdGetsEmptyString()
        {
            // An unknown id and a null id both give an empty string, not null and not an
            // exception.
            Assert.Equal(string.Empty, Tekst("NoSuchId"));
            Assert.Equal(string.Empty, Tekst(null));
        }

        [Fact]
        public void EveryResourceImageIsABitmap()
        {
            // Takes the static non-public Bitmap properties of Resources. Exactly 16 are expected,
            // so adding or removing an image means changing this count.
            var slike = typeof(MSW2s.Properties.Resources)
                .GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(p => p.PropertyType == typeof(Bitmap)).ToList();
            Assert.Equal(16, slike.Count);
            foreach (var p in slike)
            {
                // IsType also fails on null, so every property must load an actual image.
                Assert.IsType<Bitmap>(p.GetValue(null));
            }
        }
    }
}
