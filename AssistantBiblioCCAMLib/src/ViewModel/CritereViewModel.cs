using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AssistantBiblioCCAMLib.Models;
using System.Collections.Generic;
using AssistantContext;

namespace AssistantBiblioCCAMLib.ViewModel
{
	/// <summary>
	/// View model for one decision criterion; how selection works depends on Type (spin, radio or
	/// multi-selection).
	/// </summary>
	public class CritereViewModel : ViewModelBase
	{
		readonly IContext _context;
		readonly ILogManager _logger;
		readonly IChoixPraticien ParentVM;
		public static readonly string CRITERE_MATERIAU = "Matériau";

		public int ID { get; set; }
		private int? DefautVal { get; set; }
		public int? ValeurMin { get; set; }
		public int? ValeurMax { get; set; }
		public CritereMaterial CritereMaterial { get; set; }
		public ObservableCollection<CriterePossibleValeurViewModel> ValeursPossibles { get; set; }
		public string Libelle { get; set; } = string.Empty;
		public CritereType Type { get; set; } = CritereType.NonIdendifie;

		private List<RelationValeurs> RelationsValeurs { get; set; } = new List<RelationValeurs>();

		private int? _ValeurSelection;
		public int? ValeurSelection { get { return _ValeurSelection; } set { Set(ref _ValeurSelection, value); } }

		public string ValeurSelectionStr
		{
			get
			{
				if (!ValeurSelection.HasValue)
					return string.Empty;
				return ValeurSelection.ToString();
			}
		}

		private bool enable = true;
		public bool Enable
		{
			get { return enable; }
			set { Set(ref enable, value); }
		}

		public CritereViewModel(IChoixPraticien Parent, ILogManager logger, IContext context)
		{
			_context = context;
			_logger = logger;
			ParentVM = Parent;
		}

		public CritereViewModel(IChoixPraticien Parent, CritereDecisionnel critBase, ILogManager logger, IContext context) : this(Parent, logger, context)
		{
			ID = critBase.ID;
			Libelle = critBase.Libelle;
			Type = critBase.Type;
			ValeurMin = critBase.ValeurMin;
			ValeurMax = critBase.ValeurMax;
			CritereMaterial = critBase.CritereMaterial;
			RelationsValeurs = critBase.RelationsValeurs;

			var valeurs_temp = new List<CriterePossibleValeurViewModel>();
			foreach (var val in critBase.Valeurs)
				valeurs_temp.Add(new CriterePossibleValeurViewModel(val));
			ValeursPossibles = new ObservableCollection<CriterePossibleValeurViewModel>(valeurs_temp);
			DefautVal = critBase.Defaut;
			// Runs after ValeursPossibles is built, because radio and multi-selection defaults are
			// looked up in that list.
			ApplyDefaultValue();
		}

		public void ApplyDefaultValue()
		{
			// A null default leaves the criterion with nothing selected.
			if (DefautVal == null) return;

			switch (Type)
			{
				case CritereType.NonIdendifie:
					break;

				case CritereType.GenericSpin:
					this.ValeurSelection = DefautVal;
					break;

				case CritereType.GenericMultiSelection:
				case CritereType.GenericRadio:
					// A default that matches no possible value is ignored and ValeurSelection
					// stays unchanged.
					var defautVal = ValeursPossibles.ToList().Find(v => v.IDValeur == this.DefautVal.Value);
					if (defautVal != null)
					{
						defautVal.IsSelected = true;
						ValeurSelection = defautVal.IDValeur;
					}
					break;
			}
		}

		public void Reset()
		{
			ValeurSelection = null;
			if (ValeursPossibles != null)
			{
				foreach (var valeur in ValeursPossibles)
					valeur.Reset();
			}
			Enable = true;
		}

		/// <summary>
		/// Set while values are selected from code so CheckCritereCommand ignores the resulting
		/// check events and does not re-enter decision making.
		/// </summary>
		bool SelectingValuesByCode;
		public bool SelectValue(int val)
		{
			return SelectValues(new List<int> { val });
		}

		/// <summary>
		/// Returns true only when the criterion type accepted the input; spin and radio need
		/// exactly one value, multi-selection needs a non-empty value list. With WithReset false,
		/// new values are added to the current selection.
		/// </summary>
		public bool SelectValues(List<int> values, bool WithReset = true)
		{
			try
			{
				SelectingValuesByCode = true;

				if (WithReset)
					Reset();

				switch (Type)
				{
					case CritereType.NonIdendifie:
						break;

					case CritereType.GenericSpin:
						if (values.Count == 1)
						{
							ValeurSelection = values.First();
							if (ValeursPossibles != null && ValeursPossibles.Count > 0)
							{
								var critval = ValeursPossibles.ToList().Find(v => v.IDValeur == ValeurSelection);
								if (critval != null)
									critval.IsSelected = true;
							}
							// A spin value with no matching entry in a non-empty ValeursPossibles is
							// dropped back to null, yet the call still returns true.
							if (ValeursPossibles != null && ValeursPossibles.Count > 0 && !ValeursPossibles.ToList().Exists(v => v.IsSelected))
								ValeurSelection = null;
							return true;
						}
						break;

					case CritereType.GenericRadio:
						if (values.Count == 1)
						{
							ValeurSelection = values.First();
							if (ValeursPossibles != null && ValeursPossibles.Count > 0)
							{
								var critval = ValeursPossibles.ToList().Find(v => v.IDValeur == ValeurSelection);
								if (critval != null)
									critval.IsSelected = true;
							}
							if (!ValeursPossibles.ToList().Exists(v => v.IsSelected))
								ValeurSelection = null;
							return true;
						}
						break;

					case CritereType.GenericMultiSelection:
						if (ValeursPossibles != null && ValeursPossibles.Count > 0)
						{
							var critvals = ValeursPossibles.ToList().Where(v => values.Contains(v.IDValeur));
							if (critvals != null && critvals.ToList().Count > 0)
							{
								foreach (var critval in critvals)
									critval.IsSelected = true;
							}
							return true;
						}
						break;
				}
			}

			catch (Exception ex) { _logger?.Error("Erreur dans CritereViewModel - SelectValues" + ex.Message); }
			finally
			{
				// Always cleared, even when selection throws, so later user clicks are not
				// silently ignored.
				SelectingValuesByCode = false;
			}

			return false;
		}

