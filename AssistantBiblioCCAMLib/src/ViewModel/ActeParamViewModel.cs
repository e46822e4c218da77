using GalaSoft.MvvmLight;
using AssistantBiblioCCAMLib.Models;
using CommonServiceLocator;
using AssistantBiblioCCAMLib.Datas;
using GalaSoft.MvvmLight.Messaging;
using System.Linq;
using PeltaTro.ElviMex.AMCPyx;
using AssistantContext;
using System;

namespace AssistantBiblioCCAMLib.ViewModel
{
	/// <summary>
	/// Editable form of one practice procedure; it works out which reimbursement flag (Opposable,
	/// Plafonne, TarifLibre or NonRemboursable) the procedure shows.
	/// </summary>
	public class ActeParamViewModel : ViewModelBase
	{
		#region VARIABLES
		string _RefActe = string.Empty;
		string _CodeCCAM = string.Empty;
		string _CodeNGAP = string.Empty;
		string _Libelle = string.Empty;
		string _Couleur = string.Empty;

		string _CauseDepassementAdulte = string.Empty;
		string _CauseDepassementEnfant = string.Empty;
		bool _EstNGAP = false;
		uint _Color = 0;
		decimal _MontantAdulte = 0;
		decimal _MontantEnfant = 0;
		decimal _MontantAdulteCMU = 0;
		decimal _MontantEnfantCMU = 0;
		decimal _MontantActeCCAM = 0;
		ushort _Position = 0;
		decimal _MontantPlafond = 0;
		string _CodeRegroupement = string.Empty;
		bool _TarifOpposable = false;
		CodeRemboursement _CodeRemboursement = CodeRemboursement.Remboursable;
		string _NotesActe = string.Empty;

		// Variables spécifiques
		bool _EstRembourseExceptionnel = false;
		bool _EstNRD = false;
		bool _AppliqueFacturationSpecifique = false;

		ushort _CodeGraphique = 0;
		ushort _FlagsFaceCouronneRacine = 0;

		// The rule's result for the empty cause and zero amount above, which no setter recomputes.
		bool _EstInitialementNR = true;

		PanierDeSoinPlafond _PyxPanier = PanierDeSoinPlafond.Aucun;

		FlagIndicateur _Indicateur = FlagIndicateur.NonRemboursable;
		#endregion

		#region PROP
		public string RefActe
		{
			get
			{
				return _RefActe;
			}
			set
			{
				Set(ref _RefActe, value);
			}
		}

		public string CodeCCAM
		{
			get
			{
				return _CodeCCAM;
			}
			set
			{
				Set(ref _CodeCCAM, value);
			}
		}

		public bool EstNGAP
		{
			get
			{
				return _EstNGAP;
			}

			set
			{
				Set(ref _EstNGAP, value);
			}
		}

		public string CodeNGAP
		{
			get
			{
				return _CodeNGAP;
			}
			set
			{
				Set(ref _CodeNGAP, value);
			}
		}

		

		public string Libelle
		{
			get
			{
				return _Libelle;
			}
			set
			{
				Set(ref _Libelle, value);
			}
		}

		public uint Color
		{
			get
			{
				return _Color;
			}
			set
			{
				Set(ref _Color, value);
				// Keeps the text colour in step with the numeric one; setting Color always
				// overwrites Couleur.
				Couleur = SoinPatient.DecryptColor(value);
			}
		}

		public string Couleur
		{
			get
			{
				return _Couleur;
			}
			set
			{
				Set(ref _Couleur, value);
			}
		}

		/// <summary>
		/// Right-pads the reference with spaces to at least 6 characters; "AB" gives "AB    ", and
		/// longer references are returned as they are.
		/// </summary>
		public string RefActeJFormat
		{
			get
			{
				string jActe = RefActe;
				while (jActe.Length < 6)
					jActe += ' ';
				return jActe;
			}
		}

