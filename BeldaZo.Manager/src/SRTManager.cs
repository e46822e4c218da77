/*
 * Wraps a native SRT library behind query methods, each returning an SRTResponse that carries
 * either data or an error message. Every query follows one path. InitLibSRT loads the library once
 * and records that in the shared InteropSRT.SRT_IsLibInit flag. A CreateGroupeIn helper builds the
 * input groups, and SRT_ConsulterDonnee serializes them and calls the native function with a
 * command code from ParamSVRepository and a reference date. A decoder then pulls the typed value
 * out of the reply groups. Single-value decoders throw SRTException when their group is missing,
 * and the public methods turn that into a failed response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BeldaZo.Manager.Abstract;
using System.Reflection;
using PeltaTro.GroupeB2;
using CalbeVo.Diagnostic;
using BeldaZo.Manager.InteropRF;
using BeldaZo.Extensions;
using PeltaTro.EntitySV;

namespace BeldaZo.Manager
{
    /// <summary>
    /// Every public query calls InitLibSRT itself, so callers never have to initialize the library
    /// first. After TermLibSRT releases the library, the next query loads it again. The
    /// initialization flag lives on InteropSRT rather than on this instance, so all instances of
    /// this class share one library state.
    /// </summary>
    public class SRTManager : FSVManagerBase, ISRTManager
    {
        /// <summary>
        /// Takes query traces at Info level and failures at Error level. SRT_ConsulterDonnee logs
        /// native errors itself, so one failed native call can produce several error entries.
        /// </summary>
        private readonly ILogManager _logger;

        /// <summary>
        /// Only stores the logger. The native library is not touched until the first call to
        /// InitLibSRT or to any query method.
        /// </summary>
        public SRTManager(ILogManager logger)
        {
            _logger = logger;
        }

        #region Object
        
        /// <summary>
        /// Idempotent: once the shared flag is set it returns true at once, so the many calls made
        /// during one GetActeCcamSRT cost only a flag check. The flag becomes true only when
        /// SRT_InitLIB2 returns 0. Any other code leaves it false, so the next call tries again.
        /// Exceptions, such as a failure to load the native library, are logged and reported as
        /// false instead of being thrown.
        /// </summary>
        public bool InitLibSRT()
        {
            try
            {
                if (InteropSRT.SRT_IsLibInit) return true;

                // The DLL search directory is set to the path from GetFSVPath before the first
                // native entry point is called, so DLL lookups made while loading the library can
                // resolve from that directory. The path from GetSesamIniPath is the only argument
                // handed to SRT_InitLIB2.
                InteropKernel.SetDllDirectory(GetFSVPath());
                InteropSRT.SRT_IsLibInit = InteropSRT.SRT_InitLIB2(GetSesamIniPath()) == 0;
                return InteropSRT.SRT_IsLibInit;
            }
            catch (Exception ex)
            {
                _logger.Error("Erreur sur InitLibSRT", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true without any native call when the library is not marked initialized. The
        /// flag is cleared only when SRT_TermLIB returns 0. On a non-zero code the flag stays set
        /// and the method returns false, so a later call will try to terminate again.
        /// </summary>
        public bool TermLibSRT()
        {
            try
            {
                if (!InteropSRT.SRT_IsLibInit)
                    return true;

                // A return code of 0 is the only value treated as success, both for clearing the
                // flag and for the result.
                var iResult = InteropSRT.SRT_TermLIB();
                if (iResult == 0)
                    InteropSRT.SRT_IsLibInit = false;

                return iResult == 0;
            }
            catch (Exception ex)
            {
                _logger.Error("Erreur sur TermLibSRT", ex);
                return false;
            }
        }

        /// <summary>
        /// Reads the library version. The native SRT_LireVersion writes a pointer and a length, and
        /// the bytes are decoded into a GroupeCollection. The G3600_Version_SRT group is then
        /// flattened into a dictionary from property name to text. When the decoded reply has no
        /// G3600 group, this method returns a null reference rather than a failed SRTResponse, so
        /// callers must test for null before reading the response.
        /// </summary>
        public SRTResponse<IDictionary<string, string>> LireVersion()
        {
            SRTResponse<IDictionary<string, string>> result;

            try
            {
                // Also initializes the library on first use, as every other query does.
                if (InitLibSRT())
                {
                    var ptr = IntPtr.Zero;
                    var bufferLength = 0;
                    // These four bytes receive a pointer from the native side, and bufferLength receives
                    // the length of the buffer that pointer refers to.
                    var pArg = Marshal.AllocHGlobal(4);

                    // On return, bufferLength holds the byte size of the reply and the four-byte
                    // holder holds the reply address.
                    var iResult = InteropSRT.SRT_LireVersion(pArg, ref bufferLength);

                    // Sized from the length written by the native call. When that call fails the
                    // array is still allocated but is never used.
                    var arr = new byte[bufferLength];

                    // The native buffer is copied only when iResult is 0, so the pointer and length
                    // are read only when the library reports success.
                    if (iResult == 0)
                        Marshal.Copy(Marshal.ReadIntPtr(pArg), arr, 0, bufferLength);

                    // The four-byte holder is released on both outcomes. In the success case this
                    // happens after its pointer has been read by the copy above.
                    Marshal.FreeHGlobal(pArg);

                    if (iResult == 0)
                    {
                        var groupeCollection = new GroupeCollection();
                        // InitFromBuffer decodes the raw reply bytes into groups. GetGroupe then
                        // selects the version group by type.
                        groupeCollection.InitFromBuffer(arr);

                        var grp = groupeCollection.GetGroupe<G3600_Version_SRT>();

                        // A reply without a version group ends here with a null reference, not
                        // with a response object.
                        if (grp == null)
                            return null;

                        var dic = new Dictionary<string, string>();
                        // Each public property of the group becomes one entry keyed by its name,
                        // with the value rendered by ToString. A property holding the integer 5 is
                        // stored as the text 5. A null value is stored as the literal text null,
                        // so every property of the group appears in the dictionary.
                        var props = grp.GetType().GetProperties();
                        foreach (var prop in props)
                        {
                            var value = prop.GetValue(grp);
                            if (value != null)
                                dic.Add(prop.Name, value.ToString());
                            else
                                dic.Add(prop.Name, "null");
                        }

                        result = new SRTResponse<IDictionary<string, string>>(dic);
                    }
                    else
                    {
                        // The X format renders the native code in hexadecimal, so a return code of
                        // 255 appears as FF, next to the text that ErrorManager gives for that
                        // code.
                        var errorMsg = ErrorManager.GetErrorMessage(iResult);
                        var message = $"Erreur SRT_RechercherParMotCle erreur: {iResult:X}, {errorMsg}";
                        _logger.Error(message);

                        // Failed response: null data plus the message that was just logged.
                        result = new SRTResponse<IDictionary<string, string>>(null, message);
                    }
                }
                else
                {
                    // Reached when InitLibSRT returns false; no native call is attempted.
                    result = new SRTResponse<IDictionary<string, string>>(null, "Librairie SRT non initialisée.");
                }
            }
            catch (Exception ex)
            {
                var message = "Exception sur RechercheActeCcamParMotCle";
                _logger.Error(message, ex);
                // Any exception, including one thrown while reading properties by reflection, is
                // logged and returned in the response together with the exception object.
                result = new SRTResponse<IDictionary<string, string>>(null, message, ex);
            }

            return result;
        }

        /// <summary>
        /// Builds a full ActeCcamSRT for one act code. The activity list is the only query whose
        /// failure stops the build. The seventeen act-level attribute queries that follow each log
        /// their own error and leave the matching property at its default. Activities are filled by
        /// GetActiviteSRT, which fills phases through GetPhaseSRT. There is no try block here, so
        /// an exception from those helpers reaches the caller instead of becoming a failed
        /// response. A non-numeric activity code or a contextPS that is not a ContextPS would raise
        /// such an exception.
        /// </summary>
        public SRTResponse<ActeCcamSRT> GetActeCcamSRT(IContextPS contextPS, EnumContextPatient contextPatient, string codeActeCCAM,
            int? typeActivite = null, int? phase = null, DateTime? dateReference = null)
        {
            // Logs the request before any native work, so a trace exists even when initialization
            // fails.
            _logger.Info($"SRT GetActeCcamSRT - pour acte {codeActeCCAM}, activite {typeActivite}, date ref {dateReference}");

            if (InitLibSRT())
            {
                // Activites is appended to further down, so this relies on ActeCcamSRT providing a
                // non-null collection.
                var acte = new ActeCcamSRT { Code = codeActeCCAM };

                // The activity list is needed both to validate typeActivite and to drive the
                // per-activity build. A failure here therefore returns at once, with the error
                // message prefixed by the method name.
                var response0 = GetListeActivite(codeActeCCAM, dateReference);
                if (!response0.Success)
                    return new SRTResponse<ActeCcamSRT>(null, "GetActeCcamSRT : " + response0.ErrorMessage);

                var activites = response0.Data;

                // si l'activité est demandée, on vérifie qu'elle est bien présentes dans la liste fournie
                if (typeActivite.HasValue && !activites.Any(x => x.Code == typeActivite.Value.ToString()))
                    return new SRTResponse<ActeCcamSRT>(null, $"GetActeCcamSRT : type activité {typeActivite.Value} incompatible avec l'acte {codeActeCCAM}");
                
                
                // From here on every attribute query is best-effort. A failed response is logged,
                // the property keeps its default, and the build moves on to the next query.
                var response1 = GetLibelleCourt(codeActeCCAM, dateReference);
                if (!response1.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response1.ErrorMessage);
                else
                    acte.LibelleCourt = response1.Data;

                var response2 = GetLibelleLong(codeActeCCAM, dateReference);
                if (!response2.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response2.ErrorMessage);
                else
                    acte.LibelleLong = response2.Data;

                var response3 = GetTypeActe(codeActeCCAM, dateReference);
                if (!response3.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response3.ErrorMessage);
                else
                    acte.TypeActe = response3.Data;

                // The procedures containing the act come back as plain strings, not code-and-label
                // pairs.
                var response4 = GetListeProcedureContenantActe(codeActeCCAM, dateReference);
                if (!response4.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response4.ErrorMessage);
                else
                    acte.ProceduresIncluantActe = response4.Data;

                var response5 = GetConditionsGenerales(codeActeCCAM, dateReference);
                if (!response5.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response5.ErrorMessage);
                else
                    acte.ConditionsGenerales = response5.Data;

                var response6 = GetNotes(codeActeCCAM, dateReference);
                if (!response6.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response6.ErrorMessage);
                else
                    acte.Notes = response6.Data;

                var response7 = GetListeActeIncompatible(codeActeCCAM, dateReference);
                if (!response7.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response7.ErrorMessage);
                else
                    acte.ActesIncompatibles = response7.Data;

                // The compatible sex comes back as a raw code string and is converted into
                // EnumSexeCompatible below.
                var response8 = GetSexeCompatible(codeActeCCAM, dateReference);
                if (!response8.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response8.ErrorMessage);
                else
                {
                    EnumSexeCompatible sexe;
                    // TryParse matches member names case-sensitively and also accepts numeric
                    // text, so "2" parses to the value 2 even when no member is defined for it. On
                    // failure sexe holds the zero value of the enum, and that value is assigned
                    // just as a parsed one would be.
                    Enum.TryParse(response8.Data, out sexe);
                    acte.SexeCompatible = sexe;
                }

                var response9 = GetArborescence(codeActeCCAM, dateReference);
                if (!response9.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response9.ErrorMessage);
                else
                    acte.Arborescence = response9.Data;

                var response10 = GetDateCreation(codeActeCCAM, dateReference);
                if (!response10.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response10.ErrorMessage);
                else
                    acte.DateCreation = response10.Data;

                var response11 = GetDateFin(codeActeCCAM, dateReference);
                if (!response11.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response11.ErrorMessage);
                else
                    acte.DateFin = response11.Data;

                // Assigned only on success. The single-value code-and-label queries return null
                // data when the group is missing, so a successful response could still carry null
                // here.
                var response12 = GetCodeRemboursement(codeActeCCAM, dateReference);
                if (!response12.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response12.ErrorMessage);
                else
                    acte.CodeRemboursement = response12.Data;

                // Assigned only on success. A failure leaves EstSousmisEntentePrealable at its
                // default rather than copying the false value that the failed response carries.
                var response13 = EstSousmisEntentePrealable(codeActeCCAM, dateReference);
                if (!response13.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response13.ErrorMessage);
                else
                    acte.EstSousmisEntentePrealable = response13.Data;

                var response14 = GetListeCodesExonerationTM(codeActeCCAM, dateReference);
                if (!response14.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response14.ErrorMessage);
                else
                    acte.CodesExonerationTM = response14.Data;

                var response15 = GetListeNatureAssurance(codeActeCCAM, dateReference);
                if (!response15.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response15.ErrorMessage);
                else
                    acte.NaturesAssurance = response15.Data;

                var response16 = GetCompatibiliteFraisDeplacement(codeActeCCAM, dateReference);
                if (!response16.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response16.ErrorMessage);
                else
                    acte.CompatibiliteFraisDeplacement = response16.Data;

                var response17 = GetListeCodeForfaitCMUCompatible(codeActeCCAM, dateReference);
                if (!response17.Success)
                    _logger.Error("SRT GetActeCcamSRT : " + response17.ErrorMessage);
                else
                    acte.CodesForfaitCMUCompatibles = response17.Data;
                
                // On rempli les activités
                if (typeActivite.HasValue)
                {
                    // First cannot throw here, because the earlier check already returned when no
                    // activity had this code. Only that one activity is built.
                    acte.Activites.Add(GetActiviteSRT(contextPS, contextPatient, codeActeCCAM, activites.First(x => x.Code == typeActivite.Value.ToString()), phase, dateReference));
                }
                else
                {
                    // With no requested activity, every activity is built. Each activity costs
                    // nine queries plus seven per phase. For two activities of two phases each,
                    // that is 2 × (9 + 2 × 7) = 46 native calls. Added to the eighteen act-level
                    // calls made above, the total is 64.
                    foreach (var act in activites)
                        acte.Activites.Add(GetActiviteSRT(contextPS, contextPatient, codeActeCCAM, act, phase, dateReference));
                }
                // The act is returned as a success even when some attribute queries failed. Those
                // failures appear only in the log.
                return new SRTResponse<ActeCcamSRT>(acte);
            }
            else
            {
                // Logged as an error here, while the query methods only return their own message
                // when the library is not initialized.
                _logger.Error("SRT-GetActeCcamSRT: librairie non initialisée.");
                return new SRTResponse<ActeCcamSRT>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Fills one activity. The activity code is parsed to an int for the activity-level and
        /// phase-level queries. Then eight attribute queries run best-effort, and finally the
        /// phases are built. int.Parse throws a FormatException on a non-numeric code, and nothing
        /// in this class catches it.
        /// </summary>
        private ActiviteSRT GetActiviteSRT(IContextPS contextPS, EnumContextPatient contextPatient, string codeActeCCAM, ICodeLibelle typeActivite, int? phase, DateTime? dateReference)
        { 
            var activite = new ActiviteSRT();
            activite.TypeActivite = typeActivite;

            // The code comes from the activity list as text. Every later query needs it as the
            // integer sent in the G3101 and G3102 groups.
            var valActivite = int.Parse(typeActivite.Code);

            var response0 = GetMaximumPhases(codeActeCCAM, valActivite, dateReference);
            if (!response0.Success)
                _logger.Error("GetActeCcamSRT : " + response0.ErrorMessage);
            // Assigned even when the query failed. GetMaximumPhases returns 0 on every failure
            // path, so a failure leaves this activity with no phases in the loop below.
            activite.MaximumPhases = response0.Data;

            var response1 = GetListeExtensionDocumentaire(codeActeCCAM, valActivite, dateReference);
            if (!response1.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response1.ErrorMessage);
            else
                activite.ExtensionsDocumentaires = response1.Data;

            var response2 = GetListeModificateur(codeActeCCAM, valActivite, dateReference);
            if (!response2.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response2.ErrorMessage);
            else
                activite.Modificateurs = response2.Data;

            var response3 = GetCategorieMedicale(codeActeCCAM, valActivite, dateReference);
            if (!response3.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response3.ErrorMessage);
            else
                activite.CategorieMedicale = response3.Data;

            var response4 = GetListeActeAssocie(codeActeCCAM, valActivite, dateReference);
            if (!response4.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response4.ErrorMessage);
            else
                activite.ActesAssocies = response4.Data;

            var response5 = GetListeNumeroRecommendationMedicale(codeActeCCAM, valActivite, dateReference);
            if (!response5.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response5.ErrorMessage);
            else
                activite.NumerosRecommendationMedicale = response5.Data;

            var response6 = GetListeSpecialiteAutorisee(codeActeCCAM, valActivite, dateReference);
            if (!response6.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response6.ErrorMessage);
            else
                activite.SpecialitesAutorisees = response6.Data;

            var response7 = NecessiteAgrementRadio(codeActeCCAM, valActivite, dateReference);
            if (!response7.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response7.ErrorMessage);
            else
                activite.NecessiteAgrementRadio = response7.Data;

            var response8 = GetCodeRegroupement(codeActeCCAM, valActivite, dateReference);
            if (!response8.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response8.ErrorMessage);
            else
                activite.CodeRegroupement = response8.Data;

            // On rempli les phases
            if (phase.HasValue) 
            {
                // A requested phase is used as given and is not compared with MaximumPhases.
                activite.Phases.Add(GetPhaseSRT(contextPS, contextPatient, codeActeCCAM, valActivite, phase.Value, dateReference));
            }
            else
            {
                // Phases are numbered from 0 up to MaximumPhases minus 1, so a maximum of 3 yields
                // phases 0, 1 and 2.
                for (var i = 0; i < activite.MaximumPhases; i++)
                    activite.Phases.Add(GetPhaseSRT(contextPS, contextPatient, codeActeCCAM, valActivite, i, dateReference));
            }

            return activite;
        }

        /// <summary>
        /// Fills one phase with seven best-effort queries. contextPS must be a ContextPS instance.
        /// For any other implementation the as-cast yields null and the GetCodeContextPS call
        /// throws before any query runs, and GetActeCcamSRT does not catch that.
        /// </summary>
        private PhaseSRT GetPhaseSRT(IContextPS contextPS, EnumContextPatient contextPatient, string codeActeCCAM, int valActivite, int phase, DateTime? dateReference)
        {
            var sPhase = new PhaseSRT();
            sPhase.NumeroPhase = phase;

            // The integer pricing context comes from the concrete ContextPS, while the patient
            // context is passed through unchanged.
            var response0 = GetPrixUnitaireBase(codeActeCCAM, valActivite, phase, (contextPS as ContextPS).GetCodeContextPS(), contextPatient, dateReference);
            if (!response0.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response0.ErrorMessage);
            else
                sPhase.PrixUnitaireBase = response0.Data.Item1;

            var response1 = GetSupplementChargeCabinet(codeActeCCAM, valActivite, phase, dateReference);
            if (!response1.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response1.ErrorMessage);
            else
                sPhase.SupplementChargeCabinet = response1.Data.Item1;

            var response2 = GetActeDentaireNbDentMinimum(codeActeCCAM, valActivite, phase, dateReference);
            if (!response2.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response2.ErrorMessage);
            else
            {
                // For a non-dental phase GetActeDentaireNbDentMinimum reports 0 as the minimum, so
                // NombreDentMinimun is 0 in that case.
                sPhase.EstActeDentaire = response2.Data.Item1;
                sPhase.NombreDentMinimun = response2.Data.Item2;
            }

            var response3 = GetListeDentIncompatible(codeActeCCAM, valActivite, phase, dateReference);
            if (!response3.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response3.ErrorMessage);
            else
                sPhase.DentsIncompatibles = response3.Data;

            var response4 = GetAgeMinimum(codeActeCCAM, valActivite, phase, dateReference);
            if (!response4.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response4.ErrorMessage);
            else
                sPhase.AgeMinimum = response4.Data.Item1 + (response4.Data.Item2 / 365.0M);

            var response5 = GetAgeMaximum(codeActeCCAM, valActivite, phase, dateReference);
            if (!response5.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response5.ErrorMessage);
            else
                sPhase.AgeMaximum = response5.Data.Item1 + (response5.Data.Item2 / 365.0M);

            // The caisse code is read through the IContextPS interface, unlike the price query
            // above, which needs the concrete ContextPS.
            var response6 = GetMajorationDOM(codeActeCCAM, valActivite, phase, contextPS.CodeCaisse, dateReference);
            if (!response6.Success)
                _logger.Error("SRT GetActeCcamSRT : " + response6.ErrorMessage);
            else
                sPhase.MajorationDOM = response6.Data.Item1;

            return sPhase;
        }

        /// <summary>
        /// Asks whether the act code exists, using command CCAM_1, the act-level input group and
        /// the G3116 boolean in the reply. Every failure returns false together with a message, so
        /// Data alone cannot tell a missing act from an error.
        /// </summary>
        public SRTResponse<bool> CodeCCAMExist(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT CodeCCAMExist - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                // The command lookup sits outside the try block, so an exception from
                // GetCommandCcam propagates instead of becoming a failed response.
                var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_1);
                try
                {
                    // SRT_ConsulterDonnee returns null only when the library could not be
                    // initialized. A native error arrives as an SRTException instead.
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        // Throws SRTException when the reply holds no G3116 group. The catch below
                        // turns that into a false result carrying the message.
                        var result = GetBooleanFromG3116(groupeCollection);
                        _logger.Info($"SRT CodeCCAMExist - resultat: {result}");
                        return new SRTResponse<bool>(result);
                    }
                    else
                    {
                        _logger.Info("SRT CodeCCAMExist - aucune donnée trouvée.");
                        return new SRTResponse<bool>(false, "Aucune donnée retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    // SRTException already carries a readable message, so no exception object is
                    // attached. The general catch below does attach ex.
                    return new SRTResponse<bool>(false, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<bool>(false, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-CodeCCAMExist: librairie non initialisée.");
                return new SRTResponse<bool>(false, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the activities of an act, using command CCAM_2 and the act-level group, and
        /// decodes every G3118 group into a code and label. An empty reply gives null data with a
        /// message rather than an empty list. GetActeCcamSRT stops building when this response is
        /// not a success.
        /// </summary>
        public SRTResponse<IEnumerable<ICodeLibelle>> GetListeActivite(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeActiviteActe - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_2);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        // Null, not an empty list, when the reply has no G3118 group. That sends
                        // the flow to the no-data return after the if.
                        var result = GetListeCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            // The decoder returns a materialized List, so counting and then
                            // enumerating for the log does not redo any work.
                            _logger.Info($"SRT GetListeActiviteActe - nb d'activté: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info($"SRT GetListeActiviteActe - resultat: {i.Code} - {i.Libelle}");

                            return new SRTResponse<IEnumerable<ICodeLibelle>>(result);
                        }
                    }
                    
                    _logger.Info($"SRT GetListeActiviteActe - aucune activté trouvée.");
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Aucune donné retournée.");
 
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeActiviteActe: librairie non initialisée.");
                return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists documentary extensions for one act and activity with CCAM_3. The input is the
        /// activity-level G3101 group built from the act code and the activity number. No data
        /// yields an empty list with no message, so callers get an empty collection rather than an
        /// error.
        /// </summary>
        public SRTResponse<IEnumerable<ICodeLibelle>> GetListeExtensionDocumentaire(string codeActeCCAM, int typeActivite, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeExtensionDocumentaire - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_3);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3101(codeActeCCAM, typeActivite));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeExtensionDocumentaire - nb d'activté: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info($"SRT GetListeExtensionDocumentaire - resultat: {i.Code} - {i.Libelle}");

                            return new SRTResponse<IEnumerable<ICodeLibelle>>(result);
                        }
                    }

                    _logger.Info($"SRT GetListeExtensionDocumentaire - aucune activté trouvée.");
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(new List<ICodeLibelle>());

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeExtensionDocumentaire: librairie non initialisée.");
                return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the number of phases for an act and activity, using CCAM_4a, a G3101 input and a
        /// G3111 integer. Every failure path returns 0, and GetActiviteSRT relies on that to build
        /// no phases.
        /// </summary>
        public SRTResponse<int> GetMaximumPhases(string codeActeCCAM, int typeActivite, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetMaximumPhases - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_4a);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3101(codeActeCCAM, typeActivite));

                    if (groupeCollection != null)
                    {
                        // GetIntegerFromG3111 throws SRTException when the integer group is
                        // absent. The catch below turns that into 0 with the message.
                        var result = GetIntegerFromG3111(groupeCollection);

                        _logger.Info($"SRT GetMaximumPhases - resultat: {result}");
                        return new SRTResponse<int>(result);
                    }
                    else
                    {
                        _logger.Info($"SRT GetMaximumPhases - aucune activté trouvée.");
                        return new SRTResponse<int>(0, "Aucune données retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<int>(0, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<int>(0, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeExtensionDocumentaire: librairie non initialisée.");
                return new SRTResponse<int>(0, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the structure code of an act, using CCAM_5, a G3100 input and a G3110 code.
        /// GetCodeFromG3110 throws when the group is missing, so the fallback after the if is
        /// reached only for a present group whose code is null, or when SRT_ConsulterDonnee returns
        /// null. GetActeCcamSRT does not call this method.
        /// </summary>
        public SRTResponse<string> GetCodeStructure(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetCodeStructureActe - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_5);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetCodeFromG3110(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetCodeStructureActe - resultat: " + result);
                            return new SRTResponse<string>(result);
                        }
                    }

                    _logger.Error("SRT-GetCodeStructureActe: aucune donnée retournée.");
                    // The fallback is an empty string with no message, unlike GetLibelleCourt,
                    // which returns null with a message.
                    return new SRTResponse<string>("");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<string>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<string>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetCodeStructureActe: librairie non initialisée.");
                return new SRTResponse<string>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the modifiers of an act and activity, using CCAM_6, a G3101 input and a G3118
        /// list. No modifiers yields an empty list without a message.
        /// </summary>
        public SRTResponse<IEnumerable<ICodeLibelle>> GetListeModificateur(string codeActeCCAM, int typeActivite, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeModificateur - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_6);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3101(codeActeCCAM, typeActivite));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeModificateur - nb d'activté: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info($"SRT GetListeModificateur - resultat: {i.Code} - {i.Libelle}");

                            return new SRTResponse<IEnumerable<ICodeLibelle>>(result);
                        }
                    }

                    _logger.Info($"SRT GetListeModificateur - aucun modificateur trouvée.");
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(new List<ICodeLibelle>());

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeModificateur: librairie non initialisée.");
                return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the short label, using CCAM_7, a G3100 input and G3112 text. A missing text group
        /// raises SRTException in GetTextFromG3112. The no-data branch therefore covers a present
        /// group with null text, or a null collection.
        /// </summary>
        public SRTResponse<string> GetLibelleCourt(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetLibelleCourt - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_7);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetTextFromG3112(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetLibelleCourt - resultat: " + result);
                            return new SRTResponse<string>(result);
                        }
                    }

                    _logger.Error("SRT-GetLibelleCourt: aucune donnée retournée.");
                    return new SRTResponse<string>(null, "Aucune donnée retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<string>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<string>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetLibelleCourt: librairie non initialisée.");
                return new SRTResponse<string>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Same shape as GetLibelleCourt with command CCAM_8 for the long label. Both return null
        /// data with a message when no text comes back.
        /// </summary>
        public SRTResponse<string> GetLibelleLong(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetLibelleLong - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_8);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetTextFromG3112(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetLibelleLong - resultat: " + result);
                            return new SRTResponse<string>(result);
                        }
                    }
                    
                    _logger.Error("SRT-GetLibelleLong: aucune donnée retournée.");
                    return new SRTResponse<string>(null, "Aucune donnée retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<string>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<string>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetLibelleLong: librairie non initialisée.");
                return new SRTResponse<string>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the act type as a single code and label, using CCAM_9 and a G3100 input.
        /// GetCodeLibelleFromG3118 returns null instead of throwing when the group is missing, so
        /// the no-data branch with its message is an ordinary outcome here.
        /// </summary>
        public SRTResponse<ICodeLibelle> GetTypeActe(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetTypeActe - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_9);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetTypeActe - resultat: " + result.Code + " - " + result.Libelle);
                            return new SRTResponse<ICodeLibelle>(result);
                        }
                    }

                    _logger.Error("SRT-GetTypeActe: aucune donné retournée.");
                    return new SRTResponse<ICodeLibelle>(null, "Aucune donné retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<ICodeLibelle>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<ICodeLibelle>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetTypeActe: librairie non initialisée.");
                return new SRTResponse<ICodeLibelle>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the procedures that contain the act, using CCAM_9_1 and a G3100 input, with one
        /// string per G3110 group. When none is found the result is an empty list.
        /// </summary>
        public SRTResponse<IEnumerable<string>> GetListeProcedureContenantActe(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeProcedureContenantActe - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_9_1);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeFromG3110(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeProcedureContenantActe - nb de procedures: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info("SRT GetListeProcedureContenantActe - resultat: " + i);

                            return new SRTResponse<IEnumerable<string>>(result);
                        }
                    }

                    _logger.Info($"SRT GetListeProcedureContenantActe - aucun modificateur trouvée.");
                    return new SRTResponse<IEnumerable<string>>(new List<string>());
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeProcedureContenantActe: librairie non initialisée.");
                return new SRTResponse<IEnumerable<string>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the general conditions text, using CCAM_10 and a G3100 input. A null text yields
        /// null data with a message.
        /// </summary>
        public SRTResponse<string> GetConditionsGenerales(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetConditionsGenerales - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_10);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetTextFromG3112(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetConditionsGenerales - resultat: " + result);
                            return new SRTResponse<string>(result);
                        }
                    }

                    _logger.Error("SRT-GetConditionsGenerales: aucune donnée retournée.");
                    return new SRTResponse<string>(null, "Aucune donnée retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<string>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<string>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetConditionsGenerales: librairie non initialisée.");
                return new SRTResponse<string>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the notes text, using CCAM_11 and a G3100 input. Unlike the label and conditions
        /// queries, a null text falls back to an empty string without a message.
        /// </summary>
        public SRTResponse<string> GetNotes(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetNotes - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_11);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetTextFromG3112(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetNotes - resultat: " + result);
                            return new SRTResponse<string>(result);
                        }
                    }

                    _logger.Error("SRT-GetNotes: aucune donnée retournée.");
                    return new SRTResponse<string>("");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<string>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<string>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetNotes: librairie non initialisée.");
                return new SRTResponse<string>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the medical category of an activity, using CCAM_12, a G3101 input and a single
        /// G3118 group. When the group is absent the response carries null data and no error
        /// message, unlike GetTypeActe, which adds a message.
        /// </summary>
        public SRTResponse<ICodeLibelle> GetCategorieMedicale(string codeActeCCAM, int typeActivite, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetCategorieMedicale - pour acte {codeActeCCAM}, activite {typeActivite}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_12);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3101(codeActeCCAM, typeActivite));

                    if (groupeCollection != null)
                    {
                        var result = GetCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetCategorieMedicale - resultat: " + result.Code + " - " + result.Libelle);
                            return new SRTResponse<ICodeLibelle>(result);
                        }
                    }

                    _logger.Error("SRT-GetCategorieMedicale: aucune donné retournée.");
                    return new SRTResponse<ICodeLibelle>(null);

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<ICodeLibelle>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<ICodeLibelle>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetCategorieMedicale: librairie non initialisée.");
                return new SRTResponse<ICodeLibelle>(null, "Librairie SRT non initialisée.");
            }

        }

        /// <summary>
        /// Lists the acts associated with an activity, using CCAM_13, a G3101 input and G3110
        /// codes. When there are none the result is an empty list.
        /// </summary>
        public SRTResponse<IEnumerable<string>> GetListeActeAssocie(string codeActeCCAM, int typeActivite, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeActeAssocie - pour acte {codeActeCCAM}, activite {typeActivite}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_13);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3101(codeActeCCAM, typeActivite));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeFromG3110(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeActeAssocie - nb de actes associés: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info("SRT GetListeActeAssocie - resultat: " + i);

                            return new SRTResponse<IEnumerable<string>>(result);
                        }
                    }
                    
                    _logger.Info($"SRT GetListeActeAssocie - aucun acte associé trouvé.");
                    return new SRTResponse<IEnumerable<string>>(new List<string>());
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeActeAssocie: librairie non initialisée.");
                return new SRTResponse<IEnumerable<string>>(null, "Librairie SRT non initialisée.");
            }

        }

        /// <summary>
        /// Lists the acts incompatible with the act, using CCAM_14, a G3100 input and G3110 codes.
        /// When there are none the result is an empty list.
        /// </summary>
        public SRTResponse<IEnumerable<string>> GetListeActeIncompatible(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeActeIncompatible - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_14);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeFromG3110(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeActeIncompatible - nb de procedures: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info("SRT GetListeActeIncompatible - resultat: " + i);

                            return new SRTResponse<IEnumerable<string>>(result);
                        }
                    }

                    _logger.Info($"SRT GetListeActeIncompatible - aucun acte incompatible trouvée.");
                    return new SRTResponse<IEnumerable<string>>(new List<string>());
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeActeIncompatible: librairie non initialisée.");
                return new SRTResponse<IEnumerable<string>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the compatible sex as a raw code string, using CCAM_15, a G3100 input and G3110.
        /// GetActeCcamSRT converts it with Enum.TryParse. A missing group fails with SRTException;
        /// a null code gives null data with a message.
        /// </summary>
        public SRTResponse<string> GetSexeCompatible(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetSexeCompatible - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_15);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetCodeFromG3110(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetSexeCompatible - resultat: " + result);
                            return new SRTResponse<string>(result);
                        }
                    }

                    _logger.Error("SRT-GetSexeCompatible: aucune donnée retournée.");
                    return new SRTResponse<string>(null, "Aucune donnée retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<string>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<string>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetSexeCompatible: librairie non initialisée.");
                return new SRTResponse<string>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the arborescence of the act as a list of texts, using CCAM_16a and a G3100 input.
        /// The whole list comes from one G3119 group rather than one group per item. An absent
        /// group yields null data with a message.
        /// </summary>
        public SRTResponse<IEnumerable<string>> GetArborescence(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetArborescence - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_16a);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeFromG3119(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetArborescence - nb d'aroborescnce: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info("SRT GetArborescence - resultat: " + i);

                            return new SRTResponse<IEnumerable<string>>(result);
                        }
                    }

                    _logger.Info($"SRT GetArborescence - aucun modificateur trouvée.");
                    return new SRTResponse<IEnumerable<string>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeProcedureContenantActe: librairie non initialisée.");
                return new SRTResponse<IEnumerable<string>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the creation date, using CCAM_18, a G3100 input and G3113. A missing group throws
        /// SRTException in the decoder. A group with a null date gives null data and no message.
        /// </summary>
        public SRTResponse<DateTime?> GetDateCreation(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetDateCreation - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_18);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetDateTimeFromG3113(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetDateCreation - resultat: {result}");
                            return new SRTResponse<DateTime?>(result.Value);
                        }
                    }
                    
                    _logger.Error("SRT-GetDateCreation: aucune donnée retournée.");
                    return new SRTResponse<DateTime?>(null);

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<DateTime?>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<DateTime?>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetDateCreation: librairie non initialisée.");
                return new SRTResponse<DateTime?>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Same shape as GetDateCreation with command CCAM_19 for the end date. A null date is
        /// returned without a message.
        /// </summary>
        public SRTResponse<DateTime?> GetDateFin(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetDateFin - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_19);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetDateTimeFromG3113(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetDateFin - resultat: {result}");
                            return new SRTResponse<DateTime?>(result.Value);
                        }
                    }
                    
                    _logger.Error("SRT-GetDateFin: aucune donnée retournée.");
                    return new SRTResponse<DateTime?>(null);

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<DateTime?>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<DateTime?>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetDateFin: librairie non initialisée.");
                return new SRTResponse<DateTime?>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists recommendation numbers for an activity, using CCAM_20, a G3101 input and G3110
        /// codes. When there are none the result is an empty list.
        /// </summary>
        public SRTResponse<IEnumerable<string>> GetListeNumeroRecommendationMedicale(string codeActeCCAM, int typeActivite, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeNumeroRecommendationMedicale - pour acte {codeActeCCAM}, activite {typeActivite}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_20);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3101(codeActeCCAM, typeActivite));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeFromG3110(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeNumeroRecommendationMedicale - nb de actes associés: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info("SRT GetListeNumeroRecommendationMedicale - resultat: " + i);

                            return new SRTResponse<IEnumerable<string>>(result);
                        }
                    }
                    
                    _logger.Info($"SRT GetListeNumeroRecommendationMedicale - aucune donnéetrouvé.");
                    return new SRTResponse<IEnumerable<string>>(new List<string>());
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeNumeroRecommendationMedicale: librairie non initialisée.");
                return new SRTResponse<IEnumerable<string>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the reimbursement code and label, using CCAM_22, a G3100 input and a single G3118
        /// group. An absent group is not an exception here, because the decoder returns null. It
        /// ends in null data with a message.
        /// </summary>
        public SRTResponse<ICodeLibelle> GetCodeRemboursement(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetCodeRemboursement - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_22);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetCodeRemboursement - resultat: " + result.Code + " - " + result.Libelle);
                            return new SRTResponse<ICodeLibelle>(result);
                        }
                    }
                    
                    _logger.Error("SRT-GetCodeRemboursement: aucune donné retournée.");
                    return new SRTResponse<ICodeLibelle>(null, "Aucune donné retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<ICodeLibelle>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<ICodeLibelle>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetCodeRemboursement: librairie non initialisée.");
                return new SRTResponse<ICodeLibelle>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the prior-agreement flag of the act, using CCAM_24, a G3100 input and G3116. As in
        /// CodeCCAMExist, every failure reports false together with a message.
        /// </summary>
        public SRTResponse<bool> EstSousmisEntentePrealable(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT EstSousmisEntentePrealable - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                // As in CodeCCAMExist, the command lookup sits outside the try, so its exceptions
                // are not converted into a response.
                var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_24);

                try
                {
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetBooleanFromG3116(groupeCollection);

                        _logger.Info($"SRT EstSousmisEntentePrealable - resultat: {result}");
                        return new SRTResponse<bool>(result);
                    }
                    else
                    {
                        _logger.Info("SRT EstSousmisEntentePrealable - aucune donnée trouvée.");
                        return new SRTResponse<bool>(false, "Aucune donnée retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<bool>(false, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<bool>(false, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-EstSousmisEntentePrealable: librairie non initialisée.");
                return new SRTResponse<bool>(false, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the exoneration TM codes of the act, using CCAM_25, a G3100 input and a G3118
        /// list. An empty reply yields null data with a message, not an empty list.
        /// </summary>
        public SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodesExonerationTM(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeCodesExonerationTM - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_25);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeCodesExonerationTM - nb de codes d'exo du TM: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info($"SRT GetListeCodesExonerationTM - resultat: {i.Code} - {i.Libelle}");

                            return new SRTResponse<IEnumerable<ICodeLibelle>>(result);
                        }
                    }
                    
                    _logger.Info($"SRT GetListeCodesExonerationTM - aucune activté trouvée.");
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Aucune donné retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeActiviteActe: librairie non initialisée.");
                return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the natures of insurance allowed for the act, using CCAM_30_1, a G3100 input and a
        /// G3118 list. An empty reply yields null data with a message.
        /// </summary>
        public SRTResponse<IEnumerable<ICodeLibelle>> GetListeNatureAssurance(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeNatureAssurance - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_30_1);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeNatureAssurance - nb de natures d'assurances permises: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info($"SRT GetListeNatureAssurance - resultat: {i.Code} - {i.Libelle}");

                            return new SRTResponse<IEnumerable<ICodeLibelle>>(result);
                        }
                    }

                    _logger.Info($"SRT GetListeNatureAssurance - aucune activté trouvée.");
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Aucune donné retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeActiviteActe: librairie non initialisée.");
                return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the specialities allowed for an activity, using CCAM_32a, a G3101 input and G3110
        /// codes. An empty reply gives null data with a message. All the other G3110 list queries
        /// in this class return an empty list instead.
        /// </summary>
        public SRTResponse<IEnumerable<string>> GetListeSpecialiteAutorisee(string codeActeCCAM, int typeActivite, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeSpecialiteAutorisee - pour acte {codeActeCCAM}, activite {typeActivite}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_32a);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3101(codeActeCCAM, typeActivite));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeFromG3110(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeSpecialiteAutorisee - nb des spécialités autorisées à exécuter l'acte: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info("SRT GetListeSpecialiteAutorisee - resultat: " + i);

                            return new SRTResponse<IEnumerable<string>>(result);
                        }
                    }
                    
                    _logger.Info($"SRT GetListeSpecialiteAutorisee - aucun acte associé trouvé.");
                    return new SRTResponse<IEnumerable<string>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeActeAssocie: librairie non initialisée.");
                return new SRTResponse<IEnumerable<string>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the base unit price of a phase within a pricing context, using CCAM_37. The
        /// phase-level G3102 group and the G3103 group built from contextPS and the patient context
        /// are combined into one request. The reply yields a required G3117 amount and an optional
        /// G3130 modification date.
        /// </summary>
        public SRTResponse<Tuple<decimal, DateTime?>> GetPrixUnitaireBase(string codeActeCCAM, int typeActivite, int phase, int contextPS, EnumContextPatient contextPatient, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetPrixUnitaireBase - pour acte {codeActeCCAM}, activite {typeActivite}, date ref {dateReference} contexte PS {contextPS}, contexte patient {contextPatient.ToString()}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_37);

                    var groups = CreateGroupeIn3102(codeActeCCAM, typeActivite, phase);
                    var groups2 = CreateGroupeIn3103(contextPS, contextPatient);
                    // Merge combines the phase group and the context group, phase first, so both
                    // travel in a single native call.
                    groups = groups.Merge(groups2);
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, groups);

                    if (groupeCollection != null)
                    {
                        // GetMontantFromG3117 throws when the amount group is absent. Once it has
                        // succeeded the collection is known to be non-empty, so
                        // GetDateModificationFromG3130 cannot throw and returns null when there is
                        // no G3130 group.
                        var prix = GetMontantFromG3117(groupeCollection);
                        var dateModif = GetDateModificationFromG3130(groupeCollection);
                        
                        _logger.Info($"SRT GetMaximumPhases - resultat: montant {prix} - Date modification {dateModif}");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(new Tuple<decimal, DateTime?>(prix, dateModif));
                    }
                    else
                    {
                        _logger.Info($"SRT GetPrixUnitaireBase - aucune donnée retournée");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Aucune donnée retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetPrixUnitaireBase: librairie non initialisée.");
                return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the cabinet charge supplement of a phase, using CCAM_39 and a G3102 input, and
        /// returns the amount with its optional modification date. When SRT_ConsulterDonnee returns
        /// null, the response has null data and no message.
        /// </summary>
        public SRTResponse<Tuple<decimal, DateTime?>> GetSupplementChargeCabinet(string codeActeCCAM, int typeActivite, int phase, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetSupplementChargeCabinet - pour acte {codeActeCCAM}, activite {typeActivite}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_39);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3102(codeActeCCAM, typeActivite, phase));

                    if (groupeCollection != null)
                    {
                        var prix = GetMontantFromG3117(groupeCollection);
                        var dateModif = GetDateModificationFromG3130(groupeCollection);

                        _logger.Info($"SRT GetSupplementChargeCabinet - resultat: montant {prix} - Date modification {dateModif}");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(new Tuple<decimal, DateTime?>(prix, dateModif));
                    }

                    _logger.Info($"SRT GetSupplementChargeCabinet - aucun acte associé trouvé.");
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null);
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetSupplementChargeCabinet: librairie non initialisée.");
                return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the NecessiteAgrementRadio flag of an activity, using CCAM_40a, a G3101 input and
        /// G3116. Every failure reports false with a message.
        /// </summary>
        public SRTResponse<bool> NecessiteAgrementRadio(string codeActeCCAM, int typeActivite, DateTime? dateReference = null)
        {
            _logger.Info($"SRT NecessiteAgrementRadio - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                // The command lookup is outside the try here too, so its exceptions propagate to
                // the caller.
                var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_40a);

                try
                {
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3101(codeActeCCAM, typeActivite));

                    if (groupeCollection != null)
                    {
                        var result = GetBooleanFromG3116(groupeCollection);

                        _logger.Info($"SRT NecessiteAgrementRadio - resultat: {result}");
                        return new SRTResponse<bool>(result);
                    }
                    else
                    {
                        _logger.Info("SRT NecessiteAgrementRadio - aucune donnée trouvée.");
                        return new SRTResponse<bool>(false, "Aucune donnée retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<bool>(false, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<bool>(false, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-NecessiteAgrementRadio: librairie non initialisée.");
                return new SRTResponse<bool>(false, "Librairie SRT non initialisée.");
            }
         }

        /// <summary>
        /// Reads the frais de déplacement compatibility of the act as one code and label, using
        /// CCAM_41, a G3100 input and a single G3118 group. An absence gives null data with a
        /// message.
        /// </summary>
        public SRTResponse<ICodeLibelle> GetCompatibiliteFraisDeplacement(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetCompatibiliteFraisDeplacement - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_41);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetCompatibiliteFraisDeplacement - resultat: " + result.Code + " - " + result.Libelle);
                            return new SRTResponse<ICodeLibelle>(result);
                        }
                    }

                    _logger.Error("SRT-GetCompatibiliteFraisDeplacement: aucune donné retournée.");
                    return new SRTResponse<ICodeLibelle>(null, "Aucune donné retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<ICodeLibelle>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<ICodeLibelle>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetCompatibiliteFraisDeplacement: librairie non initialisée.");
                return new SRTResponse<ICodeLibelle>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the regroupement code of an activity, using CCAM_42, a G3101 input and a single
        /// G3118 group. An absence gives null data with a message.
        /// </summary>
        public SRTResponse<ICodeLibelle> GetCodeRegroupement(string codeActeCCAM, int typeActivite, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetCodeRegroupement - pour acte {codeActeCCAM}, activite {typeActivite}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_42);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3101(codeActeCCAM, typeActivite));

                    if (groupeCollection != null)
                    {
                        var result = GetCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info("SRT GetCodeRegroupement - resultat: " + result.Code + " - " + result.Libelle);
                            return new SRTResponse<ICodeLibelle>(result);
                        }
                    }

                    _logger.Error("SRT-GetCodeRegroupement: aucune donné retournée.");
                    return new SRTResponse<ICodeLibelle>(null, "Aucune donné retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<ICodeLibelle>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<ICodeLibelle>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetCodeRegroupement: librairie non initialisée.");
                return new SRTResponse<ICodeLibelle>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads whether a phase is dental and, only when it is, the minimum number of teeth, using
        /// CCAM_43a and a G3102 input. A non-dental phase reports 0 whatever the reply holds. A
        /// dental phase whose reply has no G3111 group fails with SRTException.
        /// </summary>
        public SRTResponse<Tuple<bool, int>> GetActeDentaireNbDentMinimum(string codeActeCCAM, int typeActivite, int phase, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetActeDentaireNbDentMinimum - pour acte {codeActeCCAM}, activite {typeActivite}, phase {phase}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_43a);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3102(codeActeCCAM, typeActivite, phase));

                    if (groupeCollection != null)
                    {
                        var acteDentaire = GetBooleanFromG3116(groupeCollection);
                        var nbMini = 0;
                        // The integer group is decoded only after a true boolean, which keeps
                        // nbMini at 0 for non-dental phases.
                        if (acteDentaire)
                            nbMini = GetIntegerFromG3111(groupeCollection);

                        _logger.Info($"SRT GetActeDentaireNbDentMinimum - resultat: Acte dentaire {acteDentaire} - Nb de dents minimum {nbMini}");
                        return new SRTResponse<Tuple<bool, int>>(new Tuple<bool, int>(acteDentaire, nbMini));
                    }

                    _logger.Info($"SRT GetActeDentaireNbDentMinimum - aucun acte associé trouvé.");
                    return new SRTResponse<Tuple<bool, int>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<bool, int>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<bool, int>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetActeDentaireNbDentMinimum: librairie non initialisée.");
                return new SRTResponse<Tuple<bool, int>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the incompatible teeth for a phase, using CCAM_44, a G3102 input and G3110 codes.
        /// When there are none the result is an empty list.
        /// </summary>
        public SRTResponse<IEnumerable<string>> GetListeDentIncompatible(string codeActeCCAM, int typeActivite, int phase, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeDentIncompatible - pour acte {codeActeCCAM}, activite {typeActivite}, phase {phase}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_44);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3102(codeActeCCAM, typeActivite, phase));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeFromG3110(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeDentIncompatible - nb des spécialités autorisées à exécuter l'acte: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info("SRT GetListeDentIncompatible - resultat: " + i);

                            return new SRTResponse<IEnumerable<string>>(result);
                        }
                    }

                    _logger.Info($"SRT GetListeDentIncompatible - aucun acte associé trouvé.");
                    return new SRTResponse<IEnumerable<string>>(new List<string>());
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeActeAssocie: librairie non initialisée.");
                return new SRTResponse<IEnumerable<string>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the minimum age of a phase as whole years plus extra days, using CCAM_45, a G3102
        /// input and G3115. GetPhaseSRT folds the pair into a decimal number of years.
        /// </summary>
        public SRTResponse<Tuple<int, int>> GetAgeMinimum(string codeActeCCAM, int typeActivite, int phase, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetAgeMinimum - pour acte {codeActeCCAM}, activite {typeActivite}, phase {phase}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_45);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3102(codeActeCCAM, typeActivite, phase));

                    if (groupeCollection != null)
                    {
                        var result = GetAgeFromG3115(groupeCollection);

                        _logger.Info($"SRT GetAgeMinimum - resultat: années {result.Item1} - jours {result.Item2}");
                        return new SRTResponse<Tuple<int, int>>(result);
                    }

                    _logger.Info($"SRT GetAgeMinimum - aucun acte associé trouvé.");
                    return new SRTResponse<Tuple<int, int>>(null, "Aucune donnée retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<int, int>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<int, int>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetAgeMinimum: librairie non initialisée.");
                return new SRTResponse<Tuple<int, int>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Same as GetAgeMinimum, with CCAM_46 for the maximum age.
        /// </summary>
        public SRTResponse<Tuple<int, int>> GetAgeMaximum(string codeActeCCAM, int typeActivite, int phase, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetAgeMaximum - pour acte {codeActeCCAM}, activite {typeActivite}, phase {phase}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_46);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3102(codeActeCCAM, typeActivite, phase));

                    if (groupeCollection != null)
                    {
                        var result = GetAgeFromG3115(groupeCollection);

                        _logger.Info($"SRT GetAgeMaximum - resultat: années {result.Item1} - jours {result.Item2}");
                        return new SRTResponse<Tuple<int, int>>(result);
                    }

                    _logger.Info($"SRT GetAgeMaximum - aucun acte associé trouvé.");
                    return new SRTResponse<Tuple<int, int>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<int, int>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<int, int>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetAgeMaximum: librairie non initialisée.");
                return new SRTResponse<Tuple<int, int>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the majoration DOM coefficient of a phase for one caisse, using CCAM_47a. The
        /// reply yields a required G3114 coefficient and an optional G3130 date. A null collection
        /// gives null data without a message.
        /// </summary>
        public SRTResponse<Tuple<decimal, DateTime?>> GetMajorationDOM(string codeActeCCAM, int typeActivite, int phase, string codeCaisse, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetMajorationDOM - pour acte {codeActeCCAM}, activite {typeActivite}, phase {phase}, code caisse {codeCaisse}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_47a);

                    // The caisse group G3120 is placed first and the phase group G3102 is merged
                    // after it, so both go in one request.
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3120(codeCaisse).Merge(CreateGroupeIn3102(codeActeCCAM, typeActivite, phase)));

                    if (groupeCollection != null)
                    {
                        var coef = GetCoefficientFromG3114(groupeCollection);
                        var dateModif = GetDateModificationFromG3130(groupeCollection);
                        
                        _logger.Info($"SRT GetMajorationDOM - resultat: coefficent {coef} - Date modification {dateModif}");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(new Tuple<decimal, DateTime?>(coef, dateModif));
                    }
                    else
                    {
                        _logger.Info($"SRT GetMajorationDOM - aucune donnée retournée");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(null);
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetMajorationDOM: librairie non initialisée.");
                return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the forfait CMU codes compatible with the act, using CCAM_52a, a G3100 input and
        /// G3110 codes. When there are none the result is an empty list.
        /// </summary>
        public SRTResponse<IEnumerable<string>> GetListeCodeForfaitCMUCompatible(string codeActeCCAM, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeCodeForfaitCMUCompatible - pour acte {codeActeCCAM}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.CCAM_52a);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3100(codeActeCCAM));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeFromG3110(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeCodeForfaitCMUCompatible - nb des spécialités autorisées à exécuter l'acte: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info("SRT GetListeCodeForfaitCMUCompatible - resultat: " + i);

                            return new SRTResponse<IEnumerable<string>>(result);
                        }
                    }

                    _logger.Info($"SRT GetListeCodeForfaitCMUCompatible - aucun code forfait CMU compatible trouvé.");
                    return new SRTResponse<IEnumerable<string>>(new List<string>());
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeCodeForfaitCMUCompatible: librairie non initialisée.");
                return new SRTResponse<IEnumerable<string>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the coefficient for an association non prévue code within a pricing context, using
        /// TB02_1. The G3122 association group is merged with the G3103 context group. The reply
        /// yields a G3114 coefficient and an optional G3130 modification date.
        /// </summary>
        public SRTResponse<Tuple<decimal, DateTime?>> GetCoefficentAssociationNonPrevue(string codeAssociation, int contextPS, EnumContextPatient contextPatient, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetCoefficentAssociationNonPrevue - pour code association {codeAssociation}, date ref {dateReference} contexte PS {contextPS}, contexte patient {contextPatient.ToString()}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB02_1);

                    var groups = CreateGroupeIn3122(codeAssociation);
                    var groups2 = CreateGroupeIn3103(contextPS, contextPatient);
                    groups = groups.Merge(groups2);
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, groups);

                    if (groupeCollection != null)
                    {
                        var coef = GetCoefficientFromG3114(groupeCollection);
                        var dateModif = GetDateModificationFromG3130(groupeCollection);
                        
                        _logger.Info($"SRT GetCoefficentAssociationNonPrevue - resultat: coefficent {coef} - Date modification {dateModif}");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(new Tuple<decimal, DateTime?>(coef, dateModif));
                    }
                    
                    _logger.Info($"SRT GetCoefficentAssociationNonPrevue - aucune donnée retournée");
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetCoefficentAssociationNonPrevue: librairie non initialisée.");
                return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the association non prévue codes for a pricing context, using TB02_2 and sending
        /// only the G3103 context group. An empty reply yields null data with a message.
        /// </summary>
        public SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodeAssociationNonPrevue(int contextPS, EnumContextPatient contextPatient, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeCodeAssociationNonPrevue - date ref {dateReference} contexte PS {contextPS}, contexte patient {contextPatient.ToString()}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB02_2);
                    
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3103(contextPS, contextPatient));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeCodeAssociationNonPrevue - nb de codes assocaitions: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info($"SRT GetListeCodeAssociationNonPrevue - resultat: {i.Code} - {i.Libelle}");

                            return new SRTResponse<IEnumerable<ICodeLibelle>>(result);
                        }
                    }
                    
                    _logger.Info($"SRT GetListeCodeAssociationNonPrevue - aucune activté trouvée.");
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Aucune donné retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeCodeAssociationNonPrevue: librairie non initialisée.");
                return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the minimum age attached to a modifier code, using TB06_1, a G3121 input and
        /// G3115, as years in Item1 and days in Item2.
        /// </summary>
        public SRTResponse<Tuple<int, int>> GetAgeMinimumCodeModificateur(string codeModificateur, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetAgeMinimumCodeModificateur - pour code modificateur {codeModificateur}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB06_1);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3121(codeModificateur));

                    if (groupeCollection != null)
                    {
                        var result = GetAgeFromG3115(groupeCollection);

                        _logger.Info($"SRT GetAgeMinimumCodeModificateur - resultat: années {result.Item1} - jours {result.Item2}");
                        return new SRTResponse<Tuple<int, int>>(result);
                    }

                    _logger.Info($"SRT GetAgeMinimumCodeModificateur - aucun acte associé trouvé.");
                    return new SRTResponse<Tuple<int, int>>(null, "Aucune donnée retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<int, int>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<int, int>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetAgeMinimumCodeModificateur: librairie non initialisée.");
                return new SRTResponse<Tuple<int, int>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Same as GetAgeMinimumCodeModificateur, with TB06_2 for the maximum age.
        /// </summary>
        public SRTResponse<Tuple<int, int>> GetAgeMaximumCodeModificateur(string codeModificateur, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetAgeMaximumCodeModificateur - pour code modificateur {codeModificateur}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB06_2);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3121(codeModificateur));

                    if (groupeCollection != null)
                    {
                        var result = GetAgeFromG3115(groupeCollection);

                        _logger.Info($"SRT GetAgeMaximumCodeModificateur - resultat: années {result.Item1} - jours {result.Item2}");
                        return new SRTResponse<Tuple<int, int>>(result);
                    }

                    _logger.Info($"SRT GetAgeMaximumCodeModificateur - aucun acte associé trouvé.");
                    return new SRTResponse<Tuple<int, int>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<int, int>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<int, int>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetAgeMaximumCodeModificateur: librairie non initialisée.");
                return new SRTResponse<Tuple<int, int>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the minimum threshold amount for exoneration TM for one caisse, using TB07_1 and a
        /// G3120 input, with the optional G3130 modification date.
        /// </summary>
        public SRTResponse<Tuple<decimal, DateTime?>> GetSeuilMinimumExonerationTM(string codeCaisse, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetSeuilMinimumExonerationTM - pour code caisse {codeCaisse}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB07_1);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3120(codeCaisse));
                    if (groupeCollection != null)
                    {
                        var prix = GetMontantFromG3117(groupeCollection);
                        var dateModif = GetDateModificationFromG3130(groupeCollection);

                        _logger.Info($"SRT GetSeuilMinimumExonerationTM - resultat: montant {prix} - Date modification {dateModif}");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(new Tuple<decimal, DateTime?>(prix, dateModif));
                    }
                    
                    _logger.Info($"SRT GetSeuilMinimumExonerationTM - aucune donnée retournée");
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetSeuilMinimumExonerationTM: librairie non initialisée.");
                return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Asks TB08_1 for a boolean about the caisse code on the reference date. When no date is
        /// given, SRT_ConsulterDonnee sends the current local date.
        /// </summary>
        public SRTResponse<bool> EstJourFerie(string codeCaisse, DateTime? dateReference = null)
        {
            _logger.Info($"SRT EstJourFerie - pour code caisse {codeCaisse}, date ref {dateReference}");

            if (InitLibSRT())
            {
                // The command lookup is outside the try, as in the other boolean queries.
                var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB08_1);

                try
                {
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3120(codeCaisse));

                    if (groupeCollection != null)
                    {
                        var result = GetBooleanFromG3116(groupeCollection);

                        _logger.Info($"SRT EstJourFerie - resultat: {result}");
                        return new SRTResponse<bool>(result);
                    }
                    else
                    {
                        _logger.Info("SRT EstJourFerie - aucune donnée trouvée.");
                        return new SRTResponse<bool>(false, "Aucune donnée retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<bool>(false, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<bool>(false, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-EstJourFerie: librairie non initialisée.");
                return new SRTResponse<bool>(false, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Checks two modifier codes together with TB09_1 and returns the G3116 boolean from the
        /// reply. Failures report false with a message.
        /// </summary>
        public SRTResponse<bool> SontModificateursCompatibles(string codeModificateur1, string codeModificateur2, DateTime? dateReference = null)
        {
            _logger.Info($"SRT SontModificateursCompatibles - pour codes modificateurs {codeModificateur1} et {codeModificateur2}, date ref {dateReference}");

            if (InitLibSRT())
            {
                var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB09_1);

                try
                {
                    // The two G3121 groups are merged in argument order, so swapping the arguments
                    // changes the order of the groups sent.
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3121(codeModificateur1).Merge(CreateGroupeIn3121(codeModificateur2)));

                    if (groupeCollection != null)
                    {
                        var result = GetBooleanFromG3116(groupeCollection);

                        _logger.Info($"SRT SontModificateursCompatibles - resultat: {result}");
                        return new SRTResponse<bool>(result);
                    }
                    else
                    {
                        _logger.Info("SRT SontModificateursCompatibles - aucune donnée trouvée.");
                        return new SRTResponse<bool>(false, "Aucune donnée retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<bool>(false, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<bool>(false, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-SontModificateursCompatibles: librairie non initialisée.");
                return new SRTResponse<bool>(false, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the TB10_1 boolean for one modifier code, using a G3121 input. Failures report
        /// false with a message.
        /// </summary>
        public SRTResponse<bool> EstCoeherenceModificateur(string codeModificateur, DateTime? dateReference = null)
        {
            _logger.Info($"SRT EstCoeherenceModificateur - pour code modificateur {codeModificateur}, date ref {dateReference}");

            if (InitLibSRT())
            {
                var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB10_1);

                try
                {
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3121(codeModificateur));

                    if (groupeCollection != null)
                    {
                        var result = GetBooleanFromG3116(groupeCollection);

                        _logger.Info($"SRT EstCoeherenceModificateur- resultat: {result}");
                        return new SRTResponse<bool>(result);
                    }
                    else
                    {
                        _logger.Info("SRT EstCoeherenceModificateur - aucune donnée trouvée.");
                        return new SRTResponse<bool>(false, "Aucune donnée retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<bool>(false, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<bool>(false, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-EstCoeherenceModificateur: librairie non initialisée.");
                return new SRTResponse<bool>(false, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the TB10_2 boolean for one modifier code, using a G3121 input. Failures report
        /// false with a message.
        /// </summary>
        public SRTResponse<bool> EstModificateurMultiple(string codeModificateur, DateTime? dateReference = null)
        {
            _logger.Info($"SRT IsModificateurMultiple - pour code modificateur {codeModificateur}, date ref {dateReference}");

            if (InitLibSRT())
            {
                var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB10_2);

                try
                {
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3121(codeModificateur));

                    if (groupeCollection != null)
                    {
                        var result = GetBooleanFromG3116(groupeCollection);

                        _logger.Info($"SRT IsModificateurMultiple- resultat: {result}");
                        return new SRTResponse<bool>(result);
                    }
                    else
                    {
                        _logger.Info("SRT IsModificateurMultiple - aucune donnée trouvée.");
                        return new SRTResponse<bool>(false, "Aucune donnée retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<bool>(false, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<bool>(false, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-IsModificateurMultiple: librairie non initialisée.");
                return new SRTResponse<bool>(false, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the forfait amount of a modifier within a pricing context, using TB11_1. G3121 and
        /// G3103 are merged, and the reply gives a G3117 amount and an optional G3130 date.
        /// </summary>
        public SRTResponse<Tuple<decimal, DateTime?>> GetForfaitModificateur(string codeModificateur, int contextPS, EnumContextPatient contextPatient, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetForfaitModificateur - pour code modificateur {codeModificateur} contexte PS {contextPS}, contexte patient {contextPatient.ToString()}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB11_1);

                    var groups = CreateGroupeIn3121(codeModificateur);
                    var groups2 = CreateGroupeIn3103(contextPS, contextPatient);
                    groups = groups.Merge(groups2);
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, groups);

                    if (groupeCollection != null)
                    {
                        var prix = GetMontantFromG3117(groupeCollection);
                        var dateModif = GetDateModificationFromG3130(groupeCollection);

                        _logger.Info($"SRT GetForfaitModificateur - resultat: montant {prix} - Date modification {dateModif}");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(new Tuple<decimal, DateTime?>(prix, dateModif));
                    }
                    
                    _logger.Info($"SRT GetForfaitModificateur - aucune donnée retournée");
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetForfaitModificateur: librairie non initialisée.");
                return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Same inputs as GetForfaitModificateur but with TB11_2, and it decodes a G3114
        /// coefficient instead of an amount.
        /// </summary>
        public SRTResponse<Tuple<decimal, DateTime?>> GetTauxModificateur(string codeModificateur, int contextPS, EnumContextPatient contextPatient, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetTauxModificateur - pour code modificateur {codeModificateur} contexte PS {contextPS}, contexte patient {contextPatient.ToString()}, date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB11_2);

                    var groups = CreateGroupeIn3121(codeModificateur);
                    var groups2 = CreateGroupeIn3103(contextPS, contextPatient);
                    groups = groups.Merge(groups2);
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, groups);

                    if (groupeCollection != null)
                    {
                        var coef = GetCoefficientFromG3114(groupeCollection);
                        var dateModif = GetDateModificationFromG3130(groupeCollection);

                        _logger.Info($"SRT GetTauxModificateur - resultat: taux {coef} - Date modification {dateModif}");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(new Tuple<decimal, DateTime?>(coef, dateModif));
                    }

                    _logger.Info($"SRT GetTauxModificateur - aucune donnée retournée");
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetTauxModificateur: librairie non initialisée.");
                return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists the modifier codes allowed in a pricing context, using TB11_3 and a G3103 input
        /// only. An empty reply yields null data with a message.
        /// </summary>
        public SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodeModificateurAutorise(int contextPS, EnumContextPatient contextPatient, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeCodeModificateurAutorise - date ref {dateReference} contexte PS {contextPS}, contexte patient {contextPatient.ToString()}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB11_3);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3103(contextPS, contextPatient));

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeCodeModificateurAutorise - nb de code modificateurs autorisés: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info($"SRT GetListeCodeModificateurAutorise - resultat: {i.Code} - {i.Libelle}");

                            return new SRTResponse<IEnumerable<ICodeLibelle>>(result);
                        }
                    }

                    _logger.Info($"SRT GetListeCodeModificateurAutorise - aucune activté trouvée.");
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Aucune donné retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeCodeModificateurAutorise: librairie non initialisée.");
                return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the forfait for a PS non conventionné, using TB12_1. No input group is needed, so
        /// an empty GroupeCollection is sent. It passes the check in SRT_ConsulterDonnee, which
        /// rejects only a null collection.
        /// </summary>
        public SRTResponse<Tuple<decimal, DateTime?>> GetForfaitPSNonConventionne(DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetForfaitPSNonConventionne - pour date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB12_1);
                    
                    // Empty but non-null input. The reference date is then the only parameter that
                    // changes the reply.
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, new GroupeCollection());

                    if (groupeCollection != null)
                    {
                        var prix = GetMontantFromG3117(groupeCollection);
                        var dateModif = GetDateModificationFromG3130(groupeCollection);

                        _logger.Info($"SRT GetForfaitPSNonConventionne - resultat: montant {prix} - Date modification {dateModif}");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(new Tuple<decimal, DateTime?>(prix, dateModif));
                    }
                    
                    _logger.Info($"SRT GetTauGetForfaitPSNonConventionnexModificateur - aucune donnée retournée");
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetForfaitPSNonConventionne: librairie non initialisée.");
                return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Coefficient counterpart of GetForfaitPSNonConventionne, using TB12_2 with an empty input
        /// and returning G3114 plus the optional G3130 date.
        /// </summary>
        public SRTResponse<Tuple<decimal, DateTime?>> GetTauxPSNonConventionne(DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetTauxPSNonConventionne - pour date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB12_2);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, new GroupeCollection());

                    if (groupeCollection != null)
                    {
                        var coef = GetCoefficientFromG3114(groupeCollection);
                        var dateModif = GetDateModificationFromG3130(groupeCollection);

                        _logger.Info($"SRT GetTauxModificateur - resultat: taux {coef} - Date modification {dateModif}");
                        return new SRTResponse<Tuple<decimal, DateTime?>>(new Tuple<decimal, DateTime?>(coef, dateModif));
                    }

                    _logger.Info($"SRT GetTauxPSNonConventionne - aucune donnée retournée");
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Aucune donnée retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<Tuple<decimal, DateTime?>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetTauxPSNonConventionne: librairie non initialisée.");
                return new SRTResponse<Tuple<decimal, DateTime?>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists all regroupement codes, using TB13_1, an empty input and a G3118 list. An empty
        /// reply yields null data with a message.
        /// </summary>
        public SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodeRegroupement(DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeCodeRegroupement - date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB13_1);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, new GroupeCollection());

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeCodeRegroupement - nb de codes de regroupement: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info($"SRT GetListeCodeRegroupement - resultat: {i.Code} - {i.Libelle}");

                            return new SRTResponse<IEnumerable<ICodeLibelle>>(result);
                        }
                    }
                    
                    _logger.Info($"SRT GetListeCodeRegroupement - aucune activté trouvée.");
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Aucune donné retournée.");

                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeCodeModificateurAutorise: librairie non initialisée.");
                return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the AMC code linked to a modifier, using TB15_1, a G3121 input and G3110. A
        /// missing group fails with SRTException, which becomes null data with its message.
        /// </summary>
        public SRTResponse<string> GetModificateurAMC(string codeModificateur, DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetModificateurAMC - pour code modificateur {codeModificateur}, date ref {dateReference}");

            if (InitLibSRT())
            {
                var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB15_1);

                try
                {
                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, CreateGroupeIn3121(codeModificateur));

                    if (groupeCollection != null)
                    {
                        // The decoded code is returned without a null check, so a present group
                        // with a null code gives null data and no message.
                        var result = GetCodeFromG3110(groupeCollection);

                        _logger.Info($"SRT GetModificateurAMC- resultat: {result}");
                        return new SRTResponse<string>(result);
                    }
                    else
                    {
                        _logger.Info("SRT GetModificateurAMC - aucune donnée trouvée.");
                        return new SRTResponse<string>(null, "Aucune donnée retournée.");
                    }
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<string>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<string>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetModificateurAMC: librairie non initialisée.");
                return new SRTResponse<string>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the count from TB15_2 with an empty input group. Failures return 0 together with a
        /// message.
        /// </summary>
        public SRTResponse<int> GetNombreModificateurAMC(DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetNombreModificateurAMC - pour date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB15_2);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, new GroupeCollection());

                    if (groupeCollection != null)
                    {
                        var result = GetIntegerFromG3111(groupeCollection);

                        _logger.Info($"SRT GetNombreModificateurAMC - resultat: {result}");
                        return new SRTResponse<int>(result);
                    }
                    
                    _logger.Info($"SRT GetNombreModificateurAMC - aucune donnée retournée");
                    return new SRTResponse<int>(0, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<int>(0, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<int>(0, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetNombreModificateurAMC: librairie non initialisée.");
                return new SRTResponse<int>(0, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Reads the count from TB19_1 with an empty input group. Failures return 0, so a real
        /// count of 0 and a failure differ only by the message.
        /// </summary>
        public SRTResponse<int> GetNombreModificateurTarifant(DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetNombreModificateurTarifant - pour date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB19_1);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, new GroupeCollection());

                    if (groupeCollection != null)
                    {
                        var result = GetIntegerFromG3111(groupeCollection);

                        _logger.Info($"SRT GetNombreModificateurTarifant - resultat: {result}");
                        return new SRTResponse<int>(result);
                    }

                    _logger.Info($"SRT GetNombreModificateurTarifant - aucune donnée retournée");
                    return new SRTResponse<int>(0, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<int>(0, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<int>(0, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetNombreModificateurTarifant: librairie non initialisée.");
                return new SRTResponse<int>(0, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists codes from TB20_1 with an empty input, as a G3118 list. An empty reply yields null
        /// data with a message.
        /// </summary>
        public SRTResponse<IEnumerable<ICodeLibelle>> GetListeCodeAssoNonPrevueUtilisableConjointement(DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeCodeAssoNonPrevueUtilisableConjointement - date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB20_1);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, new GroupeCollection());

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeLibelleFromG3118(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeCodeAssoNonPrevueUtilisableConjointement - nb de codes de regroupement: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info($"SRT GetListeCodeAssoNonPrevueUtilisableConjointement - resultat: {i.Code} - {i.Libelle}");

                            return new SRTResponse<IEnumerable<ICodeLibelle>>(result);
                        }
                    }
                    
                    _logger.Info($"SRT GetListeCodeAssoNonPrevueUtilisableConjointement - aucune activté trouvée.");
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Aucune donné retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<ICodeLibelle>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeCodeAssoNonPrevueUtilisableConjointement: librairie non initialisée.");
                return new SRTResponse<IEnumerable<ICodeLibelle>>(null, "Librairie SRT non initialisée.");
            }
        }

        /// <summary>
        /// Lists keywords from a single G3119 group, using TB21_1 and an empty input. An empty
        /// reply yields null data with a message.
        /// </summary>
        public SRTResponse<IEnumerable<string>> GetListeMotCle( DateTime? dateReference = null)
        {
            _logger.Info($"SRT GetListeMotCle - pour date ref {dateReference}");

            if (InitLibSRT())
            {
                try
                {
                    var command = ParamSVRepository.GetCommandCcam(EnumSRTCommand.TB21_1);

                    var groupeCollection = SRT_ConsulterDonnee(command.Code, dateReference, new GroupeCollection());

                    if (groupeCollection != null)
                    {
                        var result = GetListeCodeFromG3119(groupeCollection);
                        if (result != null)
                        {
                            _logger.Info($"SRT GetListeMotCle - nb d'aroborescnce: {result.Count()}");
                            foreach (var i in result)
                                _logger.Info("SRT GetListeMotCle - resultat: " + i);

                            return new SRTResponse<IEnumerable<string>>(result);
                        }
                    }

                    _logger.Info($"SRT GetListeMotCle - aucun modificateur trouvée.");
                    return new SRTResponse<IEnumerable<string>>(null, "Aucune donnée retournée.");
                }
                catch (SRTException sex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, sex.Message);
                }
                catch (Exception ex)
                {
                    return new SRTResponse<IEnumerable<string>>(null, ex.Message, ex);
                }
            }
            else
            {
                _logger.Error("SRT-GetListeMotCle: librairie non initialisée.");
                return new SRTResponse<IEnumerable<string>>(null, "Librairie SRT non initialisée.");
            }
        }

        #endregion

        #region Private

        #region CREATE

        /// <summary>
        /// Each CreateGroupeIn helper returns a new collection holding exactly one input group, and
        /// requests with several parts combine them with Merge. This one carries only the act code
        /// and is the input of every act-level query.
        /// </summary>
        private IGroupeCollection CreateGroupeIn3100(string codeActe)
        {
            var result = new GroupeCollection
            {
                new G3100_Niveau_Acte
                {
                    CodeActe = codeActe
                }
            };
            return result;
        }

        /// <summary>
        /// Activity-level input: the act code plus the activity number, used by the queries that
        /// take typeActivite.
        /// </summary>
        private IGroupeCollection CreateGroupeIn3101(string codeActe, int activite)
        {
            var result = new GroupeCollection
            {
                new G3101_Niveau_Activite()
                {
                    CodeActe = codeActe,
                    CodeActivite = activite
                }
            };
            return result;
        }

        /// <summary>
        /// Phase-level input: the act code, the activity number and the phase number. GetPhaseSRT
        /// fills it with 0-based phase indexes unless a phase is requested.
        /// </summary>
        private IGroupeCollection CreateGroupeIn3102(string codeActe, int activite, int phase)
        {
            var result = new GroupeCollection
            {
                new G3102_Niveau_Phase()
                {
                    CodeActe = codeActe,
                    CodeActivite = activite,
                    CodePhase = phase
                }
            };
            return result;
        }

        /// <summary>
        /// Pricing-context input. The patient context enum is sent as its underlying integer value
        /// in ContextBS.
        /// </summary>
        private IGroupeCollection CreateGroupeIn3103(int ctxPS, EnumContextPatient ctxPatient)
        {
            var result = new GroupeCollection
            {
                new G3103_Contexte_Tarifaire
                {
                    ContextPS = ctxPS,
                    ContextBS = (int)ctxPatient
                }
            };
            return result;
        }

        /// <summary>
        /// Caisse input, sent alone or merged ahead of a phase group in GetMajorationDOM.
        /// </summary>
        private IGroupeCollection CreateGroupeIn3120(string codeCaisse)
        {
            var result = new GroupeCollection
            {
                new G3120_Code_Caisse()
                {
                    CodeCaisse = codeCaisse
                }
            };
            return result;
        }

        /// <summary>
        /// Modifier input. SontModificateursCompatibles merges two of these into one request.
        /// </summary>
        private IGroupeCollection CreateGroupeIn3121(string codeModificateur)
        {
            var result = new GroupeCollection
            {
                new G3121_Code_Modificateur()
                {
                    CodeModificateur = codeModificateur
                }
            };
            return result;
        }

        /// <summary>
        /// Association input, merged with a context group in GetCoefficentAssociationNonPrevue.
        /// </summary>
        private IGroupeCollection CreateGroupeIn3122(string codeAssociation)
        {
            var result = new GroupeCollection
            {
                new G3122_Code_Association()
                {
                    CodeAssociation = codeAssociation
                }
            };
            return result;
        }

        #endregion

        #region DECODE

        /// <summary>
        /// The single-value decoders share one rule: they use the first group whose runtime type is
        /// exactly the expected class, so a derived class does not match. A null or empty
        /// collection, or a missing group, throws SRTException, and the public methods turn that
        /// into a failed response. This decoder returns the G3110 code.
        /// </summary>
        private string GetCodeFromG3110(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3110_Type_Code));
                if (groupe != null)
                {
                    var item = (G3110_Type_Code)groupe;
                    return item.Code;
                }
            }
            throw new SRTException("Erreur sur decodage groupe G3110_Type_Code");
        }

        /// <summary>
        /// List decoder: collects the code of every G3110 group, in reply order. Unlike the
        /// single-value decoders it returns null when there is none, and each caller picks its own
        /// fallback, either an empty list or a message.
        /// </summary>
        private IEnumerable<string> GetListeCodeFromG3110(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupes = grps
                    .Where(x => x.GetType() == typeof(G3110_Type_Code))
                    .ToList();

                if (groupes != null && groupes.Any())
                {
                    return groupes
                        .Cast<G3110_Type_Code>()
                        .Select(x => x.Code)
                        .ToList();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the G3111 number and throws SRTException when it is absent. GetMaximumPhases and
        /// GetActeDentaireNbDentMinimum depend on that throw for their failure paths.
        /// </summary>
        private int GetIntegerFromG3111(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3111_Type_Nombre));
                if (groupe != null)
                {
                    var item = (G3111_Type_Nombre)groupe;
                    return item.Nombre;
                }
            }
            throw new SRTException("Erreur sur decodage groupe G3111_Type_Nombre");
        }

        /// <summary>
        /// Returns the G3112 text, which may itself be null. Only a missing group or an empty
        /// collection throws.
        /// </summary>
        private string GetTextFromG3112(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3112_Type_Texte));
                if (groupe != null)
                {
                    var item = (G3112_Type_Texte)groupe;
                    return item.Texte;
                }
            }
            throw new SRTException("Erreur sur decodage groupe G3112_Type_Texte");
        }

        /// <summary>
        /// Returns the G3113 date, which may itself be null. Only a missing group or an empty
        /// collection throws.
        /// </summary>
        private DateTime? GetDateTimeFromG3113(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3113_Type_Date));
                if (groupe != null)
                {
                    var item = (G3113_Type_Date)groupe;
                    return item.Date;
                }
            }
            throw new SRTException("Erreur sur decodage groupe G3113_Type_Date");
        }

        /// <summary>
        /// Returns the G3114 coefficient used by the DOM, association, modifier and PS non
        /// conventionné rate queries. It throws when the group is absent.
        /// </summary>
        private decimal GetCoefficientFromG3114(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3114_Type_Coefficient));
                if (groupe != null)
                {
                    var item = (G3114_Type_Coefficient)groupe;
                    return item.Coefficient;
                }
            }
            throw new SRTException("Erreur sur decodage groupe G3114_Type_Coefficient");
        }

        /// <summary>
        /// Returns the years and days as Item1 and Item2. GetPhaseSRT adds Item2 / 365 to Item1.
        /// </summary>
        private Tuple<int, int> GetAgeFromG3115(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3115_Type_Age));
                if (groupe != null)
                {
                    var item = (G3115_Type_Age)groupe;
                    return new Tuple<int, int>(item.Annees, item.Jours);
                }
            }
            throw new SRTException("Erreur sur decodage groupe G3115_Type_Age");
        }

        /// <summary>
        /// Returns TopTrue of the first G3116 group. A missing group throws, so a reply without it
        /// never reads as false.
        /// </summary>
        private bool GetBooleanFromG3116(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3116_Type_Boolean));
                if (groupe != null)
                {
                    var item = (G3116_Type_Boolean)groupe;
                    return item.TopTrue;
                }
            }
            throw new SRTException("Erreur sur decodage groupe G3116_Type_Boolean");
        }

        /// <summary>
        /// Returns the G3117 amount and throws when the group is absent. It is always decoded
        /// before the optional modification date.
        /// </summary>
        private decimal GetMontantFromG3117(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3117_Type_Montant));
                if (groupe != null)
                {
                    var item = (G3117_Type_Montant)groupe;
                    return item.Montant;
                }
            }
            throw new SRTException("Erreur sur decodage groupe G3117_Type_Montant");
        }

        /// <summary>
        /// The only single-value decoder that never throws. The first matching group is copied into
        /// a new CodeLibelleBase, and an empty collection or a missing group gives null, which each
        /// caller handles in its no-data branch.
        /// </summary>
        private ICodeLibelle GetCodeLibelleFromG3118(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3118_Type_Code_Qualifie));
                if (groupe != null)
                {
                    var item = (G3118_Type_Code_Qualifie)groupe;
                    return new CodeLibelleBase()
                    {
                        Code = item.Code,
                        Libelle = item.Libelle
                    }; ;
                }
            }
            // Pour la validation via Web  (par exemple) , le remboursement peut ne pas exister (ex , acte LBM (n 0440) qui comprend remboursement 0440). La fonction doit retourner Nothing lorsqu'elle n'a pas d'information
            return null;
        }

        /// <summary>
        /// Builds one CodeLibelleBase per G3118 group, keeping reply order. It returns null rather
        /// than an empty list when there is none, which drives the no-data branch of each caller.
        /// </summary>
        private IEnumerable<ICodeLibelle> GetListeCodeLibelleFromG3118(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupes = grps
                    .Where(x => x.GetType() == typeof(G3118_Type_Code_Qualifie))
                    .ToList();

                if (groupes != null && groupes.Any())
                {
                    var result = new List<CodeLibelleBase>();

                    foreach (var item in groupes)
                    {
                        var literale = (G3118_Type_Code_Qualifie)item;
                        result.Add(new CodeLibelleBase()
                        {
                            Code = literale.Code,
                            Libelle = literale.Libelle
                        });
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetListeCodeFromG3110, the whole list sits in one G3119 group, and that group's
        /// ListeTextes is returned. A missing group gives null.
        /// </summary>
        private IEnumerable<string> GetListeCodeFromG3119(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3119_Liste_Textes));
                if (groupe != null)
                {
                    var item = (G3119_Liste_Textes)groupe;
                    return item.ListeTextes;
                }
            }
            return null;
        }

        /// <summary>
        /// Three outcomes: a null or empty collection throws, a collection without a G3130 group
        /// gives null, and otherwise the group's date is returned. Every caller decodes an amount
        /// or coefficient first, which already throws on an empty collection, so here only a date
        /// or null comes back.
        /// </summary>
        private DateTime? GetDateModificationFromG3130(IGroupeCollection grps)
        {
            if (grps != null && grps.Any())
            {
                var groupe = grps.FirstOrDefault(x => x.GetType() == typeof(G3130_Date_Modification));
                if (groupe != null)
                {
                    var item = (G3130_Date_Modification)groupe;
                    return item.DateModification;
                }
                return null;
            }
            throw new SRTException("Erreur sur decodage groupe G3130_Date_Modification");
        }

        #endregion

        /// <summary>
        /// The single gateway to the native query. The input groups are serialized and copied into
        /// unmanaged memory. The native function writes the address of its reply and the reply
        /// length, and the reply bytes are copied back and decoded into a new GroupeCollection. A
        /// non-zero native code becomes an SRTException carrying the ErrorManager text. Null is
        /// returned only when the library cannot be initialized.
        /// </summary>
        private IGroupeCollection SRT_ConsulterDonnee(string identifiant, DateTime? dateReference, IGroupeCollection grpIn)
        {
            // These checks run before the try, so their plain Exception is not logged here. The
            // caller's general catch returns it as a failed response with the exception attached.
            if (string.IsNullOrEmpty(identifiant)) throw new Exception("L'identifiant ne peut être null.");
            if (grpIn == null) throw new Exception("Le groupe d'entré ne peut être null.");
            // A missing reference date means now, in local time, so the results follow the
            // machine's current day.
            if (dateReference == null) dateReference = DateTime.Now;

            try
            {
                if (InitLibSRT())
                {
                    var pGroupeIn = IntPtr.Zero;
                    var pGroupeOut = IntPtr.Zero;
                    var lenOut = 0;
                    var lenIn = 0;

                    // The serialized bytes and their length are what the native call receives as
                    // its input.
                    var buffIn = grpIn.ToByteArray();
                    lenIn = buffIn.Length;

                    // The unmanaged input buffer has exactly the serialized length, and that same
                    // length is passed to the native call as lenIn.
                    pGroupeIn = Marshal.AllocHGlobal(lenIn);
                    Marshal.Copy(buffIn, 0, pGroupeIn, lenIn);

                    // These four bytes receive the address of the reply buffer provided by the
                    // library, and lenOut receives that buffer's size in bytes.
                    pGroupeOut = Marshal.AllocHGlobal(4);

                    // The date is sent as eight digits, year then month then day, with no
                    // separators.
                    var iResult = InteropSRT.SRT_ConsulterDonnee(identifiant, dateReference.Value.ToString("yyyyMMdd"), pGroupeIn, lenIn, pGroupeOut, ref lenOut);

                    if (iResult == 0)
                    {
                        var buffOut = new byte[lenOut];
                        // ReadIntPtr fetches the reply address from the holder, then lenOut bytes
                        // are copied into managed memory before the unmanaged buffers below are
                        // released.
                        Marshal.Copy(Marshal.ReadIntPtr(pGroupeOut), buffOut, 0, lenOut);

                        // Both buffers allocated above are released only after the copy, because
                        // the reply address had to be read through pGroupeOut first.
                        Marshal.FreeHGlobal(pGroupeOut);
                        Marshal.FreeHGlobal(pGroupeIn);

                        var groupeCollection = new GroupeCollection();
                        groupeCollection.InitFromBuffer(buffOut);
                        return groupeCollection;
                    }

                    // The code is logged in hexadecimal and then thrown as SRTException, so the
                    // public methods return its message without an exception object.
                    var errorMsg = ErrorManager.GetErrorMessage(iResult);
                    _logger.Error($"Erreur SRT_ConsulterDonnee erreur: {iResult:X}, {errorMsg}");
                    throw new SRTException(errorMsg);
                }
            }
            catch (Exception ex)
            {
                // Everything thrown in the try, including the SRTException above, is logged a
                // second time here and rethrown as the same object. Its type therefore still
                // reaches the callers' SRTException catch.
                _logger.Error("Exception sur SRT_ConsulterDonnee", ex);
                throw ex;
            }
            // Reached only when InitLibSRT returns false. Every caller treats this null as no
            // data.
            return null;
        }
        
        #endregion
    }
}
