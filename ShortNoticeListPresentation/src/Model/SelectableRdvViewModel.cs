/*
 * Wraps an Rdv in an MVVM Light view model that a list can bind to and select. The constructor
 * copies sixteen Rdv values into properties and starts the wrapper unselected. ToEntity copies the
 * same sixteen values into a new Rdv and leaves out the selection flag. Every property setter goes
 * through ViewModelBase.Set, which raises PropertyChanged only when the value changes. Edits made
 * through the bound properties are therefore carried back by ToEntity.
 */
using PeltaTro.EntitiesV3;
using GalaSoft.MvvmLight;

namespace ShortNoticeList.Model
{
    public class SelectableRdvViewModel : ViewModelBase
    {
        private bool _isSelected;
        public SelectableRdvViewModel(Rdv rdv)
        {
            // The field already defaults to false, so Set sees no change here and raises no
            // notification.
            IsSelected = false;

            // A null rdv throws NullReferenceException at this first read. Each value is then
            // assigned through its property setter.
            Colors = rdv.Colors;
            TelephoneSMS = rdv.TelephoneSMS;
            DelaiSMS = rdv.DelaiSMS;
            ApercuRemarque = rdv.ApercuRemarque;
            NumeroRemarque = rdv.NumeroRemarque;
            OldRemarques = rdv.OldRemarques;
            Observation = rdv.Observation;
            PrenomClient = rdv.PrenomClient;
            NumeroClient = rdv.NumeroClient;
            NumeroFauteuil = rdv.NumeroFauteuil;
            Duree = rdv.Duree;
            DateRdv = rdv.DateRdv;
            RdvV3 = rdv.RdvV3;
            NumeroCabinet = rdv.NumeroCabinet;
            NomClient = rdv.NomClient;
            RdvFlags = rdv.RdvFlags;

        }

        /// <summary>
        /// Builds a fresh Rdv from the current property values, so edits made on the wrapper are
        /// kept. IsSelected has no counterpart in Rdv and is dropped.
        /// </summary>
        public Rdv ToEntity()
        {
            return new Rdv()
            {
                Colors = Colors,
                TelephoneSMS = TelephoneSMS,
                DelaiSMS = DelaiSMS,
                ApercuRemarque = ApercuRemarque,
                NumeroRemarque = NumeroRemarque,
                OldRemarques = OldRemarques,
                Observation = Observation,
                PrenomClient = PrenomClient,
                NumeroClient = NumeroClient,
                NumeroFauteuil = NumeroFauteuil,
                Duree = Duree,
                DateRdv = DateRdv,
                RdvV3 = RdvV3,
                NumeroCabinet = NumeroCabinet,
                NomClient = NomClient,
                RdvFlags = RdvFlags
            };
        }

        /// <summary>
        /// The selection state lives only in this wrapper and never reaches the Rdv.
        /// </summary>
        public bool IsSelected { get { return _isSelected; } set { Set(ref _isSelected, value); } }
        private ushort _colors;
        public ushort Colors
        {
            get { return _colors; }
            set { Set(ref _colors, value); }
        }
        /// <summary>
        /// This backing field is public. Assigning it directly skips Set, so no PropertyChanged is
        /// raised; writes should go through TelephoneSMS.
        /// </summary>
        public string _telephoneSMS;
        public string TelephoneSMS
        {
            get { return _telephoneSMS; }
            set { Set(ref _telephoneSMS, value); }
        }
        private byte _delaiSMS;
        public byte DelaiSMS
        {
            get { return _delaiSMS; }
            set { Set(ref _delaiSMS, value); }
        }
        private string _apercuRemarque;
        public string ApercuRemarque
        {
            get { return _apercuRemarque; }
            set { Set(ref _apercuRemarque, value); }
        }
        private uint _numeroRemarque;
        public uint NumeroRemarque
        {
            get { return _numeroRemarque; }
            set { Set(ref _numeroRemarque, value); }
        }
        private string _oldRemarques;
        public string OldRemarques
        {
            get { return _oldRemarques; }
            set { Set(ref _oldRemarques, value); }
        }
        private string _observation;
        public string Observation
        {
            get { return _observation; }
            set { Set(ref _observation, value); }
        }
        private string _prenomClient;
        public string PrenomClient
        {
            get { return _prenomClient; }
            set { Set(ref _prenomClient, value); }
        }
        private uint _numeroClient;
        public uint NumeroClient
        {
            get { return _numeroClient; }
            set { Set(ref _numeroClient, value); }
        }
        private byte _numeroFauteuil;
        public byte NumeroFauteuil
        {
            get { return _numeroFauteuil; }
            set { Set(ref _numeroFauteuil, value); }
        }
        private ushort _duree;
        public ushort Duree
        {
            get { return _duree; }
            set { Set(ref _duree, value); }
        }
        private System.DateTime _dateRdv;
        public System.DateTime DateRdv
        {
            get { return _dateRdv; }
            set { Set(ref _dateRdv, value); }
        }
        private AgendaRdvV3 _rdvV3;
        public AgendaRdvV3 RdvV3
        {
            get { return _rdvV3; }
            set { Set(ref _rdvV3, value); }
        }
        private uint _numeroCabinet;
        public uint NumeroCabinet
        {
            get { return _numeroCabinet; }
            set { Set(ref _numeroCabinet, value); }
        }
        private string _nomClient;
        public string NomClient
        {
            get { return _nomClient; }
            set { Set(ref _nomClient, value); }
        }
        /// <summary>
        /// The flags value is copied as a whole, so combined flags survive the round trip through
        /// ToEntity.
        /// </summary>
        private EnumRdvFlags _rdvFlags;
        public EnumRdvFlags RdvFlags
        {
            get { return _rdvFlags; }
            set { Set(ref _rdvFlags, value); }
        }

    }
}
