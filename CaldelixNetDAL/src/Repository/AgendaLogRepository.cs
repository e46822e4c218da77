using CaldelixNetDAL.CaldelixNetException;
using CaldelixNetDAL.Helpers;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Repository
{
	public class AgendaLogRepository : IGenericDataRepository<AgendaLogV3>
	{
		private readonly ILogManager _logger;

		internal AgendaLogRepository(ILogManager logger = null)
		{
			this._logger = logger;
		}

		public bool Add(AgendaLogV3 item)
		{
			return this.addAgendaLog(ref item);
		}

		public bool Add(ref AgendaLogV3 item)
		{
			return this.addAgendaLog(ref item);
		}

		public bool Remove(AgendaLogV3 item)
		{
			throw new NotImplementedException("La suppression d'un agendalog n'est pas disponible");
		}

		public bool Update(AgendaLogV3 item)
		{
			throw new NotImplementedException("La mise à jour d'un agendalog n'est pas disponible");
		}

		/// <summary>
		/// Retourne les AgendaLog
		/// </summary>
		/// <param name="date">La date du log</param>
		/// <returns>Une liste de log (vide si aucun résultat)</returns>
		public List<AgendaLogV3> GetAgendaLogOfDay(uint numCab, DateTime date)
		{
			return this.getAgendaLogByLogDate(numCab, date);
		}

		/// <summary>
		/// Retourne les AgendaLog des rdv
		/// </summary>
		/// <param name="date">La date des rdv</param>
		/// <returns>Une liste de log (vide si aucun résultat)</returns>
		public List<AgendaLogV3> GetAgendaLogOfRdvInDay(uint numCab, DateTime date)
		{
			return this.getAgendaLogByRdvDate(numCab, date);
		}

		public async Task<List<AgendaLogV3>> GetAllAgendaLogOfDayAsync(DateTime date)
		{
			return await getAllAgendaLogOfDayAsync(date);
		}

		/// <summary>
		/// Retourne les AgendaLog créé sur la période passée en paramètre
		/// </summary>
		/// <param name="from">La date de début de la période</param>
		/// <param name="to">La date de fin de la période (optionnel : toujours jusqu'au présent)</param>
		/// <param name="numCab">Le numéro du cabinet (optionnel : tous les cabinets sinon)</param>
		/// <returns>Une liste de log (vide si aucun résultat)</returns>
		public async Task<List<AgendaLogV3>> GetAgendaLogsCreatedInPeriodAsync(DateTime from, DateTime? to = null, uint? numCab = null)
		{
			List<AgendaLogV3> response;
			if (!numCab.HasValue)
			{
				// Without a practice number every practice file is searched in parallel, keyed on
				// the log day.
				response = await getAgendaLogInPeriodAsync(from, to, AgendaLogKey.AGENDALOG_JOUR);
			}
			else
			{
				response = getAgendaLogInPeriod(numCab.Value, from, to, AgendaLogKey.AGENDALOG_JOUR);
			}

			return response;
		}

		/// <summary>
		/// Retourne les AgendaLog des RDV programmés sur la période passée en paramètre
		/// </summary>
		/// <param name="from">La date de début de la période</param>
		/// <param name="to">La date de fin de la période (optionnel : toujours jusqu'au présent)</param>
		/// <param name="numCab">Le numéro du cabinet (optionnel : tous les cabinets sinon)</param>
		/// <returns>Une liste de log (vide si aucun résultat)</returns>
		public async Task<List<AgendaLogV3>> GetAgendaLogsOfRdvInPeriodAsync(DateTime from, DateTime? to = null, uint? numCab = null)
		{
			List<AgendaLogV3> response;
			if (!numCab.HasValue)
			{
				// Without a practice number every practice file is searched in parallel, keyed on
				// the appointment day.
				response = await getAgendaLogInPeriodAsync(from, to, AgendaLogKey.AGENDALOG_JOURRDV);
			}
			else
			{
				response = getAgendaLogInPeriod(numCab.Value, from, to, AgendaLogKey.AGENDALOG_JOURRDV);
			}

			return response;
		}

		#region private methods

		/// <summary>
		/// Retourne les AgendaLog du jour de log+cabinet
		/// </summary>
		/// <param name="numCab">Le numéro du cabinet</param>
		/// <param name="day">La date du log</param>
		/// <returns>Une liste de log (vide si aucun résultat)</returns>
		private List<AgendaLogV3> getAgendaLogByLogDate(UInt32 numCab, DateTime day)
		{
			return this.getAgendaLog(numCab, day, AgendaLogKey.AGENDALOG_JOUR);
		}

		/// <summary>
		/// Retourne les AgendaLog des rdv de jour+cabinet
		/// </summary>
		/// <param name="numCab">Le numéro du cabinet</param>
		/// <param name="day">La date des rdv</param>
		/// <returns>Une liste de log (vide si aucun résultat)</returns>
		private List<AgendaLogV3> getAgendaLogByRdvDate(UInt32 numCab, DateTime day)
		{
			return this.getAgendaLog(numCab, day, AgendaLogKey.AGENDALOG_JOURRDV);
		}

		/// <summary>
		/// Retourne les AgendaLog de jour+cabinet
		/// </summary>
		/// <param name="numCab">Le numéro du cabinet</param>
		/// <param name="day">La date des rdv</param>
		/// <param name="key">la clé de lecture</param>
		/// <returns>Une liste de log (vide si aucun résultat)</returns>
		private List<AgendaLogV3> getAgendaLog(UInt32 numCab, DateTime day, AgendaLogKey key)
		{
			var openned = false;
			var status = CaldelixErrorEnum.SUCCESS;
			List<AgendaLogV3> items = new List<AgendaLogV3>();
			CaldelixFileBase<InteropBtrieve.caldelixAgendaLog> agendaLog = new CaldelixFileBase<InteropBtrieve.caldelixAgendaLog>(string.Format(CaldelixNetDALManager.FILE_AGENDALOG_DAT, numCab), this._logger);
			try
			{
				var openStatus = agendaLog.Open(0);
				// A file that cannot be opened gives an empty list, not an error.
				if (openStatus != (int)CaldelixErrorEnum.SUCCESS)
				{
					return items;
				}

				openned = true;
				var searchDate = CaldelixHelper.GetDateCourteV3(day);
				InteropBtrieve.caldelixAgendaLog caldelixItem = new InteropBtrieve.caldelixAgendaLog();

				//Accèder au premier agendalog de la journée
				status = agendaLog.Index(CaldelixOperationEnum.GET_EQUAL, (int)key, ref caldelixItem, searchDate);
				// GET_EQUAL positions on the first record of that day; GET_NEXT then continues
				// along the same key.
				if (status == CaldelixErrorEnum.NOT_FOUND)
				{
					return items;
				}

				//Boucle de lecture des logs
				while (status == CaldelixErrorEnum.SUCCESS && (key == AgendaLogKey.AGENDALOG_JOUR ? CaldelixHelper.GetDateFromDateCourte(caldelixItem.JourLog) : CaldelixHelper.GetDateFromDateCourte(caldelixItem.JourRDV)) == day.Date)
				{
					items.Add(this.GetAgendaLogEntity(caldelixItem, numCab));
					status = agendaLog.Index(CaldelixOperationEnum.GET_NEXT, (int)key, ref caldelixItem);
				}
			}
			finally
			{
				// Close only what was opened, so a failed Open is not followed by Close.
				if ((agendaLog != null) && (openned))
				{
					agendaLog.Close();
				}
			}
			
			return items;
		}

		private async Task<List<AgendaLogV3>> getAgendaLogInPeriodAsync(DateTime from, DateTime? to, AgendaLogKey key)
		{
			var tasks = new List<Task<List<AgendaLogV3>>>(9);

			// Practice files are numbered 1 to 9 here; each existing file is read on its own task.
			for (var i = 1u; i <= 9; i++)
			{
				var index = i;
				var task = Task.Run(() =>
									{
										try
										{
											if (File.Exists(String.Format(CaldelixNetDALManager.FILE_AGENDALOG_DAT, index)))
											{
												var logs = getAgendaLogInPeriod(index, from, to, key);
												if ((logs != null) && logs.Any())
												{
													return logs;
												}
											}
										}
										catch
										{
											/*FALL THROUGH*/
										}
										
										return new List<AgendaLogV3>();
									});
				
				tasks.Add(task);
			}

			// Results are appended in practice order 1 to 9 after all reads finish.
			await Task.WhenAll(tasks.ToArray());

			var result = new List<AgendaLogV3>();
			foreach (var task in tasks)
			{
				if ((task.Result != null) && (task.Result.Any()))
				{
					result.AddRange(task.Result);
				}
			}
			
			return result;
		}

		private List<AgendaLogV3> getAgendaLogInPeriod(uint numCab, DateTime from, DateTime? to, AgendaLogKey key)
		{
			CaldelixErrorEnum status = CaldelixErrorEnum.SUCCESS;
			// Picks the day field that matches the key being walked, so the "to" bound is checked
			// against the same date the index is ordered by.
			Func<InteropBtrieve.caldelixAgendaLog, DateTime> getDay = record => key == AgendaLogKey.AGENDALOG_JOUR ? CaldelixHelper.GetDateFromDateCourte(record.JourLog) : CaldelixHelper.GetDateFromDateCourte(record.JourRDV);
			var bagOfLogs = new List<InteropBtrieve.caldelixAgendaLog>();
			// The file is closed on leaving this block, before conversion, so remark lookups run
			// without it open.
			using (CaldelixFileBase<InteropBtrieve.caldelixAgendaLog> agendaLog = new CaldelixFileBase<InteropBtrieve.caldelixAgendaLog>(String.Format(CaldelixNetDALManager.FILE_AGENDALOG_DAT, numCab), this._logger))
			{
				var openStatus = agendaLog.Open(0);
				if (openStatus == (int)CaldelixErrorEnum.SUCCESS)
				{
					var searchDate = CaldelixHelper.GetDateCourteV3(from);
					InteropBtrieve.caldelixAgendaLog caldelixItem = new InteropBtrieve.caldelixAgendaLog();
					//Accèder au premier agendalog de la journée
					status = agendaLog.Index(CaldelixOperationEnum.GET_GREATER_OR_EQUAL, (int)key, ref caldelixItem, searchDate);
					if (status != CaldelixErrorEnum.NOT_FOUND)
					{
						//Boucle de lecture des logs
						while (status == CaldelixErrorEnum.SUCCESS && (!to.HasValue || to.Value >= getDay(caldelixItem)))
						{
							bagOfLogs.Add(caldelixItem);
							status = agendaLog.Index(CaldelixOperationEnum.GET_NEXT, (int)key, ref caldelixItem);
						}
					}
				}
			}

			if (bagOfLogs.Any())
			{
				var result = new ConcurrentBag<AgendaLogV3>();
				
				// Conversion is parallel because each record may trigger observation lookups; the
				// resulting order is therefore not the index order.
				Parallel.ForEach(bagOfLogs, x =>
										{
											result.Add(this.GetAgendaLogEntity(x, numCab));
										});

				return result.ToList();
			}
			
			return new List<AgendaLogV3>();
		}

		/// <summary>
		/// Retrouve l'ensemble des evenements d'une journée
		/// </summary>
		/// <param name="creationDay">la date de création des logs à revoir</param>
		/// <returns>La liste ou null</returns>
		private async Task<List<AgendaLogV3>> getAllAgendaLogOfDayAsync(DateTime creationDay)
		{
			List<AgendaLogV3> response = new List<AgendaLogV3>();

 			var cab = CaldelixNetDALManager.CabinetRepo.GetCabinet();
			// A missing cabinet is an error, unlike an empty one.
			if ((cab == null))
			{
				throw new DALException("Erreur lecture repo cabinet GetCabinet");
			}

			if (cab.Praticiens.Count == 0)
			{
				// Returns null rather than an empty list when the cabinet has no practitioners;
				// callers must check for null.
				return null;
			}
			
			//AJOUT DES LOGS LIES AUX LOGS DU CABINET
			Task<List<AgendaLogV3>>[] taskSearch = new Task<List<AgendaLogV3>>[cab.Praticiens.Count];
			// Practice numbers are taken as 1 to the number of practitioners, one per
			// practitioner.
			for (var i = 1u; i <= cab.Praticiens.Count; i++)
			{
				var index = i;
				taskSearch[index - 1] = Task.Factory.StartNew(() =>
				{
					return this.getAgendaLogByLogDate(index, creationDay);
				});
			}

			var results = await Task.WhenAll(taskSearch);
			for (var i = 0; i < cab.Praticiens.Count; i++)
			{
				response.AddRange(results[i]);
			}
			return response;
		}

		#endregion private methods

		#region Conversion

		private AgendaLogV3 GetAgendaLogEntity(InteropBtrieve.caldelixAgendaLog bTrieveData, uint cabinet)
		{
			var log = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixAgendaLog, AgendaLogV3>(bTrieveData);
			log.NumeroCabinet = cabinet;
			// The stored RDV date carries only a time of day; its ticks are added to the day from
			// JourRDV to rebuild the full appointment date and time, e.g. day 12 March plus 09:30
			// gives 12 March 09:30.
			log.RDV.DateRdv = CaldelixHelper.GetDateFromDateCourte(log.JourRDV).AddTicks(log.RDV.DateRdv.Ticks);
			if (log.JourDEP != 0)
			{
				// Same rebuild for the previous appointment, only when a previous day (JourDEP) is
				// stored; zero means none.
				log.RDVold.DateRdv = CaldelixHelper.GetDateFromDateCourte(log.JourDEP).AddTicks(log.RDVold.DateRdv.Ticks);
			}
			else if (log.TypeLog == AgendaActionType.Deplacement)
			{
				//Si classic ==> il y a une erreur dans le stoque la valeur de l'ancien rdv !
				log.RDVold.DateRdv = log.RDV.DateRdv;
			}
			//Ajouter agendaObs
			if (log.RDVold.NumeroRemarque > 0)
			{
				CaldelixErrorEnum status;
				// A missing remark leaves an empty observation rather than null.
				var agendaObs = RdvObservationHelpers.GetObservation(log.RDVold.NumeroRemarque, out status);
				log.RDVold.Observation = (agendaObs != null) ? agendaObs.Observation : "";
			}
			if (log.RDV.NumeroRemarque > 0)
			{
				CaldelixErrorEnum status;
				var agendaObs = RdvObservationHelpers.GetObservation(log.RDV.NumeroRemarque, out status);
				log.RDV.Observation = (agendaObs != null) ? agendaObs.Observation : "";
			}
			return log;
		}

		private InteropBtrieve.caldelixAgendaLog GetAgendaLogCaldelix(AgendaLogV3 entity)
		{
			var log = CaldelixHelper.ConversionNetToCaldelix<AgendaLogV3, InteropBtrieve.caldelixAgendaLog>(entity);
			return log;
		}

		#endregion Conversion

		#region INSERT,UPDATE AND REMOVE

		/// <summary>
		/// Add un enregistrement de log du rdv. Le parametre item ne doit pas etre null.
		/// </summary>
		/// <param name="item">item à enregistrer</param>
		/// <returns>true si ajouté</returns>
		private bool addAgendaLog(ref AgendaLogV3 item)
		{
			// A null item or practice zero is refused, since the practice number selects the file
			// to write.
			if ((item == null) || (item.NumeroCabinet == 0))
			{
				return false;
			}

			var openned = false;
			CaldelixFileBase<InteropBtrieve.caldelixAgendaLog> agendaLogFile = null;
			try
			{
				var status = CaldelixErrorEnum.SUCCESS;

				var repo = this.GetAgendaLogCaldelix(item);

				agendaLogFile = new CaldelixFileBase<InteropBtrieve.caldelixAgendaLog>(String.Format(CaldelixNetDALManager.FILE_AGENDALOG_DAT, item.NumeroCabinet), this._logger);

				var openStatus = agendaLogFile.Open(0);
				if (openStatus != (int)CaldelixErrorEnum.SUCCESS)
				{
					throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openStatus, "Erreur addRdv: Open file " + String.Format(CaldelixNetDALManager.FILE_AGENDALOG_DAT, item.NumeroCabinet));
				}

				openned = true;
				// The log day is passed to the insert as a 16-bit value; Convert throws if JourLog
				// is outside 0 to 65535.
				var datauserlog = Convert.ToUInt16(item.JourLog);
				// The record length given to Btrieve is the marshalled size of the interop
				// structure, so the structure layout must match the file.
				var length = Marshal.SizeOf(typeof(InteropBtrieve.caldelixAgendaLog));
				status = agendaLogFile.Index(CaldelixOperationEnum.INSERT, 0, length, ref repo, datauserlog);
				if (status != CaldelixErrorEnum.SUCCESS)
				{
					this._logger?.Error("Erreur addRdv: add log failed. " + status);
					// Insert failures are logged and thrown rather than returned as false; false
					// only comes from the checks above.
					throw CaldelixNetDALManager.GetCaldelixNetException(status, "Erreur addRdv: add log failed. " + status);
				}

				return true;
			}
			finally
			{
				if ((agendaLogFile != null) && (openned))
				{
					agendaLogFile.Close();
				}
			}
		}
		#endregion INSERT,UPDATE AND REMOVE
	}
}
