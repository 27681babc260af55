/*
 * Drives a WPF screen that scores each operator's work over a date range and can export the result
 * to an Excel workbook. The constructor sets the date range and loads the coefficient table KList
 * from the database. A refresh click runs LoadData, which awaits seven stored-procedure loaders in
 * a fixed order and merges their per-operator results into KDataList by uID. Each loader queries
 * on a pool thread but reads KList back on the UI thread. IzveziUExcel writes a six-row block per
 * KDataList item, with formulas that recompute points from the current coefficients.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using MSWData;
using MSWData.DataFactories;
using MSWData.Performanse;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Style.XmlAccess;
using Application = System.Windows.Application;

namespace SupervisorDashboards.Performanse
{
    /// <summary>
    /// Interaction logic for Performanse.xaml
    /// </summary>
    public partial class Performanse
    {
        /// <summary>
        /// True while LoadData is running. LoadData clears it on success, and the click handlers'
        /// catch blocks clear it when a load throws.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty =
            DependencyProperty.Register(nameof(IsDataLoading), typeof(bool), typeof(Performanse));

        public static readonly DependencyProperty IsCoEditingProperty =
            DependencyProperty.Register(nameof(IsCoEditing), typeof(bool), typeof(Performanse));

        public static readonly DependencyProperty IsPerfLoadingProperty =
            DependencyProperty.Register(nameof(IsPerfLoading), typeof(bool), typeof(Performanse));

        /// <summary>
        /// Marks that the date range or a text box changed since the last load. The two date
        /// callbacks and TextBoxBase_OnTextChanged set it. Only LoadData clears it, and it does so
        /// at its start, so it stays false even when that load later fails.
        /// </summary>
        public static readonly DependencyProperty IsRefreshPendingProperty =
            DependencyProperty.Register(nameof(IsRefreshPending), typeof(bool), typeof(Performanse));
        
        /// <summary>
        /// Maps a coefficient key to its Koeficijent; LoadKList seeds the keys 11–14, 21–24 up to
        /// 81–84, then 91, 92 and 65. No default value is registered, so it stays null until
        /// LoadKList creates the dictionary.
        /// </summary>
        public static readonly DependencyProperty KListProperty =
            DependencyProperty.Register(nameof(KList), typeof(Dictionary<short, Koeficijent>), typeof(Performanse));

        /// <summary>
        /// After a load this holds one PDataItem per operator id. LoadData clears and refills this
        /// same instance and never assigns a new collection.
        /// </summary>
        public static readonly DependencyProperty KDataListProperty =
            DependencyProperty.Register(nameof(KDataList), typeof(ObservableCollection<PDataItem>), typeof(Performanse));

        /// <summary>
        /// Both date properties register a change callback. WPF calls it only when the new value
        /// differs from the stored one, so setting the same date again does not flag a refresh.
        /// </summary>
        public static readonly DependencyProperty StartDateProperty =
            DependencyProperty.Register(nameof(StartDate), typeof(DateTime), typeof(Performanse),
                new PropertyMetadata(startDateCB));

        public static readonly DependencyProperty EndDateProperty =
            DependencyProperty.Register(nameof(EndDate), typeof(DateTime), typeof(Performanse),
                new PropertyMetadata(endDateCB));

        /// <summary>
        /// PGmin, PGmax and PGvalue form a step counter. LoadData resets it to the range 0..16 and
        /// advances it once per stage.
        /// </summary>
        public static readonly DependencyProperty PGminProperty =
            DependencyProperty.Register(nameof(PGmin), typeof(int), typeof(Performanse));

        public static readonly DependencyProperty PGmaxProperty =
            DependencyProperty.Register(nameof(PGmax), typeof(int), typeof(Performanse));

        public static readonly DependencyProperty PGvalueProperty =
            DependencyProperty.Register(nameof(PGvalue), typeof(int), typeof(Performanse));

        /// <summary>
        /// WPF metadata callbacks are static, so the control instance arrives as d and is cast
        /// back. Changing a date only flags a pending refresh; it never reloads data by itself.
        /// </summary>
        private static void startDateCB(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = (Performanse)d;
            uc.IsRefreshPending = true;
        }

        /// <summary>
        /// Mirror of startDateCB for EndDate: it only sets IsRefreshPending and does not load
        /// anything.
        /// </summary>
        private static void endDateCB(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = (Performanse)d;
            uc.IsRefreshPending = true;
        }


        /// <summary>
        /// The flags are cleared first and the dates are set afterwards. Both date properties start
        /// at DateTime's default, so each assignment is a real change and fires its callback. As a
        /// result IsRefreshPending is true when construction ends. LoadKList queries the database
        /// synchronously, so creating the control waits on that query.
        /// </summary>
        public Performanse()
        {
            IsDataLoading = false;
            IsRefreshPending = false;
            IsCoEditing = false;
            IsPerfLoading = false;
            EndDate = DateTime.Now;
            // Defaults to midnight on the first day of EndDate's month. For example, an EndDate at
            // 14:30 on the 17th gives the 1st of that month at 00:00.
            StartDate = new DateTime(EndDate.Year,EndDate.Month,1);
            KDataList = new ObservableCollection<PDataItem>();
            InitializeComponent();
            LoadKList();
        }

        public Dictionary<short, Koeficijent> KList
        {
            get => (Dictionary<short, Koeficijent>)GetValue(KListProperty);
            set => SetValue(KListProperty, value);
        }

        public ObservableCollection<PDataItem> KDataList
        {
            get => (ObservableCollection<PDataItem>)GetValue(KDataListProperty);
            set => SetValue(KDataListProperty, value);
        }
        
        public bool IsDataLoading
        {
            get => (bool)GetValue(IsDataLoadingProperty);
            set => SetValue(IsDataLoadingProperty, value);
        }

        public bool IsCoEditing
        {
            get => (bool)GetValue(IsCoEditingProperty);
            set => SetValue(IsCoEditingProperty, value);
        }

        public bool IsPerfLoading
        {
            get => (bool)GetValue(IsPerfLoadingProperty);
            set => SetValue(IsPerfLoadingProperty, value);
        }

        public bool IsRefreshPending
        {
            get => (bool)GetValue(IsRefreshPendingProperty);
            set => SetValue(IsRefreshPendingProperty, value);
        }

        public DateTime StartDate
        {
            get => (DateTime)GetValue(StartDateProperty);
            set => SetValue(StartDateProperty, value);
        }

        public DateTime EndDate
        {
            get => (DateTime)GetValue(EndDateProperty);
            set => SetValue(EndDateProperty, value);
        }

        public int PGmin
        {
            get => (int)GetValue(PGminProperty);
            set => SetValue(PGminProperty, value);
        }

        public int PGmax
        {
            get => (int)GetValue(PGmaxProperty);
            set => SetValue(PGmaxProperty, value);
        }

        public int PGvalue
        {
            get => (int)GetValue(PGvalueProperty);
            set => SetValue(PGvalueProperty, value);
        }


        #region Utils

        /// <summary>
        /// Makes sure the Koeficijenti table holds exactly 35 rows and mirrors them into KList. Any
        /// other row count, zero included, wipes the table and reseeds all 35 keys with value 1,
        /// which discards every stored coefficient. Keys come from the rows themselves, so a 35-row
        /// table with a repeated koeficijent makes KList.Add throw.
        /// </summary>
        private void LoadKList()
        {
            using var ent = ModelFactory.getMSWModel();
            
            // The rows are materialized here, so the count check and the later copy work on this
            // in-memory list.
            var lst = ent.Koeficijenti.ToList();

            // 35 is the size of the seeded set: 34 keys from the loop below plus key 65.
            if (lst.Count != 35)
            {
                // RemoveRange over the whole set deletes every row, and SaveChanges commits the
                // delete before reseeding. Clearing lst is what sends control into the reseed
                // branch.
                ent.Koeficijenti.RemoveRange(ent.Koeficijenti);
                ent.SaveChanges();
                lst.Clear();
            }
            // The dictionary is created only while still null; otherwise the existing instance is
            // cleared and refilled. PDataItem objects keep a reference to this same instance
            // through Koeficijenti.
            if (KList == null)
                KList = new Dictionary<short, Koeficijent>();
            if (!lst.Any())
            {
                Koeficijenti k = null;
                // Each key is (i % 4 + 1) + (floor(i / 4) + 1) * 10. For example, i = 0 gives 1 +
                // 10 = 11, i = 5 gives 2 + 20 = 22, i = 31 gives 4 + 80 = 84, i = 32 gives 91 and
                // i = 33 gives 92. The loop therefore yields 11–14 through 81–84, followed by 91
                // and 92.
                for (short i = 0; i < 34; i++)
                {
                    k = new Koeficijenti()
                    {
                        koeficijent = (short)((i % 4 + 1) + (Math.Floor((i / 4m)) + 1) * 10),
                        vrednost = 1m
                    };
                    ent.Koeficijenti.Add(k);
                }
                // Key 65 does not fit the loop's pattern, so it is added on its own to bring the
                // table to 35 rows.
                k = new Koeficijenti()
                {
                    koeficijent = 65,
                    vrednost = 1m
                };
                ent.Koeficijenti.Add(k);
                ent.SaveChanges();
                // After saving, the rows are read back so that lst holds what the database now
                // stores.
                lst = ent.Koeficijenti.ToList();
            }

            KList.Clear();
            foreach (var item in lst)
            {
                // The dictionary key and Koeficijent.index both take the row's koeficijent; value
                // takes vrednost. Every later KList[key] lookup in this class depends on these
                // keys being present.
                KList.Add(item.koeficijent, new Koeficijent() { index = item.koeficijent, value = item.vrednost });
            }
        }

        /// <summary>
        /// Writes every KList entry back to Koeficijenti with a single SaveChanges. A row with the
        /// same koeficijent gets the new vrednost, and a key with no matching row is inserted. Rows
        /// whose key is not in KList are left as they are. The method runs synchronously on the
        /// calling thread.
        /// </summary>
        private void SaveKList()
        {
            using var ent = ModelFactory.getMSWModel();
            foreach (var item in KList)
            {
                // The lookup is rebuilt from a fresh query for each entry. The entities it returns
                // are tracked by ent, which is how the change to vrednost reaches SaveChanges.
                var kol = ent.Koeficijenti.ToDictionary(i => i.koeficijent, p => p);
                if (kol.ContainsKey(item.Key))
                {
                    kol[item.Key].vrednost = item.Value.value;
                }
                else
                {
                    ent.Koeficijenti.Add(new Koeficijenti
                        { koeficijent = item.Key, vrednost = item.Value.value });
                }
            }
            // All changes are committed at once. If this throws, OSveziK_OnClick reports the error
            // and never starts LoadData, while KList keeps the edited values in memory.
            ent.SaveChanges();
        }

        /// <summary>
        /// Rebuilds KDataList for the current StartDate..EndDate. It awaits LoadUsers and then the
        /// seven loaders one after another. After each loader, every returned operator id either
        /// creates a PDataItem (first time seen) or updates the existing one, filling only the
        /// fields with that source's prefix. Continuations resume on the UI thread, so KDataList
        /// and the dependency properties are changed there. Any exception escapes to the click
        /// handler, leaving IsDataLoading true and the counter wherever it stopped.
        /// </summary>
        private async Task LoadData()
        {
            // Scale for the ispunjeno_p ratios below. For example, if a ratio holds 0.85, the
            // matching ...ispProc field gets 85.
            int mnozilacProcenta = 100;
            IsDataLoading = true;
            // The pending flag is cleared at the start, so a load that fails halfway still leaves
            // it false.
            IsRefreshPending = false;

            PGmin = 0;
            // PGvalue is incremented exactly 16 times below. That is once after LoadUsers, once
            // after the first loader, twice around each of the other six loaders (12), and once
            // before and once after the totals. So it ends equal to PGmax.
            PGmax = 16;
            PGvalue = 0;

            // Old results are removed before any query runs, so a failed load leaves the list only
            // partly rebuilt.
            KDataList.Clear();

            // Holds every uID already in KDataList; each merge loop uses it to decide between
            // creating and updating. It is filled together with KDataList, so the later Where
            // lookup always finds an item.
            HashSet<short> loaded = new HashSet<short>();

            short[] acts = {7, 8 };
            // Widens the range to whole days: StartDate's time drops to 00:00:00 and EndDate's
            // time becomes 23:59:59. A range that starts and ends on the same day therefore covers
            // that full day.
            DateTime startDate = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, 0, 0, 0);
            DateTime endDate = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day, 23, 59, 59);

            // The users dictionary is keyed by uID. An operator id returned by a procedure but
            // absent from Korisnici gets no name.
            var users = await LoadUsers();
            //ulaganje robe

            PGvalue++;

            // stT and eT time only the first loader, and the elapsed TimeSpan goes to the debug
            // output.
            DateTime stT = DateTime.Now;
            //in
            var lst = await LoadUlaganjaStanice(acts, startDate, endDate);
            DateTime eT = DateTime.Now;
            var t = eT - stT;
            System.Diagnostics.Debug.WriteLine("Load : " + t + " sek.");
            PGvalue++;
            // This merge step repeats for every source. A new uID gets a PDataItem whose operater
            // comes from users and whose Koeficijenti is the shared KList instance. A known uID is
            // found with a linear search over KDataList. Loader results are dictionaries, so one
            // source never writes the same operator twice.
            foreach (var itm in lst)
            {
                short il = itm.Key;
                PDataItem pdi;
                if (!loaded.Contains(il))
                {
                    loaded.Add(il);
                    pdi = new PDataItem
                    {
                        uID = il,
                        operater = users.GetValueOrDefault(il)?.ime,
                        Koeficijenti = KList
                    };

                    KDataList.Add(pdi);
                }
                else
                {
                    pdi = KDataList.Where(i => i.uID == il).FirstOrDefault();
                }

                var sp = itm.Value;
                //stanice
                pdi.US_brojPikova_ispunjeno = sp?.BrojPikova?.ispunjeno ?? 0;
                // Each field falls back to 0 when the value, its PTuple or the whole SkupPodataka
                // is null. The rates, points and hours come from members the loader never sets
                // itself (isp_po_satu, poen, vremeH, zbirPoena).
                pdi.US_tezina_ispunjeno = sp?.Masa?.ispunjeno ?? 0;
                pdi.US_brojDokumenata_ispunjeno = sp?.BrojDokumenata?.ispunjeno ?? 0;
                pdi.US_brojLinija_ispunjeno = sp?.BrojLinija?.ispunjeno ?? 0;
                pdi.US_brojPikova_poSatu = sp?.BrojPikova?.isp_po_satu ?? 0;
                pdi.US_tezina_poSatu = sp?.Masa?.isp_po_satu ?? 0;
                pdi.US_brojDokumenata_poSatu = sp?.BrojDokumenata?.isp_po_satu ?? 0;
                pdi.US_brojLinija_poSatu = sp?.BrojLinija?.isp_po_satu ?? 0;
                pdi.US_brojPikova_poen = sp?.BrojPikova?.poen ?? 0;
                pdi.US_tezina_poen = sp?.Masa?.poen ?? 0;
                pdi.US_brojDokumenata_poen = sp?.BrojDokumenata?.poen ?? 0;
                pdi.US_brojLinija_poen = sp?.BrojLinija?.poen ?? 0;
                // Hours for a source are read from the BrojPikova tuple only. Every loader gives
                // all tuples of a row the same vreme value, taken from column 2.
                pdi.US_vremeTotal_H = sp?.BrojPikova?.vremeH ?? 0;
                pdi.US_zbir_poena = sp?.zbirPoena ?? 0;
            }
            //MOB ispravno
            PGvalue++;
            // Mobile receipts with the correct quantity go into the UMOk_ fields, using the same
            // create-or-update rule.
            var lst2 = await LoadUlaganjeMobOk(acts, startDate, endDate);
            PGvalue++;
            foreach (var itm in lst2)
            {
                short il = itm.Key;
                PDataItem pdi;
                if (!loaded.Contains(il))
                {
                    loaded.Add(il);
                    pdi = new PDataItem
                    {
                        uID = il,
                        operater = users.GetValueOrDefault(il)?.ime,
                        Koeficijenti = KList
                    };

                    KDataList.Add(pdi);
                }
                else
                {
                    // The id was added to loaded when its item was created, so this search cannot
                    // return null.
                    pdi = KDataList.Where(i => i.uID == il).FirstOrDefault();
                }

                var sp = itm.Value;

                pdi.UMOk_brojPikova_ispunjeno = sp?.BrojPikova?.ispunjeno ?? 0;
                pdi.UMOk_tezina_ispunjeno = sp?.Masa?.ispunjeno ?? 0;
                pdi.UMOk_brojDokumenata_ispunjeno = sp?.BrojDokumenata?.ispunjeno ?? 0;
                pdi.UMOk_brojLinija_ispunjeno = sp?.BrojLinija?.ispunjeno ?? 0;
                pdi.UMOk_brojPikova_poSatu = sp?.BrojPikova?.isp_po_satu ?? 0;
                pdi.UMOk_tezina_poSatu = sp?.Masa?.isp_po_satu ?? 0;
                pdi.UMOk_brojDokumenata_poSatu = sp?.BrojDokumenata?.isp_po_satu ?? 0;
                pdi.UMOk_brojLinija_poSatu = sp?.BrojLinija?.isp_po_satu ?? 0;
                pdi.UMOk_brojPikova_poen = sp?.BrojPikova?.poen ?? 0;
                pdi.UMOk_tezina_poen = sp?.Masa?.poen ?? 0;
                pdi.UMOk_brojDokumenata_poen = sp?.BrojDokumenata?.poen ?? 0;
                pdi.UMOk_brojLinija_poen = sp?.BrojLinija?.poen ?? 0;
                pdi.UMOk_vremeTotal_H = sp?.BrojPikova?.vremeH ?? 0;
                pdi.UMOk_zbir_poena = sp?.zbirPoena ?? 0;
            }
            //MOB manjak
            PGvalue++;
            // LoadUlaganjeMobManjak results fill the UMMo_ fields.
            var lst3 = await LoadUlaganjeMobManjak(acts, startDate, endDate);
            PGvalue++;
            foreach (var itm in lst3)
            {
                short il = itm.Key;
                PDataItem pdi;
                if (!loaded.Contains(il))
                {
                    loaded.Add(il);
                    pdi = new PDataItem
                    {
                        uID = il,
                        operater = users.GetValueOrDefault(il)?.ime,
                        Koeficijenti = KList
                    };

                    KDataList.Add(pdi);
                }
                else
                {
                    pdi = KDataList.Where(i => i.uID == il).FirstOrDefault();
                }

                var sp = itm.Value;

                pdi.UMMo_brojPikova_ispunjeno = sp?.BrojPikova?.ispunjeno ?? 0;
                pdi.UMMo_tezina_ispunjeno = sp?.Masa?.ispunjeno ?? 0;
                pdi.UMMo_brojDokumenata_ispunjeno = sp?.BrojDokumenata?.ispunjeno ?? 0;
                pdi.UMMo_brojLinija_ispunjeno = sp?.BrojLinija?.ispunjeno ?? 0;
                pdi.UMMo_brojPikova_poSatu = sp?.BrojPikova?.isp_po_satu ?? 0;
                pdi.UMMo_tezina_poSatu = sp?.Masa?.isp_po_satu ?? 0;
                pdi.UMMo_brojDokumenata_poSatu = sp?.BrojDokumenata?.isp_po_satu ?? 0;
                pdi.UMMo_brojLinija_poSatu = sp?.BrojLinija?.isp_po_satu ?? 0;
                pdi.UMMo_brojPikova_poen = sp?.BrojPikova?.poen ?? 0;
                pdi.UMMo_tezina_poen = sp?.Masa?.poen ?? 0;
                pdi.UMMo_brojDokumenata_poen = sp?.BrojDokumenata?.poen ?? 0;
                pdi.UMMo_brojLinija_poen = sp?.BrojLinija?.poen ?? 0;
                pdi.UMMo_vremeTotal_H = sp?.BrojPikova?.vremeH ?? 0;
                pdi.UMMo_zbir_poena = sp?.zbirPoena ?? 0;
            }

            PGvalue++;

            System.Diagnostics.Debug.WriteLine("Početak var4");
            // LoadUlaganjeMobVisak results fill the UMVi_ fields; the Debug lines only mark where
            // this call starts and ends.
            var lst4 = await LoadUlaganjeMobVisak(acts, startDate, endDate);
            System.Diagnostics.Debug.WriteLine("Kraj var4");
            PGvalue++;
            foreach (var itm in lst4)
            {
                short il = itm.Key;
                PDataItem pdi;
                if (!loaded.Contains(il))
                {
                    loaded.Add(il);
                    pdi = new PDataItem
                    {
                        uID = il,
                        operater = users.GetValueOrDefault(il)?.ime,
                        Koeficijenti = KList
                    };

                    KDataList.Add(pdi);
                }
                else
                {
                    pdi = KDataList.Where(i => i.uID == il).FirstOrDefault();
                }

                var sp = itm.Value;

                pdi.UMVi_brojPikova_ispunjeno = sp?.BrojPikova?.ispunjeno ?? 0;
                pdi.UMVi_tezina_ispunjeno = sp?.Masa?.ispunjeno ?? 0;
                pdi.UMVi_brojDokumenata_ispunjeno = sp?.BrojDokumenata?.ispunjeno ?? 0;
                pdi.UMVi_brojLinija_ispunjeno = sp?.BrojLinija?.ispunjeno ?? 0;
                pdi.UMVi_brojPikova_poSatu = sp?.BrojPikova?.isp_po_satu ?? 0;
                pdi.UMVi_tezina_poSatu = sp?.Masa?.isp_po_satu ?? 0;
                pdi.UMVi_brojDokumenata_poSatu = sp?.BrojDokumenata?.isp_po_satu ?? 0;
                pdi.UMVi_brojLinija_poSatu = sp?.BrojLinija?.isp_po_satu ?? 0;
                pdi.UMVi_brojPikova_poen = sp?.BrojPikova?.poen ?? 0;
                pdi.UMVi_tezina_poen = sp?.Masa?.poen ?? 0;
                pdi.UMVi_brojDokumenata_poen = sp?.BrojDokumenata?.poen ?? 0;
                pdi.UMVi_brojLinija_poen = sp?.BrojLinija?.poen ?? 0;
                pdi.UMVi_vremeTotal_H = sp?.BrojPikova?.vremeH ?? 0;
                pdi.UMVi_zbir_poena = sp?.zbirPoena ?? 0;
            }


            //isporuka robe

            //stanice
            System.Diagnostics.Debug.WriteLine("Početak var5");
            PGvalue++;
            // Delivery sources also carry zadato, ispunjeno_p and poen_p, so the ISTN_ and ISMo_
            // items get more fields than the receipt ones.
            var lst5 = await LoadIsporukaStanice(acts, startDate, endDate);
            System.Diagnostics.Debug.WriteLine("Kraj var5");
            PGvalue++;


            foreach (var itm in lst5)
            {
                short il = itm.Key;
                PDataItem pdi;
                if (!loaded.Contains(il))
                {
                    loaded.Add(il);
                    pdi = new PDataItem
                    {
                        uID = il,
                        operater = users.GetValueOrDefault(il)?.ime,
                        Koeficijenti = KList
                    };

                    KDataList.Add(pdi);
                }
                else
                {
                    pdi = KDataList.Where(i => i.uID == il).FirstOrDefault();
                }

                var sp = itm.Value;


                // For pikovi and masa the loader reads zadato from its own column. For linije and
                // dokumenti zadato repeats the ispunjeno column, so those pairs always match.
                pdi.ISTN_brojPikova_zadato = sp?.BrojPikova?.zadato ?? 0;
                pdi.ISTN_tezina_zadato = sp?.Masa?.zadato ?? 0;
                pdi.ISTN_brojDokumenata_zadato = sp?.BrojDokumenata?.zadato ?? 0;
                pdi.ISTN_brojLinija_zadato = sp?.BrojLinija?.zadato ?? 0;
                pdi.ISTN_brojPikova_ispunjeno = sp?.BrojPikova?.ispunjeno ?? 0;
                pdi.ISTN_tezina_ispunjeno = sp?.Masa?.ispunjeno ?? 0;
                pdi.ISTN_brojDokumenata_ispunjeno = sp?.BrojDokumenata?.ispunjeno ?? 0;
                pdi.ISTN_brojLinija_ispunjeno = sp?.BrojLinija?.ispunjeno ?? 0;
                pdi.ISTN_brojPikova_poSatu = sp?.BrojPikova?.isp_po_satu ?? 0;
                pdi.ISTN_tezina_poSatu = sp?.Masa?.isp_po_satu ?? 0;
                pdi.ISTN_brojDokumenata_poSatu = sp?.BrojDokumenata?.isp_po_satu ?? 0;
                pdi.ISTN_brojLinija_poSatu = sp?.BrojLinija?.isp_po_satu ?? 0;
                pdi.ISTN_brojPikova_poen = sp?.BrojPikova?.poen ?? 0;
                pdi.ISTN_tezina_poen = sp?.Masa?.poen ?? 0;
                pdi.ISTN_brojDokumenata_poen = sp?.BrojDokumenata?.poen ?? 0;
                pdi.ISTN_brojLinija_poen = sp?.BrojLinija?.poen ?? 0;
                pdi.ISTN_vremeTotal_H = sp?.BrojPikova?.vremeH ?? 0;
                // Percentages are stored scaled by mnozilacProcenta; a null ispunjeno_p gives 0
                // through the outer ??.
                pdi.ISTN_brojPikova_ispProc = (sp?.BrojPikova?.ispunjeno_p * mnozilacProcenta) ?? 0;
                pdi.ISTN_tezina_ispProc = (sp?.Masa?.ispunjeno_p * mnozilacProcenta) ?? 0;
                pdi.ISTN_brojLinija_ispProc = (sp?.BrojLinija?.ispunjeno_p * mnozilacProcenta) ?? 0;
                pdi.ISTN_brojDokumenata_ispProc = (sp?.BrojDokumenata?.ispunjeno_p * mnozilacProcenta) ?? 0;
                // poen_p values are copied as they are, with no scaling, unlike the percentages
                // above.
                pdi.ISTN_brojPikova_poen_p = sp?.BrojPikova?.poen_p ?? 0;
                pdi.ISTN_tezina_poen_p = sp?.Masa?.poen_p ?? 0;
                pdi.ISTN_brojLinija_poen_p = sp?.BrojLinija?.poen_p ?? 0;
                pdi.ISTN_brojDokumenata_poen_p = sp?.BrojDokumenata?.poen_p ?? 0;
                pdi.ISTN_zbir_poena = sp?.zbirPoena ?? 0;
            }

            System.Diagnostics.Debug.WriteLine("Početak var6");
            PGvalue++;
            // LoadIsporukaMob fills the ISMo_ fields with the same layout as the station delivery
            // fields.
            var lst6 = await LoadIsporukaMob(acts, startDate, endDate);
            PGvalue++;
            System.Diagnostics.Debug.WriteLine("Kraj var 6");

            foreach (var itm in lst6)
            {
                short il = itm.Key;
                PDataItem pdi;
                if (!loaded.Contains(il))
                {
                    loaded.Add(il);
                    pdi = new PDataItem
                    {
                        uID = il,
                        operater = users.GetValueOrDefault(il)?.ime,
                        Koeficijenti = KList
                    };

                    KDataList.Add(pdi);
                }
                else
                {
                    pdi = KDataList.Where(i => i.uID == il).FirstOrDefault();
                }

                var sp = itm.Value;

                pdi.ISMo_brojPikova_zadato = sp?.BrojPikova?.zadato ?? 0;
                pdi.ISMo_tezina_zadato = sp?.Masa?.zadato ?? 0;
                pdi.ISMo_brojDokumenata_zadato = sp?.BrojDokumenata?.zadato ?? 0;
                pdi.ISMo_brojLinija_zadato = sp?.BrojLinija?.zadato ?? 0;

                pdi.ISMo_brojPikova_ispunjeno = sp?.BrojPikova?.ispunjeno ?? 0;
                pdi.ISMo_tezina_ispunjeno = sp?.Masa?.ispunjeno ?? 0;
                pdi.ISMo_brojDokumenata_ispunjeno = sp?.BrojDokumenata?.ispunjeno ?? 0;
                pdi.ISMo_brojLinija_ispunjeno = sp?.BrojLinija?.ispunjeno ?? 0;
                pdi.ISMo_brojPikova_poSatu = sp?.BrojPikova?.isp_po_satu ?? 0;
                pdi.ISMo_tezina_poSatu = sp?.Masa?.isp_po_satu ?? 0;
                pdi.ISMo_brojDokumenata_poSatu = sp?.BrojDokumenata?.isp_po_satu ?? 0;
                pdi.ISMo_brojLinija_poSatu = sp?.BrojLinija?.isp_po_satu ?? 0;
                pdi.ISMo_brojPikova_poen = sp?.BrojPikova?.poen ?? 0;
                pdi.ISMo_tezina_poen = sp?.Masa?.poen ?? 0;
                pdi.ISMo_brojDokumenata_poen = sp?.BrojDokumenata?.poen ?? 0;
                pdi.ISMo_brojLinija_poen = sp?.BrojLinija?.poen ?? 0;
                pdi.ISMo_vremeTotal_H = sp?.BrojPikova?.vremeH ?? 0;
                pdi.ISMo_brojPikova_ispProc = (sp?.BrojPikova?.ispunjeno_p * mnozilacProcenta) ?? 0;
                pdi.ISMo_tezina_ispProc = (sp?.Masa?.ispunjeno_p * mnozilacProcenta) ?? 0;
                pdi.ISMo_brojLinija_ispProc = (sp?.BrojLinija?.ispunjeno_p * mnozilacProcenta) ?? 0;
                pdi.ISMo_brojDokumenata_ispProc = (sp?.BrojDokumenata?.ispunjeno_p * mnozilacProcenta) ?? 0;
                pdi.ISMo_brojPikova_poen_p = sp?.BrojPikova?.poen_p ?? 0;
                pdi.ISMo_tezina_poen_p = sp?.Masa?.poen_p ?? 0;
                pdi.ISMo_brojLinija_poen_p = sp?.BrojLinija?.poen_p ?? 0;
                pdi.ISMo_brojDokumenata_poen_p = sp?.BrojDokumenata?.poen_p ?? 0;
                pdi.ISMo_zbir_poena = sp?.zbirPoena ?? 0;
            }

            System.Diagnostics.Debug.WriteLine("Početak var7");
            PGvalue++;
            // LoadPopisMob supplies only pikovi and masa, so POMo_ has no linije, dokumenti,
            // zadato or percentage fields.
            var lst7 = await LoadPopisMob(acts, startDate, endDate);
            PGvalue++;
            System.Diagnostics.Debug.WriteLine("Kraj var7");
            foreach (var itm in lst7)
            {
                short il = itm.Key;
                PDataItem pdi;
                if (!loaded.Contains(il))
                {
                    loaded.Add(il);
                    pdi = new PDataItem
                    {
                        uID = il,
                        operater = users.GetValueOrDefault(il)?.ime,
                        Koeficijenti = KList
                    };

                    KDataList.Add(pdi);
                }
                else
                {
                    pdi = KDataList.Where(i => i.uID == il).FirstOrDefault();
                }

                var sp = itm.Value;

                pdi.POMo_brojPikova_ispunjeno = sp?.BrojPikova?.ispunjeno ?? 0;
                pdi.POMo_tezina_ispunjeno = sp?.Masa?.ispunjeno ?? 0;
                pdi.POMo_brojPikova_poSatu = sp?.BrojPikova?.isp_po_satu ?? 0;
                pdi.POMo_tezina_poSatu = sp?.Masa?.isp_po_satu ?? 0;
                pdi.POMo_brojPikova_poen = sp?.BrojPikova?.poen ?? 0;
                pdi.POMo_tezina_poen = sp?.Masa?.poen ?? 0;
                pdi.POMo_vremeTotal_H = sp?.BrojPikova?.vremeH ?? 0;
                pdi.POMo_zbir_poena = sp?.zbirPoena ?? 0;
            }


            PGvalue++;
            // Totals run over every item, so a source that never mentioned an operator contributes
            // whatever that PDataItem started with. For example, 3.5 hours in US_ and 2 hours in
            // ISMo_ with no other source give TotalVremena 5.5.
            foreach (var pdi in KDataList)
            {
                pdi.TotalPoena = pdi.US_zbir_poena + pdi.UMOk_zbir_poena + pdi.UMMo_zbir_poena + pdi.UMVi_zbir_poena +
                                 pdi.ISTN_zbir_poena + pdi.ISMo_zbir_poena + pdi.POMo_zbir_poena;

                pdi.TotalVremena = pdi.US_vremeTotal_H + pdi.UMOk_vremeTotal_H + pdi.UMMo_vremeTotal_H +
                                   pdi.UMVi_vremeTotal_H + pdi.ISTN_vremeTotal_H + pdi.ISMo_vremeTotal_H +
                                   pdi.POMo_vremeTotal_H;
            }

            PGvalue++;

            // Makes the grid re-read every row, so values written into items after they were added
            // to KDataList are shown.
            mainGrid.Items.Refresh();

            // Reached only when every step succeeded; on failure the click handler clears this
            // flag instead.
            IsDataLoading = false;
        }

        /// <summary>
        /// Reads every Korisnici row into a dictionary keyed by uID; a repeated uID would make
        /// ToDictionaryAsync throw. The using declaration disposes the context after the awaited
        /// query finishes. LoadData only reads ime from the result.
        /// </summary>
        private async Task<Dictionary<short, Korisnici>> LoadUsers()
        {
            using var ent = ModelFactory.getMSWModel();
            return await ent.Korisnici.ToDictionaryAsync(i => i.uID, u => u);
        }

        /// <summary>
        /// Station receipts. It runs MSW_SP_LoadUlaganjaStanice with the day-widened range and maps
        /// each row of the first result set to a SkupPodataka keyed by the operator id in column 1.
        /// Columns used: 2 time, 3 linije, 4 dokumenti, 5 pikovi, 6 masa. Only koef_i is filled,
        /// from keys 11–14; koef_i_p stays 0 and zadato is not set.
        /// </summary>
        private async Task<Dictionary<short, SkupPodataka>> LoadUlaganjaStanice(short[] acts, DateTime startTime,
            DateTime endTime)
        {
            Dictionary<short, SkupPodataka> retdic = new();

            // The blocking ADO.NET calls run on a pool thread so the UI thread stays free. retdic
            // is filled there and is read only after the await completes.
            await Task.Run(() =>
            {
                // Each loader opens its own connection from Preferences.SqlConnectionString, so
                // the seven loads share no connection state.
                using var conn = new SqlConnection(Preferences.SqlConnectionString);
                DataSet ds = new DataSet();
                using (var cmd = new SqlCommand("MSW_SP_LoadUlaganjaStanice", conn))
                {
                    try
                    {
                        conn.Open();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@PocetnoVreme", startTime));
                        cmd.Parameters.Add(new SqlParameter("@KrajVreme", endTime));
                        // CommandTimeout is in seconds, so 1200 allows each procedure up to 20
                        // minutes instead of the 30-second default.
                        cmd.CommandTimeout = 1200;
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        adapter.SelectCommand = cmd;
                        // Fill loads every result set the procedure returns into ds, but only
                        // Tables[0] is used. A procedure that returns no result set makes that
                        // index throw.
                        adapter.Fill(ds);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        // The finally block closes the connection on both success and failure; the
                        // using declaration disposes it as well when the lambda ends.
                        conn.Close();
                    }
                }

                var tab = ds.Tables[0];

                decimal k11 = default, k12 = default, k13 = default, k14 = default;

                // KList is a dependency property, and WPF allows GetValue only on the thread that
                // owns the control, so the coefficients are read synchronously through the
                // dispatcher. This works only because LoadData awaits the task instead of blocking
                // the UI thread; a blocking wait there would deadlock with this Invoke. A missing
                // key throws KeyNotFoundException.
                Dispatcher.Invoke(() =>
                {
                    k11 = KList[11].value;
                    k12 = KList[12].value;
                    k13 = KList[13].value;
                    k14 = KList[14].value;
                });

                foreach (DataRow row in tab.Rows)
                {
                    // Every value goes through ToString and Parse, so a DBNull column becomes an
                    // empty string and throws FormatException. A repeated operator id makes Add
                    // throw ArgumentException. Either one aborts the whole load. Parsing uses the
                    // current culture, the same culture ToString formatted with.
                    retdic.Add(short.Parse(row[1].ToString()), new SkupPodataka
                    {
                        TipAktivnosti = PTipoviAktivnosti.SR,
                        TipTerminala = PTipoviTerminala.CS,
                        Naziv = "Prijem robe",
                        Opis = "Ulaz robe registrovan na čekerskim stanicama",
                        BrojPikova = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[5].ToString()),
                            koef_i = k11,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        },
                        Masa = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[6].ToString()),
                            koef_i = k12,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        },
                        BrojLinija = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[3].ToString()),
                            koef_i = k13,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        },
                        BrojDokumenata = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[4].ToString()),
                            koef_i = k14,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        }
                    });
                }
            });

            return retdic;
        }

        /// <summary>
        /// Station deliveries. Columns used: 2 time, 3 linije, 4 pikovi ispunjeno, 5 pikovi zadato,
        /// 6 dokumenti, 7 masa ispunjeno, 8 masa zadato. Each tuple gets two coefficients: koef_i
        /// from keys 61–64 and koef_i_p from keys 51–54.
        /// </summary>
        private async Task<Dictionary<short, SkupPodataka>> LoadIsporukaStanice(short[] acts, DateTime startTime,
            DateTime endTime)
        {
            Dictionary<short, SkupPodataka> retdic = new();

            await Task.Run(() =>
            {
                using var conn = new SqlConnection(Preferences.SqlConnectionString);
                DataSet ds = new DataSet();
                using (var cmd = new SqlCommand("MSW_SP_LoadIsporukaStanice", conn))
                {
                    try
                    {
                        conn.Open();
                        cmd.CommandType = CommandType.StoredProcedure;
                        // For a stored procedure, SqlClient binds parameters by name. The names
                        // must match the procedure's, and the start/end pair is passed twice under
                        // different names.
                        cmd.Parameters.Add(new SqlParameter("@p__linq__0", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__1", endTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__2", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__3", endTime));

                        cmd.CommandTimeout = 1200;
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        adapter.SelectCommand = cmd;
                        adapter.Fill(ds);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }

                var tab = ds.Tables[0];

                decimal k51 = default, k52 = default, k53 = default, k54 = default;
                decimal k61 = default, k62 = default, k63 = default, k64 = default, k65 = default;

                // Reads both the 5x and 6x coefficients in a single dispatcher call, so the pool
                // thread waits on the UI thread only once.
                Dispatcher.Invoke(() =>
                {
                    k51 = KList[51].value;
                    k52 = KList[52].value;
                    k53 = KList[53].value;
                    k54 = KList[54].value;
                    k61 = KList[61].value;
                    k62 = KList[62].value;
                    k63 = KList[63].value;
                    k64 = KList[64].value;
                    k65 = KList[65].value;
                });

                foreach (DataRow row in tab.Rows)
                {
                    // Here column 3 feeds both ispunjeno and zadato of BrojLinija, and column 6
                    // feeds both of BrojDokumenata.
                    retdic.Add(short.Parse(row[1].ToString()), new SkupPodataka
                    {
                        TipAktivnosti = PTipoviAktivnosti.SR,
                        TipTerminala = PTipoviTerminala.CS,
                        Naziv = "Prijem robe",
                        Opis = "Ulaz robe registrovan na čekerskim stanicama",
                        BrojPikova = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[4].ToString()),
                            koef_i = k61,
                            koef_i_p = k51,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[5].ToString())
                        },
                        Masa = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[7].ToString()),
                            koef_i = k62,
                            koef_i_p = k52,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[8].ToString())
                        },
                        BrojLinija = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[3].ToString()),
                            koef_i = k63,
                            koef_i_p = k53,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[3].ToString())
                        },
                        BrojDokumenata = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[6].ToString()),
                            koef_i = k64,
                            koef_i_p = k54,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[6].ToString())
                        }
                    });
                }
            });

            return retdic;
        }

        /// <summary>
        /// Mobile receipts with the correct quantity. The column layout matches LoadUlaganjaStanice
        /// (3 linije, 4 dokumenti, 5 pikovi, 6 masa) and the coefficients come from keys 21–24.
        /// Here linije and dokumenti also copy their column into zadato.
        /// </summary>
        private async Task<Dictionary<short, SkupPodataka>> LoadUlaganjeMobOk(short[] acts, DateTime startTime,
            DateTime endTime)
        {
            Dictionary<short, SkupPodataka> retdic = new();

            await Task.Run(() =>
            {
                using var conn = new SqlConnection(Preferences.SqlConnectionString);
                DataSet ds = new DataSet();
                using (var cmd = new SqlCommand("MSW_SP_LoadUlaganjeMobOk", conn))
                {
                    try
                    {
                        conn.Open();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@PocetnoVreme", startTime));
                        cmd.Parameters.Add(new SqlParameter("@KrajVreme", endTime));

                        cmd.CommandTimeout = 1200;
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        adapter.SelectCommand = cmd;
                        adapter.Fill(ds);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }

                var tab = ds.Tables[0];

                decimal k21 = default, k22 = default, k23 = default, k24 = default;

                // Same dispatcher read as the other loaders, this time for keys 21–24.
                Dispatcher.Invoke(() =>
                {
                    k21 = KList[21].value;
                    k22 = KList[22].value;
                    k23 = KList[23].value;
                    k24 = KList[24].value;
                });

                foreach (DataRow row in tab.Rows)
                {
                    retdic.Add(short.Parse(row[1].ToString()), new SkupPodataka
                    {
                        TipAktivnosti = PTipoviAktivnosti.SR,
                        TipTerminala = PTipoviTerminala.CS,
                        Naziv = "Ulaganje robe - tačna količina",
                        Opis = "Ulaganje robe mobilnim terminalima - tačna količina",
                        BrojPikova = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[5].ToString()),
                            koef_i = k21,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        },
                        Masa = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[6].ToString()),
                            koef_i = k22,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        },
                        BrojLinija = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[3].ToString()),
                            koef_i = k23,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[3].ToString())
                        },
                        BrojDokumenata = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[4].ToString()),
                            koef_i = k24,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[4].ToString())
                        }
                    });
                }
            });

            return retdic;
        }

        /// <summary>
        /// Mobile receipts with a shortage. The column order differs from LoadUlaganjeMobOk: 3
        /// linije, 4 pikovi, 5 dokumenti, 6 masa. The coefficients come from keys 31–34, and the
        /// start/end pair is passed twice.
        /// </summary>
        private async Task<Dictionary<short, SkupPodataka>> LoadUlaganjeMobManjak(short[] acts, DateTime startTime,
            DateTime endTime)
        {
            Dictionary<short, SkupPodataka> retdic = new();

            await Task.Run(() =>
            {
                using var conn = new SqlConnection(Preferences.SqlConnectionString);
                DataSet ds = new DataSet();
                using (var cmd = new SqlCommand("MSW_SP_LoadUlaganjeMobManjak", conn))
                {
                    try
                    {
                        conn.Open();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@p__linq__0", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__1", endTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__2", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__3", endTime));

                        cmd.CommandTimeout = 1200;
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        adapter.SelectCommand = cmd;
                        adapter.Fill(ds);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }

                var tab = ds.Tables[0];

                decimal k31 = default, k32 = default, k33 = default, k34 = default;

                // Reads keys 31–34 on the UI thread before the rows are mapped.
                Dispatcher.Invoke(() =>
                {
                    k31 = KList[31].value;
                    k32 = KList[32].value;
                    k33 = KList[33].value;
                    k34 = KList[34].value;
                });

                foreach (DataRow row in tab.Rows)
                {
                    retdic.Add(short.Parse(row[1].ToString()), new SkupPodataka
                    {
                        TipAktivnosti = PTipoviAktivnosti.SR,
                        TipTerminala = PTipoviTerminala.CS,
                        Naziv = "Ulaganje robe - manjak",
                        Opis = "Ulaganje robe mobilnim terminalima - manjak",
                        BrojPikova = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[4].ToString()),
                            koef_i = k31,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        },
                        Masa = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[6].ToString()),
                            koef_i = k32,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        },
                        BrojLinija = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[3].ToString()),
                            koef_i = k33,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[3].ToString())
                        },
                        BrojDokumenata = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[5].ToString()),
                            koef_i = k34,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[5].ToString())
                        }
                    });
                }
            });

            return retdic;
        }

        /// <summary>
        /// Mobile receipts with a surplus. It uses the same column order as LoadUlaganjeMobManjak
        /// (3 linije, 4 pikovi, 5 dokumenti, 6 masa) and coefficients from keys 41–44.
        /// </summary>
        private async Task<Dictionary<short, SkupPodataka>> LoadUlaganjeMobVisak(short[] acts, DateTime startTime,
            DateTime endTime)
        {
            Dictionary<short, SkupPodataka> retdic = new();

            await Task.Run(() =>
            {
                using var conn = new SqlConnection(Preferences.SqlConnectionString);
                DataSet ds = new DataSet();
                using (var cmd = new SqlCommand("MSW_SP_LoadUlaganjeMobVisak", conn))
                {
                    try
                    {
                        conn.Open();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@p__linq__0", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__1", endTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__2", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__3", endTime));

                        cmd.CommandTimeout = 1200;
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        adapter.SelectCommand = cmd;
                        adapter.Fill(ds);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }

                var tab = ds.Tables[0];

                decimal k41 = default, k42 = default, k43 = default, k44 = default;

                // Reads keys 41–44 on the UI thread before the rows are mapped.
                Dispatcher.Invoke(() =>
                {
                    k41 = KList[41].value;
                    k42 = KList[42].value;
                    k43 = KList[43].value;
                    k44 = KList[44].value;
                });

                foreach (DataRow row in tab.Rows)
                {
                    retdic.Add(short.Parse(row[1].ToString()), new SkupPodataka
                    {
                        TipAktivnosti = PTipoviAktivnosti.SR,
                        TipTerminala = PTipoviTerminala.CS,
                        Naziv = "Ulaganje robe - višak",
                        Opis = "Ulaganje robe mobilnim terminalima - višak",
                        BrojPikova = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[4].ToString()),
                            koef_i = k41,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        },
                        Masa = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[6].ToString()),
                            koef_i = k42,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString())
                        },
                        BrojLinija = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[3].ToString()),
                            koef_i = k43,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[3].ToString())
                        },
                        BrojDokumenata = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[5].ToString()),
                            koef_i = k44,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[5].ToString())
                        }
                    });
                }
            });

            return retdic;
        }

        /// <summary>
        /// Mobile deliveries. The column layout matches LoadIsporukaStanice (2 time, 3 linije, 4/5
        /// pikovi, 6 dokumenti, 7/8 masa). koef_i comes from keys 81–84 and koef_i_p from keys
        /// 71–74.
        /// </summary>
        private async Task<Dictionary<short, SkupPodataka>> LoadIsporukaMob(short[] acts, DateTime startTime,
            DateTime endTime)
        {
            Dictionary<short, SkupPodataka> retdic = new();

            await Task.Run(() =>
            {
                using var conn = new SqlConnection(Preferences.SqlConnectionString);
                DataSet ds = new DataSet();
                using (var cmd = new SqlCommand("MSW_SP_LoadIsporukaMob", conn))
                {
                    try
                    {
                        conn.Open();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@p__linq__0", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__1", endTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__2", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__3", endTime));

                        cmd.CommandTimeout = 1200;
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        adapter.SelectCommand = cmd;
                        adapter.Fill(ds);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }

                var tab = ds.Tables[0];

                decimal k71 = default, k72 = default, k73 = default, k74 = default;
                decimal k81 = default, k82 = default, k83 = default, k84 = default;

                // Reads the eight coefficients 71–74 and 81–84 in one dispatcher call.
                Dispatcher.Invoke(() =>
                {
                    k71 = KList[71].value;
                    k72 = KList[72].value;
                    k73 = KList[73].value;
                    k74 = KList[74].value;
                    k81 = KList[81].value;
                    k82 = KList[82].value;
                    k83 = KList[83].value;
                    k84 = KList[84].value;
                });

                foreach (DataRow row in tab.Rows)
                {
                    retdic.Add(short.Parse(row[1].ToString()), new SkupPodataka
                    {
                        TipAktivnosti = PTipoviAktivnosti.SR,
                        TipTerminala = PTipoviTerminala.CS,
                        Naziv = "Ulaganje robe - višak",
                        Opis = "Ulaganje robe mobilnim terminalima - višak",
                        BrojPikova = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[4].ToString()),
                            koef_i = k81,
                            koef_i_p = k71,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[5].ToString())
                        },
                        Masa = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[7].ToString()),
                            koef_i = k82,
                            koef_i_p = k72,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[8].ToString())
                        },
                        BrojLinija = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[3].ToString()),
                            koef_i = k83,
                            koef_i_p = k73,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[3].ToString())
                        },
                        BrojDokumenata = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[6].ToString()),
                            koef_i = k84,
                            koef_i_p = k74,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = decimal.Parse(row[6].ToString())
                        }
                    });
                }
            });

            return retdic;
        }

        /// <summary>
        /// Mobile stock counts. Only pikovi (column 3) and masa (column 5) are mapped, with
        /// coefficients 91 and 92 and zadato fixed at 0. BrojLinija and BrojDokumenata are left
        /// unset, which LoadData never reads for this source.
        /// </summary>
        private async Task<Dictionary<short, SkupPodataka>> LoadPopisMob(short[] acts, DateTime startTime,
            DateTime endTime)
        {
            Dictionary<short, SkupPodataka> retdic = new();

            await Task.Run(() =>
            {
                using var conn = new SqlConnection(Preferences.SqlConnectionString);
                DataSet ds = new DataSet();
                using (var cmd = new SqlCommand("MSW_SP_LoadPopisMob", conn))
                {
                    try
                    {
                        conn.Open();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@p__linq__0", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__1", endTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__2", startTime));
                        cmd.Parameters.Add(new SqlParameter("@p__linq__3", endTime));

                        cmd.CommandTimeout = 1200;
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        adapter.SelectCommand = cmd;
                        adapter.Fill(ds);
                    }
                    catch (Exception ex)
                    {
                        throw ex;

                    }
                    finally
                    {
                        conn.Close();
                    }
                }

                var tab = ds.Tables[0];

                decimal k91 = default, k92 = default;

                // Only two keys are needed here, 91 and 92.
                Dispatcher.Invoke(() =>
                {
                    k91 = KList[91].value;
                    k92 = KList[92].value;
                });

                foreach (DataRow row in tab.Rows)
                {
                    retdic.Add(short.Parse(row[1].ToString()), new SkupPodataka
                    {
                        TipAktivnosti = PTipoviAktivnosti.SR,
                        TipTerminala = PTipoviTerminala.CS,
                        Naziv = "Popis Robe",
                        Opis = "Popis robe mobilnim terminalima",
                        BrojPikova = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[3].ToString()),
                            koef_i = k91,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = 0m
                        },
                        Masa = new PTuple
                        {
                            ispunjeno = decimal.Parse(row[5].ToString()),
                            koef_i = k92,
                            koef_i_p = default,
                            Naziv = "",
                            Opis = "",
                            vreme = long.Parse(row[2].ToString()),
                            zadato = 0m
                        }
                    });
                }
            });

            return retdic;

        }

        #endregion

        #region Events

        /// <summary>
        /// Loaded does no work. Data is fetched only when one of the refresh buttons is clicked.
        /// </summary>
        async
        private void Performanse_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// In this async void handler, the try/catch is the only place that catches LoadData
        /// failures; without it the exception would be raised on the dispatcher. It resets
        /// IsDataLoading, which LoadData leaves true when it throws.
        /// </summary>
        private async void OsveziD_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                await LoadData();
            }
            catch (Exception ex)
            {
                IsDataLoading = false;
                MessageBox.Show("Došlo je do problema prilikom učitavanja podataka. " + ex.Message);
            }
        }

        /// <summary>
        /// Saves the coefficients first and then reloads, so the loaders read the saved values. If
        /// the save throws, no reload happens and the edited KList stays in memory unsaved.
        /// </summary>
        private async void OSveziK_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveKList();
                await LoadData();
            }
            catch (Exception ex)
            {
                IsDataLoading = false;
                MessageBox.Show("Došlo je do problema prilikom čuvanja koeficijenata i učitavanja podataka. " + ex.Message);
            }
        }

        /// <summary>
        /// Any text edit only flags a pending refresh and loads nothing.
        /// </summary>
        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsRefreshPending = true;
        }

        /// <summary>
        /// Selects the whole text when the box gains focus, so typing replaces the value.
        /// </summary>
        private void KText_OnGotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Selects the whole text again on mouse up, so a click into the box also ends with
        /// everything selected.
        /// </summary>
        private void KText_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Context-menu entry point; IvzeziXlsItem_Click calls the same export.
        /// </summary>
        private void ContextExcelExport_OnClick(object sender, RoutedEventArgs e)
        {
            IzveziUExcel();
        }

        /// <summary>
        /// Builds one worksheet in memory, writes a six-row block per KDataList item, then asks for
        /// a file and saves only if one was chosen. Rows 1–2 hold the group and section titles,
        /// written once. Each block has a column-header row, four data rows (pikovi, težina,
        /// linije, dokumenti) and a totals row. Point cells are Excel formulas over the exported
        /// counts and the current KList values, not the points LoadData computed. Any failure,
        /// including the save, ends in a message box instead of propagating.
        /// </summary>
        private void IzveziUExcel()
        {
            try
            {
                // The package is disposed when the method ends, so cancelling the file dialog
                // discards the workbook.
                using var ep = new ExcelPackage();
                // Stays false until the first block has written title rows 1–2; later blocks then
                // skip those merges.
                var singleRowHeader = false;
                System.Drawing.Color colHCLDark = System.Drawing.Color.DarkGreen;
                System.Drawing.Color colHCLLight = System.Drawing.Color.LightGreen;
                System.Drawing.Color colHCDDark = System.Drawing.Color.DarkBlue;
                System.Drawing.Color colHCDLight = System.Drawing.Color.LightBlue;
                System.Drawing.Color colHCPDark = System.Drawing.Color.DarkMagenta;
                System.Drawing.Color colHCPLight = System.Drawing.Color.LightPink;

                // Six named styles in all. Dark fills with white text are used for the group
                // titles in row 1, and light fills with black text for the section titles in row
                // 2. Receipts use green, deliveries blue, and stock counts magenta or pink.
                ExcelNamedStyleXml StyleUlaganjeIsporukaTitleDark = ep.Workbook.Styles.CreateNamedStyle("UlaganjeDark");
                StyleUlaganjeIsporukaTitleDark.Style.Fill.PatternType = ExcelFillStyle.Solid;
                StyleUlaganjeIsporukaTitleDark.Style.Font.Color.SetColor(System.Drawing.Color.White);
                StyleUlaganjeIsporukaTitleDark.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                StyleUlaganjeIsporukaTitleDark.Style.Fill.BackgroundColor.SetColor(colHCLDark);

                ExcelNamedStyleXml StyleIsporukaTitleDark = ep.Workbook.Styles.CreateNamedStyle("IsporukaDark");
                StyleIsporukaTitleDark.Style.Fill.PatternType = ExcelFillStyle.Solid;
                StyleIsporukaTitleDark.Style.Font.Color.SetColor(System.Drawing.Color.White);
                StyleIsporukaTitleDark.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                StyleIsporukaTitleDark.Style.Fill.BackgroundColor.SetColor(colHCDDark);

                ExcelNamedStyleXml StylePopisTitleDark = ep.Workbook.Styles.CreateNamedStyle("PopisDark");
                StylePopisTitleDark.Style.Fill.PatternType = ExcelFillStyle.Solid;
                StylePopisTitleDark.Style.Font.Color.SetColor(System.Drawing.Color.White);
                StylePopisTitleDark.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                StylePopisTitleDark.Style.Fill.BackgroundColor.SetColor(colHCPDark);
                
                ExcelNamedStyleXml StyleUlaganjeIsporukaTitleLight = ep.Workbook.Styles.CreateNamedStyle("UlaganjeLight");
                StyleUlaganjeIsporukaTitleLight.Style.Font.Color.SetColor(System.Drawing.Color.Black);
                StyleUlaganjeIsporukaTitleLight.Style.Fill.PatternType = ExcelFillStyle.Solid;
                StyleUlaganjeIsporukaTitleLight.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                StyleUlaganjeIsporukaTitleLight.Style.Fill.BackgroundColor.SetColor(colHCLLight);

                ExcelNamedStyleXml StyleIsporukaTitleLight = ep.Workbook.Styles.CreateNamedStyle("IsporukaLight");
                StyleIsporukaTitleLight.Style.Font.Color.SetColor(System.Drawing.Color.Black);
                StyleIsporukaTitleLight.Style.Fill.PatternType = ExcelFillStyle.Solid;
                StyleIsporukaTitleLight.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                StyleIsporukaTitleLight.Style.Fill.BackgroundColor.SetColor(colHCDLight);

                ExcelNamedStyleXml StylePopisTitleLight = ep.Workbook.Styles.CreateNamedStyle("PopisLight");
                StylePopisTitleLight.Style.Font.Color.SetColor(System.Drawing.Color.Black);
                StylePopisTitleLight.Style.Fill.PatternType = ExcelFillStyle.Solid;
                StylePopisTitleLight.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                StylePopisTitleLight.Style.Fill.BackgroundColor.SetColor(colHCPLight);

                // With 1-based worksheets switched on, the ternary always picks index 1, the sheet
                // just added.
                ep.Compatibility.IsWorksheets1Based = true;
                ep.Workbook.Worksheets.Add("Performanse pikera");
                var worksheet = ep.Workbook.Worksheets[ep.Compatibility.IsWorksheets1Based ? 1 : 0];
                worksheet.Select();

                // Works on a snapshot list, so later changes to KDataList do not affect this
                // export.
                var lstItems = KDataList.ToList();
                // ir starts at 3, the first block's header row below the two title rows; ic tracks
                // the current column.
                var ir = 3;
                var ic = 1;

                var iStartCIdx = ic;
                var iStartRIdx = ir;

                // Column where each data row starts; inside the loop it becomes 3, the column that
                // holds the row labels.
                var iStartCIdxUlIsp = 1;

                // Row 2 holds the section titles and row 1, one above it, holds the group titles.
                var iStartRIdxUlIsp = 2;

                // Both are set inside the loop and used afterwards for auto-fit. They stay 0 when
                // there are no items.
                var iSumCIdx = 0;
                var iLastRIdx = 0;

                // Collects the seven time cells from the current block's pikovi row. It is cleared
                // for each item and summed into the hours total.
                var addresses = new List<ExcelAddress>();

                // Gray style for the uID and Operater headers, covering rows 1–2 of columns 1–2.
                using (var headerRange = worksheet.Cells[iStartRIdxUlIsp - 1, 1, iStartRIdxUlIsp, 2])
                {
                    headerRange.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    headerRange.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.DarkGray);
                    headerRange.Style.Font.Color.SetColor(System.Drawing.Color.Black);
                    headerRange.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    headerRange.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    headerRange.Style.WrapText = true;
                }

                worksheet.Cells[iStartRIdxUlIsp, 1].Value = "uID";
                worksheet.Cells[iStartRIdxUlIsp, 2].Value = "Operater";

                foreach (var item in lstItems)
                {
                    addresses.Clear();
                    ic = 1;

                    worksheet.Cells[ir, ic].Value = item.uID;
                    worksheet.Cells[ir, ++ic].Value = item.operater;
                    // Row labels go in column 3, on the four rows below the header row.
                    // iStartCIdxUlIsp becomes 3, the column every data row restarts from.
                    GenerisiRowHeadere(worksheet, ir, ++ic);
                    iStartCIdxUlIsp = ic;

                    // Writes four five-column receipt sections, each followed by a label column.
                    // Headers take columns 4–8, 10–14, 16–20 and 22–26, with label copies in 9,
                    // 15, 21 and 27. Each helper returns the last column it wrote, and the next
                    // call starts from there.
                    for (int i = 0; i < 4; i++)
                    {
                        ic = GenerisiUS_ColHeadere(worksheet, ir, ic + 1, (short)(i + 1));
                        GenerisiRowHeadere(worksheet, ir, ++ic);
                    }

                    for (int i = 0; i < 2; i++)
                    {
                        // Two nine-column delivery sections follow. The first is 28–36 with
                        // numbers 5 and 6, the second 38–46 with 7 and 8, and label columns sit at
                        // 37 and 47. i*2+5 gives 5 and 7; i*2+6 gives 6 and 8.
                        ic = GenerisiIS_ColHeadere(worksheet, ir, ic + 1, (short)(i * 2 + 5), (short)(i * 2 + 6));
                        GenerisiRowHeadere(worksheet, ir, ++ic);
                    }

                    // The popis headers take columns 48–52.
                    ic = GenerisiPS_ColHeadere(worksheet, ir, ic + 1, 9);
                    // Back to column 3 and one row down, which is the block's first data row
                    // (pikovi).
                    ic = iStartCIdxUlIsp;
                    ir++;

                    // First data row of the block, which is the top of every SUM range in this
                    // block.
                    iStartRIdx = ir;
                    iStartCIdx = ic;
                    var interCl = ic;


                    // With ic = 3 the station receipt section fills column 4 (ispunjeno), 5
                    // (hours), 6 (per hour) and 7 (coefficient 11). Column 8 gets a formula
                    // multiplying 4 by 7. The -4 and -1 offsets must stay in step with the header
                    // order from GenerisiUS_ColHeadere.
                    worksheet.Cells[ir, ic + 1].Value = item.US_brojPikova_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.US_vremeTotal_H;
                    // Each section's time cell from this row goes into addresses for the hours
                    // total.
                    addresses.Add(worksheet.Cells[ir, ic + 2]);
                    worksheet.Cells[ir, ic + 3].Value = item.US_brojPikova_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[11].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    if (!singleRowHeader)
                    {
                        // Merges the section title across the section's columns in row 2, here
                        // 3–8. These merges run only for the first block.
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp, interCl, iStartRIdxUlIsp, ic + 5])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StyleUlaganjeIsporukaTitleLight.Name;
                            rg3.Value = "Prijem robe na stanicama.";
                        }
                    }

                    interCl = ic + 6;


                    worksheet.Cells[ir, ic + 7].Value = item.UMOk_brojPikova_ispunjeno;
                    worksheet.Cells[ir, ic + 8].Value = item.UMOk_vremeTotal_H;
                    addresses.Add(worksheet.Cells[ir, ic + 8]);
                    worksheet.Cells[ir, ic + 9].Value = item.UMOk_brojPikova_poSatu;
                    worksheet.Cells[ir, ic + 10].Value = KList[21].value;
                    worksheet.Cells[ir, ic + 11].Formula = worksheet.Cells[ir, ic + 11 - 4].Address + " * " +
                                                           worksheet.Cells[ir, ic + 11 - 1].Address;

                    if (!singleRowHeader)
                    {
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp, interCl, iStartRIdxUlIsp, ic + 11])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StyleUlaganjeIsporukaTitleLight.Name;
                            rg3.Value = "Prijem robe na mobilnim terminalima - ispravno.";
                        }
                        // The row-1 group title "Prijem robe" spans from iStartCIdx (3) through
                        // column 14.
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp - 1, iStartCIdx, iStartRIdxUlIsp - 1, ic + 11])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StyleUlaganjeIsporukaTitleDark.Name;
                            rg3.Value = "Prijem robe";
                        }
                    }

                    interCl = ic + 12;


                    worksheet.Cells[ir, ic + 13].Value = item.UMMo_brojPikova_ispunjeno;
                    worksheet.Cells[ir, ic + 14].Value = item.UMMo_vremeTotal_H;
                    addresses.Add(worksheet.Cells[ir, ic + 14]);
                    worksheet.Cells[ir, ic + 15].Value = item.UMMo_brojPikova_poSatu;
                    worksheet.Cells[ir, ic + 16].Value = KList[31].value;
                    worksheet.Cells[ir, ic + 17].Formula = worksheet.Cells[ir, ic + 17 - 4].Address + " * " +
                                                           worksheet.Cells[ir, ic + 17 - 1].Address;

                    if (!singleRowHeader)
                    {
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp, interCl, iStartRIdxUlIsp, ic + 17])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StyleUlaganjeIsporukaTitleLight.Name;
                            rg3.Value = "Prijem robe na mobilnim terminalima - manjak.";
                        }
                    }

                    interCl = ic + 18;

                    worksheet.Cells[ir, ic + 19].Value = item.UMVi_brojPikova_ispunjeno;
                    worksheet.Cells[ir, ic + 20].Value = item.UMVi_vremeTotal_H;
                    addresses.Add(worksheet.Cells[ir, ic + 20]);
                    worksheet.Cells[ir, ic + 21].Value = item.UMVi_brojPikova_poSatu;
                    worksheet.Cells[ir, ic + 22].Value = KList[41].value;
                    worksheet.Cells[ir, ic + 23].Formula = worksheet.Cells[ir, ic + 23 - 4].Address + " * " +
                                                           worksheet.Cells[ir, ic + 23 - 1].Address;

                    if (!singleRowHeader)
                    {
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp, interCl, iStartRIdxUlIsp, ic + 23])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StyleUlaganjeIsporukaTitleLight.Name;
                            rg3.Value = "Prijem robe na mobilnim terminalima - višak.";
                        }
                    }

                    interCl = ic + 24;

                    // iStartCIdx moves to 27 so that the delivery group title starts there.
                    iStartCIdx = interCl;

                    // Station delivery fills columns 28–36: zadato, ispunjeno, ispunjeno %, hours,
                    // per hour, coefficient 51, then Poen 5 = column 30 × 33 (percentage ×
                    // coefficient), coefficient 61, and Poen 6 = column 29 × 35 (ispunjeno ×
                    // coefficient).
                    worksheet.Cells[ir, ic + 25].Value = item.ISTN_brojPikova_zadato;
                    worksheet.Cells[ir, ic + 26].Value = item.ISTN_brojPikova_ispunjeno;
                    worksheet.Cells[ir, ic + 27].Value = item.ISTN_brojPikova_ispProc;
                    worksheet.Cells[ir, ic + 28].Value = item.ISTN_vremeTotal_H;
                    addresses.Add(worksheet.Cells[ir, ic + 28]);
                    worksheet.Cells[ir, ic + 29].Value = item.ISTN_brojPikova_poSatu;
                    worksheet.Cells[ir, ic + 30].Value = KList[51].value;
                    worksheet.Cells[ir, ic + 31].Formula = worksheet.Cells[ir, ic + 31 - 4].Address + " * " +
                                                           worksheet.Cells[ir, ic + 31 - 1].Address;
                    worksheet.Cells[ir, ic + 32].Value = KList[61].value;
                    worksheet.Cells[ir, ic + 33].Formula = worksheet.Cells[ir, ic + 33 - 7].Address + " * " +
                                                           worksheet.Cells[ir, ic + 33 - 1].Address;

                    if (!singleRowHeader)
                    {
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp, interCl, iStartRIdxUlIsp, ic + 33])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StyleIsporukaTitleLight.Name;
                            rg3.Value = "Isporuka robe sa stanica";
                        }
                    }

                    interCl = ic + 34;

                    // Mobile delivery repeats the same nine-column pattern in columns 38–46, using
                    // coefficients 71 and 81.
                    worksheet.Cells[ir, ic + 35].Value = item.ISMo_brojPikova_zadato;
                    worksheet.Cells[ir, ic + 36].Value = item.ISMo_brojPikova_ispunjeno;
                    worksheet.Cells[ir, ic + 37].Value = item.ISMo_brojPikova_ispProc;
                    worksheet.Cells[ir, ic + 38].Value = item.ISMo_vremeTotal_H;
                    addresses.Add(worksheet.Cells[ir, ic + 38]);
                    worksheet.Cells[ir, ic + 39].Value = item.ISMo_brojPikova_poSatu;
                    worksheet.Cells[ir, ic + 40].Value = KList[71].value;
                    worksheet.Cells[ir, ic + 41].Formula = worksheet.Cells[ir, ic + 41 - 4].Address + " * " +
                                                           worksheet.Cells[ir, ic + 41 - 1].Address;
                    worksheet.Cells[ir, ic + 42].Value = KList[81].value;
                    worksheet.Cells[ir, ic + 43].Formula = worksheet.Cells[ir, ic + 43 - 7].Address + " * " +
                                                           worksheet.Cells[ir, ic + 43 - 1].Address;

                    if (!singleRowHeader)
                    {
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp, interCl, iStartRIdxUlIsp, ic + 43])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StyleIsporukaTitleLight.Name;
                            rg3.Value = "Isporuka robe sa mobilnih terminala";
                        }
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp - 1, iStartCIdx, iStartRIdxUlIsp - 1, ic + 43])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StyleIsporukaTitleDark.Name;
                            rg3.Value = "Isporuka robe";
                        }
                    }

                    interCl = ic + 44;

                    iStartCIdx = interCl;

                    // Stock counts fill columns 48–52, with coefficient 91 and Poen = column 48 ×
                    // 51.
                    worksheet.Cells[ir, ic + 45].Value = item.POMo_brojPikova_ispunjeno;
                    worksheet.Cells[ir, ic + 46].Value = item.POMo_vremeTotal_H;
                    addresses.Add(worksheet.Cells[ir, ic + 46]);
                    worksheet.Cells[ir, ic + 47].Value = item.POMo_brojPikova_poSatu;
                    worksheet.Cells[ir, ic + 48].Value = KList[91].value;
                    worksheet.Cells[ir, ic + 49].Formula = worksheet.Cells[ir, ic + 49 - 4].Address + " * " +
                                                           worksheet.Cells[ir, ic + 49 - 1].Address;

                    if (!singleRowHeader)
                    {
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp, interCl, iStartRIdxUlIsp, ic + 49])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StylePopisTitleLight.Name;
                            rg3.Value = "Popis robe na mobilnim terminalima";
                        }
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp - 1, iStartCIdx, iStartRIdxUlIsp - 1, ic + 49])
                        {
                            rg3.Merge = true;
                            rg3.StyleName = StylePopisTitleDark.Name;
                            rg3.Value = "Popis robe";
                        }
                        // The three total headers take columns 53, 54 and 55, each merged over
                        // rows 1–2.
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp - 1, ic + 50, iStartRIdxUlIsp, ic + 50])
                        {
                            rg3.Merge = true;
                            rg3.Style.Fill.PatternType = ExcelFillStyle.Solid;
                            rg3.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.DarkGray);
                            rg3.Style.Font.Color.SetColor(System.Drawing.Color.Black);
                            rg3.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            rg3.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            rg3.Value = "Ukupno poena";
                            rg3.Style.WrapText = true;
                        }
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp - 1, ic + 51, iStartRIdxUlIsp, ic + 51])
                        {
                            rg3.Merge = true;
                            rg3.Style.Fill.PatternType = ExcelFillStyle.Solid;
                            rg3.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.DarkGray);
                            rg3.Style.Font.Color.SetColor(System.Drawing.Color.Black);
                            rg3.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            rg3.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            rg3.Value = "Ukupno vremena";
                            rg3.Style.WrapText = true;
                        }
                        using (var rg3 = worksheet.Cells[iStartRIdxUlIsp - 1, ic + 52, iStartRIdxUlIsp, ic + 52])
                        {
                            rg3.Merge = true;
                            rg3.Style.Fill.PatternType = ExcelFillStyle.Solid;
                            rg3.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.DarkGray);
                            rg3.Style.Font.Color.SetColor(System.Drawing.Color.Black);
                            rg3.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                            rg3.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                            rg3.Value = "Poena po času";
                            rg3.Style.WrapText = true;
                        }

                        // Set after the first block, so every later block skips all the title
                        // merges above.
                        singleRowHeader = true;
                    }

                    ic = iStartCIdxUlIsp;

                    // Second data row: weight (težina), using coefficients 12, 22, 32, 42, 52/62,
                    // 72/82 and 92.
                    ir++;

                    worksheet.Cells[ir, ic + 1].Value = item.US_tezina_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.US_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.US_tezina_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[12].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    // This row advances ic by each section's width, 6 for receipts and 10 for
                    // deliveries including the label column. It lands on the same columns the
                    // pikovi row addressed with fixed offsets.
                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.UMOk_tezina_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.UMOk_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.UMOk_tezina_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[22].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.UMMo_tezina_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.UMMo_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.UMMo_tezina_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[32].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.UMVi_tezina_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.UMVi_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.UMVi_tezina_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[42].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    ic = ic + 6;
                    // Delivery in this row repeats the nine-column pattern. Poen uses column ic+3
                    // (percentage) and Poen-second uses ic+2 (ispunjeno).
                    worksheet.Cells[ir, ic + 1].Value = item.ISTN_tezina_zadato;
                    worksheet.Cells[ir, ic + 2].Value = item.ISTN_tezina_ispunjeno;
                    worksheet.Cells[ir, ic + 3].Value = item.ISTN_tezina_ispProc;
                    worksheet.Cells[ir, ic + 4].Value = item.ISTN_vremeTotal_H;
                    worksheet.Cells[ir, ic + 5].Value = item.ISTN_tezina_poSatu;
                    worksheet.Cells[ir, ic + 6].Value = KList[52].value;
                    worksheet.Cells[ir, ic + 7].Formula = worksheet.Cells[ir, ic + 7 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 7 - 1].Address;
                    worksheet.Cells[ir, ic + 8].Value = KList[62].value;
                    worksheet.Cells[ir, ic + 9].Formula = worksheet.Cells[ir, ic + 9 - 7].Address + " * " +
                                                          worksheet.Cells[ir, ic + 9 - 1].Address;

                    ic = ic + 10;
                    worksheet.Cells[ir, ic + 1].Value = item.ISMo_tezina_zadato;
                    worksheet.Cells[ir, ic + 2].Value = item.ISMo_tezina_ispunjeno;
                    worksheet.Cells[ir, ic + 3].Value = item.ISMo_tezina_ispProc;
                    worksheet.Cells[ir, ic + 4].Value = item.ISMo_vremeTotal_H;
                    worksheet.Cells[ir, ic + 5].Value = item.ISMo_tezina_poSatu;
                    worksheet.Cells[ir, ic + 6].Value = KList[72].value;
                    worksheet.Cells[ir, ic + 7].Formula = worksheet.Cells[ir, ic + 7 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 7 - 1].Address;
                    worksheet.Cells[ir, ic + 8].Value = KList[82].value;
                    worksheet.Cells[ir, ic + 9].Formula = worksheet.Cells[ir, ic + 9 - 7].Address + " * " +
                                                          worksheet.Cells[ir, ic + 9 - 1].Address;

                    ic = ic + 10;
                    worksheet.Cells[ir, ic + 1].Value = item.POMo_tezina_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.POMo_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.POMo_tezina_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[92].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    // Popis has only two data rows, so its point sum covers the pikovi and težina
                    // rows of column 52. It is placed three rows down, in the block's totals row.
                    // In the first block this sums rows 4–5 into row 8.
                    worksheet.Cells[ir + 3, ic + 5].Formula =
                        $"SUM({new ExcelAddress(iStartRIdx, ic + 5, ir, ic + 5).Address})";

                    // Column 53 is the first total column: points, then hours in 54 and points per
                    // hour in 55.
                    iSumCIdx = ic + 6;

                    ic = iStartCIdxUlIsp;

                    ir++;

                    // Third data row: linije. There is no popis section here because POMo has no
                    // linije.
                    worksheet.Cells[ir, ic + 1].Value = item.US_brojLinija_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.US_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.US_brojLinija_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[13].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.UMOk_brojLinija_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.UMOk_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.UMOk_brojLinija_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[23].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.UMMo_brojLinija_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.UMMo_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.UMMo_brojLinija_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[33].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.UMVi_brojLinija_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.UMVi_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.UMVi_brojLinija_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[43].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.ISTN_brojLinija_zadato;
                    worksheet.Cells[ir, ic + 2].Value = item.ISTN_brojLinija_ispunjeno;
                    worksheet.Cells[ir, ic + 3].Value = item.ISTN_brojLinija_ispProc;
                    worksheet.Cells[ir, ic + 4].Value = item.ISTN_vremeTotal_H;
                    worksheet.Cells[ir, ic + 5].Value = item.ISTN_brojLinija_poSatu;
                    worksheet.Cells[ir, ic + 6].Value = KList[53].value;
                    worksheet.Cells[ir, ic + 7].Formula = worksheet.Cells[ir, ic + 7 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 7 - 1].Address;
                    worksheet.Cells[ir, ic + 8].Value = KList[63].value;
                    worksheet.Cells[ir, ic + 9].Formula = worksheet.Cells[ir, ic + 9 - 7].Address + " * " +
                                                          worksheet.Cells[ir, ic + 9 - 1].Address;

                    ic = ic + 10;
                    worksheet.Cells[ir, ic + 1].Value = item.ISMo_brojLinija_zadato;
                    worksheet.Cells[ir, ic + 2].Value = item.ISMo_brojLinija_ispunjeno;
                    worksheet.Cells[ir, ic + 3].Value = item.ISMo_brojLinija_ispProc;
                    worksheet.Cells[ir, ic + 4].Value = item.ISMo_vremeTotal_H;
                    worksheet.Cells[ir, ic + 5].Value = item.ISMo_brojLinija_poSatu;
                    worksheet.Cells[ir, ic + 6].Value = KList[73].value;
                    worksheet.Cells[ir, ic + 7].Formula = worksheet.Cells[ir, ic + 7 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 7 - 1].Address;
                    worksheet.Cells[ir, ic + 8].Value = KList[83].value;
                    worksheet.Cells[ir, ic + 9].Formula = worksheet.Cells[ir, ic + 9 - 7].Address + " * " +
                                                          worksheet.Cells[ir, ic + 9 - 1].Address;

                    ic = iStartCIdxUlIsp;

                    ir++;

                    // Fourth data row: dokumenti. Each receipt section's Poen column is summed
                    // over all four data rows into the totals row; in the first block column 8
                    // sums rows 4–7 into row 8.
                    worksheet.Cells[ir, ic + 1].Value = item.US_brojDokumenata_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.US_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.US_brojDokumenata_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[14].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;
                    worksheet.Cells[ir + 1, ic + 5].Formula =
                        $"SUM({new ExcelAddress(iStartRIdx, ic + 5, ir, ic + 5).Address})";

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.UMOk_brojDokumenata_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.UMOk_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.UMOk_brojDokumenata_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[24].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;
                    worksheet.Cells[ir + 1, ic + 5].Formula =
                        $"SUM({new ExcelAddress(iStartRIdx, ic + 5, ir, ic + 5).Address})";

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.UMMo_brojDokumenata_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.UMMo_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.UMMo_brojDokumenata_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[34].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;
                    worksheet.Cells[ir + 1, ic + 5].Formula =
                        $"SUM({new ExcelAddress(iStartRIdx, ic + 5, ir, ic + 5).Address})";

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.UMVi_brojDokumenata_ispunjeno;
                    worksheet.Cells[ir, ic + 2].Value = item.UMVi_vremeTotal_H;
                    worksheet.Cells[ir, ic + 3].Value = item.UMVi_brojDokumenata_poSatu;
                    worksheet.Cells[ir, ic + 4].Value = KList[44].value;
                    worksheet.Cells[ir, ic + 5].Formula = worksheet.Cells[ir, ic + 5 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 5 - 1].Address;
                    worksheet.Cells[ir + 1, ic + 5].Formula =
                        $"SUM({new ExcelAddress(iStartRIdx, ic + 5, ir, ic + 5).Address})";

                    ic = ic + 6;
                    worksheet.Cells[ir, ic + 1].Value = item.ISTN_brojDokumenata_zadato;
                    worksheet.Cells[ir, ic + 2].Value = item.ISTN_brojDokumenata_ispunjeno;
                    worksheet.Cells[ir, ic + 3].Value = item.ISTN_brojDokumenata_ispProc;
                    worksheet.Cells[ir, ic + 4].Value = item.ISTN_vremeTotal_H;
                    worksheet.Cells[ir, ic + 5].Value = item.ISTN_brojDokumenata_poSatu;
                    worksheet.Cells[ir, ic + 6].Value = KList[54].value;
                    worksheet.Cells[ir, ic + 7].Formula = worksheet.Cells[ir, ic + 7 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 7 - 1].Address;
                    worksheet.Cells[ir, ic + 8].Value = KList[64].value;
                    worksheet.Cells[ir, ic + 9].Formula = worksheet.Cells[ir, ic + 9 - 7].Address + " * " +
                                                          worksheet.Cells[ir, ic + 9 - 1].Address;
                    // For station deliveries only the Poen 6 column (36) gets a sum; the
                    // percentage-based Poen 5 column is not totalled.
                    worksheet.Cells[ir + 1, ic + 9].Formula =
                        $"SUM({new ExcelAddress(iStartRIdx, ic + 9, ir, ic + 9).Address})";

                    ic = ic + 10;
                    worksheet.Cells[ir, ic + 1].Value = item.ISMo_brojDokumenata_zadato;
                    worksheet.Cells[ir, ic + 2].Value = item.ISMo_brojDokumenata_ispunjeno;
                    worksheet.Cells[ir, ic + 3].Value = item.ISMo_brojDokumenata_ispProc;
                    worksheet.Cells[ir, ic + 4].Value = item.ISMo_vremeTotal_H;
                    worksheet.Cells[ir, ic + 5].Value = item.ISMo_brojDokumenata_poSatu;
                    worksheet.Cells[ir, ic + 6].Value = KList[74].value;
                    worksheet.Cells[ir, ic + 7].Formula = worksheet.Cells[ir, ic + 7 - 4].Address + " * " +
                                                          worksheet.Cells[ir, ic + 7 - 1].Address;
                    worksheet.Cells[ir, ic + 8].Value = KList[84].value;
                    worksheet.Cells[ir, ic + 9].Formula = worksheet.Cells[ir, ic + 9 - 7].Address + " * " +
                                                          worksheet.Cells[ir, ic + 9 - 1].Address;
                    // Likewise, only the Poen 8 column (46) is totalled for mobile deliveries.
                    worksheet.Cells[ir + 1, ic + 9].Formula =
                        $"SUM({new ExcelAddress(iStartRIdx, ic + 9, ir, ic + 9).Address})";

                    // The block total in column 53 sums the totals row from column 3 to 52. That
                    // range holds only the seven section sums, in columns 8, 14, 20, 26, 36, 46
                    // and 52.
                    worksheet.Cells[ir + 1, iSumCIdx].Formula =
                        $"SUM({new ExcelAddress(ir + 1, iStartCIdxUlIsp, ir + 1, iSumCIdx - 1).Address})";
                    // The hours total joins the collected cells' string forms, their addresses,
                    // into one comma-separated SUM.
                    worksheet.Cells[ir + 1, iSumCIdx + 1].Formula =
                        $"SUM({string.Join(",", addresses)})";
                    // Points per hour = column 53 / column 54; an operator with zero hours shows
                    // #DIV/0! in Excel.
                    worksheet.Cells[ir + 1, iSumCIdx + 2].Formula =
                        $"{worksheet.Cells[ir + 1, iSumCIdx].Address} / {worksheet.Cells[ir + 1, iSumCIdx + 1].Address} ";

                    // Records the dokumenti row. Adding 2 then skips the totals row to reach the
                    // next header row, so the first block uses rows 3–8 and the second starts at
                    // 9.
                    iLastRIdx = ir;

                    ir += 2;
                }

                // Auto-fits columns 1–53 over rows 3 to the last totals row; column 55 lies
                // outside that range.
                using (var allData = worksheet.Cells[iStartRIdxUlIsp + 1, 1, iLastRIdx + 1, iSumCIdx])
                {
                    allData.AutoFitColumns();
                }

                // SelectFile returns null when no file was chosen, and then nothing is written.
                var fi = SelectFile();
                if (fi != null)
                    ep.SaveAs(fi);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Došlo je do problem prilikom generisanja excel fajla." + ex.Message);
            }
        }

        /// <summary>
        /// Uses an OpenFileDialog with CheckFileExists off as a save picker, so a new file name can
        /// be typed. It starts in Preferences.dataPath and offers only .xlsx in the filter. It
        /// returns null when the dialog is not confirmed or the name is empty.
        /// </summary>
        private System.IO.FileInfo SelectFile()
        {

            System.IO.FileInfo fi = null;
            try
            {
                string fileName = null;
                System.Windows.Forms.OpenFileDialog ofdlg = new System.Windows.Forms.OpenFileDialog();
                ofdlg.Multiselect = false;
                ofdlg.CheckFileExists = false;
                ofdlg.Filter = "Excel fajl|*.xlsx";
                ofdlg.InitialDirectory = Preferences.dataPath;
                if (ofdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = ofdlg.FileName;
                    if (!string.IsNullOrEmpty(fileName))
                        fi = new System.IO.FileInfo(fileName);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return fi;
        }

        /// <summary>
        /// Writes the four measure labels downward in column ci, starting one row below ri. Their
        /// order matches the data rows the export fills: pikovi, težina, linije, dokumenti.
        /// </summary>
        private void GenerisiRowHeadere(ExcelWorksheet ews, int ri, int ci)
        {
            ews.Cells[++ri, ci].Value = "Broj pikova";
            ews.Cells[++ri, ci].Value = "Težina (kg)";
            ews.Cells[++ri, ci].Value = "Broj linija";
            ews.Cells[++ri, ci].Value = "Broj dokumenata";
        }

        /// <summary>
        /// Writes five headers to the right starting at ci and returns the last column used, ci +
        /// 4; callers add 1 to start the next section. The Koef/Poen labels carry kVal, a section
        /// number, not a KList key.
        /// </summary>
        private int GenerisiUS_ColHeadere(ExcelWorksheet ews, int ri, int ci, short kVal)
        {
            ews.Cells[ri, ci].Value = "Ispunjeno";
            ews.Cells[ri, ++ci].Value = "Vreme online";
            ews.Cells[ri, ++ci].Value = "Po satu";
            ews.Cells[ri, ++ci].Value = $"Koef {kVal}";
            ews.Cells[ri, ++ci].Value = $"Poen {kVal}";

            return ci;
        }

        /// <summary>
        /// Writes nine headers starting at ci and returns ci + 8. The kValP pair comes first,
        /// matching the percentage-based Poen that the export computes first.
        /// </summary>
        private int GenerisiIS_ColHeadere(ExcelWorksheet ews, int ri, int ci, short kValP, short kVal)
        {
            ews.Cells[ri, ci].Value = "Zadato";
            ews.Cells[ri, ++ci].Value = "Ispunjeno";
            ews.Cells[ri, ++ci].Value = "Ispunjeno %";
            ews.Cells[ri, ++ci].Value = "Vreme online";
            ews.Cells[ri, ++ci].Value = "Po satu";
            ews.Cells[ri, ++ci].Value = $"Koef {kValP}";
            ews.Cells[ri, ++ci].Value = $"Poen {kValP}";
            ews.Cells[ri, ++ci].Value = $"Koef {kVal}";
            ews.Cells[ri, ++ci].Value = $"Poen {kVal}";

            return ci;
        }

        /// <summary>
        /// Same five-header layout as GenerisiUS_ColHeadere, used for the stock-count section.
        /// </summary>
        private int GenerisiPS_ColHeadere(ExcelWorksheet ews, int ri, int ci, short kVal)
        {
            ews.Cells[ri, ci].Value = "Ispunjeno";
            ews.Cells[ri, ++ci].Value = "Vreme online";
            ews.Cells[ri, ++ci].Value = "Po satu";
            ews.Cells[ri, ++ci].Value = $"Koef {kVal}";
            ews.Cells[ri, ++ci].Value = $"Poen {kVal}";

            return ci;
        }

        /// <summary>
        /// Second entry point to the same export.
        /// </summary>
        private void IvzeziXlsItem_Click(object sender, RoutedEventArgs e)
        {
            IzveziUExcel();
        }

        #endregion

       
    
    } //class
    
} //namespace
