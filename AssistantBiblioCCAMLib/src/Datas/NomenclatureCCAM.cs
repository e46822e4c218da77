/*
 * Serves the CCAM families and acts parsed from an XML document embedded in the library's
 * resources. Each list is built on its first read and then cached. A failed parse logs the error
 * and leaves the cache null, so the next read parses again. Families and acts are loaded
 * independently, and each one parses the same resource text in full. The logger may be null, since
 * every call to it goes through the null-conditional operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using CalbeVo.Diagnostic;
using PeltaTro.ElviMex;
using PeltaTro.AssistantCCAM;
using AssistantBiblioCCAMLib.Extensions;
using AssistantBiblioCCAMLib.Models;
using AssistantBiblioCCAMLib.Properties;

namespace AssistantBiblioCCAMLib.Datas
{
	public class NomenclatureCCAM : INomenclatureCCAM
	{
		/// <summary>
		/// Optional; when null, loading still runs but nothing is logged.
		/// </summary>
		ILogManager _logger;
		private string _CyvelixPath = string.Empty;
		private List<Famille> _Familles;
		private List<Acte> _Actes;

		public NomenclatureCCAM(ILogManager logger)
		{
			_logger = logger;
			_logger?.Info("Création de NomenclatureCCAM => OK");
		}

		/// <summary>
		/// Read from the program configuration only while the cached value is null or empty, so an
		/// empty result is fetched again on the next read.
		/// </summary>
		private string CyvelixPath
		{
			get
			{
				if (string.IsNullOrEmpty(_CyvelixPath))
				{
					CalbeVo.Juliew.Configuration.ReadPrgPath(out _CyvelixPath);
				}
				return _CyvelixPath;
			}
		}

		public List<Famille> Familles
		{
			get
			{
				if (_Familles == null)
				{
					_Familles = DeserializeFamilles();
					// An empty list counts as loaded; only a null result from the deserializer
					// gives the warning and a retry on the next read.
					if (_Familles == null)
						_logger?.Warning("NomenclatureCCAM => Liste de FAMILLES inexistante !");
					else
						_logger?.Info("NomenclatureCCAM => Initialisation des FAMILLES OK");
				}
				return _Familles;
			}
		}

		public List<Acte> Actes
		{
			get
			{
				if (_Actes == null)
				{
					_Actes = DeserializeActes();
					if (_Actes == null)
						_logger?.Warning("NomenclatureCCAM => Liste d'ACTES inexistante !");
					else
						_logger?.Info("NomenclatureCCAM => Initialisation des ACTES OK");
				}
				return _Actes;
			}
		}

		private List<Famille> DeserializeFamilles()
		{
			try
			{
				_logger?.Info("NomenclatureCCAM => Désérialisation des éléments FAMILLES");
				XDocument ActesCCAM = XDocument.Parse(Properties.Resources.ActesNomenclatureCCAM);
				_logger?.Info("NomenclatureCCAM => Création des éléments -Famille-");

				// Descendants matches Famille elements at any depth, and the list keeps their
				// document order.
				return ActesCCAM.Descendants("Famille").Select(c => new Famille().Deserialize(c)).ToList();
			}
			catch (Exception e)
			{
				StringBuilder builder = new StringBuilder();
				builder.AppendLine("Erreur lors de la désérialisation !");
				builder.Append(e.Message);
				_logger?.Error(builder.ToString());
				return null;
			}
		}

		private List<Acte> DeserializeActes()
		{
			try
			{
				// The outer catch only sees exceptions thrown by the inner catch block itself,
				// such as a failing logger, and it also yields null.
				try
				{
					_logger?.Info("NomenclatureCCAM => Désérialisation des éléments ACTES");

					_logger?.Info("NomenclatureCCAM => Chargement du fichier ActesNomenclatureCCAM.xml");
					XDocument ActesCCAM = XDocument.Parse(Properties.Resources.ActesNomenclatureCCAM);
					_logger?.Info("NomenclatureCCAM => Création des éléments -Acte-");

					return ActesCCAM.Descendants("Acte").Select(c => new Acte().Deserialize(c)).ToList();
				}
				catch (Exception e)
				{
					StringBuilder builder = new StringBuilder();
					builder.AppendLine("Erreur lors de la désérialisation !");
					builder.Append(e.Message);
					_logger?.Error(builder.ToString());
					return null;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Fifteen codes, grouped under crowns, prosthesis and implants, shared by every instance
		/// through a static field.
		/// </summary>
		static public List<string> CodesImplants = new List<string>()
		{
			// Couronnes
			"LBLD075", "LBLD066", "LBLD281", "LBLD117", "LBLD015", "LBLD010", "LBLD013", "LBLD004",
			// Prothèse
			"LBLD020", "LBLD025", "LBLD026",
			// Implants
			"LBLD038", "LBLD200", "LBLD294", "LBLD261"
		};
	}
}
