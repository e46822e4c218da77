/*
 * Describes one sub-family with the act IDs it contains and a bindable selection flag. The
 * SousFamille constructor does not set IDFamille; FamilleViewModel fills it when it builds its
 * list.
 */
using GalaSoft.MvvmLight;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using AssistantBiblioCCAMLib.Models;

namespace AssistantBiblioCCAMLib.ViewModel
{
	public class SousFamilleViewModel : ViewModelBase, IFamVM
	{
		private bool _IsSelected = false;
		public int? ID { get; set; }
		public int? IDFamille { get; set; }
		public string Libelle1 { get; set; } = string.Empty;
		public string Libelle2 { get; set; } = string.Empty;
		public string Libelle3 { get; set; } = string.Empty;
		public string LibelleF
		{
			get
			{
				// Same cached, line-joined label as in FamilleViewModel: it is built on the first
				// read that gives non-blank text and then reused even if the labels change.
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

					if (endofstring >= 0 && endofstring == temp.Length - 2)
						temp = temp.Remove(endofstring, 2);

					this.LibelleFull = temp;
				}
				return LibelleFull;
			}
		}
		private string LibelleFull = string.Empty;
		public string IconName { get; set; } = string.Empty;
		public string Color { get; set; } = "#008FD3";

		public List<int> ActesIDs { get; set; } = new List<int>();

		public bool IsSelected
		{
			get { return _IsSelected; }
			// Only IsSelected raises change notifications; the other properties are plain
			// auto-properties.
			set { Set(ref _IsSelected, value); }
		}

		public SousFamilleViewModel() { }

		public SousFamilleViewModel(SousFamille FamBase)
		{
			ID = FamBase.ID;
			Libelle1 = FamBase.Libelle1;
			Libelle2 = FamBase.Libelle2;
			Libelle3 = FamBase.Libelle3;
			IconName = FamBase.IconName;
			Color = FamBase.Color;

			ActesIDs = FamBase.ActesIDs;
		}

		public override string ToString()
		{
			return ($"{Libelle1} {Libelle2} {Libelle3}").Trim();
		}
	}
}
