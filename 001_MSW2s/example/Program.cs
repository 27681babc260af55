using System;
using MSW2s.Localization;
using Telerik.WinControls.UI.Localization;

namespace MSW2s.Example
{
    /// <summary>
    /// Postavlja srpski provajder kao tekući i ispisuje tekst za svaki id sa komandne linije.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            RadGridLocalizationProvider.CurrentProvider = new SerbianRadGridLocalizationProvider();
            foreach (string id in args)
            {
                Console.WriteLine("{0}: {1}", id, RadGridLocalizationProvider.CurrentProvider.GetLocalizedString(id));
            }
        }
    }
}
