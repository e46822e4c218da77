/*
 * Broadcasts a new DMP state through the messenger, optionally tagged with the INSC of the patient
 * it concerns.
 */
using GalaSoft.MvvmLight.Messaging;
using LordaLin.ViewModel;

namespace LordaLin
{
    public class DMPStatusChangeMessage : MessageBase
    {
        public ViewModel.DMP.DMPState Value { get; private set; } = ViewModel.DMP.DMPState.NotDefined;

        /// <summary>
        /// This is the only constructor that sets INSC, and it passes no sender to the base; the
        /// other two constructors leave INSC null.
        /// </summary>
        public DMPStatusChangeMessage(string Insc, ViewModel.DMP.DMPState state)
        {
            Value = state;
            INSC = Insc;
        }
        public DMPStatusChangeMessage(object sender, ViewModel.DMP.DMPState state)
            : base(sender)
        {
            Value = state;
        }

        public DMPStatusChangeMessage(object sender, object target, ViewModel.DMP.DMPState state)
            : base(sender, target)
        {
            Value = state;
        }

        public string INSC { get; private set; }
    }
}
