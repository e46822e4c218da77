/*
 * Eight parameterless accessors: cabinet GUID, nullable user GUID, user name and role,
 * practitioner count and position, timezone, expiry string.
 */
using System;

namespace PeltaTro.Agenda.Web
{
    public interface ISession
    {
        Guid GetCabinetGUID();
        Guid? GetUserGUID();
        String GetUserFriendlyName();
        String GetUserRole();
        Int16 GetNbPraticiens();
        Int16 GetPraticienPosition();
        String GetTimezone();
        String GetExpiresAt();
    }
}