		public bool SelectValues(List<string> values)
		{
			// Unparseable strings become -1, which then matches no value unless an entry uses that
			// ID.
			var _values = values.ConvertAll(SToIConv);
			return SelectValues(_values);
		}

		/// <summary>
		/// TryParse also writes 0 on failure, so the -1 set before it is overwritten; "abc" gives
		/// 0.
		/// </summary>
		private static int SToIConv(string s)
		{
			var iRes = -1;
			Int32.TryParse(s, out iRes);
			return iRes;
		}

		/// <summary>
		/// Care-basket tags only apply to radio criteria; other types ignore the call.
		/// </summary>
		public void AppliquePanier(int val, PanierDeSoin panier = PanierDeSoin.Aucun)
		{
			if (Type != CritereType.GenericRadio) return;
			var critval = ValeursPossibles.ToList().Find(v => v.IDValeur == val);
			if (critval != null)
				critval.Panier = panier;
		}

		public void ResetPaniers()
		{
			if (Type != CritereType.GenericRadio) return;
			ValeursPossibles.ToList().ForEach(val => val.Panier = PanierDeSoin.Aucun);
		}

		private RelayCommand<int> _checkCritereCommand = null;
		public RelayCommand<int> CheckCritereCommand
		{
			get
			{
				return _checkCritereCommand ?? (_checkCritereCommand = new RelayCommand<int>(
					async (IDCritValeur) =>
					{
						// Clicks are ignored while the parent is inactive or while values are
						// being set from code.
						if (!ParentVM.EstActif || SelectingValuesByCode)
							return;

						var critvalSelect = ValeursPossibles.ToList().Find(c => c.IDValeur == IDCritValeur);

						// Read before the switch, as the radio branch may change other values
						// before the decision runs.
						bool ischecked = critvalSelect.IsSelected;

						switch (Type)
						{
							case CritereType.GenericRadio:

								#region handle the limit case of GenericRadio critere
								// The Generic Radio Critère case is atypical, in that the critère we are hitting right now may have been
								// selected by virtue of a previous SelectValues call initiated by another Critère with a non-null TypeAction attribute,
								// in the xml file of the given document.
								// This being the case, we do NOT uncheck it, we mark it as unchecked, and set a null ValeurSelection, following
								// which we proceed normally with all the other critères.
								if (critvalSelect != null)
								{
									if (!critvalSelect.IsSelected)
									{
										if (ValeurSelection == critvalSelect.IDValeur)
											ValeurSelection = null;
									}
									else
									{
										// Keeps radio behaviour by hand: selecting one value
										// clears every other value of this criterion.
										foreach (var v in ValeursPossibles)
										{
											if (v.IDValeur != IDCritValeur)
												v.IsSelected = false;
										}

										ValeurSelection = IDCritValeur;

										// Here we cleanup the other critères of type GenericRadio if they were selected at some point
										// by a previous checkCritere initiated by a PanierDeSoin change in the last step, or because of automatic selction when the client
										// profile was cross-referenced with the json config of the Bureau Cyvelix.
										// We do that only if an Acte with a non-null, non-empty value is displayed, to avoid "false" positives.
										var RefActePaniers = ParentVM.ActeSelection.RefActe.Decisions;

										if (RefActePaniers.Count > 0 && RefActePaniers[0].Acte.PanierDeSoin != PanierDeSoin.Aucun)
										{
											var crit = ParentVM.CriteresActeSelection.FirstOrDefault(x => x != this && x.Type == CritereType.GenericRadio);

											if (crit != null)
											{
												foreach (var v in crit.ValeursPossibles)
												{
													v.IsSelected = false;
												}

												crit.ValeurSelection = null;
											}
										}
									}
								}
								#endregion
								break;

							default:

								// Only a newly checked multi-selection value pulls in its related
								// values, added without reset so the current choices stay.
								if (ischecked && Type == CritereType.GenericMultiSelection && RelationsValeurs.Count > 0)
								{
									var rel = RelationsValeurs.Find(r => r.IDValeur == critvalSelect.IDValeur);
									if (rel != null)
										SelectValues(rel.RefValeurs, false);
								}
								break;
						}

						// The decision is retried after every user click, with the checked state
						// captured at the start.
						await ParentVM.TryMakeDecisionAsync(ischecked, false);
					}));
			}
		}
	}
}
