namespace Cyvelix.WebApi.Client
{
    using PeltaTro.OblaDor;
    

    /// <summary>
    /// Représente la couche de communication entre un serveur OblaDor et un Client
    /// Il s'agit du nécessaire pour envoyer une invitation etc.
    /// </summary>
    public interface IOblaDorServerCommunicationRelay : IOblaDorServerRelay
    {
        /// <summary>
        /// Invitation relay
        /// </summary>
        void OnInvite(object sender, AreaProcessEntry processEntry);
        /// <summary>
        /// CancelInvitation below reuses the same delegate type, so both events carry one
        /// AreaProcessEntry.
        /// </summary>
        event DelegateInviteHandler Invite;

        void OnCancelInvitation(object sender, AreaProcessEntry processEntry);
        event DelegateInviteHandler CancelInvitation;

        /// <summary>
        /// The credit is given per practitioner position.
        /// </summary>
        void OnSmsCreditChanged(object sender, int practitionerPosition, int credit);
        event DelegateSmsCreditChanged SmsCreditChanged;

        /// <summary>
        /// These two callback-list members are also declared on IOblaDorServerStateRelay; a
        /// class implementing both interfaces can satisfy both with one member.
        /// </summary>
        void OnPatientInCallBackListHasBeenUpdated(object sender, CallBackPatient callBackPatient);
        event DelegatePatientInCallBackListHasBeenUpdated PatientInCallBackListHasBeenUpdated;

        void OnPatientInCallBackListHasBeenCreated(object sender, CallBackPatient callBackPatient);
        event DelegatePatientInCallBackListHasBeenCreated PatientInCallBackListHasBeenCreated;
    }
}
