/*
 * Presents one recall process, with its recall settings, for display and selection. The
 * passthrough properties read and write the wrapped RecallProcess and notify only their own
 * change. The derived values chain from the contact points: NextContactPoint gives MediaType and
 * ContactPointStatus, which drive CanBeShown, CanBeCreated and CanBeRemoved, and these in turn
 * gate IsSelectable and so IsSelected. None of the derived values is cached; each read queries the
 * contact points and the current time again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaTro;
using PeltaTro.OblaDor;
using GalaSoft.MvvmLight;
using PeltaTro.Extensions;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class RecallProcessDetailViewModel : ViewModelBase
    {
        bool _isSelected;

        /// <summary>
        /// Entity and Settings are assigned only here, and every passthrough setter below writes
        /// into Entity.
        /// </summary>
        public RecallProcessDetailViewModel(RecallProcess recallProcess,
            RecallSettings recallSettings)
        {
            Entity = recallProcess;
            Settings = recallSettings;
        }

        public RecallProcess Entity { get; private set; }
        public RecallSettings Settings { get; private set; }

        #region RecallProcess
        public int PractitionerPosition
        {
            get { return Entity.PractitionerPosition; }
            set
            {
                Entity.PractitionerPosition = value;
                RaisePropertyChanged();
            }
        }

        public int RecallProcessId
        {
            get { return Entity.RecallProcessId; }
            set
            {
                Entity.RecallProcessId = value;
                RaisePropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get { return Entity.ErrorMessage; }
            set
            {
                Entity.ErrorMessage = value;
                RaisePropertyChanged();
            }
        }

        public int RecallEntryId
        {
            get { return Entity.RecallEntryId; }
            set
            {
                Entity.RecallEntryId = value;
                RaisePropertyChanged();
            }
        }
        public virtual RecallEntry RecallEntry
        {
            get { return Entity.RecallEntry; }
            set
            {
                Entity.RecallEntry = value;
                RaisePropertyChanged();
            }
        }
        public virtual ICollection<RecallContactPoint> RecallContactPoints
        {
            get { return Entity.RecallContactPoints; }
            // The next point, its media and status, and the create, show, remove and select flags all
            // depend on the contact points, so they are re-notified here; the other setters notify
            // only themselves.
            set
            {
                Entity.RecallContactPoints = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ProcessStatus));
                RaisePropertyChanged(nameof(CanBeShown));
                RaisePropertyChanged(nameof(CanBeCreated));
                RaisePropertyChanged(nameof(CanBeRemoved));
                RaisePropertyChanged(nameof(ContactPointStatus));
                RaisePropertyChanged(nameof(MediaType));
                RaisePropertyChanged(nameof(IsSelectable));
                RaisePropertyChanged(nameof(NextContactPoint));
            }
        }
        public DateTime? AssignedAppointement
        {
            get { return Entity.AssignedAppointement; }
            set
            {
                Entity.AssignedAppointement = value;
                RaisePropertyChanged();
            }
        }
        public int? AssignedAppointementDuration
        {
            get { return Entity.AssignedAppointementDuration; }
            set
            {
                Entity.AssignedAppointementDuration = value;
                RaisePropertyChanged();
            }
        }
        public int? AssignedAppointementFauteuil
        {
            get { return Entity.AssignedAppointementFauteuil; }
            set
            {
                Entity.AssignedAppointementFauteuil = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Computed by the entity on each read and never stored.
        /// </summary>
        public ERecallProcessStatus ProcessStatus => Entity.GetRecallStatus();
        /// <summary>
        /// Returns the earliest point whose SendAt_locale is strictly after now, or null. With
        /// points sent yesterday, due tomorrow and due next week, it returns tomorrow's. Because it
        /// depends on DateTime.Now, its value can change without any notification.
        /// </summary>
        public RecallContactPoint NextContactPoint =>
            RecallContactPoints.Where(x => x.SendAt_locale > DateTime.Now)
            .OrderBy(x => x.SendAt_locale)
            .FirstOrDefault();
        /// <summary>
        /// Takes the last point in the collection's own order, not by send time; it is null when
        /// the collection is null or empty.
        /// </summary>
        public RecallContactPoint LastContactPoint => RecallContactPoints?.LastOrDefault();

        /// <summary>
        /// Maps the point's EMedia to EMediaWithNone by numeric cast, so each media becomes the
        /// member with the same underlying value; None means there is no future point.
        /// </summary>
        public EMediaWithNone MediaType
        {
            get
            {
                if (NextContactPoint != null)
                    return (EMediaWithNone)NextContactPoint.Media;
                else
                    return EMediaWithNone.None;
            }
        }
        /// <summary>
        /// The status of the next contact point's message, in PeltaTro's media statuses:
        /// NOT_CREATED_YET while the point waits for its message to be created, else its message's
        /// own status (COMMITED handed on, RECEIVED finished, FAILED), NONE without any.
        /// </summary>
        public EMediaStatus ContactPointStatus
        {

            get
            {
                // The pending-create check comes first, so a point waiting for creation reports
                // NOT_CREATED_YET whatever its media item says.
                if (NextContactPoint != null
                    && NextContactPoint.PendingMediaCreate)
                    return EMediaStatus.NOT_CREATED_YET;

                var res =  NextContactPoint?.MediaItem?.MediaStatus;

                // NONE when there is no future contact point or no media item.
                return res ?? EMediaStatus.NONE;
            }
        }

        /// <summary>
        /// True only when the status is neither NONE nor NOT_CREATED_YET, that is, when a created
        /// message has a status to show.
        /// </summary>
        public bool CanBeShown => ContactPointStatus != EMediaStatus.NONE
                        && ContactPointStatus != EMediaStatus.NOT_CREATED_YET;
        /// <summary>
        /// All three conditions must hold: the process failed, no future message status exists, and
        /// the settings offer at least one contact point for this recall entry. Because of the
        /// &amp;&amp; order, ContactPointCompatibility is called only when the first two pass.
        /// </summary>
        public bool CanBeCreated => Entity.GetRecallStatus() == ERecallProcessStatus.FAILED
                                && ContactPointStatus == EMediaStatus.NONE
                                && Settings.ContactPointCompatibility(RecallEntry).Any();
        /// <summary>
        /// Messages still to be created, handed on or received cannot be removed; this includes NONE,
        /// so a recall with no message still counts as removable.
        /// </summary>
        public bool CanBeRemoved => ContactPointStatus != EMediaStatus.NOT_CREATED_YET
                                && ContactPointStatus != EMediaStatus.RECEIVED
                                && ContactPointStatus != EMediaStatus.COMMITED;
        /// <summary>
        /// Whenever ContactPointStatus is NONE or FAILED, CanBeRemoved is true, so the item is
        /// selectable.
        /// </summary>
        public bool IsSelectable => CanBeCreated || CanBeRemoved;
        public bool IsSelected
        {
            get { return _isSelected; }
            // Any assignment, including clearing, is ignored while IsSelectable is false, so an
            // item already selected stays selected if it later stops being selectable.
            set
            {
                if (IsSelectable)
                    Set(ref _isSelected, value);
            }
        }
    }
}
