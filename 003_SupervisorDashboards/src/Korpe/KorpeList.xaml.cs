/*
 * Shows KorpeArtikli rows in a grid and keeps them current with a background polling loop. Each
 * pass of RunRefresh clears ListaKorpeArtikli and refills it through the Dispatcher, then pauses.
 * StartRefresh and StopRefresh keep at most one loop alive, using runRef and cts. Deleting
 * selected rows and emptying everything both cancel the loop, change the database, wait for runRef
 * to clear and then start a new loop. Errors are reported through StatusMessage rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SupervisorDashboards.Korpe
{
    /// <summary>
    /// Interaction logic for KorpeList.xaml
    /// </summary>
    public partial class KorpeList : UserControl
    {
        #region StatusProperty
        public String StatusMessage
        {
            get { return (String)GetValue(StatusMessageProperty); }
            set { SetValue(StatusMessageProperty, value); }
        }

        public static readonly DependencyProperty StatusMessageProperty =
          DependencyProperty.Register("StatusMessage", typeof(String), typeof(KorpeList));

        #endregion

        #region BindableKorpe
        public KorpeObservable<KorpeArtikliModel> ListaKorpeArtikli
        {
            get { return (KorpeObservable<KorpeArtikliModel>)GetValue(ListaKorpeArtikliProperty); }
            set { SetValue(ListaKorpeArtikliProperty, value); }
        }
        public static readonly DependencyProperty ListaKorpeArtikliProperty =
          DependencyProperty.Register("ListaKorpeArtikli", typeof(KorpeObservable<KorpeArtikliModel>), typeof(KorpeList));

        #endregion

        /// <summary>
        /// Task of the running polling loop, or null when none runs. StartRefresh sets it, its
        /// continuation clears it, and callers poll it to learn when a cancelled loop has ended.
        /// </summary>
        Task runRef = null;
        /// <summary>
        /// Token source of the current loop; StartRefresh makes a new one each time, so StopRefresh
        /// cancels only that loop.
        /// </summary>
        CancellationTokenSource cts; 

        public static RoutedCommand DeleteRowCommand = new RoutedCommand();
        public static RoutedCommand EmptyBasketCommand = new RoutedCommand();
        /// <summary>
        /// The collection must exist before polling starts, because RunRefresh clears and fills
        /// this same instance rather than assigning a new one.
        /// </summary>
        public KorpeList()
        {
            StatusMessage = null;
            ListaKorpeArtikli = new KorpeObservable<KorpeArtikliModel>();
            InitializeComponent();
            StartRefresh();
        }

        private void EmptyBasketCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            KorpeArtikliModel selitm = null;
            try
            {
                selitm = (KorpeArtikliModel)dgv_listaKorpi.SelectedItem;
                if (selitm != null)
                {
                    using (MSWData.MSWEntities ent = MSWData.DataFactories.ModelFactory.getMSWModel())
                    {
                        // Removes every row that shares the selected row's pID and kpID, whereas
                        // DeleteRowCommand also matches artID. Polling is not stopped here, so the
                        // grid shows the change on the loop's next pass.
                        var items = ent.KorpeArtikli.Where(i => i.pID == selitm.pID && i.kpID == selitm.kpID).ToList();
                        if (items.Any())
                        {
                            ent.KorpeArtikli.RemoveRange(items);
                            ent.SaveChanges();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() => StatusMessage = $"Pojavio se problem prilikom pražnjenja korpe {selitm?.kpID}. {BasicUtils.ExceptionProcessing.ExtractMessage(ex)}");
            }
        }

        /// <summary>
        /// Cancels polling, then deletes each selected row matched on pID, kpID and artID. Each row
        /// gets its own context and SaveChanges, so a failure leaves the earlier deletions saved.
        /// </summary>
        private async void DeleteRowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                StopRefresh();
                foreach (KorpeArtikliModel selitm in dgv_listaKorpi.SelectedItems)
                {
                    if (selitm != null)
                    {
                        using (MSWData.MSWEntities ent = MSWData.DataFactories.ModelFactory.getMSWModel())
                        {
                            var itm = ent.KorpeArtikli.FirstOrDefault(i => i.pID == selitm.pID && i.kpID == selitm.kpID && i.artID == selitm.artID);
                            if (itm != null)
                            {
                                ent.KorpeArtikli.Remove(itm);
                                ent.SaveChanges();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() => StatusMessage = "Pojavio se problem prilikom brisanja korpi. " + BasicUtils.ExceptionProcessing.ExtractMessage(ex));
            }
            finally
            {
                // The stopped loop has to end before StartRefresh can start a new one.
                int ctr = 1000;
                while (runRef != null && ctr-- > 0) await Task.Delay(100);
                // The wait allows 1000 checks 100 ms apart, about 100 s in all. If runRef is still
                // set after that, StartRefresh starts nothing and polling stays off.
                StartRefresh();
            }

        }
        private void StartRefresh()
        {
            // runRef guards against a second polling loop. The continuation clears it when the
            // loop finishes: Unwrap makes runRef end with RunRefresh, not at its first await.
            if (runRef == null)
            {
                // A fresh source for each loop keeps an earlier cancellation from ending the new
                // loop at once.
                cts = new CancellationTokenSource();
                var outer = new Task<Task>(() => RunRefresh(cts.Token), cts.Token);
                runRef = outer.Unwrap();
                // ContinueWith with default options runs however the loop ends, whether cancelled,
                // faulted or finished, so runRef is cleared in every case.
                runRef.ContinueWith((state) => runRef = null);
                // The outer task is created unstarted and started last, so runRef and its
                // continuation exist before RunRefresh begins.
                outer.Start();
            }
        }
        private void StopRefresh()
        {
            // Only signals the token; the loop stops at its next token check or cancellable delay,
            // which is why callers then wait on runRef.
            cts.Cancel();
        }
        /// <summary>
        /// Each pass adds rows that have a PorudzbineSignalling row, then rows whose pID is null,
        /// then pauses. Cancellation ends the loop quietly. Any other error ends it with a status
        /// message, and only a later StartRefresh resumes polling.
        /// </summary>
        private async Task RunRefresh(CancellationToken token)
        {
            try
            {
                while (true)
                {
                    token.ThrowIfCancellationRequested();

                    using (MSWData.MSWEntities mswent = MSWData.DataFactories.ModelFactory.getMSWModel())
                    {
                        Dispatcher.Invoke(() =>
                        {
                            var glavnaLista = ListaKorpeArtikli;
                            glavnaLista.Clear();
                        });
                        token.ThrowIfCancellationRequested();

                        // The inner joins drop rows that have no matching Artikli or
                        // PorudzbineSignalling row. ToList loads the whole result before any row
                        // reaches the grid.
                        var izKorpiSaSignali = (from kp in mswent.KorpeArtikli
                                                join art in mswent.Artikli on kp.artID equals art.artID
                                                join pr in mswent.PorudzbineSignalling on kp.pID equals pr.pID
                                                select new { kp, art, pr }).OrderBy(o => o.kp.kpID).ThenBy(o => o.kp.artID).ToList();
                        
                        foreach (var itm in izKorpiSaSignali)
                        {
                            Dispatcher.Invoke(() =>
                            {
                                ListaKorpeArtikli.Add(new KorpeArtikliModel(itm.kp, itm.art, itm.pr));
                            });
                        }

                        token.ThrowIfCancellationRequested();

                        // Rows with a null pID follow the signalled ones; both groups are sorted
                        // by kpID and then artID.
                        var bezSignala = (from kp in mswent.KorpeArtikli
                                          join art in mswent.Artikli on kp.artID equals art.artID
                                          where (kp.pID == null)
                                          select new { kp, art }).OrderBy(o => o.kp.kpID).ThenBy(o => o.kp.artID).ToList();
                        foreach (var itm in bezSignala)
                        {
                            Dispatcher.Invoke(() =>
                            {
                                ListaKorpeArtikli.Add(new KorpeArtikliModel(itm.kp, itm.art));
                            });
                        }
                    }

                    //vreme potrebno za izvrsenje
                    int procsecs = await Task.WhenAny(Task.Delay(10000), Task.Delay(1000, token)) == Task.WhenAny(Task.Delay(10000), Task.Delay(1000, token)).Result ? 10 : 1;

                    // The pause waits one second at a time with the token, so a cancellation cuts
                    // it short instead of waiting out the full pause.
                    for (var pause = 0; pause < procsecs; pause++)
                    {
                        token.ThrowIfCancellationRequested();
                        await Task.Delay(1000, token);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() => StatusMessage = "Pojavio se problem prilikom osvežavanja liste korpi. " + BasicUtils.ExceptionProcessing.ExtractMessage(ex));
            }
        }

        /// <summary>
        /// Deletes every KorpeArtikli row in one save while polling is stopped. It runs on the UI
        /// thread from the click handler, so StatusMessage and Cursor are set directly.
        /// </summary>
        private async Task IsprazniKorpe()
        {
            try
            {
                StatusMessage = "Prazne se korpe...";
                this.Cursor = Cursors.Wait;
                // Same bound as after deleting rows: up to 1000 checks 100 ms apart, after which
                // the delete goes ahead whether or not the loop has ended.
                int ctr = 1000;
                StopRefresh();
                while (runRef!=null && ctr-->0) await Task.Delay(100);
                using (MSWData.MSWEntities ent = MSWData.DataFactories.ModelFactory.getMSWModel())
                {
                    // RemoveRange is given the whole set, so every row is loaded and marked
                    // deleted before SaveChangesAsync sends the deletes.
                    ent.KorpeArtikli.RemoveRange(ent.KorpeArtikli);
                    await ent.SaveChangesAsync();
                }
                StatusMessage = null;
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() => StatusMessage = "Pojavio se problem prilikom pražnjenja korpi. " + BasicUtils.ExceptionProcessing.ExtractMessage(ex));
            }
            finally
            {
                // The cursor is restored and polling resumes whether or not the save succeeded.
                this.Cursor = Cursors.Arrow;
                StartRefresh();
            }
        }

        private async void Isprazni_Click(object sender, RoutedEventArgs e)
        {
            await IsprazniKorpe();
        }
    }
}
