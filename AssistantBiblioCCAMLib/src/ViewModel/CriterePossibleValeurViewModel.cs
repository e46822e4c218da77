/*
 * Holds one selectable value of a criterion for binding. The constructor copies the parent ID,
 * value ID and label from a CriterePossibleValeur. IsSelected, Panier and Enable raise change
 * notifications through MvvmLight's Set. Selecting a value records the time in DateSelection, and
 * Reset clears the selection and enables the value again.
 */
using GalaSoft.MvvmLight;
using CalbeVo.Diagnostic;
using System;
using AssistantBiblioCCAMLib.Models;

namespace AssistantBiblioCCAMLib.ViewModel
{
	public class CriterePossibleValeurViewModel : ViewModelBase
	{
		public DateTime DateSelection { get; set; } = DateTime.MinValue;
		public int ParentCritereID { get; set; }
		public int IDValeur { get; set; }
		private string libelle = string.Empty;
		public string Libelle
		{
			get { return libelle; }
			set { Set(ref libelle, value); }
		}

		private bool isSelected;
		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				// Set returns true only on an actual change, so setting true again keeps the first
				// selection time, and deselecting puts DateSelection back to MinValue.
				if (Set(ref isSelected, value))
				{
					DateSelection = (value) ? DateTime.Now : DateTime.MinValue;
				}
			}
		}

		public CriterePossibleValeurViewModel() { }

		public CriterePossibleValeurViewModel(CriterePossibleValeur critValBase)
		{
			ParentCritereID = critValBase.ParentCritereID;
			IDValeur = critValBase.IDValeur;
			Libelle = critValBase.Valeur;
		}

		private PanierDeSoin _Panier = PanierDeSoin.Aucun;
		public PanierDeSoin Panier
		{
			get { return _Panier; }
			set { Set(ref _Panier, value); }
		}

		private bool enable = true;
		public bool Enable
		{
			get { return enable; }
			set { Set(ref enable, value); }
		}

		public void Reset()
		{
			IsSelected = false;
			Enable = true;
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy of every field, including those inherited from
		/// ViewModelBase.
		/// </summary>
		public CriterePossibleValeurViewModel DeepCopy() { return (CriterePossibleValeurViewModel)this.MemberwiseClone(); }
    }
}
