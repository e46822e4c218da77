/*
 * Describes one family of acts for display. It is built either from a Famille, whose sub-families
 * become SousFamilleViewModel items tagged with the family ID, or by implicit conversion from
 * ActeFamilleV3. LibelleF joins the non-blank labels on separate lines and caches the result.
 */
using GalaSoft.MvvmLight;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using AssistantBiblioCCAMLib.Models;
using AssistantBiblioCCAMLib.Extensions;

namespace AssistantBiblioCCAMLib.ViewModel
{
	public class FamilleViewModel : ViewModelBase, IFamVM
	{
		public int? ID { get; set; }

		public string Libelle1 { get; set; } = string.Empty;
		public string Libelle2 { get; set; } = string.Empty;
		public string Libelle3 { get; set; } = string.Empty;

		public string LibelleF
		{
			get
			{
				// Rebuilt only while the cache is empty: later label changes are ignored, and
				// all-blank labels are recomputed on every read.
				if (string.IsNullOrWhiteSpace(LibelleFull))
				{
					var sb = new System.Text.StringBuilder();
					if (!string.IsNullOrWhiteSpace(Libelle1))
						sb.AppendLine(Libelle1);
					if (!string.IsNullOrWhiteSpace(Libelle2))
						sb.AppendLine(Libelle2);
					if (!string.IsNullOrWhiteSpace(Libelle3))
						sb.Append(Libelle3);

					string temp = sb.ToString();

					var endofstring = temp.LastIndexOf("\r\n");

					// Drops a trailing break left when Libelle3 is blank: "A","B","" gives
					// "A\r\nB\r\n", then "A\r\nB".
					if (endofstring >= 0 && endofstring == temp.Length - 2)
						temp = temp.Remove(endofstring, 2);

					this.LibelleFull = temp;
				}
				return LibelleFull;
			}
		}

		private string LibelleFull = string.Empty;

		public string IconName { get; set; } = string.Empty;
		public ushort IconId { get; set; }
		public string Color { get; set; } = "#008FD3";
		public int Position { get; set; }

		public List<SousFamilleViewModel> SousFamilles { get; set; } = new List<SousFamilleViewModel>();

		private static int positionIndex ;
		public FamilleViewModel() { }

		public FamilleViewModel(Famille FamBase)
		{
			ID = FamBase.ID;
			Libelle1 = FamBase.Libelle1;
			Libelle2 = FamBase.Libelle2;
			Libelle3 = FamBase.Libelle3;
			IconName = FamBase.IconName;
			IconId = 0;
			Color = FamBase.Color;
			// The static counter is shared by all instances, giving 1, 2, 3… in creation order;
			// the implicit conversion does not use it.
			Position = ++positionIndex;
			foreach (var sf in FamBase.SousFamilles)
			{
				SousFamilles.Add(new SousFamilleViewModel(sf) { IDFamille = FamBase.ID });
			}
		}

		public override string ToString()
		{
			return ($"{Libelle1} {Libelle2} {Libelle3}").Trim();
		}

		public static implicit operator FamilleViewModel(ActeFamilleV3 famille)
			=> new FamilleViewModel
			{
				Libelle1 = famille.NomFamille,
				ID = famille.NumeroFamille,
				Color = famille.NomFamille.ToHtmlColor(),
				Position = famille.Position,
				IconId = famille.NumIcon
			};
	}
}