		public string CauseDepassementAdulte
		{
			get
			{
				return _CauseDepassementAdulte;
			}
			set
			{
				if (Set(ref _CauseDepassementAdulte, value))
				{
					// A procedure is non-reimbursable at the start when its adult overrun cause is
					// NR or NPC, or when its CCAM amount is zero; the rule is repeated in
					// MontantActeCCAM so that either field can be set first.
					EstInitialementNR = CodeActeNR.Contains(value) || MontantActeCCAM == 0;
				}
			}
		}

		public string CauseDepassementEnfant
		{
			get
			{
				return _CauseDepassementEnfant;
			}
			set
			{
				Set(ref _CauseDepassementEnfant, value);
			}
		}

		public decimal MontantAdulte
		{
			get
			{
				return _MontantAdulte;
			}
			set
			{
				Set(ref _MontantAdulte, value);
			}
		}

		public decimal MontantEnfant
		{
			get
			{
				return _MontantEnfant;
			}
			set
			{
				Set(ref _MontantEnfant, value);
			}
		}

		public decimal MontantAdulteCMU
		{
			get
			{
				return _MontantAdulteCMU;
			}
			set
			{
				Set(ref _MontantAdulteCMU, value);
			}
		}

		public decimal MontantEnfantCMU
		{
			get
			{
				return _MontantEnfantCMU;
			}
			set
			{
				Set(ref _MontantEnfantCMU, value);
			}
		}

		public decimal MontantActeCCAM
		{
			get
			{
				return _MontantActeCCAM;
			}
			set
			{
				if (Set(ref _MontantActeCCAM, value))
				{
					// Runs only when the amount actually changes, using the overrun cause already
					// in place.
					EstInitialementNR = CodeActeNR.Contains(CauseDepassementAdulte) || value == 0;
				}
			}
		}

		public ushort Position
		{
			get
			{
				return _Position;
			}
			set
			{
				Set(ref _Position, value);
			}
		}

		public decimal MontantPlafond
		{
			get
			{
				return _MontantPlafond;
			}
			set
			{
				Set(ref _MontantPlafond, value);
			}
		}

		public string CodeRegroupement
		{
			get
			{
				return _CodeRegroupement;
			}
			set
			{
				Set(ref _CodeRegroupement, value);
			}
		}

		public bool TarifOpposable
		{
			get
			{
				return _TarifOpposable;
			}
			set
			{
				Set(ref _TarifOpposable, value);
			}
		}

		public CodeRemboursement CodeRemboursement
		{
			get
			{
				return _CodeRemboursement;
			}
			set
			{
				Set(ref _CodeRemboursement, value);
			}
		}

		public string NotesActe
		{
			get
			{
				return _NotesActe;
			}
			set
			{
				Set(ref _NotesActe, value);
			}
		}

		public bool AfficheCaseRembourseExceptionel => _CodeRemboursement == CodeRemboursement.RemboursementExceptionel;
		public bool EstRembourseExceptionnel
		{
			get
			{
				return _EstRembourseExceptionnel;
			}
			set
			{
				if (Set(ref _EstRembourseExceptionnel, value))
				{
					UpdateFlagIndicateur();
				}
			}
		}

		/// <summary>
		/// Adult overrun causes that mark a procedure as non-reimbursable from the start.
		/// </summary>
		static readonly string[] CodeActeNR = new string[] { "NR", "NPC" };

		/// <summary>
		/// Grouping codes that make a reimbursable procedure subject to the NRD rule.
		/// </summary>
		static readonly string[] RegleNRDCodeRegroupement = new string[] { "PF0", "PF1", "PFC", "CZ0", "CZ1", "CM0" };

		public bool EstSoumisRegleNRD => _CodeRemboursement != CodeRemboursement.NonRemboursable &&
			RegleNRDCodeRegroupement.Any(x => x == CodeRegroupement);

		public bool EstNRD
		{
			get
			{
				return _EstNRD;
			}
			set
			{
				if (Set(ref _EstNRD, value))
				{
					UpdateFlagIndicateur();
				}
			}
		}

		/// <summary>
		/// True when the notes mention "facturation" in any letter case and the procedure is not
		/// NonRemboursable.
		/// </summary>
		public bool PossedeFacturationSpecifique => _CodeRemboursement != CodeRemboursement.NonRemboursable
			&& !string.IsNullOrEmpty(NotesActe) &&
			NotesActe.ToLower().Contains("facturation");

