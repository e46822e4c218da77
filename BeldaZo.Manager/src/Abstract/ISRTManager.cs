/*
 * Declares a lookup service with two setup methods, InitLibSRT and TermLibSRT, and a set of
 * queries that each return their data inside SRTResponse<T>. The queries are keyed by an act code,
 * a modifier code, an association code, a caisse code or by practitioner and patient context
 * alone, and most accept an optional reference date. The interface holds no state and fixes no
 * call order, so any required sequencing between setup and queries is up to the implementation.
 */
using System;
using System.Collections.Generic;
using PeltaTro.EntitySV;
using PeltaTro.GroupeB2;

namespace BeldaZo.Manager.Abstract
{
    public interface ISRTManager
    {
        /// <summary>
        /// Together with TermLibSRT, these are the only members that return a bare bool instead of
        /// an SRTResponse, so callers read success straight from the return value.
        /// </summary>
        bool InitLibSRT();
        bool TermLibSRT();
        /// <summary>
        /// Takes neither an act code nor a date, and the keys of the returned string dictionary are
        /// chosen by the implementation.
        /// </summary>
        SRTResponse<IDictionary<string, string>> LireVersion();
        /// <summary>
        /// Unlike the price and modifier queries, which take contextPS as an int, this one takes an
        /// IContextPS object; typeActivite, phase and dateReference are all optional and default to
        /// null.
        /// </summary>
        SRTResponse<ActeCcamSRT> GetActeCcamSRT(IContextPS contextPS, EnumContextPatient contextPatient, string codeActeCCAM,
                                                int? typeActivite = null, int? phase = null, DateTime? dateReference = null);

