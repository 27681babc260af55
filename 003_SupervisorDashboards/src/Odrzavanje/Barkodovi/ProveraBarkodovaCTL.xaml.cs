/*
 * Checks every BarKodovi row for a valid barcode and lists the failures with a suggested
 * correction. The button runs ProcessBarcodes on a pool thread, runGate lets only one run proceed,
 * and PLINQ checks the rows in parallel. Each row gives at most one result, tested in this order:
 * null, wrong length, non-digit, wrong check digit. Results and progress reach the bound
 * dependency properties through the Dispatcher.
 */
using Microsoft.SqlServer.Server;
using MSWData;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Globalization;
using System.Windows.Input;

namespace SupervisorDashboards.Odrzavanje.Barkodovi
{
    /// <summary>
    /// Interaction logic for ProveraBarkodovaCTL.xaml
    /// </summary>
    public partial class ProveraBarkodovaCTL : UserControl
    {
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #region DependencyProperties
        /// <summary>
        /// Failed barcodes, in the order the parallel workers report them rather than table order;
        /// the list is emptied when each run starts.
        /// </summary>
        public ObservableCollection<BarcodeCheckResult> ResultList
        {
            get { return (ObservableCollection<BarcodeCheckResult>)GetValue(ResultListProperty); }
            set { SetValue(ResultListProperty, value); }
        }

        public static readonly DependencyProperty ResultListProperty = DependencyProperty.Register(
          "ResultList", typeof(ObservableCollection<BarcodeCheckResult>), typeof(ProveraBarkodovaCTL));

        /// <summary>
        /// Rows checked so far: null when a run starts, then updated every 1000 rows and once more
        /// with the final count.
        /// </summary>
        public int? ResultCount
        {
            get { return (int?)GetValue(ResultCountProperty); }
            set { SetValue(ResultCountProperty, value); }
        }

        public static readonly DependencyProperty ResultCountProperty = DependencyProperty.Register(
          "ResultCount", typeof(int?), typeof(ProveraBarkodovaCTL));

