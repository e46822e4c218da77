/*
 * Raises ErrorRaised only for notifications whose status is ERROR, copying their description and
 * details into ErrorArgs. Both Notify overloads follow the same rule, and any other status is
 * dropped without a trace.
 */
using PeltaTro.DMP;
using System;
namespace LordaLin.Services
{
    public class ErrorArgs : EventArgs
    {
        public string Description { get; set; }

        public string Details { get; set; }

        public ErrorArgs() { }

        public ErrorArgs(ErrorResultIC error)
        {
            Description = error.Description;
            Details = error.Details;
        }
    }

    public class DMPErrorsService : IDMPNotifyService
    {
        public event EventHandler<ErrorArgs> ErrorRaised;

        public void Notify(ErrorResultIC error)
        {
            // Nothing is raised when no handler is attached, because the invocation is
            // null-conditional.
            if (error.Status == Status.ERROR)
            {
                ErrorRaised?.Invoke(this, new ErrorArgs(error));
            }
        }

        public void Notify(string strDescription, string details, Status status)
        {
            if (status == Status.ERROR)
            {
                ErrorRaised?.Invoke(this, new ErrorArgs {Description = strDescription, Details = details});
            }
        }
    }
}
