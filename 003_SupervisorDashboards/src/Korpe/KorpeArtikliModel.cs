/*
 * Wraps one KorpeArtikli record as a bindable row for the KorpeList grid. It adds artikal and opis
 * from an Artikli row and, when given, pID and brojPorudzbine from a PorudzbineSignalling row.
 * Each setter raises PropertyChanged with its own property name. The constructors write the
 * backing fields directly, so building a row raises no notifications.
 */
using MSWData.KorpeTreking;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MSWData;

namespace SupervisorDashboards.Korpe
{
    public class KorpeArtikliModel: INotifyPropertyChanged, IKorpeArtikliKey
    {
        #region KorpeArtikli

        private Int16 _kpID;
        private Int32 _artID;
        private Nullable<Int32> _pID;
        private String _brojPorudzbine;
        private Nullable<Decimal> _kolicina;
        private Nullable<DateTime> _vreme;
        private SQLRowVersion _version;

        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        //core fields
        public Int16 kpID { get { return _kpID; } set { _kpID = value; RaisePropertyChanged("kpID"); } }
        public Int32 artID { get { return _artID; } set { _artID = value; RaisePropertyChanged("artID"); } }

        //additional key
        public Nullable<Int32> pID { get { return _pID; } set { _pID = value; RaisePropertyChanged("pID"); } }
        public String BrojPorudzbine { get { return _brojPorudzbine; } set { _brojPorudzbine = value; RaisePropertyChanged("BrojPorudzbine"); } }

        public Nullable<Decimal> kolicina { get { return _kolicina; } set { _kolicina = value; RaisePropertyChanged("kolicina"); } }
        public Nullable<DateTime> vreme { get { return _vreme; } set { _vreme = value; RaisePropertyChanged("vreme"); } }
        public SQLRowVersion version { get { return _version; } set { _version = value; RaisePropertyChanged("version"); } }

        //secondary fields
        public String _artikal = null;
        public String _opis = null;

        public String artikal { get { return _artikal; } set { _artikal = value; RaisePropertyChanged("artikal"); } }
        public String opis { get { return _opis; } set { _opis = value; RaisePropertyChanged("opis"); } }

        /// <summary>
        /// Every setter here passes its name explicitly, so the CallerMemberName default is not
        /// relied on; with no subscriber nothing is raised.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string name = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// kp must not be null, because kpID and artID are read from it without a null check. A
        /// null art leaves artikal and opis null, and pID and BrojPorudzbine stay null in this
        /// constructor.
        /// </summary>
        public KorpeArtikliModel(KorpeArtikli kp, Artikli art)
        {
            _kpID = kp.kpID;
            _artID = kp.artID;
            _kolicina = kp?.kolicina;
            _vreme = kp?.vreme;
            _version = kp?.version;
            _artikal = art?.artikal;
            _opis = art?.opis;
        }

        /// <summary>
        /// Same as the two-argument constructor plus the order fields; a null ps leaves pID and
        /// BrojPorudzbine null.
        /// </summary>
        public KorpeArtikliModel(KorpeArtikli kp, Artikli art, PorudzbineSignalling ps)
         {
            _kpID = kp.kpID;
            _artID = kp.artID;
            _kolicina = kp?.kolicina;
            _vreme = kp?.vreme;
            _version = kp?.version;
            _artikal = art?.artikal;
            _opis = art?.opis;
            _pID = ps?.pID;
            _brojPorudzbine = ps?.brojPorudzbine;
           }

        public override string ToString()
        {
            // Gives kpID:artID and appends :pID only when pID has a value. For example, kpID 3,
            // artID 120 and pID 7 give "3:120:7", and with no pID the result is "3:120".
            return $"{kpID}:{artID}{(_pID.HasValue?":"+_pID:null)}";
        }
    }
}
