using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using SchemaDentaireVectoriel.UserControls;

namespace SchemaDentaireVectoriel.Model
{
	/// <summary>
	/// Un acte dentaire
	/// </summary>
	public class DentActe: ViewModelBase
	{
		#region Fields

		private object _ParentIdentifier;
		private int _DentNumero;
		private bool _StandAlone;
		private DateTime? _DateSoin = null;
		/// <summary>
		/// Starts at 0 rather than null, so a new act has a code and no marked faces.
		/// </summary>
		private ushort? _CodeGraph = 0;
		private ushort? _FlagsFaceIndicateurs = 0;
		private string _Couleur = string.Empty;
		private bool _Editable;
		#endregion

		#region constructor

		/// <summary>
		/// Constructeur par défaut
		/// </summary>
		/// <param name="parent"></param>
		public DentActe(Dent parent)
		{
			// Tooth number and standalone flag are copied once; later changes on the parent tooth
			// are not followed.
			DentNumero = parent.Numero;
			StandAlone = parent.StandAlone;
		}

		/// <summary>
		/// Constructeur avec Code graphique
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="codeGraphique"></param>
		/// <param name="WithEdition"></param>
		public DentActe(Dent parent, ushort codeGraphique, bool WithEdition = true) : this(parent)
		{
			// Set before EnableEdition, which decides editability from this code.
			CodeGraph = codeGraphique;
			if (WithEdition)
			{
				EnableEdition();
			}
		}



		#endregion

		#region Propriétés

		/// <summary>
		/// Schéma de l'acte de soins
		/// </summary>
		public NomSchema Schema { get; set; } = NomSchema.Indefini;

		/// <summary>
		/// Identificateur (clef) du lien graphique
		/// </summary>
		public object ParentIdentifier
		{
			get => _ParentIdentifier;
			set => Set(ref _ParentIdentifier, value);
		}

		/// <summary>
		/// Numéro du dent
		/// </summary>
		public int DentNumero
		{
			get => _DentNumero;
			set => Set(ref _DentNumero, value);
		}

		/// <summary>
		/// Indique si le dent est standalone
		/// </summary>
		public bool StandAlone
		{
			get => _StandAlone;
			set => Set(ref _StandAlone, value);
		}

		/// <summary>
		/// Numéro d'identification de cet acte de soin
		/// </summary>
		public uint NumeroSoin { get; set; }

		/// <summary>
		/// Date du soin
		/// </summary>
		public DateTime? DateSoin
		{
			get => _DateSoin;
			set => Set(ref _DateSoin, value);
		}

		/// <summary>
		/// Code graphique
		/// </summary>
		public ushort? CodeGraph
		{
			get => _CodeGraph;
			set => Set(ref _CodeGraph, value);
		}

		/// <summary>
		/// Code graphique
		/// </summary>
		public CodeGraphique CodeGraphique
		{
			get
			{
				// Stays UNDEFINED only when CodeGraph is null.
				var code = CodeGraphique.UNDEFINED;
				if (CodeGraph != null)
				{
					// A numeric string parses to that value even when no enum member is named for
					// it, so unknown codes are not mapped to UNDEFINED.
					Enum.TryParse(CodeGraph.Value.ToString(), out code);
				}

				return code;
			}
		}
		/// <summary>
		/// Projection
		/// </summary>
		public bool Tampon => Schema == NomSchema.Tampon;

		/// <summary>
		/// Flags des faces sur lesquelles sont dessinés les indicateurs
		/// </summary>
		public ushort? FlagsFaceIndicateurs
		{
			get => _FlagsFaceIndicateurs;
			set => Set(ref _FlagsFaceIndicateurs, value);
		}

		/// <summary>
		/// Couleur
		/// </summary>
		public string Couleur {
			get => _Couleur;
			set
			{
				Set(ref _Couleur, value);
			}
		}

		/// <summary>
		/// Editable
		/// </summary>
		public bool Editable
		{
			get => _Editable;
			set => Set(ref _Editable, value);
		}
		/// <summary>
		/// Codes d'actes éditables.
		/// </summary>
		public static List<CodeGraphique> CodesEditables { get; } = new List<CodeGraphique>
		{
			CodeGraphique.LAMBOEUF,
			CodeGraphique.FACETTE,
			CodeGraphique.COURONNE,
			CodeGraphique.ONLAY,
			CodeGraphique.INLAY,
			CodeGraphique.TRAIT_FRANC,
			CodeGraphique.CROIX,
			CodeGraphique.CERCLE
		};