		public bool AppliqueFacturationSpecifique
		{
			get
			{
				return _AppliqueFacturationSpecifique;
			}
			set
			{
				if (Set(ref _AppliqueFacturationSpecifique, value))
				{
					UpdateFlagIndicateur();
				}
			}
		}

		public ushort CodeGraphique
		{
			get
			{
				return _CodeGraphique;
			}
			set
			{
				Set(ref _CodeGraphique, value);
			}
		}

		public ushort FlagsFaceCouronneRacine
		{
			get
			{
				return _FlagsFaceCouronneRacine;
			}
			set
			{
				Set(ref _FlagsFaceCouronneRacine, value);
			}
		}

		/// <summary>
		/// Indique si l'acte est soumis au plafond
		/// </summary>
		public bool ActePlafonne
		{
			get
			{
				// Capping applies only with a positive ceiling, and only from a fixed start date
				// compared with today's local date.
				return MontantPlafond > 0 &&
					DateTime.Now.Date >= new DateTime(2019, 4, 1);
			}
		}


		public bool EstInitialementNR
		{
			get
			{
				return _EstInitialementNR;
			}
			set
			{
				Set(ref _EstInitialementNR, value);
			}
		}
		#endregion


		public override string ToString()
		{
			return RefActe + " - " + Libelle;
		}

		/// <summary>
		/// Returns null instead of throwing when any assignment fails. Color is set before
		/// Couleur-dependent code, and CauseDepassementAdulte before MontantActeCCAM, so that
		/// EstInitialementNR is worked out from both.
		/// </summary>
		static public explicit operator ActeParamViewModel(ActeParam aP)
		{
			try
			{
				ActeParamViewModel pObject = new ActeParamViewModel()
				{
					RefActe = aP.RefActe,
					Libelle = aP.Libelle,
					CodeCCAM = aP.CodeCCAM,
					CodeNGAP = aP.CodeNGAP,
					EstNGAP = aP.EstNGAP,
					Color = aP.Color,
					CauseDepassementAdulte = aP.CauseDepassementAdulte,
					CauseDepassementEnfant = aP.CauseDepassementEnfant,
					MontantAdulte = aP.MontantAdulte,
					MontantEnfant = aP.MontantEnfant,
					MontantAdulteCMU = aP.MontantAdulteCMU,
					MontantEnfantCMU = aP.MontantEnfantCMU,
					MontantActeCCAM = aP.MontantActeCCAM,
					Position = aP.Position,
					MontantPlafond = aP.MontantPlafond,
					CodeRegroupement = aP.CodeRegroupement,
					CodeRemboursement = aP.CodeRemboursement,
					NotesActe = aP.NotesActe,
					TarifOpposable = aP.TarifOpposable,
					CodeGraphique = aP.CodeGraphique,
					FlagsFaceCouronneRacine = aP.FlagsFaceCouronneRacine,
					PyxPanier = aP.PyxPanier
				};

				// Initialise la coche NRD en tenant compte du regroupement
				pObject.EstNRD = pObject.EstSoumisRegleNRD;

				return pObject;
			}
			catch
			{
				return null;
			}

		}

