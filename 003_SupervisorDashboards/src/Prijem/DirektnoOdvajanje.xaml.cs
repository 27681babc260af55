/*
 * Shows the direct-separation rows for one PriDobID, grouped by delivery number and then by
 * customer name, and keeps their separated quantities current from the database. RunFullRefresh
 * stops the background poll, reloads every row into OdvajanjeLista and then calls StartSync.
 * StartSync runs RunQtySync, which each second reads group totals newer than the last time it saw
 * and writes them onto matching rows through the dispatcher. The delete methods remove rows from
 * the database and then call RunFullRefresh, and the import popup does the same when it signals
 * closing. cts and syncTask are shared by StartSync, StopSync and the continuation that resets
 * them.
 */
#nullable enable
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using BasicUtils;
using BasicUtils.Interfaces;
using MSWData;
using MSWData.DataFactories;

namespace SupervisorDashboards.Prijem
{
	/// <summary>
	/// Interaction logic for DirektnoOdvajanje.xaml
	/// </summary>
	public partial class DirektnoOdvajanje : UserControl
	{
		/// <summary>
		/// Both are non-null only while a sync loop is running; the continuation set in StartSync
		/// nulls them when the loop ends, which is what StopSync polls for.
		/// </summary>
		private CancellationTokenSource cts = null;
		private Task syncTask = null;

		public static readonly DependencyProperty PriDobIDProperty =
			DependencyProperty.Register(nameof(PriDobID), typeof(int), typeof(DirektnoOdvajanje));

		public static readonly DependencyProperty StatusMessageProperty =
			DependencyProperty.Register(nameof(StatusMessage), typeof(string), typeof(DirektnoOdvajanje));

		public static readonly DependencyProperty OdvajanjeKolekcijaProperty =
			DependencyProperty.Register(nameof(OdvajanjeKolekcija), typeof(ListCollectionView), typeof(DirektnoOdvajanje));

		public static readonly DependencyProperty OdvajanjeListaProperty =
		DependencyProperty.Register(nameof(OdvajanjeLista), typeof(DirektnoOdvajanjeObservable<DirektnoOdvajanjeModel>), typeof(DirektnoOdvajanje));

		public int PriDobID
		{
			get { return (int)GetValue(PriDobIDProperty); }
			set { SetValue(PriDobIDProperty, value); }
		}

		public string StatusMessage
		{
			get { return (string)GetValue(StatusMessageProperty); }
			set { SetValue(StatusMessageProperty, value); }
		}

		public ListCollectionView OdvajanjeKolekcija
		{
			get { return (ListCollectionView)GetValue(OdvajanjeKolekcijaProperty); }
			set { SetValue(OdvajanjeKolekcijaProperty, value); }
		}

		public DirektnoOdvajanjeObservable<DirektnoOdvajanjeModel> OdvajanjeLista
		{
			get { return (DirektnoOdvajanjeObservable<DirektnoOdvajanjeModel>)GetValue(OdvajanjeListaProperty); }
			set { SetValue(OdvajanjeListaProperty, value); }
		}

		public static RoutedCommand HeaderCommand = new RoutedCommand();
		/// <summary>
		/// Dg_odvajanja_OnTargetUpdated uses these to color quantity cells: gray under the target,
		/// green equal to it, red over it.
		/// </summary>
		public static System.Windows.Media.Brush UnderBrush = Brushes.DarkGray;
		public static System.Windows.Media.Brush OkBrush = Brushes.DarkGreen;
		public static System.Windows.Media.Brush OverBrush = Brushes.DarkRed;
		public static System.Windows.Media.Brush NoBrush = Brushes.Violet;

		public DirektnoOdvajanje()
		{
			// InitCollection wraps OdvajanjeLista in a view, so the list must exist first.
			OdvajanjeLista = new DirektnoOdvajanjeObservable<DirektnoOdvajanjeModel>();
			InitCollection();
			InitializeComponent();
		}

