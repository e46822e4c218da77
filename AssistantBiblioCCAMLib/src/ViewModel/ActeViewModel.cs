/*
 * Wraps one Acte for binding. The constructor copies its identifier, label, tooth-relation flag
 * and two criteria, and keeps the Acte itself in RefActe. Later changes to the view model are not
 * written back to it.
 */
using AssistantBiblioCCAMLib.Models;
using GalaSoft.MvvmLight;

namespace AssistantBiblioCCAMLib.ViewModel
{
	public class ActeViewModel : ViewModelBase
	{
		#region VARIABLES
		private int? _ActeID;
		private string _Libelle;
		private bool _RelationDents;
		#endregion
		public int? ID
		{
			get
			{
				return _ActeID;
			}
			set
			{
				Set(ref _ActeID, value);
			}
		}

		public Acte RefActe;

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

		public bool RelationDents
		{
			get
			{
				return _RelationDents;
			}
			set
			{
				Set(ref _RelationDents, value);
			}
		}

		/// <summary>
		/// Plain auto-properties: assigning them raises no change notification, unlike the other
		/// properties.
		/// </summary>
		public CritereRelationDent CritRelation { get; set; }
		public CritereMultiplicateur ActeMultiplicateur { get; set; }

		bool _EstCompatible = true;
		public bool EstCompatible
		{
			get
			{
				return _EstCompatible;
			}
			set
			{
				Set(ref _EstCompatible, value);
			}
		}

		/// <summary>
		/// ARGB hex string used until a caller sets another colour.
		/// </summary>
		string _Color = "#FF4169E1";
		public string Color
		{
			get
			{
				return _Color;
			}
			set
			{
				Set(ref _Color, value);
			}
		}

		/// <summary>
		/// A null acte throws on the first member access.
		/// </summary>
		public ActeViewModel(Acte acte)
		{
			ID = acte.ID;
			Libelle = acte.Libelle;
			RelationDents = acte.RelationDents;
			CritRelation = acte.CritRelation;
			ActeMultiplicateur = acte.ActeMultiplicateur;
			RefActe = acte;
		}
	}
}
