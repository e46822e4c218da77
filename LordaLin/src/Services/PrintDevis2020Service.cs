/*
 * Renders the 2020 quote report from an embedded Telerik package to PDF, saves it in the patient's
 * document folder and passes the saved path to IJDocumentService. Called without a quote, it
 * builds a placeholder and writes a fixed-name file into folder "0", replacing any earlier copy.
 * Called with a quote, it writes a new timestamped file each time. Any exception is logged and
 * returns false, as does a patient-folder setting that cannot be read.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using CalbeVo;
using CalbeVo.Diagnostic;
using static CalbeVo.Juliew;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using LordaLin.ViewModel;

namespace LordaLin.Services
{
    public class PrintDevis2020Service : IPrintDevis2020Service
    {
        private ILogManager				_logger = null;
        private IJDocumentService		_JDocumentService;

        public PrintDevis2020Service(ILogManager logger, IJDocumentService jDocumentService)
        {
            _logger				= logger;
            _JDocumentService	= jDocumentService;
        }

        public bool GenerateDevis2020(Devis2020 devis = null, int propositionId = 1, int patientId = 0, int numDevis = 0, string name = null)
        {
			try
			{
				var dummy = devis == null;
				if (dummy)
				{
					// The placeholder gets seven main lines numbered 1 to 7, plus three lines
					// numbered 1 to 3 in each of the two alternative lists.
					devis = new Devis2020();

					for (var i = 0; i < 7; ++i)
					{
						devis.LignesDevis.Add(new LigneDevis2020(i + 1));
					}

					for (var i = 0; i < 3; ++i)
					{
						devis.LignesAlternative100Sante.Add(new LigneDevis2020(i + 1));
						devis.LignesAlternativeModere.Add(new LigneDevis2020(i + 1));
					}
				}

				var reportProcessor = new ReportProcessor();
				var deviceInfo = new Hashtable();

				var reportPackager = new ReportPackager();
				var instanceReportSource = new InstanceReportSource();

				// Declaration des caractères spéciaux pour les noms de fichier.
				var fileIllegalChars = new string(Path.GetInvalidFileNameChars());
				// Builds one character class from every character the platform rejects in a file
				// name, escaped so characters such as \ stay literal. Each match is later replaced
				// by an underscore.
				var regReplaceInvalidChars = new Regex($"[{Regex.Escape(fileIllegalChars)}]");

				using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("LordaLin.Reports.PrintDevis2020.Devis2020.trdp"))
				{
					var report = (Report)reportPackager.UnpackageDocument(stream);
					report.DataSource = devis;
					if (!string.IsNullOrWhiteSpace(name))
					{
						report.DocumentName = regReplaceInvalidChars.Replace(name, "_");
					}

					instanceReportSource.ReportDocument = report;
				}

				var result = reportProcessor.RenderReport("PDF", instanceReportSource, deviceInfo);

				// Recuperation du dossier patient.
				var registries = new Registries();
				var file = string.Empty;
				var doc = string.Empty;
				if (registries.ReadSpecialFolderPath(ECyvelixSpecialFolder.DOCPATIENT, out doc))
				{
					var patientDir = Path.Combine(doc, dummy ? "0" : patientId.ToString());
					if (!Directory.Exists(patientDir))
					{
						Directory.CreateDirectory(patientDir);
					}

					if (!dummy)
					{
						var defaultFilename = $"{patientId}_{result.DocumentName}";

						if (!string.IsNullOrWhiteSpace(devis.Title))
						{
							defaultFilename += "_" + regReplaceInvalidChars.Replace(devis.Title, "_");
						}
						else
						{
							defaultFilename += $"_Num_{numDevis}";
						}

						if (!string.IsNullOrWhiteSpace(devis.PropositionTitle))
						{
							defaultFilename += "_" + regReplaceInvalidChars.Replace(devis.PropositionTitle, "_");
						}
						else
						{
							defaultFilename += $"_Prop_{propositionId}";
						}

						var now = DateTime.Now.ToString(@"yyyyMMdd_HHmmss");
						var namePool = $"{ defaultFilename }_{now}";

						file = Path.Combine(patientDir, namePool + "." + result.Extension);
					}
					else
					{
						file = Path.Combine(patientDir, result.DocumentName + "." + result.Extension);

						// The placeholder keeps one fixed name per folder, so any earlier copy is
						// deleted first. If that file is locked, the error is logged and rethrown,
						// and the outer catch logs it again and returns false.
						if (File.Exists(file))
						{
							try
							{
								File.Delete(file);
							}
							catch (IOException ioe)
							{
								var msg = $"Le fichier {file} est en cours d'utilisation.";
								_logger?.Error(msg, ioe, false);
								throw;
							}
							catch
							{
								throw;
							}
						}
					}
					
					if (file == string.Empty)
					{
						_logger?.Error("Erreur sur la génération du nom de fichier du devis 2020.");
						return false;
					}

					// FileMode.Create truncates any existing file of the same name.
					using (FileStream fileStream = new FileStream(file, FileMode.Create))
					{
						fileStream.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
					}

					_JDocumentService?.SendPdfToCyvelix(file, PrintDataIdentifier.Devis);
					return true;
				}

				return false;
			}
			catch (Exception ex)
			{
				_logger?.Error("Erreur sur la génération du devis 2020", ex, false);
				return false;
			}
        }
    }
}
