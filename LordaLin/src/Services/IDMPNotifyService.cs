/*
 * Contract for reporting DMP status or an error result, with an event raised on errors.
 */
using System;
using PeltaTro.DMP;

namespace LordaLin.Services
{
    public interface IDMPNotifyService
    {
        event EventHandler<ErrorArgs> ErrorRaised;

        void Notify(string strDescription, string details, Status status);

        void Notify(ErrorResultIC error);
    }
}