        public long? TotalCount
        {
            get { return (long?)GetValue(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }

        public static readonly DependencyProperty TotalCountProperty = DependencyProperty.Register(
          "TotalCount", typeof(long?), typeof(ProveraBarkodovaCTL));

        /// <summary>
        /// True from a run's first progress report until the last one in its finally block.
        /// </summary>
        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        public static readonly DependencyProperty IsRunningProperty = DependencyProperty.Register(
          "IsRunning", typeof(bool), typeof(ProveraBarkodovaCTL));
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts signalled. WaitOne takes it and the auto reset closes it, so a run holds it until
        /// finally calls Set.
        /// </summary>
        AutoResetEvent runGate = new AutoResetEvent(true);

        public ProveraBarkodovaCTL()
        {
            InitializeComponent();
            ResultList = new ObservableCollection<BarcodeCheckResult>();
            IsRunning = false;
        }

        public void ProcessBarcodes()
        {
            // A call made while another run holds the gate gives up after 100 ms and returns
            // without doing anything.
            if (runGate.WaitOne(100))
            {
                long total = 0;
                int currentCNT = 0;
                try
                {
                    ReportProgress(null);
                    Dispatcher.Invoke(new Action(() => { ResultList.Clear(); }));
                    using (MSWEntities ent = new MSWEntities(Preferences.connectionString))
                    {
                        total = ent.BarKodovi.LongCount();
                        ReportTotal(total);
                        // AsNoTracking skips change tracking for this read-only scan. ForAll runs
                        // the lambda on several threads at once, which is why the counter uses
                        // Interlocked and results go through AddResult.
                        ent.BarKodovi.AsNoTracking().AsParallel().ForAll(i =>
                        {
                            // broj is this row's own ordinal. With 2500 rows, progress is reported
                            // at 1000 and 2000, and finally reports 2500.
                            int broj = Interlocked.Increment(ref currentCNT);

                            if (broj % 1000 == 0)
                                ReportProgress(broj);

                            if (i.barkod == null) { regFailed(i, BarcodeCheckResult.ERRTYPE.ISNULL); return; }
                            int barcodelen = i.barkod.Length;

                            if (barcodelen != 13 && barcodelen != 8) { regFailed(i, BarcodeCheckResult.ERRTYPE.LENGTH); return; }

                            try
                            {
                                // int.Parse throws on any non-digit character, and the catch below
                                // records that row as PARSE.
                                var allDigits = i.barkod.Select(c => int.Parse(c.ToString(CultureInfo.InvariantCulture))).ToArray();

                                // Weights depend on length. For 13 digits, positions 0, 2, … get 1
                                // and odd positions get 3; for 8 digits, even positions get 3 and
                                // odd ones get 1.
                                var evenWeight = (barcodelen % 2 == 0) ? 3 : 1; //13 digit
                                var oddWeight = (evenWeight == 3) ? 1 : 3;

                                // The expected check digit is (10 − weighted sum of all but the
                                // last digit mod 10) mod 10. For 12345670 the weights
                                // 3,1,3,1,3,1,3 give 3+2+9+4+15+6+21 = 60, and (10 − 0) % 10 = 0,
                                // which matches the last digit.
                                if (allDigits.Last() != ((10 - (allDigits.Take(barcodelen - 1).Select((c, ci) => c * ((ci % 2 == 0) ? evenWeight : oddWeight)).Sum() % 10)) % 10))
                                {
                                    regFailed(i, BarcodeCheckResult.ERRTYPE.CHECK, allDigits);
                                    return;
                                }
                            }
                            catch (Exception exc)
                            {
                                // Any exception in the per-row check becomes a PARSE result for
                                // that row alone, and the scan continues.
                                regFailed(i, BarcodeCheckResult.ERRTYPE.PARSE);
                                return;
                            }
                        });
                    }
                }
                catch (Exception exc)
                {
                    // Errors outside the per-row try, such as a failed connection or count, are
                    // traced and shown in a message box on the UI thread.
                    Trace.TraceError(exc.Message);
                    Dispatcher.Invoke(() => MessageBox.Show("Došlo je do problema prilikom provere barkodova. " + BasicUtils.ExceptionProcessing.ExtractMessage(exc)));
                }
                finally
                {
                    // Even after an error, the gate is reopened and IsRunning is cleared, with
                    // ResultCount set to the number of rows counted.
                    runGate.Set();
                    ReportProgress(currentCNT, false);
                }
            }
        }
        #region ReportProcessing
        /// <summary>
        /// Off the UI thread, the update is sent by a synchronous Invoke at Render priority, so the
        /// worker waits until it has been applied.
        /// </summary>
        private void ReportProgress(int? currentCNT, bool running = true)
        {
            if (Dispatcher.CheckAccess())
            {
                ResultCount = currentCNT;
                IsRunning = running;
            }
            else
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    IsRunning = running;
                    ResultCount = currentCNT;
                }));
            }
        }

        private void ReportTotal(long total)
        {
            if (Dispatcher.CheckAccess())
            {
                TotalCount = total;
            }
            else
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    TotalCount = total;
                }));
            }
        }

        private void AddResult(BarcodeCheckResult result)
        {
            if (Dispatcher.CheckAccess())
            {
                ResultList.Add(result);
            }
            else
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    ResultList.Add(result);
                }));
            }
        }

        private void regFailed(BarKodovi barkod, BarcodeCheckResult.ERRTYPE errType)
        {
            regFailed(barkod, errType, null);
        }
        /// <summary>
        /// For a CHECK failure with digits, recomputes the check digit with the same weights and
        /// writes it over the last element of the caller's array. The digits are then joined into
        /// the suggestion, so 12345675 becomes 12345670. Every other case gives a null suggestion.
        /// </summary>
        private void regFailed(BarKodovi barkod, BarcodeCheckResult.ERRTYPE errType, int[] allDigits)
        {
            
            if (errType == BarcodeCheckResult.ERRTYPE.CHECK)
                {
                string correctedbarcode = null;
                if(allDigits!=null)
                {
                    var barcodelen = allDigits.Length;
                    var evenWeight = (barcodelen % 2 == 0) ? 3 : 1; //13 digit
                    var oddWeight = (evenWeight == 3) ? 1 : 3;
                    allDigits[barcodelen - 1] = ((10 - (allDigits.Take(barcodelen - 1).Select((c, ci) => c * ((ci % 2 == 0) ? evenWeight : oddWeight)).Sum() % 10)) % 10);
                    correctedbarcode = String.Concat(allDigits);
                }
                AddResult( new BarcodeCheckResult(barkod.barkod, barkod.barkodID, errType, correctedbarcode) );
            }
            else
                AddResult( new BarcodeCheckResult(barkod.barkod, barkod.barkodID, errType, null));
        }

        #endregion

        public void StopBarcodeCheck()
        {
        }

        static public RoutedCommand CopyCommand = new RoutedCommand();
        static public RoutedCommand CopyWithHeadersCommand = new RoutedCommand();
        /// <summary>
        /// The grid's own Copy command fills the clipboard in the chosen header mode, and Flush
        /// keeps the data there after the application exits. A COMException with the listed error
        /// code is ignored; any other exception is rethrown.
        /// </summary>
        private void CopyTable(bool copyHeader)
        {
            if (copyHeader)
                dg_barcodes.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            else
                dg_barcodes.ClipboardCopyMode = DataGridClipboardCopyMode.ExcludeHeader;

            try
            {
                Clipboard.Clear();
                ApplicationCommands.Copy.Execute(null, dg_barcodes);
                Clipboard.Flush();
            }
            catch (System.Runtime.InteropServices.COMException exc)
            {
                if (exc.ErrorCode != -2147221040)
                    throw exc;
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Runs the scan on a pool thread so the UI stays responsive, which is why every UI update
        /// from the scan goes through the Dispatcher.
        /// </summary>
        private async void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            await Task.Run(() => ProcessBarcodes());
        }

        private void CommandBinding_OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            CopyTable(false);
        }

        private void CommandBinding_OnCopyWithHeaders(object sender, ExecutedRoutedEventArgs e)
        {
            CopyTable(true);
        }
    }
}