        /// <summary>
        /// The null default of dateReference, here and on every other query, is fixed at each call
        /// site compiled against this interface, so an implementation that declares a different
        /// default is not used by those callers.
        /// </summary>
        SRTResponse<bool> CodeCCAMExist(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<IEnumerable<ICodeLibelle>> GetListeActivite(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<IEnumerable<ICodeLibelle>> GetListeExtensionDocumentaire(string codeActeCCAM, int typeActivite, DateTime? dateReference = null);
        /// <summary>
        /// Here typeActivite is required, unlike in GetActeCcamSRT, and the response carries a
        /// plain int count.
        /// </summary>
        SRTResponse<int> GetMaximumPhases(string codeActeCCAM, int typeActivite, DateTime? dateReference = null);
        SRTResponse<string> GetCodeStructure(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<IEnumerable<ICodeLibelle>> GetListeModificateur(string codeActeCCAM, int typeActivite, DateTime? dateReference = null);
        SRTResponse<string> GetLibelleCourt(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<string> GetLibelleLong(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<ICodeLibelle> GetTypeActe(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<IEnumerable<string>> GetListeProcedureContenantActe(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<string> GetConditionsGenerales(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<string> GetNotes(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<ICodeLibelle> GetCategorieMedicale(string codeActeCCAM, int typeActivite, DateTime? dateReference = null);
        SRTResponse<IEnumerable<string>> GetListeActeAssocie(string codeActeCCAM, int typeActivite, DateTime? dateReference = null);
        SRTResponse<IEnumerable<string>> GetListeActeIncompatible(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<string> GetSexeCompatible(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<IEnumerable<string>> GetArborescence(string codeActeCCAM, DateTime? dateReference = null);
        /// <summary>
        /// The nullable return type lets a response hold no date at all, so callers need to handle
        /// null as well as a failed response.
        /// </summary>
        SRTResponse<DateTime?> GetDateCreation(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<DateTime?> GetDateFin(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<IEnumerable<string>> GetListeNumeroRecommendationMedicale(string codeActeCCAM, int typeActivite, DateTime? dateReference = null);
        SRTResponse<ICodeLibelle> GetCodeRemboursement(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<bool> EstSousmisEntentePrealable(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodesExonerationTM(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<IEnumerable<ICodeLibelle>> GetListeNatureAssurance(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<IEnumerable<string>> GetListeSpecialiteAutorisee(string codeActeCCAM, int typeActivite, DateTime? dateReference = null);
        /// <summary>
        /// The result pairs a decimal with a nullable date. The same Tuple&lt;decimal,
        /// DateTime?&gt; shape recurs in GetSupplementChargeCabinet, GetMajorationDOM and the
        /// coefficient, threshold, forfait and rate queries below, and callers read it through
        /// Item1 and Item2.
        /// </summary>
        SRTResponse<Tuple<decimal, DateTime?>> GetPrixUnitaireBase(string codeActeCCAM, int typeActivite, int phase, int contextPS,
                                                              EnumContextPatient contextPatient, DateTime? dateReference = null);
        SRTResponse<Tuple<decimal, DateTime?>> GetSupplementChargeCabinet(string codeActeCCAM, int typeActivite, int phase
                                                , DateTime? dateReference = null);
        SRTResponse<bool> NecessiteAgrementRadio(string codeActeCCAM, int typeActivite, DateTime? dateReference = null);
        SRTResponse<ICodeLibelle> GetCompatibiliteFraisDeplacement(string codeActeCCAM, DateTime? dateReference = null);
        SRTResponse<ICodeLibelle> GetCodeRegroupement(string codeActeCCAM, int typeActivite, DateTime? dateReference = null);
        /// <summary>
        /// The tuple pairs a flag (Item1) with an int (Item2), and the signature names neither
        /// part.
        /// </summary>
        SRTResponse<Tuple<bool, int>> GetActeDentaireNbDentMinimum(string codeActeCCAM, int typeActivite, int phase, DateTime? dateReference = null);
        SRTResponse<IEnumerable<string>> GetListeDentIncompatible(string codeActeCCAM, int typeActivite, int phase, DateTime? dateReference = null);
        /// <summary>
        /// Both limits come back as two unnamed ints. GetAgeMaximum and the two modifier age
        /// queries use the same Tuple&lt;int, int&gt; shape, so callers must rely on the
        /// implementation's meaning for Item1 and Item2.
        /// </summary>
        SRTResponse<Tuple<int, int>> GetAgeMinimum(string codeActeCCAM, int typeActivite, int phase, DateTime? dateReference = null);
        SRTResponse<Tuple<int, int>> GetAgeMaximum(string codeActeCCAM, int typeActivite, int phase, DateTime? dateReference = null);
        SRTResponse<Tuple<decimal, DateTime?>> GetMajorationDOM(string codeActeCCAM, int typeActivite, int phase, string codeCaisse
                                                    , DateTime? dateReference = null);
        SRTResponse<IEnumerable<string>> GetListeCodeForfaitCMUCompatible(string codeActeCCAM, DateTime? dateReference = null);
        /// <summary>
        /// Keyed by an association code rather than an act code, and scoped by contextPS and
        /// contextPatient instead of typeActivite or phase.
        /// </summary>
        SRTResponse<Tuple<decimal, DateTime?>> GetCoefficentAssociationNonPrevue(string codeAssociation, int contextPS,
                                                                                 EnumContextPatient contextPatient, DateTime? dateReference = null);
        /// <summary>
        /// Takes no code, so the returned list is scoped only by the context pair and the optional
        /// date, as in GetListeCodeModificateurAutorise.
        /// </summary>
        SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodeAssociationNonPrevue(
                                                            int contextPS, EnumContextPatient contextPatient, DateTime? dateReference = null);
        SRTResponse<Tuple<int, int>> GetAgeMinimumCodeModificateur(string codeModificateur, DateTime? dateReference = null);
        SRTResponse<Tuple<int, int>> GetAgeMaximumCodeModificateur(string codeModificateur, DateTime? dateReference = null);
        SRTResponse<Tuple<decimal, DateTime?>> GetSeuilMinimumExonerationTM(string codeCaisse, DateTime? dateReference = null);
        /// <summary>
        /// Depends only on codeCaisse and the optional date; when dateReference is left null, the
        /// implementation decides which date is checked.
        /// </summary>
        SRTResponse<bool> EstJourFerie(string codeCaisse, DateTime? dateReference = null);
        /// <summary>
        /// Takes two modifier codes, and the signature does not say whether the check is symmetric,
        /// so swapping the arguments is not guaranteed to give the same result.
        /// </summary>
        SRTResponse<bool> SontModificateursCompatibles(string codeModificateur1, string codeModificateur2, DateTime? dateReference = null);
        SRTResponse<bool> EstCoeherenceModificateur(string codeModificateur, DateTime? dateReference = null);
        SRTResponse<bool> EstModificateurMultiple(string codeModificateur, DateTime? dateReference = null);
        SRTResponse<Tuple<decimal, DateTime?>> GetForfaitModificateur(string codeModificateur, int contextPS, EnumContextPatient contextPatient,
                                                               DateTime? dateReference = null);
        SRTResponse<Tuple<decimal, DateTime?>> GetTauxModificateur(string codeModificateur, int contextPS, EnumContextPatient contextPatient,
                                                                DateTime? dateReference = null);
        SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodeModificateurAutorise(int contextPS, EnumContextPatient contextPatient, DateTime? dateReference = null);
        SRTResponse<Tuple<decimal, DateTime?>> GetForfaitPSNonConventionne(DateTime? dateReference = null);
        SRTResponse<Tuple<decimal, DateTime?>> GetTauxPSNonConventionne(DateTime? dateReference = null);
        SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodeRegroupement(DateTime? dateReference = null);
        SRTResponse<string> GetModificateurAMC(string codeModificateur, DateTime? dateReference = null);
        /// <summary>
        /// Takes only the optional date and returns a count inside the response, in the same way as
        /// GetNombreModificateurTarifant.
        /// </summary>
        SRTResponse<int> GetNombreModificateurAMC(DateTime? dateReference = null);
        SRTResponse<int> GetNombreModificateurTarifant(DateTime? dateReference = null);
        SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodeAssoNonPrevueUtilisableConjointement(DateTime? dateReference = null);
        SRTResponse<IEnumerable<string>> GetListeMotCle(DateTime? dateReference = null);
    }
}
