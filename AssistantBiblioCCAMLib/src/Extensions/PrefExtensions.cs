/*
 * Loads and saves per-user window layout preferences as an XML file in the directory given by
 * Configuration.ReadPrgPath, with the path read once and cached in static fields. Serialize
 * rewrites the whole file from the list, and DeserializePrefs reads every ConfigUtilisateur
 * element back through Deserialize, which substitutes default splitter sizes for zero values.
 */
using CalbeVo;
using static CalbeVo.Juliew;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Xml.Linq;

namespace AssistantBiblioCCAMLib.Extensions
{
	public static class PrefExtensions
	{
		private static string _CyvelixPath = string.Empty;
		private static string _PrefsFilePath = string.Empty;

		private const string PrefsFileName = @"AssistantBiblioCCAM_UsersPrefs.xml";

		private static string CyvelixPath
		{
			get
			{
				// Re-read while the cached path is empty, so an empty result from ReadPrgPath
				// means it is called again on the next access.
				if (string.IsNullOrEmpty(_CyvelixPath))
				{
					Configuration.ReadPrgPath(out _CyvelixPath);
				}

				return _CyvelixPath;
			}
		}

		private static string PrefsFilePath
		{
			get
			{
				if (string.IsNullOrEmpty(_PrefsFilePath))
				{
					// The file name is appended with no separator, so the stored path must already
					// end with one.
					_PrefsFilePath = CyvelixPath + PrefsFileName;
				}

				return _PrefsFilePath;
			}
		}

		public static List<PrefUtilisateur> DeserializePrefs()
		{
			try
			{
				if (File.Exists(PrefsFilePath))
				{
					XDocument xd = XDocument.Load(PrefsFilePath);

					// Descendants finds ConfigUtilisateur elements at any depth, not only under
					// Root/Préférences. A missing file or any load or parse error yields null
					// rather than an empty list.
					return xd.Descendants("ConfigUtilisateur").Select(c => Deserialize(c)).ToList();
				}
				return null;
			}
			catch
			{
				return null;
			}
		}

		public static void Serialize(this List<PrefUtilisateur> Prefs)
		{
			if (Prefs == null)
				return;

			var xd = new XDocument(
							 new XElement("Root",
									new XElement("Préférences",
										from p in Prefs
										select new XElement("ConfigUtilisateur",
												new XElement("IDUtilisateur", p.IDUtilisateur),
												new XElement("OriginXPosition", p.OriginXPosition),
												new XElement("OriginYPosition", p.OriginYPosition),
												new XElement("HorizontalGridSplitterPosition", p.HorizontalGridSplitterPosition),
												new XElement("VerticalGridSplitterPosition", p.VerticalGridSplitterPosition),
												new XElement("HorizontalTopSplitterPosition", p.HorizontalTopSplitterPosition),
												new XElement("VerticalRightSplitterPosition", p.VerticalRightSplitterPosition),
												new XElement("PinWindow", p.PinWindow)
												)
										)
									)
								);
			// IO errors here are not caught and reach the caller.
			xd.Save(PrefsFilePath);
		}

		public static void Deserialize(this PrefUtilisateur Pref, XElement XPref)
		{
			Pref.IDUtilisateur = XPref.ElementInt("IDUtilisateur");
			Pref.OriginXPosition = XPref.ElementDouble("OriginXPosition");
			Pref.OriginYPosition = XPref.ElementDouble("OriginYPosition");
			// A stored zero counts as unset and gets a default size, e.g. 0 becomes 200 here, 300
			// for HorizontalTopSplitterPosition and 600 for VerticalRightSplitterPosition; any
			// non-zero value is kept.
			Pref.HorizontalGridSplitterPosition = 0 == XPref.ElementDouble("HorizontalGridSplitterPosition") ? 200 : XPref.ElementDouble("HorizontalGridSplitterPosition");
			Pref.VerticalGridSplitterPosition = 0 == XPref.ElementDouble("VerticalGridSplitterPosition") ? 200 : XPref.ElementDouble("VerticalGridSplitterPosition");
			Pref.HorizontalTopSplitterPosition = 0 == XPref.ElementDouble("HorizontalTopSplitterPosition") ? 300 : XPref.ElementDouble("HorizontalTopSplitterPosition");
			Pref.VerticalRightSplitterPosition = 0 == XPref.ElementDouble("VerticalRightSplitterPosition") ? 600 : XPref.ElementDouble("VerticalRightSplitterPosition");
			Pref.PinWindow = XPref.ElementBool("PinWindow");
		}

		public static PrefUtilisateur Deserialize(XElement Xpref)
		{
			PrefUtilisateur pref = new PrefUtilisateur();
			pref.Deserialize(Xpref);
			return pref;
		}
	}
}
