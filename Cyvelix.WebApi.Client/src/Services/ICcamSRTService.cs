/*
 * Looks up CCAM act data. GetActeCCAMAsync returns one full act for a practitioner. The other
 * calls are batch lookups: each takes a nullable reference date and a params list of codes, and
 * returns a dictionary with string keys. Two of them take extra leading arguments:
 * GetMajorationDOMActesAsync takes a codeCaisse, and GetPrixUnitaireBaseAsync takes a practitioner
 * position and a patient context. Several results are named tuples or ICodeLibelle values rather
 * than plain strings.
 */
namespace Cyvelix.WebApi.Client.Services
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using PeltaTro.EntitySV;
	using PeltaTro.GroupeB2;

	public interface ICcamSRTService
	{
		/// <summary>
		/// The only single-act call. activite, phase and dateReference are optional, and ctxPatient
		/// defaults to EnumContextPatient.Standard.
		/// </summary>
		Task<ActeCcamSRT> GetActeCCAMAsync(int practitionerPosition, string codeCcam, int? activite = null, int? phase = null, DateTime? dateReference = null, EnumContextPatient ctxPatient = EnumContextPatient.Standard);
		/// <summary>
		/// From here on, dateReference has no default, so callers without a date pass null
		/// explicitly; codes can be given one by one or as an array through params.
		/// </summary>
		Task<IDictionary<string, string>> GetLibelleCourtActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, string>> GetLibelleLongActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, ICodeLibelle>> GetTypeActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<string>>> GetProceduresIncluantActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, string>> GetConditionsGeneralesActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, string>> GetNotesActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<string>>> GetActeIncompatiblesActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, string>> GetSexeCompatibleActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<string>>> GetArborescenceActesAsync(DateTime? dateReference, params string[] codesCcam);
		/// <summary>
		/// Returns a named tuple of two nullable dates, so either the start or the end can be
		/// absent for an act.
		/// </summary>
		Task<IDictionary<string, (DateTime? debutDate, DateTime? finDate)>> GetDateCreationFinActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, ICodeLibelle>> GetCodeRemboursementActesAsync(DateTime? dateReference, params string[] codesCcam);
		/// <summary>
		/// One of two lookups named Est rather than Get; it yields one bool per entry.
		/// </summary>
		Task<IDictionary<string, bool>> EstSousmisEntentePrealableActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<ICodeLibelle>>> GetCodesExonerationTMActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<ICodeLibelle>>> GetNaturesAssurancesActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, ICodeLibelle>> GetCompatibiliteFraisDeplacementActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<string>>> GetCodesForfaitCMUCompatiblesActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<ICodeLibelle>>> GetExtensionsDocumentairesActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<ICodeLibelle>>> GetModificateursActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, ICodeLibelle>> GetCategorieMedicaleActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<string>>> GetActesAssociesActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<string>>> GetSpecialitesAutoriseesActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, bool>> GetNecessiteAgrementRadioActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, ICodeLibelle>> GetCodeRegroupementActesAsync(DateTime? dateReference, params string[] codesCcam);
		/// <summary>
		/// Pairs a dental-act flag with a minimum tooth count in a named tuple.
		/// </summary>
		Task<IDictionary<string, (bool EstActeDentaire, int NbDentsMinimum)>> EstActeDentaireNbDentMinimumActesAsync(DateTime? dateReference, params string[] codesCcam);
		Task<IDictionary<string, IEnumerable<string>>> GetDentsIncompatiblesActesAsync(DateTime? dateReference, params string[] codesCcam);
		/// <summary>
		/// Age bounds are decimals, so they can hold fractional values.
		/// </summary>
		Task<IDictionary<string, (decimal AgeMinimum, decimal AgeMaximum)>> GetAgeMiniMaxiActesAsync(DateTime? dateReference, params string[] codesCcam);
		/// <summary>
		/// Takes a codeCaisse ahead of the usual date and codes.
		/// </summary>
		Task<IDictionary<string, decimal>> GetMajorationDOMActesAsync(string codeCaisse, DateTime? dateReference, params string[] codesCcam);
		/// <summary>
		/// Its code list is named codes rather than codesCcam, and here ctxPatient must be given,
		/// unlike in GetActeCCAMAsync where it defaults.
		/// </summary>
		Task<IDictionary<string, decimal>> GetPrixUnitaireBaseAsync(int practitionerPosition, DateTime? dateReference, EnumContextPatient ctxPatient, params string[] codes);
	}
}