		public DirektnoOdvajanje(int priDobID)
		{
			this.PriDobID = priDobID;
			this.OdvajanjeLista = new DirektnoOdvajanjeObservable<DirektnoOdvajanjeModel>();
			InitCollection();
			InitializeComponent();
			// The result is not awaited; with no sync running, nothing in RunFullRefresh yields,
			// so the load runs before the constructor returns.
			RunFullRefresh();
		}

		private void InitCollection()
		{
			// Grouping by brojIsporukeDob first and imeKupca second makes the customer the bottom
			// level, which CommandBinding_OnExecuted tells apart through IsBottomLevel.
			this.OdvajanjeKolekcija = new ListCollectionView(this.OdvajanjeLista);
			this.OdvajanjeKolekcija.GroupDescriptions.Add(new PropertyGroupDescription("brojIsporukeDob"));
			this.OdvajanjeKolekcija.GroupDescriptions.Add(new PropertyGroupDescription("imeKupca"));
		}

		public void StartSync()
		{
			// A call while a loop is already running does nothing.
			if (syncTask == null)
			{
				cts = new CancellationTokenSource();
				var token = cts.Token;
				// The outer task is created unstarted so syncTask and its continuation are set
				// before the loop can run; Unwrap makes syncTask finish when the async loop ends,
				// not at its first await.
				var outer = new Task<Task>(() => RunQtySync(token), token);
				syncTask = outer.Unwrap();
				syncTask.ContinueWith(state =>
				{
					cts = null;
					syncTask = null;
				});
				outer.Start();
			}
		}

		public async Task StopSync()
		{
			// Polls up to 100 times at 100 ms, so it gives up after about 10 seconds and returns
			// even if the loop is still running.
			int wait = 100;
			cts?.Cancel();
			while (wait-- > 0 && syncTask != null)
			{
				await Task.Delay(100);
			}
		}

		protected async Task RunQtySync(CancellationToken token)
		{
			// PriDobID is read once through the dispatcher, because a dependency property may only
			// be read on the UI thread; a new value takes effect only after the loop is restarted.
			int pdid = 0;
			DirektnoOdvajanjeObservable<DirektnoOdvajanjeModel>? redovi = null;
			// Holds the newest vreme seen so far; null on the first pass, so every group is read
			// once.
			DateTime? lastT = null;

			Dispatcher.Invoke(() => pdid = this.PriDobID);
			while (!token.IsCancellationRequested)
			{

				try
				{
					// fetch prilagodjenja 
					using (MSWEntities ent = ModelFactory.getMSWModel())
					{
						// For example, doID 7 with kolicina 2 at time t1 and 3 at t2 gives
						// kolicina 5, maxTime t2, cnt 2 when lastT is before t2, and is left out
						// when lastT equals t2.
						var qry = from dor in ent.DirektnoOdvojenaRoba
								  join dod in ent.DirektnoOdvajanje on dor.doID equals dod.doID
								  where dod.priDobID == pdid
								  group dor by dod.doID into grp
								  where  lastT == null || grp.Max(i => i.vreme)>lastT.Value
								  select new
								  {
									  doID = grp.Key,
									  kolicina = grp.Sum(i => i.kolicina),
									  maxTime = grp.Max(i => i.vreme),
									  cnt = grp.Count()
								  };
						// A cancellation during the query throws, so it lands in the catch, shows
						// the message and waits 10 seconds.
						var redList = await qry.ToListAsync(token);
						if (redList != null && redList.Any())
						{
							Dispatcher.Invoke( () => redovi = this.OdvajanjeLista);
							foreach ( var red in redList)
							{
								// Rows that are not in the current list are skipped. A full refresh
								// stops the sync and starts it again with an empty lastT, so every
								// total is read again for the new rows.
								DirektnoOdvajanjeModel? doItem = redovi.getItemByKey(red.doID);
								if(doItem !=null)
									Dispatcher.Invoke(() =>
									{
										// The model changes go through the dispatcher because the
										// rows are bound to the grid.
										doItem.odvKolicina = red.kolicina;
										doItem.odvVreme = red.maxTime;
										doItem.odvCount = red.cnt;
									});
							}
							// lastT moves only when something came back, so it always holds the
							// newest time seen.
							lastT = redList.Max(i => i.maxTime);
						}
					}
					// A successful pass clears any earlier error message.
					Dispatcher.Invoke(() => StatusMessage = null);
					await Task.Delay(1000);
				}
				catch (Exception ex)
				{
					Dispatcher.Invoke(() => StatusMessage = $"Došlo je do problema prilikom očitavanja količina. {ExceptionProcessing.ExtractMessage(ex)}");
					await Task.Delay(10000);
				}

			}
		}

