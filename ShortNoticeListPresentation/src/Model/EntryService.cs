/*
 * Defines a filter shape for entries and a REST client for the api/entries endpoints. EntryService
 * lists a practitioner's entries, requests a prefilled default entry from the server, and inserts,
 * modifies and deletes entries. It maps between EntryResource and the server's Entry type with
 * EntryToViewModel. Writes serialize with NullValueHandling.Ignore, so null members of the mapped
 * entity are left out of the JSON body.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using ShortNoticeList.Presentation.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ShortNoticeList.Model
{
    public class EntryServiceFilter
    {
        /// <summary>
        /// Obtient ou définit la durée en minutes minimum
        /// </summary>
        public int? MinDuration { get; set; }
        /// <summary>
        /// Obtient ou définit la durée en minutes maximum
        /// </summary>
        public int? MaxDuration { get; set; }
        /// <summary>
        /// The criticity bounds default to LOW and HIGH, while the duration and date bounds default
        /// to null.
        /// </summary>
        public Criticity MinCriticity { get; set; } = Criticity.LOW;
        public Criticity MaxCriticity { get; set; } = Criticity.HIGH;
        /// <summary>
        /// Obtient ou définit la date butoir maximum
        /// </summary>
        public System.DateTime? Before { get; set; }
        /// <summary>
        /// Obtient ou définit la date butoir minimum
        /// </summary>
        public System.DateTime? After { get; set; }
    }
    public class EntryService : BaseServiceRoot, IEntryService
    {
        public EntryService(IProxyConfiguration configuration, IRestClient restClient, ISCLogManager logger)
            : base(configuration, restClient, logger)
        {
            Logger.Info("Construction de EntryService");
        }

        public async Task<IList<EntryResource>> GetAsync(int praticienIndex)
        {
           Logger.Info("Lecture des entrées pour le praticien INDEX " + praticienIndex);
            // The practitioner index is the path segment after api/entries/, and each returned
            // Entry is mapped to a resource.
            var json = await RestClient.GET($"{Configuration.Uri.Combine("api/entries/", praticienIndex.ToString())}", "", 5);
            var es =JsonConvert.DeserializeObject<IEnumerable<PeltaTro.OblaDor.Entry>>(json);


            Logger.Info($"Le praticien avec INDEX " + praticienIndex + " a " + es.Count() +" entrée(s)");

            var result = es.Select(x => EntryToViewModel.ToResource(x)).ToList();

            return result;
        }
        public async Task<EntryResource> GetDefaultEntryAsync(int practitionerPosition, int? patientIndex)
        {
            Logger.Info($"Obtention d'une entrée par défaut pour le praticien POSITION {practitionerPosition}");
            var p = new Dictionary<string, string>();
            // When a patient index is given, it is appended as one more segment: practitioner 3
            // and patient 42 give the combined .../3/default URL followed by /42.
            var url = $"{Configuration.Uri.Combine("api/entries/", practitionerPosition.ToString(), "default")}";
            if (patientIndex.HasValue)
                url += $"/{patientIndex}";
            var json = await RestClient.GET($"{url}", "", 5);
            var result = EntryToViewModel.ToResource(JsonConvert.DeserializeObject<PeltaTro.OblaDor.Entry>(json));
            return result;
        }
            public async Task<EntryResource> InsertAsync(EntryResource item)
        {
            Logger.Info("Nouvelle entrée pour le praticien ID " + item.PractitionerId);
            // Null members are omitted from the body, so the server sees them as absent rather
            // than as explicit nulls.
            var json = await RestClient.POST(
                $"{Configuration.Uri.Combine("api/entries")}", 
                    JsonConvert.SerializeObject(
                        EntryToViewModel.ToEntity(item),
                        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            // The server's reply replaces only the local item reference. The caller's object is
            // unchanged, and the returned resource is the one that holds the new EntryId.
            item = EntryToViewModel.ToResource(JsonConvert.DeserializeObject<PeltaTro.OblaDor.Entry>(json));
            Logger.Info($"Nouvelle entrée avec ID "+item.EntryId+" créée pour le praticien ID "+item.PractitionerId+" sur le patient "+item.Name + " "+item.FirstName);
            return item;
        }
        public async Task ModifyAsync(EntryResource item)
        {
            Logger.Info("Modification de l'entrée ID "+ item.EntryId + " pour le praticien ID "+item.PractitionerId);
            // The id is concatenated into the path before Combine. The reply body is not read, so
            // changes made by the server are not reflected in item.
            await RestClient.PUT(
                $"{Configuration.Uri.Combine("api/entries/"+item.EntryId)}",
                JsonConvert.SerializeObject(
                        EntryToViewModel.ToEntity(item),
                        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            Logger.Info($"Modification réussie");
        }
        public async Task DestroyAsync(int entryId)
        {
            Logger.Info("Suppression de l'entrée ID "+ entryId);
            await RestClient.DELETE($"{Configuration.Uri.Combine("api/entries/", entryId.ToString())}");
        }
        public async Task DestroyAsync(EntryResource item)
        {
            // Only EntryId is used.
            await DestroyAsync(item.EntryId);
        }
    }
}
