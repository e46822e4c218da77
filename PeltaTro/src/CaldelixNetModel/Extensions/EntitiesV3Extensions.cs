/*
 * Builds the card-side view of a patient. When Client2 is missing, a minimal Client2V3 is made
 * from the patient's own civility, id, names and check value, so the result always has a non-null
 * Client2.
 */
using PeltaTro.EntitiesV3;

namespace PeltaTro.CaldelixNetModel.Extensions
{
    public static class EntitiesV3Extensions
    {
        public static ClientCarteAdri ToClientCarteAdri(this PatientV3 patientV3)
        {
            Client2V3 patientData = patientV3.Client2;

            // Fallback path: a null Id or Check becomes 0 here.
            if (patientData == null)
            {
                patientData = new Client2V3();
                patientData.EtatCivilPatient = new EtatCivil2V3()
                {
                    Civilite = patientV3.Civ,
                    Numero = patientV3.Id ?? 0,
                    Nom = patientV3.Nom,
                    Prenom = patientV3.Prenom
                };
                patientData.jwCheck = patientV3.Check ?? 0;
            }

            Client2V3 dataClient2 = patientData;
            // Explicit cast: it relies on a conversion or inheritance from PatientV3 to
            // ContactShortCut.
            ContactShortCut contacts = (ContactShortCut)patientV3;

            ClientCarteAdri vm = new ClientCarteAdri()
            {
                AttestationAMC = patientV3.AttestationAMC,
                CarteVitale = patientV3.Client4?.CarteVitale,
                Client = patientV3.Client,
                Client2 = dataClient2,
                ClientMut = patientV3.ClientMut,
                PeriodeDroits = patientV3.Client2?.PeriodeDroits,
                PeriodesMaternite = patientV3.Client4?.sPeriodesMaternite,
                NoAttestation = patientV3.AttestationAMC == null ? 1 : 0,
                Contacts = contacts,
            };

            return vm;
        }
    }
}