		/// <summary>
		/// Returns null when the conversion or the flag's lookup fails, for example when CodeCCAM is null; with no "DataAccessLib" (the light assistant opened alone) the flag keeps its default.
		/// </summary>
		static public ActeParamViewModel ActeParamToActeParamViewModel(ActeParam aP)
		{
			try
			{
				IDataAccess _dataAcess = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<IDataAccess>("DataAccessLib") ? ServiceLocator.Current.GetInstance<IDataAccess>("DataAccessLib") : null;

				ActeParamViewModel result = (ActeParamViewModel)aP;
				if (_dataAcess != null)
				{
					// Détermine si le code CCAM de l'acte doit être soumi à la facturation spécifique au CCAM validable ou non
					result.AppliqueFacturationSpecifique = !_dataAcess.ListeActeCcamFactNonValider.Any(x => x.ToUpper() == result.CodeCCAM.ToUpper());
				}

				return result;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Met à jour le flag indicateur en fonction des valeurs actuelles de l'acte
		/// et de l'état de cohérence de l'acte par rapport au plafond et/ou NRD
		/// </summary>
		/// <param name="IsActeComplet"></param>
		public void UpdateFlagIndicateur(bool IsActeComplet = false)
		{
			// NGAP procedures carry no CCAM reimbursement flag.
			if (EstNGAP)
			{
				Indicateur = FlagIndicateur.Aucun;
				return;
			}
			if (IsActeComplet && EstInitialementNR)
			{
				// Three backing fields are cleared directly, with no notifications.
				// EstRembourseExceptionnel goes through its setter, so when it was true a nested
				// recalculation runs first. The next line still leaves the result NonRemboursable.
				_EstInitialementNR = _EstNRD = EstRembourseExceptionnel = _AppliqueFacturationSpecifique = false;
				Indicateur = FlagIndicateur.NonRemboursable;
				return;
			}

			// Calcule le flag en tenant compte du total en cours de facturbilité
			FlagIndicateur flag = FlagIndicateur.NonRemboursable;
			bool flagTrouve = false;

			if (TarifOpposable && !EstInitialementNR)
			{
				// Condition pour remboursable :
				// Soit méthode remboursable, et (pas soumis NRD, ni remboursement exceptionel, ni facturation spécifique)
				// ou (remboursement spécifique de l'acte validée)
				if (
					(CodeRemboursement == CodeRemboursement.Remboursable && (!EstSoumisRegleNRD || EstNRD) && (!PossedeFacturationSpecifique ||
						(PossedeFacturationSpecifique && AppliqueFacturationSpecifique)))
					||
					(CodeRemboursement == CodeRemboursement.RemboursementExceptionel
					&& EstRembourseExceptionnel)
					)
				{
					flag = FlagIndicateur.Opposable;
					flagTrouve = true;
				}
			}

			if (!flagTrouve && ActePlafonne)
			{
				//  Opposable => Plafond
				// On vérifie les cas opposés
				if (
					(!EstSoumisRegleNRD && !AfficheCaseRembourseExceptionel && !PossedeFacturationSpecifique) ||
					(PossedeFacturationSpecifique && AppliqueFacturationSpecifique && !AfficheCaseRembourseExceptionel) ||
					(((EstSoumisRegleNRD && EstNRD && !AfficheCaseRembourseExceptionel) ||
					(AfficheCaseRembourseExceptionel && EstRembourseExceptionnel && !EstSoumisRegleNRD)) !=
					(EstSoumisRegleNRD && AfficheCaseRembourseExceptionel && AppliqueFacturationSpecifique))
					)
				{
					flag = FlagIndicateur.Plafonne;
					flagTrouve = true;
				}
			}

			// Dans le cas des non opposables
			// Si le montant remboursable est positif et besoin de montant supplémentaire
			// Afficher le flag en BEIGE
			if (!flagTrouve &&
				(
				(!ActePlafonne && !EstInitialementNR &&
				CodeRemboursement == CodeRemboursement.Remboursable &&
				((!EstSoumisRegleNRD && !AfficheCaseRembourseExceptionel && !PossedeFacturationSpecifique) ||
				(EstSoumisRegleNRD && EstNRD) ||
				(AfficheCaseRembourseExceptionel && EstRembourseExceptionnel) ||
				(PossedeFacturationSpecifique && AppliqueFacturationSpecifique))) ||

				(CodeRemboursement == CodeRemboursement.RemboursementExceptionel && (
					(!EstSoumisRegleNRD && !AfficheCaseRembourseExceptionel && !PossedeFacturationSpecifique) ||
					(((EstSoumisRegleNRD && EstNRD && !AfficheCaseRembourseExceptionel) ||
					(AfficheCaseRembourseExceptionel && EstRembourseExceptionnel && !EstSoumisRegleNRD)) !=
					(EstSoumisRegleNRD && AfficheCaseRembourseExceptionel && AppliqueFacturationSpecifique))
				)))
			)
			{
				flag = FlagIndicateur.TarifLibre;
			}

			// Implémentation provisoire de la reconnaissance par programme de la prise en compte de l'acte dans le plafond
			// Si dans le cas inverse (plafonné => opposable / remboursé), on utilise la solution automatisée de résolution des actes, retourner le focus sur Cyvelix
			// sinon l'acte est repasser à NON REMBOURSABLE puisque c'est l'état par défaut en cas de changement de resolution ou de suppression de l'acte qui repasse à plafonné
			if (Indicateur == FlagIndicateur.NonRemboursable && flag == FlagIndicateur.Opposable)
			{
				Messenger.Default.Send(new NotificationMessage<bool>(true, MvvmMessengerHelper.SET_TARIF_OPPOSABLE), ContextNames.Transition.ToString());
			}
			if (Indicateur == FlagIndicateur.Opposable && flag == FlagIndicateur.NonRemboursable)
			{
				Messenger.Default.Send(new NotificationMessage<bool>(false, MvvmMessengerHelper.SET_TARIF_OPPOSABLE), ContextNames.Transition.ToString());
			}

			Indicateur = flag;
		}

		#region PYX
		public PanierDeSoinPlafond PyxPanier
		{
			get
			{
				return _PyxPanier;
			}
			set
			{
				Set(ref _PyxPanier, value);
			}
		}

		public FlagIndicateur Indicateur
		{
			get
			{
				return _Indicateur;
			}
			set
			{
				Set(ref _Indicateur, value);
			}
		}
		#endregion

		/// <summary>
		/// Priority order: NGAP, then NRD together with exceptional, then NRD alone, then
		/// exceptional alone, then special billing from the notes.
		/// </summary>
		public TypeRemboursementSpecifique RemboursementSpecifique
		{
			get
			{
				// les actes NGAP n'ont pas de cases à remplir spécifique
				if (EstNGAP)
				{
					return TypeRemboursementSpecifique.Aucun;
				}
				// Si acte soumis à la grille NRD et présentant l'option dans la cotation
				if (EstSoumisRegleNRD && AfficheCaseRembourseExceptionel)
				{
					return TypeRemboursementSpecifique.NRD_RemboursementExceptionel;
				}
				// Si l'acte est soumis uniquement à la grille NRD
				if (EstSoumisRegleNRD)
				{
					return TypeRemboursementSpecifique.NRD;
				}
				// Si l'acte propose un remboursement exceptionel
				if (AfficheCaseRembourseExceptionel)
				{
					return TypeRemboursementSpecifique.RemboursementExceptionel;
				}
				// Si l'acte possede une facturation spécifique dans ses notes
				if (PossedeFacturationSpecifique)
				{
					return TypeRemboursementSpecifique.FacturationSpécifique;
				}
				// sinon on ne coche rien
				return TypeRemboursementSpecifique.Aucun;
			}
		}

		public bool EstRemboursementOrFacurationSpecifiqueChecked
		{
			get
			{
				switch (RemboursementSpecifique)
				{
					case TypeRemboursementSpecifique.NRD:
						return EstNRD;
					case TypeRemboursementSpecifique.RemboursementExceptionel:
						return EstRembourseExceptionnel;
					case TypeRemboursementSpecifique.FacturationSpécifique:
					// When NRD and exceptional are both offered, the single box shown maps to
					// AppliqueFacturationSpecifique.
					case TypeRemboursementSpecifique.NRD_RemboursementExceptionel:
						return AppliqueFacturationSpecifique;
					default:
						return false;
				}
			}
			set
			{
				switch (RemboursementSpecifique)
				{
					case TypeRemboursementSpecifique.NRD:
						EstNRD = value;
						break;
					case TypeRemboursementSpecifique.RemboursementExceptionel:
						EstRembourseExceptionnel = value;
						break;
					case TypeRemboursementSpecifique.FacturationSpécifique:
					case TypeRemboursementSpecifique.NRD_RemboursementExceptionel:
						AppliqueFacturationSpecifique = value;
						break;
					default:
						break;
				}
			}
		}
	}
}
