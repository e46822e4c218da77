/*
 * Derives a recall process status from its appointment and recall date against the local clock,
 * and links media items to contact points by media type and message id.
 */
using PeltaTro.OblaDor;
using System;
using System.Linq;

namespace PeltaTro.Extensions
{
    public static class RecallProcessExtensions
    {
        /// <summary>
        /// Compute the RecallProcess status
        /// </summary>
        /// <param name="recallProcess">The recall process</param>
        public static ERecallProcessStatus GetRecallStatus(this RecallProcess recallProcess)
        {
            if (recallProcess.AssignedAppointement == null)
            {
                // Compares calendar days only, so a recall dated today with no appointment is
                // already FAILED.
                if (recallProcess.RecallEntry.RecallDate_locale.Date > DateTime.Now.Date)
                    return ERecallProcessStatus.FUTURE;
                return ERecallProcessStatus.FAILED;
            }
            // An appointment at or before the current moment counts as COMPLETED.
            if (recallProcess.AssignedAppointement.Value > DateTime.Now)
                return ERecallProcessStatus.BOOKED;
            return ERecallProcessStatus.COMPLETED;
        }

        public static bool BindMedia(this RecallContactPoint recallContactPoint, IMediaItem mediaItem)
        {
            // Binding fails for a null item, a different media type, or an existing MessageId that
            // differs; a null MessageId accepts the item's client id.
            if (mediaItem == null || recallContactPoint.Media != mediaItem.MediaType || (recallContactPoint.MessageId != null && recallContactPoint.MessageId != mediaItem.MediaClientId))
                return false;
            
            recallContactPoint.MessageId = mediaItem.MediaClientId;
            recallContactPoint.MediaItem = mediaItem;
            return true;
        }

        public static bool BindMedia(this RecallProcess recallProcess, IMediaItem mediaItem)
        {
            if (mediaItem == null || recallProcess.RecallContactPoints == null)
                return false;
            // Only contact points whose MessageId already equals the item's client id qualify, and
            // only the first of them is bound.
            var contactPt = recallProcess.RecallContactPoints.FirstOrDefault(x => x.MessageId != null && x.MessageId.Value == mediaItem.MediaClientId);
            if (contactPt == null)
                return false;
            return BindMedia(contactPt, mediaItem);
        }
    }
}
