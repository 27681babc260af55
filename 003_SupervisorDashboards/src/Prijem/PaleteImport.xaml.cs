/*
 * Code-behind for a WPF import view that loads pallet rows from an Excel workbook, checks their
 * article codes against the database and, on confirmation, replaces the stored pallets of the
 * delivery with the loaded ones. Picking a file sets ImportFilePath, and StartujUcitavanje runs
 * the read on a pool thread. That read fills the private row list and SporniArtikli and enables
 * CanConfirm only when every code exists. Potvrdi then runs SacuvajUBazu on another pool thread,
 * which groups the rows by pallet and writes them in one transaction. Both background runs share
 * loadTask as a busy flag, push progress through Dispatcher.Invoke, and ask the host to close
 * through ClosingSignal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BasicUtils.Interfaces;
using MSWData;
using MSWData.DataFactories;
using OfficeOpenXml;

namespace SupervisorDashboards.Prijem
{
    /// <summary>
    /// Interaction logic for PaleteImport.xaml
    /// </summary>
    public partial class PaleteImport : ISignalClosing
    {
        /// <summary>
        /// Set once by the constructor; each loaded row is stamped with it, and saving deletes
        /// every stored pallet carrying this ID before inserting the new ones.
        /// </summary>
        public int? PriDobID { get; set; }

        /// <summary>
        /// Copied into every loaded row as LoadNumber, so it becomes part of the key that groups
        /// rows into pallets when saving.
        /// </summary>
        public static readonly DependencyProperty BrojIsporukeDobProperty = DependencyProperty.Register("BrojIsporukeDob", typeof(string), typeof(PaleteImport));
        /// <summary>
        /// Gets/sets broj isporuke dobavljaca
        /// </summary>
        public string BrojIsporukeDob
        {
            get { return (string)GetValue(BrojIsporukeDobProperty); }
            set { SetValue(BrojIsporukeDobProperty, value); }
        }

        public static readonly DependencyProperty VremeProperty = DependencyProperty.Register("Vreme", typeof(DateTime?), typeof(PaleteImport));
        /// <summary>
        /// Gets/sets Vreme
        /// </summary>
        public DateTime? Vreme
        {
            get { return (DateTime?)GetValue(VremeProperty); }
            set { SetValue(VremeProperty, value); }
        }


        /// <summary>
        /// Starts at 0 and is switched to 1 by RunUcitavanje as soon as loading begins.
        /// </summary>
        public static readonly DependencyProperty SelectedTabIndexProperty = DependencyProperty.Register("SelectedTabIndex", typeof(int), typeof(PaleteImport));
        /// <summary>
        /// Gets/sets selektovani indeks tab-a
        /// </summary>
        public int SelectedTabIndex
        {
            get { return (int)GetValue(SelectedTabIndexProperty); }
            set { SetValue(SelectedTabIndexProperty, value); }
        }

        public static readonly DependencyProperty ImportFilePathProperty = DependencyProperty.Register("ImportFilePath", typeof(string), typeof(PaleteImport));
        /// <summary>
        /// Gets/sets putanju do odabranog fajla za import
        /// </summary>
        public string ImportFilePath
        {
            get { return (string)GetValue(ImportFilePathProperty); }
            set { SetValue(ImportFilePathProperty, value); }
        }

        /// <summary>
        /// Cleared at the start of every load and set true only when a load finishes with no
        /// unknown article codes; Potvrdi refuses to save while it is false.
        /// </summary>
        public static readonly DependencyProperty CanConfirmProperty = DependencyProperty.Register("CanConfirm", typeof(bool), typeof(PaleteImport));
        /// <summary>
        /// Gets/sets da li se moze potvrditi uvoz
        /// </summary>
        public bool CanConfirm
        {
            get { return (bool)GetValue(CanConfirmProperty); }
            set { SetValue(CanConfirmProperty, value); }
        }


        public static readonly DependencyProperty ProgressIsIndeterminateProperty = DependencyProperty.Register("ProgressIsIndeterminate", typeof(bool), typeof(PaleteImport));
        /// <summary>
        /// Gets/sets da li je progress neodredjen
        /// </summary>
        public bool ProgressIsIndeterminate
        {
            get { return (bool)GetValue(ProgressIsIndeterminateProperty); }
            set { SetValue(ProgressIsIndeterminateProperty, value); }
        }


        /// <summary>
        /// Only SacuvajUBazu reports intermediate values; a finished load jumps straight to 100.
        /// </summary>
        public static readonly DependencyProperty ProgressPercentProperty = DependencyProperty.Register("ProgressPercent", typeof(int), typeof(PaleteImport));
        /// <summary>
        /// Gets/sets procenat napretka
        /// </summary>
        public int ProgressPercent
        {
            get { return (int)GetValue(ProgressPercentProperty); }
            set { SetValue(ProgressPercentProperty, value); }
        }


        public static readonly DependencyProperty ProgressMessageProperty = DependencyProperty.Register("ProgressMessage", typeof(string), typeof(PaleteImport));
        /// <summary>
        /// Gets/sets poruku o napretku
        /// </summary>
        public string ProgressMessage
        {
            get { return (string)GetValue(ProgressMessageProperty); }
            set { SetValue(ProgressMessageProperty, value); }
        }


        /// <summary>
        /// Each load replaces this with a new list instead of changing the old one, so the property
        /// change is raised for the new contents.
        /// </summary>
        public static readonly DependencyProperty SporniArtikliProperty = DependencyProperty.Register("SporniArtikli", typeof(List<string>), typeof(PaleteImport));
        /// <summary>
        /// Gets/sets listu spornih artikala
        /// </summary>
        public List<string> SporniArtikli
        {
            get { return (List<string>)GetValue(SporniArtikliProperty); }
            set { SetValue(SporniArtikliProperty, value); }
        }

        public event EventHandler ClosingSignal;

        /// <summary>
        /// Non-null while a load or a save is running; StartujUcitavanje and Potvrdi start work
        /// only when it is null, and their continuations reset it.
        /// </summary>
        private Task loadTask = null;
        /// <summary>
        /// One source for the whole life of the view; only the loading run observes its token.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// Rows of the last finished load; assigned before the dispatcher call that enables
        /// CanConfirm, so a confirm always sees the rows that were checked.
        /// </summary>
        private List<PaleteRedModel> redovi = new List<PaleteRedModel>();

        /// <summary>
        /// SporniArtikli gets an empty list here because Potvrdi and KopirajSporneArtikle call
        /// Any() on it even when nothing has been loaded.
        /// </summary>
        public PaleteImport(int priDobID)
        {
            PriDobID = priDobID;
            SelectedTabIndex = 0;
            SporniArtikli = new List<string>();
            InitializeComponent();

            ProgressMessage = null;
            ProgressPercent = 0;
            CanConfirm = false;
        }

        private void SelectFile()
        {
            try
            {
                var ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Multiselect = false;
                ofd.ShowReadOnly = false;
                ofd.CheckFileExists = true;
                ofd.Filter = "Excel fajl sa paletama|*.xlsx";
                ofd.InitialDirectory = Preferences.dataPath;
                // Cancelling the dialog leaves ImportFilePath as it was.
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

        private void StartujUcitavanje()
        {
            if (loadTask == null)
            {
                CanConfirm = false;

                // Dependency properties can only be read on the dispatcher thread, so the inputs
                // are copied into locals here before the pool thread starts.
                string fpath = ImportFilePath;
                string bispdob = BrojIsporukeDob;
                // ReSharper disable once PossibleInvalidOperationException
                int pridobid = PriDobID.Value;
                // The continuation clears loadTask whatever the outcome; RunUcitavanje catches its
                // own exceptions, so a failed read still allows a new attempt.
                loadTask = Task.Run(() => RunUcitavanje(fpath, pridobid, bispdob, cts.Token)).ContinueWith((state) => { loadTask = null; });
            }
        }

        /// <summary>
        /// Reads the chosen .xlsx on a pool thread: the first worksheet, a header row, then per row
        /// the pallet reference, the article code and the quantity needed. Article codes that
        /// Artikli does not hold go to SporniArtikli, and confirming is allowed only without them.
        /// </summary>
        private void RunUcitavanje(string fpath, int pridobid, string bispdob, CancellationToken token)
        {
            try
            {
                Dispatcher.Invoke(() => { SelectedTabIndex = 1; ProgressIsIndeterminate = true; ProgressMessage = "Učitava se fajl sa paletama..."; });
                var lista = new List<PaleteRedModel>();
                using (var ep = new ExcelPackage(new FileInfo(fpath)))
                {
                    var ws = ep.Workbook.Worksheets.First();
                    // Dimension is null for a sheet with no cells, giving 0 so the loop never
                    // runs; row 1 is the header, so data rows of a sheet ending at row 11 are rows
                    // 2 to 11.
                    int poslednjiRed = ws.Dimension?.End.Row ?? 0;
                    for (int r = 2; r <= poslednjiRed; r++)
                    {
                        // Checked once per row; the OperationCanceledException it throws is caught
                        // below without any message.
                        token.ThrowIfCancellationRequested();
                        string artikal = ws.Cells[r, 2].Text.Trim();
                        // Rows without an article code are empty rows of the sheet.
                        if (artikal == "")
                            continue;
                        // The quantity uses the raw cell Value: numeric cells convert directly,
                        // text such as "2.5" is parsed with the invariant culture, and an empty
                        // cell gives 0. Text that is not a number throws and ends the load with
                        // that message.
                        lista.Add(new PaleteRedModel
                        {
                            priDobID = pridobid,
                            LoadNumber = bispdob,
                            PalletReference = ws.Cells[r, 1].Text.Trim(),
                            Artikal = artikal,
                            Potrebno = Convert.ToDecimal(ws.Cells[r, 3].Value, CultureInfo.InvariantCulture)
                        });
                    }
                }

                Dispatcher.Invoke(() => { ProgressMessage = "Proveravaju se artikli..."; });
                List<string> sporni;
                using (var dm = ModelFactory.getMSWModel())
                {
                    // Codes A, B, A, C where only A and C exist in Artikli give sifre [A, B, C],
                    // postojece [A, C] and sporni [B].
                    var sifre = lista.Select((i) => i.Artikal).Distinct().ToList();
                    var postojece = dm.Artikli.Where((art) => sifre.Contains(art.artikal)).Select((art) => art.artikal).ToList();
                    sporni = sifre.Except(postojece).ToList();
                }
                // Checked again after the database round-trip so a cancel made during the query
                // publishes no results.
                token.ThrowIfCancellationRequested();

                redovi = lista;
                Dispatcher.Invoke(() =>
                {
                    SporniArtikli = sporni;
                    ProgressIsIndeterminate = false;
                    ProgressPercent = 100;
                    ProgressMessage = $"Učitano redova: {lista.Count}. Spornih artikala: {sporni.Count}.";
                    // An empty sheet gives zero rows and zero unknown codes, so confirming is
                    // allowed; saving an empty list then changes nothing.
                    CanConfirm = !sporni.Any();
                });
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // CanConfirm stays false here because it was cleared before the load started.
                Dispatcher.Invoke(() => { ProgressIsIndeterminate = false; ProgressMessage = BasicUtils.ExceptionProcessing.ExtractMessage(e); });
            }
        }

        /// <summary>
        /// Closes the view whether or not a run is active; the token affects only a load, so a save
        /// already running continues.
        /// </summary>
        private void CancelOcitavanje()
        {
            if (loadTask != null)
            {
                cts.Cancel();
            }
            OnClosingSignal();
        }

        private void Potvrdi()
        {
            try
            {
                // All three checks must hold: the last load succeeded, it found no unknown codes,
                // and no load or save is in progress.
                if (CanConfirm && !SporniArtikli.Any() && loadTask == null)
                {
                    loadTask = Task.Run(() => { SacuvajUBazu(this.redovi); })
                    .ContinueWith((state) =>
                    {
                        // SacuvajUBazu rethrows its failures, so a faulted antecedent means
                        // nothing was committed; only success closes the view.
                        if (!(state.IsFaulted))
                        {
                            Dispatcher.Invoke(() =>
                            {
                                OnClosingSignal();
                            });
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    // The task exception is an AggregateException; its
                                    // InnerException is the one SacuvajUBazu threw.
                                    string msg = "Podaci nisu sačuvani u bazu podataka. \n\r" + (BasicUtils.ExceptionProcessing.ExtractMessage(state?.Exception?.InnerException));
                                    System.Windows.MessageBox.Show(msg);                                    
                                        ProgressMessage = msg;
                                }
                                catch (Exception e)
                                {
                                    System.Windows.MessageBox.Show(e.Message);
                                }
                            });
                        }
                   
                        // Reset on both branches, so after a failed save the user can confirm
                        // again.
                        loadTask = null;
                    });
                }
            }
            catch (Exception e)
            {
                // Only catches failures while starting the task; failures of the save itself
                // arrive through the continuation above.
                System.Windows.MessageBox.Show("Došlo je do problema prilikom snimanja u bazu podataka. \n\r " + e.Message);
            }
        }

        private void SacuvajUBazu(List<PaleteRedModel> paleteRedModels)
        {
            try
            {
                int rowCnt = 0;
                int rowNum = 0;
                // An empty row list deletes and inserts nothing.
                if (paleteRedModels.Any())
                {
                    {
                        // ucitaj artikle iz baze
                        using (var dm = ModelFactory.getMSWModel())
                        {
                            Dispatcher.Invoke(() => { ProgressIsIndeterminate = true; ProgressMessage = "Pribavljam podatke o artiklima..."; });
                            // paleteRedModels is an in-memory list, so this Join runs as LINQ to
                            // Objects and reads the ID and code of every article when the groups
                            // are built below. Rows whose code has no article are dropped. Rows
                            // sharing delivery ID, load number and pallet reference form one
                            // pallet: (P1, A), (P1, A), (P1, B), (P2, A) give two pallets.
                            var artmap = paleteRedModels.Join(dm.Artikli.Select((art) => new { artID = art.artID, artikal = art.artikal }), (rd) => rd.Artikal, (art) => art.artikal, (rd, art) => new { rd = rd, art = art })
                                .GroupBy((c) => new { c.rd.priDobID, c.rd.LoadNumber, c.rd.PalletReference }, (c) => new { rd = c.rd, artid = c.art.artID });

                            using (var transaction = dm.Database.BeginTransaction())
                            {
                                Dispatcher.Invoke(() => { ProgressIsIndeterminate = true; ProgressMessage = "Uklanjaju se stari podaci o paletama..."; });

                                // The delivery IDs of the rows; every row carries the same
                                // PriDobID, so this normally holds one value.
                                var pdlist = paleteRedModels.Select((i) => i.priDobID).Distinct().ToList();

                                // svi podaci o paletama i artiklima te palete
                                IQueryable<Palete> p = dm.Palete.Where((pl) => pdlist.Contains(pl.priDobID));
                                // The old pallets are removed inside the same transaction as the new
                                // ones, so a failed insert or commit keeps them.
                                foreach (Palete palete in p)
                                {
                                    dm.Palete.Remove(palete);
                                }
                                // The delete is sent here, before the inserts, inside the open
                                // transaction.
                                dm.SaveChanges();

                                // The deferred join and grouping run here, once, so the pallet
                                // count used for progress matches the loop.
                                var grps = artmap.ToList();
                                rowCnt = grps.Count;
                                Dispatcher.Invoke(() => { ProgressIsIndeterminate = false; ProgressMessage = "Ubacuju se redovi..."; });
                                foreach (var grp in grps)
                                {
                                    Palete nova = new Palete
                                    {
                                        priDobID = grp.Key.priDobID,
                                        loadNumber = grp.Key.LoadNumber,
                                        palletReference = grp.Key.PalletReference,
                                        vreme = DateTime.Now
                                    };

                                    // Lines of one pallet with the same article are merged by
                                    // summing their quantities: for P1 above, quantities 2 and 3
                                    // of A give 5, and B keeps 1.
                                    var pale_arti = grp.GroupBy((sub) => sub.artid)
                                        .Select((grp_) => new { artID = grp_.Key, Potrebno = grp_.Sum((i) => i.rd.Potrebno) });
                                    foreach (var pa in pale_arti)
                                    {
                                        PaleteArtikli pa2 = new PaleteArtikli
                                        {
                                            artID = pa.artID,
                                            potrebno = pa.Potrebno,
                                            vreme = DateTime.Now
                                        };
                                        nova.PaleteArtikli.Add(pa2);
                                    };

                                    dm.Palete.Add(nova);
                                    // Invoke is synchronous, so rowNum counts up in order; with 4
                                    // pallets the third gives round(100 * 3 / 4) = 75. rowCnt is
                                    // never 0 here because the loop runs only when groups exist.
                                    Dispatcher.Invoke(() => { ProgressPercent = (int)Math.Round(100.0 * ++rowNum / rowCnt); });
                                }

                                Dispatcher.Invoke(() => { ProgressIsIndeterminate = true; ProgressMessage = "Palete se čuvaju u bazu podataka..."; });
                                // A single SaveChanges inserts all pallets with their article
                                // lines; an exception before Commit leaves the transaction
                                // uncommitted when it is disposed.
                                dm.SaveChanges();
                                transaction.Commit();
                                Dispatcher.Invoke(() => { ProgressIsIndeterminate = true; ProgressMessage = "Palete sačuvane."; });
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Rethrown so the save task ends faulted and Potvrdi shows the error.
                throw e;
            }
        }

        private void KopirajSporneArtikle()
        {
            try
            {
                try
                {
                    // The clipboard is cleared first, so with no unknown codes it is left empty
                    // rather than holding older text.
                    System.Windows.Clipboard.Clear();
                    if (SporniArtikli.Any()) { System.Windows.Clipboard.SetText(string.Join("\n", SporniArtikli.ToArray())); }
                    // Flush leaves the copied text on the clipboard after the application exits.
                    System.Windows.Clipboard.Flush();
                }
                catch (COMException e)
                {
                    // OpenClipboard Failed
                    if (e.ErrorCode != -2147221040)
                    {
                        throw e;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            catch (Exception e)
            {
                // Clipboard failures are only written to the trace and are not shown to the user.
                System.Diagnostics.Trace.TraceError("Problem prilikom kopiranja spornih artikala u clipboard. " + e.Message);
            }
        }

        // šalje signal za zatvaranje okna
        protected void OnClosingSignal()
        {
            // Closing is left to whoever handles this event.
            ClosingSignal?.Invoke(this, new EventArgs());
        }

        private void OdaberiFajl_OnClick(object sender, RoutedEventArgs e)
        {
            SelectFile();
        }

        private void Dalje1_OnClick(object sender, RoutedEventArgs e)
        {
            StartujUcitavanje();
        }
        /// <summary>
        /// Closes without cancelling, unlike Otkazi2, which cancels a running load first.
        /// </summary>
        private void Otkazi1_OnClick(object sender, RoutedEventArgs e)
        {
            OnClosingSignal();
        }

        private void Otkazi2_OnClick(object sender, RoutedEventArgs e)
        {
            CancelOcitavanje();
        }

        private void Potvrdi_OnClick(object sender, RoutedEventArgs e)
        {
            Potvrdi();
        }

        private void Kopiraj_OnClick(object sender, RoutedEventArgs e)
        {
            KopirajSporneArtikle();
        }
    }
}