		private async Task UcitajOdvajanja()
		{
			try
			{
				ClearPopup();

				// The import control is shown in overlay_ctl; its closing signal clears the
				// overlay and reloads the list.
				var ctl = new DirektnoOdvajanjeImport(this.PriDobID);
				((ISignalClosing)ctl).ClosingSignal += DirektnoOdvajanje_ClosingSignal;
				this.overlay_ctl.Items.Add(ctl);
				this.overlay_ctl.Visibility = Visibility.Visible;
			}
			catch (Exception ex)
			{
				this.StatusMessage = $"Došlo je do problema prilikom učitavanja liste odvajanja. {ExceptionProcessing.ExtractMessage(ex)}";
			}
		}

		protected async Task RunFullRefresh()
		{
			DirektnoOdvajanjeObservable<DirektnoOdvajanjeModel> lsta = this.OdvajanjeLista;
			await StopSync();
			try
			{
				using (MSWEntities ent = ModelFactory.getMSWModel())
				{
					// doRobeExist marks rows that already have separated goods.
					var doq = from doj in ent.DirektnoOdvajanje.Include("DirektnoOdvojenaRoba.Komadi").Include("Kupci")
							  where doj.priDobID == this.PriDobID
							  select new DirektnoOdvajanjeModel()
							  {
								  brojIsporukeDob = doj.brojIsporukeDob,
								  doID = doj.doID,
								  imeKupca = doj.Kupci.imeKupca,
								  kupacID = doj.Kupci.kupacID,
								  napomena = doj.napomena,
								  pBezMaterijala = doj.pBezMaterijala,
								  pOpisArtikla = doj.pOpisArtikla,
								  pReferenca = doj.pReferenca,
								  priDobID = doj.priDobID,
								  procenat = doj.procenat,
								  stampac = doj.stampac,
								  status = doj.status,
								  tipAmbalaze = doj.tipAmbalaze,
								  tipNaloga = doj.tipNaloga.ToString(),
								  tipRobe = doj.tipRobe,
								  zaOdvajanje = doj.zaOdvajanje,
								  doRobeExist = doj.DirektnoOdvojenaRoba.Count() > 0

							  };
					// The deferral is disposed at the end of this block, once the rows are in.
					using var odlozeno = this.OdvajanjeKolekcija.DeferRefresh();
					// The clear and the adds happen while the view's refresh is deferred, so the
					// grouping is rebuilt once.
					lsta.Clear();
					foreach (var red in doq)
					{
						// Each add is marshalled to the UI thread because the list is bound.
						Dispatcher.Invoke(() => lsta.Add(red));
					}

				}
				Dispatcher.Invoke(() => this.StatusMessage = null);
			}
			catch(Exception ex)
			{
				Dispatcher.Invoke(() => this.StatusMessage = $" Došlo je od problema prilikom učitavanja liste direktnih odvajanja. {ExceptionProcessing.ExtractMessage(ex)}");
			}
			// Runs after a success or an error, and the new loop starts with lastT empty.
			StartSync();
		}

