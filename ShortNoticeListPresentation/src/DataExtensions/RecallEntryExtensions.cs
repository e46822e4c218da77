/*
 * Copies the contact and address fields of a person resource onto a recall entry in place and
 * returns that same entry, so the call can be chained. A null person is refused with an exception.
 */
using Cyvelix.WebApi.Client.Resources;
using ShortNoticeList.Model;
using System;

namespace ShortNoticeList.DataExtensions
{
    public static class RecallEntryExtensions
    {
        public static PeltaTro.OblaDor.RecallEntry InjectPersonInformation (this PeltaTro.OblaDor.RecallEntry entry, Cyvelix.WebApi.Client.Resources.PersonBaseResource model) 
        {
            if (model != null)
            {
                entry.Civility = model.Civility;
                entry.Adresse2 = model.Adresse2;
                entry.Adresse1 = model.Adresse1;
                entry.Email = model.Email;
                entry.PhoneNumber = model.PhoneNumber;
                entry.FirstName = model.FirstName;
                entry.Name = model.Name;
                entry.Ville = model.Ville;

                entry.ExternalId = model.ExternalId;
                entry.CodePostal = model.CodePostal;

                return entry;
            }
            else
            {
                // A null model is rejected rather than leaving the entry unchanged, so callers
                // must check for a person before chaining.
                throw new ArgumentException("Le personBaseModel ne peut pas être null");
            }
        }
    }

}
