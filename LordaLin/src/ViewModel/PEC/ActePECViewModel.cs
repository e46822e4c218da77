/*
 * Wraps one act line for an entry screen. The number, date, code and fee are fixed by the
 * constructor and exposed with change notification, while MontantPEC stays editable. Every write
 * to MontantPEC raises its change notification and then broadcasts UPDATE_MONTANT_TOTAL on the
 * messenger, so a listener can recompute a total.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace LordaLin.ViewModel.PEC
{
    public class ActePECViewModel : ViewModelBase
    {
        private uint _numeroLigneFse;
        /// <summary>
        /// Le numero de la ligne associée (N° ligne FSEActe)
        /// </summary>
        public uint NumeroLigneFse
        {
            get { return _numeroLigneFse; }
            private set { Set(() => NumeroLigneFse, ref _numeroLigneFse, value); }
        }

        private DateTime _dateSoin;
        /// <summary>
        /// La date du soin (DatesActes)
        /// </summary>
        public DateTime DateSoin
        {
            get { return _dateSoin; }
            private set { Set(() => DateSoin, ref _dateSoin, value); }
        }

        private string _codeActe;
        /// <summary>
        /// Le code ACte CCAM
        /// </summary>
        public string CodeActe
        {
            get { return _codeActe; }
            private set { Set(() => CodeActe, ref _codeActe, value); }
        }

        private decimal _montantSoin;
        /// <summary>
        /// L'honoraire (MntTotal)
        /// </summary>
        public decimal MontantSoin
        {
            get { return _montantSoin; }
            private set { Set(() => MontantSoin, ref _montantSoin, value); }
        }

        private decimal? _montantPEC;
        /// <summary>
        /// Le montant PEC (MontantPriseCharge)
        /// </summary>
        public decimal? MontantPEC
        {
            // Rounds on read only, half away from zero: a stored 12.345 reads as 12.35 and -12.345
            // as -12.35, while the field keeps full precision and null stays null.
            get { return _montantPEC.HasValue ? Math.Round(_montantPEC.Value, 2, MidpointRounding.AwayFromZero) : (decimal?) _montantPEC; }
            set
            {
                Set(() => MontantPEC, ref _montantPEC, value);
                // The message is sent even when Set finds the value unchanged and raises nothing,
                // so listeners may recompute without a real change.
                MessengerInstance.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage(MvvmMessengerHelper.UPDATE_MONTANT_TOTAL));
            }
        }

        /// <summary>
        /// Writes the fields directly, so no property notifications or messages fire while the
        /// object is built.
        /// </summary>
        public ActePECViewModel(uint num, DateTime date, string code, decimal mnt, decimal mntPEC)
        {
            _numeroLigneFse = num;
            _dateSoin       = date;
            _codeActe       = code;
            _montantSoin    = mnt;
            // A zero amount is kept as null: an mntPEC of 0 makes MontantPEC read null, while 8.5
            // reads 8.5.
            _montantPEC     = (mntPEC != 0) ? (decimal?)mntPEC : null;
        }
    }
}
