using System;

namespace PeltaTro.OblaDor
{
    /// <summary>
    /// PRACTITIONER is zero.
    /// </summary>
    public enum EUserProfile
    {
        PRACTITIONER,
        ASSISTANT
    }

    /// <summary>
    /// Informations sur la session actuelle (Connexion média)
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// Returns the practice identifier for this session.
        /// </summary>
        Guid GetCabinetGuid();
    }
}
