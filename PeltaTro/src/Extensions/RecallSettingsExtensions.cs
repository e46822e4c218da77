/*
 * Lazily lists the media, SMS or email, by which a recall entry can be reached under the settings,
 * in the order the contact points first name them. It yields nothing for a null entry or when
 * there are no contact points.
 */
using PeltaTro.OblaDor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaTro.Extensions
{
    public static class RecallSettingsExtensions
    {
        public static IEnumerable<EMedia> ContactPointCompatibility(this RecallSettings recallSettings, RecallEntry recallEntry)
        {
            var alreadyReturned = new List<EMedia>();
            if (recallEntry != null && recallSettings.ContactPoints != null && recallSettings.ContactPoints.Any())
            {
                foreach (var contactPoint in recallSettings.ContactPoints)
                {
                    // Each media is checked only once; later contact points with the same media
                    // are skipped, so no media is yielded twice.
                    if (!alreadyReturned.Contains(contactPoint.Media))
                    {
                        alreadyReturned.Add(contactPoint.Media);
                        if (contactPoint.Media == EMedia.Sms && !string.IsNullOrWhiteSpace(recallEntry.PhoneNumber))
                            yield return EMedia.Sms;
                        if (contactPoint.Media == EMedia.Email && !string.IsNullOrWhiteSpace(recallEntry.Email))
                            yield return EMedia.Email;
                    }
                }
            }
        }
    }
}