		/// <summary>
		/// Codes d'actes invisibles.
		/// </summary>
		public static List<CodeGraphique> CodesInvisibles { get; } = new List<CodeGraphique>
		{
			CodeGraphique.UNDEFINED,
			CodeGraphique.PLAQUE,
			CodeGraphique.HIDDEN
		};

		/// <summary>
		/// Action activant la sélection des parties du dent
		/// </summary>
		private RelayCommand<CodeZoneDentGraphique> _ActivateSelectionPartCommand;

		#endregion

		#region Méthodes

		/// <summary>
		/// Activer l'editon de l'acte graphique
		/// </summary>
		public void EnableEdition()
		{
			// Editable is recomputed from the current code, so calling this after CodeGraph
			// changes can also turn editing off when the code is not in CodesEditables.
			Editable = CodesEditables.Contains(CodeGraphique);
		}

		/// <summary>
		/// Copie superficielle
		/// </summary>
		/// <returns></returns>
		public DentActe ShallowCopy()
		{
			return (DentActe) MemberwiseClone();
		}

		/// <summary>
		/// Indicateurs à modifier
		/// </summary>
		/// <param name="codeZone"></param>
		public void UpdateFlagsFaceIndicateurs(CodeZoneDentGraphique codeZone)
		{
			// Faces change only for acts whose code allowed edition; other acts ignore the command
			// silently.
			if (!Editable)
				return;

			// Toggles one face: with flags 0b0101 and zone 0b0100 the bit is set, so the result is
			// 0b0001; with zone 0b0010 it becomes 0b0111. When the flags are null the lifted
			// comparison is true and the result stays null.
			if (((ushort)codeZone & FlagsFaceIndicateurs) != 0) // Actif >>> On le supprime
				FlagsFaceIndicateurs = (ushort?)(FlagsFaceIndicateurs & (ushort)~(ushort)codeZone);
			else
				FlagsFaceIndicateurs = (ushort?)(FlagsFaceIndicateurs | (ushort)codeZone);
		}




		/// <summary>
		/// La commande activant la sélection des parties du dent
		/// </summary>
		public RelayCommand<CodeZoneDentGraphique> ActivateSelectionPartCommand => _ActivateSelectionPartCommand ?? (_ActivateSelectionPartCommand = new RelayCommand<CodeZoneDentGraphique>(
				(CodeZoneDentGraphique codeZone) =>
				{
					// The command runs for any zone value; the edit check happens inside
					// UpdateFlagsFaceIndicateurs.
					UpdateFlagsFaceIndicateurs(codeZone);
				}));


		/// <summary>
		/// Compare deux DentActe par leur date (descendant)
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int CompareDentActeDesc(DentActe x, DentActe y)
		{
			// Par date
			if (!Equals(x.DateSoin, y.DateSoin))
			{
				// In descending order acts without a date go after all dated acts.
				if (x.DateSoin == null)
					return 1;
				if (y.DateSoin == null)
					return -1;
				// Arguments are swapped so the most recent date comes first.
				return DateTime.Compare(y.DateSoin.Value, x.DateSoin.Value);
			}

			// Par schéma
			if (!Equals(x.Schema, y.Schema))
			{
				if (x.Schema == y.Schema) return 0;
				if (x.Schema > y.Schema) return -1;
				else return 1;
			}

			// Par numéro de l'acte
			if (x.NumeroSoin == y.NumeroSoin) return 0;
			if (x.NumeroSoin > y.NumeroSoin) return -1;
			else return 1;
		}

		/// <summary>
		/// Compare deux DentActe par leur date(ascendant)
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int CompareDentActeAsc(DentActe x, DentActe y)
		{
			// Par date
			if (!Equals(x.DateSoin, y.DateSoin))
			{
				// In ascending order acts without a date come before all dated acts.
				if (x.DateSoin == null)
					return -1;
				if (y.DateSoin == null)
					return 1;
				return DateTime.Compare(x.DateSoin.Value, y.DateSoin.Value);
			}

			// Par schéma
			if (!Equals(x.Schema, y.Schema))
			{
				if (x.Schema == y.Schema) return 0;
				if (x.Schema < y.Schema) return -1;
				else return 1;
			}

			// Par numéro de l'acte
			if (x.NumeroSoin == y.NumeroSoin) return 0;
			if (x.NumeroSoin < y.NumeroSoin) return -1;
			else return 1;
		}

		/// <summary>
		/// Copie en profondeur
		/// </summary>
		/// <returns></returns>
		public DentActe DeepCopy()
		{
			var copy = (DentActe) ShallowCopy();
			copy._ActivateSelectionPartCommand = null;
			return copy;
		}



		#endregion

	}
}
