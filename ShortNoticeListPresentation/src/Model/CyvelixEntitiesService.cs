/*
 * Gives callers practitioners and patients from the injected practitioner and patient services.
 * The practitioner list is fetched on the first GetPractitioners call and kept for the life of the
 * instance, and GetPractitioner searches that cached list. Patient lookups go to the service on
 * every call, and a name search also stores its result in _knownPatients.
 */
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ShortNoticeList.Model
{
    public class CyvelixEntitiesService : ICyvelixEntitiesService
    {
        private readonly IPatientService _patientService;
        private readonly IPractitionerService _practitionerService;

        private List<Cyvelix.WebApi.Client.Resources.PractitionerResource> _knownPractitioners;
        private List<Cyvelix.WebApi.Client.Resources.PatientResource> _knownPatients;
        private IPatientService PatientService => _patientService;

        private IPractitionerService PractitionerService => _practitionerService;

        public CyvelixEntitiesService(IPractitionerService practitionerService, IPatientService patientService)
        {
            this._practitionerService = practitionerService;
            this._patientService = patientService;
        }

        public List<PatientResource> KnownPatients { get; set; }

        public List<PractitionerResource> GetPractitioners()
        {
            if (_knownPractitioners == null)
            {
                // Blocks the caller until the fetch, run on the thread pool, finishes. Later calls
                // reuse the stored list.
                _knownPractitioners = Task.Run(() => PractitionerService.GetAllAsync()).Result;
            }

            return _knownPractitioners;
        }

        public PractitionerResource GetPractitioner(int position)
        {
            // Compares the given value with PractitionerId and returns null when no practitioner
            // matches.
            return this.GetPractitioners().FirstOrDefault(x => x.PractitionerId == position);
        }

        public async Task<List<PatientResource>> GetPatientsAsync(string firstLetters)
        {
            // Passes the letters with 0 and 200 to GetAllAsync. Each call replaces _knownPatients
            // with the new list.
            var ps = await this.PatientService.GetAllAsync(firstLetters, 0, 200);
            _knownPatients = ps.Select(x => (PatientResource)x).ToList();
            return _knownPatients;
        }

        public async Task<PatientResource> GetPatientAsync(int patientId)
        {
            return (PatientResource)(await this.PatientService.GetAsync(patientId));
        }
    }
}
