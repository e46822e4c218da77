/*
 * Represents one act in search results for binding, with change-notifying properties, a sort order
 * given by CompareTo, and a command that asks over the MvvmLight messenger for this entry to be
 * added. The message uses the context's ContextName as its token, so only recipients registered
 * under that token receive it. The context is set only by the IContext constructor; the
 * parameterless one leaves it null.
 */
using AssistantBiblioCCAMLib.Models;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using AssistantContext;

namespace AssistantBiblioCCAMLib.ViewModel
{
	public class ElementRechercheActe : ViewModelBase, IComparable<ElementRechercheActe>
	{
		IContext _context;
	
		private string color = "#008FD3";
		private int? acteID;
		private string codeActeParam = "" ;
		public List<string> PrefsActesCyvelix { get; set; } = new List<string>();
		public Dictionary<int, List<string>> PrefsCriteres { get; set; } = new Dictionary<int, List<string>>();

		PanierDeSoin panier = PanierDeSoin.Aucun;
		private uint acteColor = 0x000000;
		private string libelle = string.Empty;        
        private string compLibelle = string.Empty;
        private string libelleCourt = string.Empty;

		private int parentFamID;
		public string familleName = string.Empty;

		private int parentSFamID;
		private string sfamilleName = string.Empty;
		private string acteDirect = string.Empty;
		private bool fromAssociationParent;
		private bool fromAssociationEnfant;
		public int MatchCoefficient { get; set; } = -1;
		public DateTime DatePeremption { get; set; } = DateTime.MaxValue;
		public int PositionCyvelix { get; set; } = Int32.MaxValue;
		public ElementRechercheActe() {}
		public ElementRechercheActe(IContext context) {_context = context;}

		public int? ActeID { get { return acteID; } set { Set(ref acteID, value); } }
		public string Color { get { return color; } set { Set(ref color, value); } }
		public string CodeActeParam { get { return codeActeParam; } set { Set(ref codeActeParam, value); } }


		public PanierDeSoin PanierCourant { get { return panier; } set { Set(ref panier, value); } }
		public uint ActeColor { get { return acteColor; } set { Set(ref acteColor, value); } }
		public string Libelle { get { return libelle; } set { Set(ref libelle, value); } }
		public string CompLibelle { get { return compLibelle; } set { Set(ref compLibelle, value); } }
        public string LibelleCourt { get { return libelleCourt; } set { Set(ref libelleCourt, value); } }

		public int ParentFamID { get { return parentFamID; } set { Set(ref parentFamID, value); } }
		public string FamilleName { get { return familleName; } set { Set(ref familleName, value); } }

		public int ParentSFamID { get { return parentSFamID; } set { Set(ref parentSFamID, value); } }
		public string SFamilleName { get { return sfamilleName; } set { Set(ref sfamilleName, value); } }
		public string ActeDirect { get { return acteDirect; } set { Set(ref acteDirect, value); } }

		/// <summary>
		/// Computed from the two flags below, whose setters raise no notification for
		/// FromAssociation itself.
		/// </summary>
		public bool FromAssociation { get { return FromAssociationParent || FromAssociationEnfant; } }
		public bool FromAssociationParent { get { return fromAssociationParent; } set { Set(ref fromAssociationParent, value); } }
		public bool FromAssociationEnfant { get { return fromAssociationEnfant; } set { Set(ref fromAssociationEnfant, value); } }

		public bool FromCyvelixParam { get; set; }
		public bool FromCyvelixParamNGAPOrHN { get; set; }

		public ActeParam ActeHN { get; set; }
		public bool IsFavori { get; set; }

		public bool IsProchePeremption
		{
			get
			{
				// Compares dates only: true when expiry is fewer than 90 days after today,
				// including dates already past (negative count); the default MaxValue gives false.
				return (DatePeremption.Date - DateTime.Now.Date).TotalDays < 90;
			}
		}

		/// <summary>
		/// Order: items with FromCyvelixParam first, sorted by ascending MatchCoefficient then
		/// label. Otherwise favourites first, and favourites sort by label in descending order.
		/// Everything else sorts by descending ParentFamID, then label.
		/// </summary>
		public int CompareTo(ElementRechercheActe other)
		{
			// Arguments are swapped so true sorts first: if only this has FromCyvelixParam,
			// false.CompareTo(true) gives -1 and this comes first.
			int value = other.FromCyvelixParam.CompareTo(this.FromCyvelixParam);
			if (value != 0)
				return value;

			if (FromCyvelixParam)
			{
				// Ascending coefficient, so the default -1 sorts before any positive coefficient.
				value = this.MatchCoefficient.CompareTo(other.MatchCoefficient);
				if (value != 0)
					return value;
				return this.Libelle.CompareTo(other.Libelle);
			}
			else
			{
				value = other.IsFavori.CompareTo(this.IsFavori);
				if (value != 0)
					return value;

				if (IsFavori)
				{
					// Both are favourites here; swapping gives descending labels ("B" before "A"),
					// and favourites never reach the family comparison.
					return other.Libelle.CompareTo(this.Libelle);
				}
			}

            // Reached only by pairs that are neither Cyvelix nor favourite; swapping puts the
            // higher ParentFamID first.
            value = other.ParentFamID.CompareTo(this.ParentFamID);
			if (value != 0)
				return value;

			return this.Libelle.CompareTo(other.Libelle);
		}

		bool _IsFocused;
		public bool IsFocused
		{
			get { return _IsFocused; }
			set
			{
				// IsFocusedInt is derived from IsFocused, so its notification is raised only when
				// Set reports a change.
				if (Set(ref _IsFocused, value))
					RaisePropertyChanged(() => IsFocusedInt);
			}
		}

		public int IsFocusedInt
		{
			get { return (IsFocused) ? 1 : 0;}
		}

		private RelayCommand _ajoutActeCommand = null;
		public RelayCommand AjoutActeCommand
		{
			get
			{
				// Created on first access, then reused.
				return _ajoutActeCommand ?? (_ajoutActeCommand = new RelayCommand(
					() =>
					{
						MessengerInstance.Send(new ChoixPraticienNotificationMessage(MvvmMessengerHelper.BIBLIOADDACTE) { ChoixBase = this },_context.ContextName);
					}));
			}
		}
	}

}
