/*
 * Imports one receipt's direct-separation list from an Excel file. The chosen path is kept in
 * ImportFilePath, and loading reads and saves the sheet on a worker thread. A successful save
 * raises ClosingSignal, and so does cancel. A failure keeps the control open and puts the error
 * text in StatusMessage.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using BasicUtils;
using BasicUtils.Interfaces;
using MSWData;
using MSWData.DataFactories;
using OfficeOpenXml;

namespace SupervisorDashboards.Prijem
{
    /// <summary>
    /// Uvoz liste direktnog odvajanja jednog prijema iz Excel fajla.
    /// </summary>
    public partial class DirektnoOdvajanjeImport : ISignalClosing
    {
        public int PriDobID { get; set; }

        /// <summary>
        /// It is registered without metadata, so the path is null until a file is chosen.
        /// </summary>
        public static readonly DependencyProperty ImportFilePathProperty = DependencyProperty.Register("ImportFilePath", typeof(string), typeof(DirektnoOdvajanjeImport));
        /// <summary>
        /// Gets/sets putanju do odabranog fajla za import
        /// </summary>
        public string ImportFilePath
        {
            get { return (string)GetValue(ImportFilePathProperty); }
            set { SetValue(ImportFilePathProperty, value); }
        }

        /// <summary>
        /// Only the loading steps below set this text, so it is null before the first load.
        /// </summary>
        public static readonly DependencyProperty StatusMessageProperty = DependencyProperty.Register("StatusMessage", typeof(string), typeof(DirektnoOdvajanjeImport));
        /// <summary>
        /// Gets/sets poruku o uvozu
        /// </summary>
        public string StatusMessage
        {
            get { return (string)GetValue(StatusMessageProperty); }
            set { SetValue(StatusMessageProperty, value); }
        }

        public event EventHandler ClosingSignal;

        public DirektnoOdvajanjeImport(int priDobID)
        {
            PriDobID = priDobID;
            InitializeComponent();
        }

        private void SelectFile()
        {
            try
            {
                var ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Multiselect = false;
                ofd.ShowReadOnly = false;
                ofd.CheckFileExists = true;
                ofd.Filter = "Excel fajl sa listom odvajanja|*.xlsx";
                ofd.InitialDirectory = Preferences.dataPath;
                // Cancelling the dialog keeps any earlier path.
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.ImportFilePath = ofd.FileName;
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }

        private async Task Ucitaj()
        {
            // Dependency properties can only be read on the UI thread, so both values are copied
            // here and the worker lambda uses the copies.
            string fpath = ImportFilePath;
            int pridobid = PriDobID;
            try
            {
                StatusMessage = "Učitava se lista odvajanja...";
                // The await resumes on the UI thread, so StatusMessage can be set afterwards, and
                // it rethrows any exception from the save into the catch below.
                await Task.Run(() => SacuvajUBazu(fpath, pridobid));
                // Closing is signalled only after the save completed.
                OnClosingSignal();
            }
            catch (Exception e)
            {
                // The control stays open with the message, so another file can be chosen.
                StatusMessage = $"Došlo je do problema prilikom učitavanja liste odvajanja. {ExceptionProcessing.ExtractMessage(e)}";
            }
        }

        /// <summary>
        /// Reads the first worksheet: a header row, then per row the supplier's delivery number,
        /// customer name, pallet reference, article description, goods type, packaging, quantity to
        /// separate and note. Missing customers are added by name, and all rows are saved in one
        /// SaveChanges.
        /// </summary>
        private void SacuvajUBazu(string fpath, int pridobid)
        {
            // Rows are only queued in the context until the final SaveChanges, so an exception on
            // any row leaves nothing written.
            using (var ep = new ExcelPackage(new FileInfo(fpath)))
            using (var ent = ModelFactory.getMSWModel())
            {
                var ws = ep.Workbook.Worksheets.First();
                // New customers are also appended to this in-memory list, so a name repeated in
                // the file creates one customer, not several.
                var kupci = ent.Kupci.ToList();
                // An empty sheet has no Dimension, which gives 0 and skips the loop. If the data
                // ends at row 10, r runs from 2 to 10.
                int poslednjiRed = ws.Dimension?.End.Row ?? 0;
                for (int r = 2; r <= poslednjiRed; r++)
                {
                    string imeKupca = ws.Cells[r, 2].Text.Trim();
                    // A row without a customer is an empty row of the sheet.
                    if (imeKupca == "")
                        continue;
                    // Matching is exact and case-sensitive after trimming, so "Kupac" and "kupac"
                    // become two customers.
                    var kupac = kupci.FirstOrDefault((k) => k.imeKupca == imeKupca);
                    if (kupac == null)
                    {
                        kupac = new Kupci { imeKupca = imeKupca };
                        kupci.Add(kupac);
                        ent.Kupci.Add(kupac);
                    }
                    // Linking through the navigation property also works for a customer added in
                    // this run, which has no key yet. The quantity comes from the raw cell value:
                    // an empty cell gives 0, and text that is not a number throws and aborts the
                    // import.
                    ent.DirektnoOdvajanje.Add(new MSWData.DirektnoOdvajanje
                    {
                        priDobID = pridobid,
                        brojIsporukeDob = ws.Cells[r, 1].Text.Trim(),
                        Kupci = kupac,
                        pReferenca = ws.Cells[r, 3].Text.Trim(),
                        pOpisArtikla = ws.Cells[r, 4].Text.Trim(),
                        tipRobe = ws.Cells[r, 5].Text.Trim(),
                        tipAmbalaze = ws.Cells[r, 6].Text.Trim(),
                        zaOdvajanje = Convert.ToDecimal(ws.Cells[r, 7].Value, CultureInfo.InvariantCulture),
                        napomena = ws.Cells[r, 8].Text.Trim()
                    });
                }
                ent.SaveChanges();
            }
        }

        // šalje signal za zatvaranje okna
        protected void OnClosingSignal()
        {
            // The null check covers a control with no subscriber yet.
            ClosingSignal?.Invoke(this, new EventArgs());
        }

        private void OdaberiFajl_OnClick(object sender, RoutedEventArgs e)
        {
            SelectFile();
        }

        private async void Ucitaj_OnClick(object sender, RoutedEventArgs e)
        {
            await Ucitaj();
        }

        private void Otkazi_OnClick(object sender, RoutedEventArgs e)
        {
            // Cancel raises the same signal as a successful import, so a listener cannot tell the
            // two apart.
            OnClosingSignal();
        }
    }
}
