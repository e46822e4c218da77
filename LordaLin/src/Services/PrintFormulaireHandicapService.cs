/*
 * Renders the disability form report from an embedded Telerik package to PDF, saves it in the
 * patient's document folder and passes the path to IJDocumentService. A missing form becomes an
 * empty one, and a missing creation date becomes today. Unlike the quote service, it never
 * overwrites a file: a clashing name gets a numbered suffix. Failures are logged and return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using CalbeVo;
using CalbeVo.Diagnostic;
using static CalbeVo.Juliew;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using LordaLin.Model;

namespace LordaLin.Services
{
    public class PrintFormulaireHandicapService : IPrintFormulaireHandicapService
    {
        private ILogManager				_logger = null;
        private IJDocumentService		_JDocumentService;

        public PrintFormulaireHandicapService(ILogManager logger, IJDocumentService documentService)
        {
            _logger = logger;
            _JDocumentService = documentService;
        }

        /// <summary>
        /// Walks the report item tree depth-first and returns every Table at any depth, including
        /// tables nested inside other items or tables. An item's descendants are added before the
        /// item itself.
        /// </summary>
        private List<Table> FindReportTables(List<ReportItemBase> reportitems)
        {
            var reportTableList = new List<Table>();

            reportitems.ForEach(children =>
            {
                if (children.Items.Count > 0)
                {
                    reportTableList.AddRange(FindReportTables(children.Items.ToList()));
                }

                if (children is Table)
                {
                    reportTableList.Add(children as Table);
                }
            });

            return reportTableList;
        }

        /// <summary>
        /// Génère le formulaire handicap
        /// </summary>
        /// <param name="formulaire">Données du formulaire (prenoms, nom , DDN, etc...).</param>
        /// <param name="patientId">Identifiant du patient.</param>
        /// <returns></returns>
        public bool GenerateFormulaireHandicap(FormulaireHandicap formulaire = null, int patientId = 0)
        {
			try
			{
				if (formulaire == null)
				{
					formulaire = new FormulaireHandicap();
				}

				if (!formulaire.DateTCreationFormulaire.HasValue)
				{
					formulaire.DateTCreationFormulaire = DateTime.Today;
				}

				var reportProcessor = new ReportProcessor();
				var deviceInfo = new Hashtable();

				var reportPackager = new ReportPackager();
				var instanceReportSource = new InstanceReportSource();

				using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("LordaLin.Reports.Handicap.FormulaireHandicap.trdp"))
				{
					var report = (Report)reportPackager.UnpackageDocument(stream);
					report.DataSource = formulaire;

					var tables = FindReportTables(report.Items.ToList());
					// Tables carry their own DataSource, separate from the report's, so each one
					// is also set to the same form object.
					tables.ForEach(table => table.DataSource = formulaire);

					instanceReportSource.ReportDocument = report;
				}

				var result = reportProcessor.RenderReport("PDF", instanceReportSource, deviceInfo);

				// Recuperation du dossier patient.
				var registries = new Registries();
				var doc = string.Empty;
				if (registries.ReadSpecialFolderPath(ECyvelixSpecialFolder.DOCPATIENT, out doc))
				{
					// patientId defaults to 0, so a call without one writes into folder "0".
					var patientDir = Path.Combine(doc, patientId.ToString());
					if (!Directory.Exists(patientDir))
					{
						Directory.CreateDirectory(patientDir);
					}

					var now = DateTime.Now.ToString(@"yyyyMMdd_HHmmss");
					var defaultFilename = $"{patientId}_APECS_{now}";
					var extension = result.Extension;

					var filepath = Path.Combine(patientDir, $"{defaultFilename}.{extension}");
					var fileExists = File.Exists(filepath);
					if (fileExists)
					{
						// Appends _(1), _(2) and so on until a free name is found. If the base
						// name and _(1) both exist, the file is written with the _(2) suffix
						// before the extension.
						var index = 0;
						while (fileExists)
						{
							filepath = Path.Combine(patientDir, $"{defaultFilename}_({++index}).{extension}");
							fileExists = File.Exists(filepath);
						}
					}

					if (filepath == string.Empty)
					{
						_logger?.Error("Erreur sur la génération du nom de fichier du formulaire APECS.");
						return false;
					}

					using (FileStream fileStream = new FileStream(filepath, FileMode.Create))
					{
						fileStream.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
					}

					// The APECS identifier tells the receiving window what kind of document the
					// path points to.
					_JDocumentService?.SendPdfToCyvelix(filepath, PrintDataIdentifier.APECS);
					return true;
				}

				return false;
			}
			catch (Exception ex)
			{
				_logger?.Error("Erreur sur la génération du formulaire APECS", ex, false);
				return false;
			}
        }
    }
}
