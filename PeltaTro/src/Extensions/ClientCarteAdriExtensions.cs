using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PeltaTro.Extensions
{
    /// <summary>
    /// Méthodes d'extensions pour les BE.
    /// </summary>
    public static class ClientCarteAdriExtensions
    {
        private const int NB_CODES_COUV = 5;

        ///<summary>
        /// Détermine si un client a des droits AMO à la date de référence.
        /// </summary>
        /// <param name="client">Le client</param>
        /// <returns>true si le client a des droits AMO.</returns>
        public static bool IsDroitsAMO(this ClientCarteAdri client)
        {
            // Vérification du client et nombre de droits AMO.
            if (client?.PeriodeDroits == null || client.PeriodeDroits.NbAmoDroits == 0) return false;

            // Dates are compared on their day part only, and both ends of a period are inclusive:
            // a period ending on the reference day still counts.
            return client.PeriodeDroits.ListePeriodeDroitsAMO.FirstOrDefault(x => x.DateDebut <= client.Client2.DateADRReference.Date && x.DateFin >= client.Client2.DateADRReference.Date) != null;
        }

        /// <summary>
        /// Test si le client est sous periode de maternité. (SYSSEM période, Code 109 carte/ref, code situation +34)
        /// </summary>
        /// <param name="client">Le client.</param>
        /// <returns>
        /// True si le client est sous periode de maternité. (SYSSEM période, Code 109 carte/ref, code situation +34)
        /// </returns>
        public static bool IsMaternite(this ClientCarteAdri client)
        {
            if (client == null) return false;

            // The time of day is dropped so that a period ending on the reference day still
            // matches when the reference carries a time.
            DateTime DateRef = client.Client2.DateADRReference.Date;

            var maternites = client.PeriodesMaternite?.PeriodeDef.FirstOrDefault(x => x.DateDebut <= DateRef && x.DateFin >= DateRef);
            // A declared maternity period alone is enough; the coverage code is read only when no
            // such period covers the reference date.
            if (maternites != null) return true; // On peut court-circuiter le reste des tests.

            //On vérifie si les droits existent.
            if (client.PeriodeDroits != null && client.PeriodeDroits.NbCodeCouverture > 0)
            {
                // On vérifie si un droit existe sur la période.
                var droit = client.PeriodeDroits.ListePeriodeDroitsCouv.FirstOrDefault(x => x.DateDebut <= DateRef && x.DateFin >= DateRef);
                // Characters 1 to 3 of the situation code are compared, so for example "0103" and
                // "9103" both match, while a code shorter than 4 characters never matches.
                return droit?.CodeSituation.Length >= 4 && droit.CodeSituation.Substring(1, 3) == "103";
            }

            return false;
        }

        /// <summary>
        /// Détermine si le client est en ALD.
        /// </summary>
        /// <param name="client">Le client</param>
        /// <returns>true s'il l'est, sinon false.</returns>
        public static bool IsALD(this ClientCarteAdri client)
        {
            if (client?.PeriodeDroits == null || client.PeriodeDroits.NbCodeCouverture == 0)
                return false;

            // Récupération des ALD.
            var periode = client.PeriodeDroits.ListePeriodeDroitsCouv
                .FirstOrDefault(x => x.DateDebut <= client.Client2.DateADRReference.Date && x.DateFin >= client.Client2.DateADRReference.Date);
            // A non-blank ALD code is enough on its own; otherwise the fourth character of the
            // situation code must be '2', for example "0002".
            return periode != null && (!string.IsNullOrWhiteSpace(periode.CodeALD) || (periode.CodeSituation.Length >= 4 && periode.CodeSituation[3] == '2'));
        }
        /// <summary>
        /// Détermine si le client est en FSV.
        /// </summary>
        /// <param name="client">Le client</param>
        /// <returns>true s'il l'est, sinon false.</returns>
        public static bool IsFSV(this ClientCarteAdri client)
        {
            if (client?.PeriodeDroits == null || client.PeriodeDroits.NbCodeCouverture == 0)
                return false;

            // Récupération des FSV.
            var periode = client.PeriodeDroits.ListePeriodeDroitsCouv
                .FirstOrDefault(x => x.DateDebut <= client.Client2.DateADRReference.Date && x.DateFin >= client.Client2.DateADRReference.Date);
            // Only the fourth character of the situation code decides, for example "0004"; a code
            // shorter than 4 characters gives false.
            return periode != null && (periode.CodeSituation.Length >= 4 && periode.CodeSituation[3] == '4');
        }

        /// <summary>
        /// Copie les droits AMO/Sesam du client source vers le client cible.
        /// </summary>
        /// <param name="cible">Le client cible.</param>
        /// <param name="source">Le client source.</param>
        public static void CopyDroitsAMO(this ClientCarteAdri cible, ClientCarteAdri source)
        {
            // Bloc 101 -> NumeroSS
            if (source.Client != null)
            {
                // The target records are created on demand, and only the fields named in each
                // block are overwritten; the other fields of the target keep their values.
                if (cible.Client == null)
                    cible.Client = new ClientV3();
                cible.Client.NumeroSS = source.Client.NumeroSS;
            }

            // Bloc 200 -> AssureSV, BeneficiaireSV, SMT
            if (source.Client2 != null)
            {
                if (cible.Client2 == null)
                    cible.Client2 = new Client2FixeV3();

                // The copies are made deep so that later edits on the target never reach the
                // source records; a null source value also clears the target.
                cible.Client2.AssureSV = source.Client2.AssureSV?.DeepCopy();
                cible.Client2.BeneficiaireSV = source.Client2.BeneficiaireSV?.DeepCopy();
                cible.Client2.IsExistenceMT = source.Client2.IsExistenceMT;
            }

            // Periodes de droits
            if (source.PeriodeDroits != null)
            {
                if (cible.PeriodeDroits == null)
                    cible.PeriodeDroits = new PeriodeDroitsV3();
                cible.PeriodeDroits.NbAmoDroits = source.PeriodeDroits.NbAmoDroits;
                // The lists are rebuilt instead of merged, so periods already held by the target
                // are dropped and never duplicated.
                cible.PeriodeDroits.ListePeriodeDroitsAMO = new List<DatePeriodeV3>();
                foreach (var periode in source.PeriodeDroits.ListePeriodeDroitsAMO)
                {
                    cible.PeriodeDroits.ListePeriodeDroitsAMO.Add(periode.DeepCopy());
                }

                // Couvertures
                cible.PeriodeDroits.NbCodeCouverture = source.PeriodeDroits.NbCodeCouverture;
                // The coverage count is copied as is, not recomputed from the list, so the two
                // must already agree in the source.
                cible.PeriodeDroits.ListePeriodeDroitsCouv = new List<CouverturePeriodeV3>();
                foreach (var couv in source.PeriodeDroits.ListePeriodeDroitsCouv)
                {
                    cible.PeriodeDroits.ListePeriodeDroitsCouv.Add(couv.DeepCopy());
                }

                // Codes sources > 5.
                if (cible.PeriodeDroits.NbCodeCouverture > NB_CODES_COUV)
                {
                    // Beyond NB_CODES_COUV coverage codes, the extra periods live in the card's
                    // PeriodeCouv list, with index i - 5 for code i; they are copied here so that
                    // SetSituationCourante can still reach them on the target.
                    if (cible.CarteVitale == null)
                        cible.CarteVitale = new VitalePatientV3();
                    cible.CarteVitale.PeriodeCouv = new List<GroupeVitale106>();
                    foreach (var couv in source.CarteVitale.PeriodeCouv)
                        cible.CarteVitale.PeriodeCouv.Add(couv.DeepCopy());
                }
            }

            // Bloc 104 -> Beneficiaire (pour récupérer le code service AMO)
            if (source.CarteVitale != null)
            {
                if (cible.CarteVitale == null)
                    cible.CarteVitale = new VitalePatientV3();

                // The beneficiary's service code and its dates are copied one field at a time, so
                // the rest of the target's beneficiary data stays as it is.
                if (source.CarteVitale.Beneficiaire != null)
                {
                    if (cible.CarteVitale.Beneficiaire == null)
                        cible.CarteVitale.Beneficiaire = new GroupeVitale104();
                    cible.CarteVitale.Beneficiaire.CodeServiceAMO = source.CarteVitale.Beneficiaire.CodeServiceAMO;
                    cible.CarteVitale.Beneficiaire.DebutServiceAMO = source.CarteVitale.Beneficiaire.DebutServiceAMO;
                    cible.CarteVitale.Beneficiaire.FinServiceAMO = source.CarteVitale.Beneficiaire.FinServiceAMO;
                }

                // Bloc 140 -> AT
                cible.CarteVitale.AT = source.CarteVitale.AT?.DeepCopy();
            }
        }

        /// <summary>
        /// Determine si le client est une ACS via le code service AMO
        /// </summary>
        /// <param name="client">Client</param>
        /// <returns>booléen indiquant que le patient est en ACS</returns>
        public static bool IsAMCFromCodeService(this ClientCarteAdri client)
        {
            if (client == null)
                return false;

            if (client.CarteVitale?.Beneficiaire?.CodeServiceAMO != null)
            {
                // The comparison is an exact string match, so "01" or "1 " does not count here,
                // while GetCodeServiceDate parses the code as a number and accepts "01".
                List<string> codeService = new List<string> { "1", "2", "3", "12", "13", "14" };
                return codeService.Contains(client.CarteVitale.Beneficiaire.CodeServiceAMO);
            }
            return false;
        }

        /// <summary>
        /// Determine si le client est une ACS via le code service AMO avec la présence d'une AMO
        /// </summary>
        /// <param name="client">Client</param>
        /// <returns>booléen indiquant que le patient est en ACS</returns>
        public static bool IsAMCFromAMO(this ClientCarteAdri client)
        {
            // If the service code is not in the accepted list, no further check is done.
            if (!client.IsAMCFromCodeService()) return false;

            bool hasIdMutuelleAttestationAMC = client?.ClientMut?.Mutuelle != null && (!string.IsNullOrWhiteSpace(client.ClientMut.Mutuelle.IdentificationMutuelle) || !string.IsNullOrWhiteSpace(client.ClientMut.Mutuelle.IdentifiactionAMC));

            // Si le patient n'a pas d'attestation AMC ou de mutuelle indentifiée
            // On affiche le nom du régime de base via le code service AMO
            if (!client.IsAttestation() && !hasIdMutuelleAttestationAMC) return true;

            // When there is no attestation and no mutual-insurance identifier at all, the service
            // code alone is enough; otherwise the identifier must match the code below.
            string codeService = client?.CarteVitale?.Beneficiaire?.CodeServiceAMO;
            var results = string.Empty;
            if (hasIdMutuelleAttestationAMC && !string.IsNullOrWhiteSpace(client.ClientMut.Mutuelle.IdentificationMutuelle))
            {
                results = client.ClientMut.Mutuelle.IdentificationMutuelle;
                // Codes "1", "2" and "3" fall through to false here, and so does any identifier
                // that does not match its code.
                switch (codeService)
                {
                    case ("12"):
                        return string.Compare("11111119", results) == 0; //ACS-A
                    case ("13"):
                        return string.Compare("22222228", results) == 0; //ACS-B
                    case ("14"):
                        return string.Compare("33333337", results) == 0; //ACS-C
                }
            }

            return false;
        }

        /// <summary>
        /// Determine si le client est une ACS via ADR
        /// </summary>
        /// <param name="client">Client</param>
        /// <returns>booléen indiquant que le patient est en ACS</returns>
        public static bool IsAMCFromADR(this ClientCarteAdri client)
        {
            if (client.Client2 is null)
            {
                return false;
            }

            // If AMC data comes from ADRi, the answer is true regardless of the service code.
            if (client.Client2.SourceAMC == ChoixCompareADRiCVBasePatient.ADRi) return true;

            int codeService = GetCodeServiceDate(client, client.Client2.DateADRReference);
            // Service code 11 and any code outside the dated range (returned as 0) do not count as
            // AMC, even when AMO data comes from ADRi.
            return client.Client2.SourceAMO == ChoixCompareADRiCVBasePatient.ADRi && codeService > 0 && codeService != 11;
        }

        /// <summary>
        /// Détermine si un client a des droits AMC.
        /// </summary>
        /// <param name="client">Le client</param>
        /// <returns>true si le client a des droits AMC.</returns>
        public static bool IsDroitsAMC(this ClientCarteAdri client)
        {
            if (client.Client2 != null)
            {
                // Conformément à SYSSEM, pas d'identification dynamique à date, il faut récupérer manuellement les informations de mutuelles
                // et les périodes de droits en fonction de la date de référence choisie.
                var dateRef = client.Client2.DateADRReference.Date;
                // Récupérer l'attestation fourni par le patient s'il existe
                if (client?.NoAttestation == 0 && client?.AttestationAMC != null)
                {
                    // An attestation given by the patient takes precedence: when NoAttestation is
                    // 0 and one is present, only its dates decide, with both ends inclusive.
                    if (client?.AttestationAMC.DateDebutDroits <= dateRef) return client?.AttestationAMC.DateFinDroits >= dateRef;
                    return false;
                }

                // Beyond the service code, AMC through the service code also requires that the
                // service dates cover the reference date.
                if (IsAMCFromAMO(client) && GetCodeServiceDate(client, dateRef) != 0)
                {
                    return true;
                }

                // Sinon récupérer l'identification de l'AMC dans bloc AMO ou FSV
                if (!string.IsNullOrWhiteSpace(client.ClientMut?.Mutuelle?.IdentificationMutuelle))
                {
                    // On récupère toutes les périodes de droits AMC.
                    if (client?.PeriodeDroits == null || (client.PeriodeDroits.NbAmcDroits == 0 && (client.NoAttestation == 1))) return false;

                    // An identified mutual insurer is checked against the AMC periods, while an
                    // AMC identifier alone is checked against the card's AMC dates below.
                    return client.PeriodeDroits.ListePeriodeDroitsAMC
                        .FirstOrDefault(x => x.DateDebut <= dateRef && x.DateFin >= dateRef) != null;
                }
                else if (!string.IsNullOrWhiteSpace(client.ClientMut?.Mutuelle?.IdentifiactionAMC))
                {
                    // Comparaison de dates vers du client car contrairement à l'AMO, les dates sont placés dans le bloc 114.
                    DateTime debutDroits, finDroits;
                    if (client.CarteVitale?.AMC != null
                        && DateTime.TryParseExact(client.CarteVitale.AMC.DebutAMC, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out debutDroits)
                        && DateTime.TryParseExact(client.CarteVitale.AMC.FinAMC, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out finDroits))
                    {
                        // If either card date fails to parse with the pattern yyyyMMddHHmm, the
                        // result is false.
                        return debutDroits <= dateRef && finDroits >= dateRef;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Définit si un client est en AME
        /// </summary>
        /// <param name="client">Le client</param>
        /// <returns>Retourne TRUE si le client est en AME</returns>
        public static bool IsAME(this ClientCarteAdri client)
        {
            if (client == null || !IsDroitsAMC(client)) return false;

            // Only a client who has AMC rights on the reference date can be classed as AME; the
            // identifier prefix alone is not enough.
            return !string.IsNullOrWhiteSpace(client.ClientMut?.Mutuelle?.IdentificationMutuelle) && client.ClientMut.Mutuelle.IdentificationMutuelle.StartsWith("75500017");
        }

        /// <summary>
        /// Retourne si oui ou non le patient a fournit une attestation complémentaire
        /// </summary>
        /// <param name="client">Le client concerné</param>
        /// <returns>Retourne TRUE si le patient a fournit une attestation</returns>
        public static bool IsAttestation(this ClientCarteAdri client)
        {
            if (client?.NoAttestation == 1)
            {
                return client?.AttestationAMC != null &&
                       (!string.IsNullOrWhiteSpace(client.AttestationAMC.NumeroMutuelle) ||
                        !string.IsNullOrWhiteSpace(client.AttestationAMC.NumeroAMC));
            }
            // Any value of NoAttestation other than 1, including a null client, counts as an
            // attestation being present.
            return true;
        }

        /// <summary>
        /// Retourne si oui ou non le patient a une mutuelle identifiée
        /// </summary>
        /// <param name="client">Le client concerné</param>
        /// <returns>Retourne TRUE si le patient a une mutuelle</returns>
        public static bool IsMutuelle(this ClientCarteAdri client)
        {
            bool isMutuelle = client?.ClientMut?.Mutuelle != null && (!string.IsNullOrWhiteSpace(client.ClientMut.Mutuelle.IdentificationMutuelle) || !string.IsNullOrWhiteSpace(client.ClientMut.Mutuelle.IdentifiactionAMC))
                    || client.IsAMCFromCodeService();

            return isMutuelle;
        }

        /// <summary>
        /// Retourne le numéro de mutuelle
        /// Retourne un libellé spécifique si le numéro est un identifiant générique
        /// </summary>
        /// <param name="client">Le client à analyser</param>
        /// <returns>Retourne le numéro de mutuelle. Sinon, prend la valeur des identifiants générique</returns>
        public static string GetNumeroMutuelle(this ClientCarteAdri client)
        {
            if (!client.IsMutuelle() && !client.IsAttestation())
            {
                // Null is returned only when the client has neither a mutual insurer nor an
                // attestation.
                return default;
            }

            bool hasMutuelleDential = !string.IsNullOrWhiteSpace(client?.ClientMut?.Mutuelle?.IdentificationMutuelle);
            bool hasAMO = !string.IsNullOrWhiteSpace(client?.CarteVitale?.Beneficiaire?.CodeServiceAMO);
            bool hasAMC = !string.IsNullOrWhiteSpace(client?.ClientMut?.Mutuelle?.IdentifiactionAMC);

            // The order matters: the generic identifiers and service codes are checked before the
            // AME prefix and before the raw identifier is returned.
            if ((hasMutuelleDential && (client.ClientMut.Mutuelle.IdentificationMutuelle == "99999997" || client.ClientMut.Mutuelle.IdentificationMutuelle == "88888888"))
                || (hasAMO && (client.CarteVitale.Beneficiaire.CodeServiceAMO == "1" || client.CarteVitale.Beneficiaire.CodeServiceAMO == "2" || client.CarteVitale.Beneficiaire.CodeServiceAMO == "3")))
            {
                return "CSS";
            }
            if ((hasMutuelleDential && client.ClientMut.Mutuelle.IdentificationMutuelle == "55555551") || (hasAMO && client.CarteVitale.Beneficiaire.CodeServiceAMO == "10"))
            {
                return "Sortant CSS";
            }
            if ((hasMutuelleDential && client.ClientMut.Mutuelle.IdentificationMutuelle == "11111119") || (hasAMO && client.CarteVitale.Beneficiaire.CodeServiceAMO == "12"))
            {
                return "ACS-A";
            }
            if ((hasMutuelleDential && client.ClientMut.Mutuelle.IdentificationMutuelle == "22222228") || (hasAMO && client.CarteVitale.Beneficiaire.CodeServiceAMO == "13"))
            {
                return "ACS-B";
            }
            if ((hasMutuelleDential && client.ClientMut.Mutuelle.IdentificationMutuelle == "33333337") || (hasAMO && client.CarteVitale.Beneficiaire.CodeServiceAMO == "14"))
            {
                return "ACS-C";
            }
            if (hasMutuelleDential && client.ClientMut.Mutuelle.IdentificationMutuelle.StartsWith("75500017")) { return "AME"; }

            // The mutual insurer's identifier takes precedence over the AMC identifier; when both
            // are blank, the result is null.
            return hasMutuelleDential ? client.ClientMut.Mutuelle.IdentificationMutuelle : hasAMC ? client.ClientMut.Mutuelle.IdentifiactionAMC : default;
        }

        /// <summary>
        /// Retourne le numéro d'attestation
        /// </summary>
        /// <param name="client">Le client à analyser</param>
        /// <returns>Retourne le numéro d'attestation</returns>
        public static string GetNumeroAttestation(this ClientCarteAdri client)
        {
            if (!client.IsAttestation() || client.AttestationAMC == null) { return default; }

            // When NoAttestation is not 1, IsAttestation returns true without checking
            // AttestationAMC, so its presence is checked above.
            if (client.AttestationAMC.NumeroMutuelle == "99999997" || client.AttestationAMC.NumeroMutuelle == "88888888") { return "CSS"; }
            if (client.AttestationAMC.NumeroMutuelle == "55555551") { return "Sortant CSS"; }
            if (client.AttestationAMC.NumeroMutuelle == "11111119") { return "ACS-A"; }
            if (client.AttestationAMC.NumeroMutuelle == "22222228") { return "ACS-B"; }
            if (client.AttestationAMC.NumeroMutuelle == "33333337") { return "ACS-C"; }
            if (client.AttestationAMC.NumeroMutuelle?.StartsWith("75500017") == true) { return "AME"; }

            // The AMC number is returned only when the mutual insurer's number is blank.
            return string.IsNullOrWhiteSpace(client.AttestationAMC.NumeroMutuelle) ? client.AttestationAMC.NumeroAMC : client.AttestationAMC.NumeroMutuelle;
        }

        /// <summary>
        /// Retourne si l'adresse du patient est vide
        /// </summary>
        /// <param name="client">Le client à analyser</param>
        /// <returns>Retourne si l'adresse est vide</returns>
        public static bool IsAddressEmpty(this ClientCarteAdri client)
        {
            return string.IsNullOrWhiteSpace(client?.Client2?.BeneficiaireSV?.Adresse1)
                && string.IsNullOrWhiteSpace(client?.Client2?.BeneficiaireSV?.Adresse2)
                && string.IsNullOrWhiteSpace(client?.Client2?.BeneficiaireSV?.Adresse3)
                && string.IsNullOrWhiteSpace(client?.Client2?.BeneficiaireSV?.Adresse4)
                && string.IsNullOrWhiteSpace(client?.Client2?.BeneficiaireSV?.Adresse5);
        }

        /// <summary>
        /// Copie les droits AMC du client source vers le client cible.
        /// </summary>
        /// <param name="cible">Le client cible.</param>
        /// <param name="source">Le client source.</param>
        public static void CopyDroitsAMC(this ClientCarteAdri cible, ClientCarteAdri source)
        {
            // Periodes de droits
            if (source.PeriodeDroits != null)
            {
                if (cible.PeriodeDroits == null)
                    cible.PeriodeDroits = new PeriodeDroitsV3();
                // The AMC list is replaced instead of merged, so periods already held by the
                // target are not kept.
                cible.PeriodeDroits.ListePeriodeDroitsAMC = new List<DatePeriodeV3>();
                cible.PeriodeDroits.NbAmcDroits = source.PeriodeDroits.NbAmcDroits;
                foreach (var periode in source.PeriodeDroits.ListePeriodeDroitsAMC)
                {
                    cible.PeriodeDroits.ListePeriodeDroitsAMC.Add(periode.DeepCopy());
                }
            }

            // Ajout des informations mutuelles.
            cible.ClientMut = source.ClientMut?.DeepCopy();
            // Unlike the AMO copy, a null source value here clears the target's data.
            cible.AttestationAMC = source.AttestationAMC?.DeepCopy();

            if (cible.CarteVitale == null)
                cible.CarteVitale = new VitalePatientV3();
            cible.CarteVitale.Mutuelle = source.CarteVitale?.Mutuelle?.DeepCopy();
            cible.CarteVitale.AMC = source.CarteVitale?.AMC?.DeepCopy();
            cible.NoAttestation = source.NoAttestation;
        }

        /// <summary>
        /// Permet de récupérer le code service AMO en fonction de la date
        /// </summary>
        /// <param name="client">Le client concerné</param>
        /// <param name="dateRef">La datte de contrôle</param>
        /// <returns>Le code service AMO</returns>
        private static int GetCodeServiceDate(this ClientCarteAdri client, DateTime? dateRef)
        {
            if (client.CarteVitale?.Beneficiaire == null) { return 0; }

            int result = 0;
            // A missing reference date means the current date and time.
            var dateRefFilter = !dateRef.HasValue ? DateTime.Now : dateRef.Value;
            if (!int.TryParse(client.CarteVitale.Beneficiaire.CodeServiceAMO, out int codeService))
            { return result; }

            // Seuls les codes services 01 ; 02 ; 03 ; 10 ; 11 ; 12 ; 13 ; 14 sont pris en compte.
            if (codeService != 1 && codeService != 2 && codeService != 3 && codeService != 10 && codeService != 11 && codeService != 12 && codeService != 13 && codeService != 14)
            { return result; }

            // A date that fails to parse is left at DateTime.MinValue, which is then read as "not
            // set".
            DateTime.TryParseExact(client.CarteVitale.Beneficiaire.DebutServiceAMO, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateDebut);
            DateTime.TryParseExact(client.CarteVitale.Beneficiaire.FinServiceAMO, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateFin);

            // When neither the start nor the end date is given, the code is treated as not dated
            // and 0 is returned.
            if (dateDebut == DateTime.MinValue && dateFin == DateTime.MinValue) { return result; }

            // An unset end date means the range is open-ended, while an unset start date lets any
            // reference date pass.
            if (dateRefFilter < dateDebut || (dateFin > DateTime.MinValue && dateRefFilter > dateFin)) { return result; }

            return codeService;
        }

        /// <summary>
        /// Met à jour les valeurs de la sitution courante (SMT hors AMXML).
        /// </summary>
        /// <returns>True si opération réussi, sinon false.</returns>
        public static bool SetSituationCourante(this ClientCarteAdri client, DateTime DateRef)
        {
            // Les périodes de droits ne doivent pas être nulles.
            if (client.PeriodeDroits == null) return false;

            DateTime dateTransit;
            // Mutuelle
            if (client.ClientMut?.Mutuelle != null && client.PeriodeDroits.NbAmcDroits > 0)
            {
                // On recherche une période couvrant la date de référence.
                client.ClientMut.Mutuelle.OuvreDroit = "N";
                // The flag is reset to "N" first, so a flag left at "O" by an earlier reference
                // date never survives.
                foreach (var activePeriode in client.PeriodeDroits.ListePeriodeDroitsAMC)
                {
                    if (activePeriode.DateDebut <= DateRef && activePeriode.DateFin >= DateRef)
                    {
                        client.ClientMut.Mutuelle.OuvreDroit = "O";
                        break;
                    }
                } // Fin de boucle sur les periodes de droits AMC.
            }

            // Couverture.
            short nb = client.PeriodeDroits.NbCodeCouverture;
            if (client.CarteVitale != null && nb > 0)
            {
                // Codes below NB_CODES_COUV come from ListePeriodeDroitsCouv; code i from
                // NB_CODES_COUV onward is read from PeriodeCouv[i - 5] with dates as yyyyMMddHHmm
                // text.
                for (short i = 0; i < nb; i++)
                {
                    if (i < NB_CODES_COUV)
                    {
                        dateTransit = client.PeriodeDroits.ListePeriodeDroitsCouv[i].DateDebut;
                    }
                    else if (!DateTime.TryParseExact(client.CarteVitale.PeriodeCouv[i - NB_CODES_COUV].DebutDroit, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTransit))
                    {
                        // A failed parse stops the method and returns false, but any values
                        // already written for earlier codes are kept.
                        return false; // On quitte la méthode si un parsing défectueux se produit.
                    }

                    // Condition d'entrée dans la boucle
                    // La première période est toujours prise.
                    // Les autres périodes sont prise uniquement si inférieure à la date de référence.
                    if (i == 0 || dateTransit <= DateRef)
                    {
                        // Pour les codes HORS HPRIM : même en cas d'absence de FinValidite on rentre dans la boucle.
                        if (i < NB_CODES_COUV)
                        {
                            // The variable now holds the end date of the period, not its start.
                            dateTransit = client.PeriodeDroits.ListePeriodeDroitsCouv[i].DateFin;
                            // Si la fin est à "minValue", on force pour ne pas influencer le filtre de la BD.
                            if (dateTransit == DateTime.MinValue)
                                dateTransit = DateTime.MaxValue;
                        }
                        else
                        {
                            // Pour les codes de la carte vitale : avertissement pour vérifier si date vide.
                            if (dateTransit > DateTime.MinValue && string.IsNullOrWhiteSpace(client.CarteVitale.PeriodeCouv[i - NB_CODES_COUV].FinDroit))
                            {
                                // A blank end date on the card means the period has no end.
                                dateTransit = DateTime.MaxValue;
                            }
                            else if (!DateTime.TryParseExact(client.CarteVitale.PeriodeCouv[i - NB_CODES_COUV].FinDroit, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTransit))
                            {
                                return false; // On quitte la méthode si un parsing défectueux se produit.
                            }
                        }

                        if (client.Client2?.AssureSV != null)
                        {
                            if (client.Client2?.BeneficiaireSV != null)
                            {
                                // On prend toujours la dernière affectation forcément inférieur à la date de référence,
                                // sinon on prend la période au dessus de l'affectation.
                                if (i == nb - 1 || dateTransit >= DateRef)
                                {
                                    // La situation courante est forcément égale aux informations de la période inférieure.
                                    if (i < NB_CODES_COUV)
                                    {
                                        client.Client2.BeneficiaireSV.CodeALD = client.PeriodeDroits.ListePeriodeDroitsCouv[i].CodeALD;
                                        client.Client2.BeneficiaireSV.CodeSituation = client.PeriodeDroits.ListePeriodeDroitsCouv[i].CodeSituation;

                                        // The Sesam code is the first character of the ALD code
                                        // followed by the situation code, for example "1" and
                                        // "0100" give "10100"; an empty ALD code gives the
                                        // situation code alone.
                                        string temp = string.IsNullOrEmpty(client.PeriodeDroits.ListePeriodeDroitsCouv[i].CodeALD) ? string.Empty : client.PeriodeDroits.ListePeriodeDroitsCouv[i].CodeALD.Substring(0, 1);
                                        temp += client.PeriodeDroits.ListePeriodeDroitsCouv[i].CodeSituation;
                                        client.Client2.AssureSV.CodeSesamSansVitale = temp;

                                    }
                                    else
                                    {
                                        client.Client2.BeneficiaireSV.CodeALD = client.CarteVitale.PeriodeCouv[i - NB_CODES_COUV].CodeALD;
                                        client.Client2.BeneficiaireSV.CodeSituation = client.CarteVitale.PeriodeCouv[i - NB_CODES_COUV].CodeSituation;

                                        string temp = string.IsNullOrEmpty(client.CarteVitale.PeriodeCouv[i - NB_CODES_COUV].CodeALD) ? string.Empty : client.CarteVitale.PeriodeCouv[i - NB_CODES_COUV].CodeALD.Substring(0, 1);
                                        temp += client.CarteVitale.PeriodeCouv[i - NB_CODES_COUV].CodeSituation;
                                        client.Client2.AssureSV.CodeSesamSansVitale = temp;
                                    }
                                }
                            }
                        }
                    }
                } // Fin de la boucle sur les codes de situation.
            }

            return true;
        }

        /// <summary>
        /// Obtenir la Civilité
        /// </summary>
        /// <param name="client">Objet ClientCarteAdri pour lequel il faut récupérer la civilité</param>
        /// <returns>La civilité du client</returns>
        public static string GetCivilite(this ClientCarteAdri client)
        {
            // An empty string is returned when the data is missing or the quality code is not
            // numeric.
            if (client.Client == null || client.Client2?.AssureSV == null || client.Client2?.BeneficiaireSV == null || !int.TryParse(client.Client2.BeneficiaireSV.CodeQualite, out int codeQualite))
            {
                return "";
            }

            switch (codeQualite)
            {
                // Type ident A : M. / Mme selon le sexe.
                // Sinon : M. / Mle selon le sexe.
                case 0:
                    if (client.Client2.AssureSV.TypeIdent == "A")
                    {
                        // The title is chosen from the first digit of NumeroSS, "2" giving the
                        // female title.
                        if (client.Client.NumeroSS.Substring(0, 1) == "2") return "Mme";
                        return "M.";
                    }
                    else
                    {
                        if (client.Client.NumeroSS.Substring(0, 1) == "2") return "Mle";
                        return "M.";
                    }
                case 2:
                case 3:
                case 4:
                case 5:
                case 8:
                    // For these quality codes the title is the reverse of the one given by the
                    // first digit of NumeroSS.
                    if (client.Client.NumeroSS.Substring(0, 1) == "2") return "M.";
                    return "Mme";
                default:
                    return "";
            }
        }
    }
}
