/*
 * Builds and maintains the tiers-payant follow-up data for the main view model.
 * GetFseVirementFromL102 turns one parsed return-file invoice into an FseVM, and fills gaps from
 * the RSP file list and the loaded FSE list that the view model already holds. CheckDreAnnulation
 * rereads cancellation DRE files from the directory named in pyxvital.ini, marks the matching DREs
 * and saves them. The other helpers resolve organism names, find the patient record and amount in
 * cents for an invoice, and set the final collected or anomaly status. Errors are logged, and some
 * are also sent to the view through the messenger on SUIVITP_FACTURE_TOKEN.
 */
using CaldelixNetDAL.Services.Abstract;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.Helpers;
using CalbeVo.Helpers;
using PeltaTro.EntitiesV3;
using PeltaTro.EntitySV;
using PeltaTro.GroupeB2;
using PeltaTro.ElviMex.AMCPyx;
using PeltaTro.Noemie;
using BeldaZo.Manager;
using SuiviTPLib.Helpers;
using SuiviTPLib.Logging;
using SuiviTPLib.Models;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace SuiviTPLib.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();

        //entete des formulaires
        public static readonly string TITLE_WINDOW = "Suivi du tiers-payant";

        /// <summary>
        /// Messenger tokens that keep messages apart on the shared default messenger; this part
        /// sends its error messages on SUIVITP_FACTURE_TOKEN.
        /// </summary>
        public static readonly string SUIVITP_FACTURE_TOKEN = "SUIVITP_FACTURE_TOKEN";
        public static readonly string SUIVITP_RSPRAPPROCHE_TOKEN = "SUIVITP_RSPRAPPROCHE_TOKEN";
        public static readonly string SUIVITP_VIREMENT_TOKEN = "SUIVITP_VIREMENT_TOKEN";
        public static readonly string SELECT_VIREMENT = "SELECT_VIREMENT";

        /// <summary>
        /// Reads _listeFichierRSP580 and ListeFse, so both should be loaded before this is called.
        /// Any exception in the mapping is logged and null is returned, so callers must handle a
        /// null result.
        /// </summary>
        private FseVM GetFseVirementFromL102(HeaderFactureVM lineFact, ReferenceVirement refvir)
        {
            try
            {
                // The beneficiary NIR is built from the NIR plus its key, and falls back to the
                // insured person's NIR and key when the beneficiary NIR is empty.
                FseVM fact = new FseVM
                {
                    NumeroString = lineFact.Facture.NumeroFacture.ToString(),
                    DateFacture = lineFact.Facture.DateFacture,
                    NomBeneficiaire = lineFact.AssureBenef?.BeneficiaireNom,
                    PrenomBeneficiaire = lineFact.AssureBenef?.BeneficiairePrenom,
                    NIRBeneficiaire = string.IsNullOrEmpty(lineFact.AssureBenef?.BeneficiaireNIR) ? lineFact.AssureBenef?.AssureNIR + lineFact.AssureBenef?.AssureCleNIR : lineFact.AssureBenef?.BeneficiaireNIR + lineFact.AssureBenef?.BeneficiaireCleNir,
                    NomAssure = lineFact.AssureBenef?.AssureNom,
                    PrenomAssure = lineFact.AssureBenef?.AssurePrenom,
                    NIRAssure = lineFact.AssureBenef?.AssureNIR + lineFact.AssureBenef?.AssureCleNIR,
                    Type = BeldaZo.Manager.ParamSVRepository.TypeFactureRSPs.Where(x => x.Code == lineFact.Facture.TypeFacture).FirstOrDefault(),
                    TypeRSPFacture = lineFact.Retour.TypeRSP,
                    RefVirementNonRapproche = refvir,
                    NumeroFichier = lineFact.NumeroFichier,
                    Cabinet = lineFact.Cabinet,
                    IndexFacture = lineFact.IndexFacture,
                    IsFactureRapproche = lineFact.IsFactureRapproche
                };

                // First() throws when no RSP file has this file number; the catch below then turns
                // that into a null result.
                RspVM rspVm = _listeFichierRSP580.Where(z => z.NumeroFichier == lineFact.NumeroFichier).First();
                // The emitting organism is copied as the AMO only when the RSP emitter type is
                // neither "CS" nor "OC".
                if (rspVm != null && rspVm.TypeEmetteur != "CS" && rspVm.TypeEmetteur != "OC")
                {
                    fact.OrganismeAMO = rspVm.OrganismeEmetteur;
                }

                fact.OrganismeAMC = lineFact.PartAMC?.NumeroAMC;
                // A numeric AMC number equal to zero, such as "0000", is cleared to null. A
                // non-numeric value is kept as it is.
                if (int.TryParse(fact.OrganismeAMC, out int value) && value == 0)
                {
                    fact.OrganismeAMC = null;
                }

                int numero = 0;
                // A number that does not parse leaves Numero at 0. The fallback lookup below
                // searches by this value.
                int.TryParse(fact.NumeroString, out numero);
                fact.Numero = numero;

                if (string.IsNullOrWhiteSpace(fact.NomBeneficiaire)) //utilisé dans le cas d'anomalie les tags M101 sont souvent vide
                {
                    // Copies only the four name fields from the first loaded FSE with the same
                    // number; NIRs and amounts still come from the return file.
                    FseVM fseFileSV = ListeFse.FirstOrDefault(f => f.Numero == fact.Numero);
                    if (fseFileSV != null)
                    {
                        fact.NomBeneficiaire = fseFileSV.NomBeneficiaire;
                        fact.PrenomBeneficiaire = fseFileSV.PrenomBeneficiaire;
                        fact.NomAssure = fseFileSV.NomAssure;
                        fact.PrenomAssure = fseFileSV.PrenomAssure;
                    }
                }

                fact.TPAMO = lineFact.PartAMO != null;
                fact.TPAMC = lineFact.PartAMC != null;

                if (lineFact.PartAMO != null)
                {
                    fact.PartAMO = new PartVM
                    {
                        Statut = GetStatutPart(lineFact.PartAMO.EtatPaiementAMO),
                        MontantPaye = lineFact.PartAMO.MontantPayeAMOSigne,
                        MontantDemande = lineFact.PartAMO.MontantDemandeAMO,
                        ReferenceVirement = refvir,
                        Commentaire = lineFact.Commentaires.FirstOrDefault()?.Commentaire
                    };
                    // The expected AMO amount is the signed paid amount from the return, or 0 when
                    // it is missing. UpdateStatutEncaisseOrAnomalieFSE later compares against this
                    // value.
                    fact.MontantAMOAttendu = lineFact.PartAMO.MontantPayeAMOSigne.HasValue ? lineFact.PartAMO.MontantPayeAMOSigne.Value : 0;
                }

                if (lineFact.PartAMC != null)
                {
                    fact.PartAMC = new PartVM
                    {
                        Statut = GetStatutPart(lineFact.PartAMC.EtatPaiementAMC),
                        MontantPaye = lineFact.PartAMC.MontantPayeAMCSigne,
                        MontantDemande = lineFact.PartAMC.MontantDemandeAMC,
                        ReferenceVirement = refvir,
                        Commentaire = lineFact.Commentaires.FirstOrDefault()?.Commentaire,
                        LignePartAMC = lineFact.Lignes.Where(x => x.TypeLigneFacture == EnumTypeLine.L199).First()
                    };
                    fact.MontantAMCAttendu = lineFact.PartAMC.MontantPayeAMCSigne.HasValue ? lineFact.PartAMC.MontantPayeAMCSigne.Value : 0;
                }

                // Evaluated only after both parts and expected amounts are assigned.
                fact.StatutFSE = fact.MontantRestantDu == 0 ? EnumStatutFSE.Paye : EnumStatutFSE.Paye_partiellement;
                // Each rejection takes the transfer's emission date, or DateTime.MinValue when
                // there is none. Any PartConcerne other than "O" counts as complementary.
                // "000000000" executants, "00" ranks and MinValue care dates are stored as null.
                fact.Rejets = lineFact.Rejets.Select(r => new RejetVM
                {
                    DateRejet = refvir.DateEmissionVirement ?? DateTime.MinValue,
                    NumeroFichierRsp = refvir.NumeroFichierRsp,
                    PartConcernee = r.PartConcerne == "O" ? EnumPartFacture.Obligatoire : EnumPartFacture.Complementaire,
                    CodeRejet = r.CodeRejet,
                    LibelleRejet = r.LibelleRejet,
                    NiveauRejet = ParamSVRepository.NiveauRejets.Where(x => x.Code == r.NiveauRejet).FirstOrDefault(),
                    NaturePrestation = r.CodeNaturePrestation,
                    DateSoins = r.DateSoins == null || r.DateSoins == DateTime.MinValue ? null : r.DateSoins,
                    NumeroExecutant = r.NumeroExecutant == "000000000" ? null : r.NumeroExecutant,
                    CodeAffine = r.RangRejet == "00" ? null : r.RangRejet,
                    Commentaire = r.InfoComplementaire
                }).ToList();

                // Deductions are linked to the same transfer reference as the parts. Unknown
                // nature codes resolve to null through FirstOrDefault.
                fact.Retenues = lineFact.Retenues.Select(r => new RetenuePonctuelleVM
                {
                    ReferenceDette = r.ReferenceDette,
                    NatureDette = ParamSVRepository.NatureOppositionDettes.Where(x => x.Code == r.NatureDette).FirstOrDefault(),
                    NatureOperation = ParamSVRepository.NatureOpeRecuperations.Where(x => x.Code == r.NatureOperationRecuperation).FirstOrDefault(),
                    MontantRetenue = r.MontantSigne,
                    ReferenceVirement = refvir
                }).ToList();

                return fact;

            }
            catch (System.Exception e)
            {
                Logger.ErrorException($"Erreur GetFseVirementFromL102 pour la facture '{lineFact.Facture.NumeroFacture}'", e);
                return null;
            }
        }

        /// <summary>
        /// Maps the payment state letter of one part to a status. Any other code, null included,
        /// gives None.
        /// </summary>
        private EnumStatutFSE GetStatutPart(string statut)
        {
            switch (statut)
            {
                case "P": //payée
                    return EnumStatutFSE.Paye;
                case "R": //rejetée
                    return EnumStatutFSE.Rejete;
                case "D": //differée
                    return EnumStatutFSE.Differe;
            }
            return EnumStatutFSE.None;
        }


        /// <summary>
        /// Reads the FSE directory from pyxvital.ini, found through the native pxGetPyxvitalPath
        /// call. If the ini cannot be read, the error is reported and no DRE is checked.
        /// </summary>
        private void CheckDreAnnulation()
        {
            string pathFSEDRE = string.Empty;
            try
            {
                CalbeVo.File.IniFile ini = new CalbeVo.File.IniFile(Path.Combine(Marshal.PtrToStringAnsi(pxGetPyxvitalPath()), "pyxvital.ini"));
                pathFSEDRE = ini.IniReadValue("Répertoires", "FSE");
            }
            catch (Exception e)
            {
                string message = "Erreur CheckDreAnnulation : lecture pyxvital.ini : " + Environment.NewLine + e.Message;
                Logger.ErrorException(message, e);
                Messenger.Default.Send(new SuiviTPErrorMessage(this, MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE) { ErrorMessage = message }, SUIVITP_FACTURE_TOKEN);
                return; // on continue à charger le fichier L102 sauf si pb pyxvital.ini
            }

            // Only cancellation DREs whose TypeDRE is not yet 1 are checked, so a DRE that has
            // already been marked is skipped on later runs.
            _lstFichierDreCaldelix.Where(d => d.IsAnnulationDemande && d.TypeDRE != 1).ToList().ForEach(d =>
            {
                // '#' in the configured directory is replaced by NumeroPS, and the name is "File"
                // plus the FSE number padded to nine digits, so NumeroFSE 42 gives
                // File000000042.ssv. DREs without a file are skipped silently.
                string cheminFichier = Path.Combine(pathFSEDRE.Replace("#", NumeroPS), string.Format("File" + "{0:000000000}.ssv", d.NumeroFSE));
                if (File.Exists(cheminFichier))
                {
                    try
                    {
                        using (BinaryReader fs = new BinaryReader(File.OpenRead(cheminFichier)))
                        {
                            // The whole file is read into memory and converted. A null result
                            // leaves the DRE unchanged.
                            FseFileSV fichierDre = _fseManager.Convert(fs.ReadBytes((int)fs.BaseStream.Length), Path.GetFileName(cheminFichier));
                            if (fichierDre != null)
                            {
                                string dataG1321 = fichierDre.Groupes.GetGroupe<G1321_AMC>()?.DonneesComplZone2;
                                // The DRE is marked only when the G1321 zone 2 data is present and
                                // its fourth character is '2'.
                                if (!string.IsNullOrWhiteSpace(dataG1321) && dataG1321[3] == '2')
                                {
                                    // TypeDRE is set in memory before the save, so it stays 1 even
                                    // if the update returns false or throws. Those cases are only
                                    // logged.
                                    d.TypeDRE = 1;
                                    try
                                    {
                                        if (false == CaldelixNetDAL.CaldelixNetDALManager.DreRepository.Update(d))
                                        {
                                            Logger.Error(string.Format(" Erreur CheckDreAnnulation sur la mise à jour btrieve de la DRE {0} ", d.NumeroFSE));
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.ErrorException(string.Format("Erreur CheckDreAnnulation sur la mise à jour btrieve de la DRE {0}", d.NumeroFSE), e);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        // A read or convert failure on one DRE is logged and sent to the view, and
                        // the ForEach goes on with the next DRE.
                        string message = "Erreur CheckDreAnnulation : chargement de la dre d'annulation impossible : " + Environment.NewLine + e.Message;
                        Logger.ErrorException(message, e);
                        Messenger.Default.Send(new SuiviTPErrorMessage(this, MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE) { ErrorMessage = message }, SUIVITP_FACTURE_TOKEN);
                    }
                }
            });
        }

        private string GetNomOrganismeAMC(string numeroOrganisme)
        {
            // A number that does not parse becomes 0 and is still used for the mutuelle lookup.
            int.TryParse(numeroOrganisme, out int numOrganisme);
            if (numOrganisme == 75689893) //75 68 98 93 
            {
                return "CSS"; //caisse de sécurité social de guyane
            }

            // Uses the first matching mutuelle label. With no match it falls back to the AMO
            // table, looked up with the original string, which returns an empty string when that
            // also fails.
            var amos = _amcPyxManager.FindMutuelleByValue(numOrganisme).ToList();
            return amos.Count > 0 ? amos.First().LibelleOrganisme : GetNomOrganismeAMO(numeroOrganisme);
        }

        private string GetNomOrganismeAMO(string numeroOrganisme)
        {
            OrganismeAMO org = _tablePyxManager.FindOrganismeByNumero(numeroOrganisme);
            if (org != null)
                return org.LibelleLong;
            return string.Empty;
        }

        /// <summary>
        /// Returns the patient record number and the paid amount in cents, with the cents
        /// truncated: MontantPaye 12.345 gives (int)1234.5 = 1234. Returns null when Type is null
        /// or no record matches.
        /// </summary>
        private Tuple<int, int> GetFichePatientMontantFacture(FseVM fct)
        {
            if (fct.Type != null)
                if (fct.Type.Code == "P")
                {
                    // For type "P", patients are searched by beneficiary surname. A match also
                    // needs the same first name, compared case-insensitively through ToUpper, and
                    // a NumeroSS equal to the NIR with its key.
                    foreach (var patient in _client3Service.GetAllByNameOrFirstName(fct.NomBeneficiaire, 0, 100))
                    {
                        if (!String.IsNullOrWhiteSpace(patient.Patient.Prenom) && patient.Patient.Prenom.ToUpper().Equals(fct.PrenomBeneficiaire?.ToUpper()) &&
                            !String.IsNullOrWhiteSpace(patient.NumeroSS) && patient.NumeroSS.Equals(fct.NIRBeneficiaire))
                        {
                            return new Tuple<int, int>((int)patient.Patient.Numero, (int)(fct.MontantPaye * 100));
                        }
                    }
                }
                else if (fct.Type.Code == "D")
                {
                    // For type "D" the record number comes from the first loaded DRE with the same
                    // FSE number. Every other type uses the loaded FSE list.
                    DreV3 fd = _lstFichierDreCaldelix.Where(x => x.NumeroFSE == fct.Numero).FirstOrDefault();
                    if (fd != null)
                    {
                        return new Tuple<int, int>(fd.Fiche, (int)(fct.MontantPaye * 100));
                    }
                }
                else
                {
                    FseV3 fd = _lstFichierFseCaldelix.Where(x => x.NumeroFSE == fct.Numero).FirstOrDefault();
                    if (fd != null)
                    {
                        return new Tuple<int, int>(fd.Fiche, (int)(fct.MontantPaye * 100));
                    }
                }
            return null;
        }

        private void UpdateStatutEncaisseOrAnomalieFSE(FseVM f)
        {
            // A missing part counts as 0 paid.
            decimal montantpartAMO = f.PartAMO?.MontantPaye ?? 0, montantpartAMC = f.PartAMC?.MontantPaye ?? 0;
            // une fse avec un etat "Encaissé" doit etre solde je passe l'argument IsEtatEncaisseForce = true pour
            // corriger les incohérences dans les dossiers de test
            // pour le cas d'anomlie j'utilise IsEtatEncaisseForce volontairement pour pouvoir déclarer ma FSE comme anomalie quand les montants sont correct
            // dans le cas de non solde
            if (f.IsEtatEncaisseForce != true || (
                (montantpartAMO == 0 && montantpartAMC == 0) ||
                (montantpartAMO == f.MontantAMOAttendu && montantpartAMC == f.MontantAMCAttendu)))
            {
                // When IsEtatEncaisseForce is not true the FSE is always Encaisse. When it is
                // true, Encaisse needs either nothing paid on both parts or both paid amounts
                // equal to their expected amounts. For example, 30 paid AMO against 30 expected
                // with AMC 0 and 0 gives Encaisse, while 25 against 30 gives EnAnomalie.
                f.StatutFSE = EnumStatutFSE.Encaisse;
            }
            else
            {
                f.StatutFSE = EnumStatutFSE.EnAnomalie;
            }
        }
    }
}