		private async Task ClearOdvajanja(CollectionViewGroup? isporuka = null)
		{
			try
			{
				// Not awaited, so the delete can run while the old loop is still stopping; the
				// RunFullRefresh in finally awaits the stop.
				_ = StopSync();
				using (MSWEntities ent = ModelFactory.getMSWModel())
				{
					// Every row of this PriDobID is loaded and then filtered in memory.
					var lst = ent.DirektnoOdvajanje.Where(i => i.priDobID == this.PriDobID).ToList();
					// With a delivery group only the rows of that delivery are deleted.
					lst.RemoveAll(i => isporuka != null && !Equals(i.brojIsporukeDob, isporuka.Name));
					ent.DirektnoOdvajanje.RemoveRange(lst);
					await ent.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				this.StatusMessage = $"Došlo je do problema prilikom brisanja liste odvajanja. {ExceptionProcessing.ExtractMessage(ex)}";
			}
			finally
			{
				// In finally so the list is reloaded and the sync restarted whether or not the
				// delete worked.
				_ = RunFullRefresh();
			}
		}

		private async Task ClearOdvajanjaZaKupca(string imeKupca)
		{
			try
			{
				_ = StopSync();
				using (MSWEntities ent = ModelFactory.getMSWModel())
				{
					// The filter has no delivery term, so this customer's rows in every delivery
					// of this PriDobID are deleted.
					var lst = ent.DirektnoOdvajanje.Where(i => i.priDobID == this.PriDobID && i.Kupci.imeKupca == imeKupca).ToList();
					ent.DirektnoOdvajanje.RemoveRange(lst);
					await ent.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				this.StatusMessage = $"Došlo je do problema prilikom brisanja liste odvajanja. {ExceptionProcessing.ExtractMessage(ex)}";
			}
			finally
			{
				_ = RunFullRefresh();
			}
		}

		private void ClearPopup()
		{
			// Removes the overlay items from the front until none are left, then hides the
			// overlay.
			while (this.overlay_ctl.Items.Count > 0)
			{
				this.overlay_ctl.Items.RemoveAt(0);
			}
			this.overlay_ctl.Visibility = Visibility.Collapsed;
		}

		private void DirektnoOdvajanje_ClosingSignal(object? sender, EventArgs e)
		{
			ClearPopup();
			_ = RunFullRefresh();
		}

		private async void Btn_clear_OnClick(object sender, RoutedEventArgs e)
		{
			await ClearOdvajanja();
		}

		private async void Btn_ucitaj_OnClick(object sender, RoutedEventArgs e)
		{
			await UcitajOdvajanja();
		}

		private async void CommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// The parameter must be a CollectionViewGroup; bottom-level groups are named by the
			// customer.
			var cg = (CollectionViewGroup)e.Parameter;
			if (cg.IsBottomLevel)
			{
				await ClearOdvajanjaZaKupca(((string)cg.Name));
			}
			else
			{
				// The upper level is the delivery group, so only that delivery's rows are cleared.
				await ClearOdvajanja(cg);
			}
		}

		private void Dg_odvajanja_OnTargetUpdated(object sender, DataTransferEventArgs e)
		{
			// Fires on binding updates inside the grid; only text cells of the odvKolicina column
			// are recolored.
			if (e.OriginalSource is TextBlock)
			{
				var txt = (TextBlock)e.OriginalSource;
				if (txt.Parent is DataGridCell)
				{
					var cell = (DataGridCell)txt.Parent;
					var oda = (DirektnoOdvajanjeModel)txt.DataContext;

					if (cell.Column.SortMemberPath == "odvKolicina")
					{
						// With zaOdvajanje 10, an odvKolicina of 10 gives green, 12 gives red and
						// 8 gives gray.
						if (oda.zaOdvajanje == oda.odvKolicina)
						{
							cell.Foreground = OkBrush;
						}
						else if (oda.zaOdvajanje < oda.odvKolicina)
						{
							cell.Foreground = OverBrush;
						}
						else
							cell.Foreground = UnderBrush;
					}
				}
			}
		}
	}
}
