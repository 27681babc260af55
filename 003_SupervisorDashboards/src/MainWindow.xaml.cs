using System;
using System.ComponentModel;
using System.Windows;
using SupervisorDashboards.Prijem;

namespace SupervisorDashboards
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly int priDobID;
        private readonly DirektnoOdvajanje odvajanje;

        public MainWindow()
        {
            InitializeComponent();
            // The receipt (priDobID) is the first command-line argument.
            var args = Environment.GetCommandLineArgs();
            int.TryParse(args.Length > 1 ? args[1] : null, out priDobID);

            odvajanje = new DirektnoOdvajanje(priDobID);
            tab_odvajanje.Content = odvajanje;
            NoviUvozPaleta();
        }

        /// <summary>
        /// When the pallet import signals closing, a fresh one takes its place in the tab.
        /// </summary>
        private void NoviUvozPaleta()
        {
            var uvoz = new PaleteImport(priDobID);
            uvoz.ClosingSignal += (sender, e) => NoviUvozPaleta();
            tab_palete.Content = uvoz;
        }

        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            _ = odvajanje.StopSync();
        }
    }
}
