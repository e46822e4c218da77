// ReSharper disable once CheckNamespace

namespace CaldelixNetDAL.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    using CaldelixNetDAL.Services.Abstract;

    using CaldelixNetLib;
    using CaldelixNetLib.Btrieve;
    using CaldelixNetLib.Converter;
    using static CaldelixNetLib.Interop.InteropBtrieve;

    using CalbeVo.Diagnostic;
    using PeltaTro.EntitiesV3;

    /// <summary>
    /// Service de gestion de l'agenda.
    /// Utilise le fichier agendaXX.dat.
    /// </summary>
    public class AgendaDayService : CaldelixGenericVariableService<AgendaDayV3>, IAgendaDayService
    {
        /// <summary>
        /// Type de la structure Btrieve.
        /// </summary>
        public override Type BtrieveStructType => typeof(caldelixAgendaDay);

        /// <summary>
        /// Nom du fichier Btrieve de stockage des données.
        /// </summary>
        public override string BtrieveFileName => "agenda{0:00}.dat";

        #region Methodes publiques

        /// <summary>
        /// Retourne tous les RDV du fichier.
        /// </summary>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        public async Task<List<AgendaRdvV3>> GetAllRdvAsync(int cabinet = 0)
        {
            // Récupération de tous les RDV
            List<AgendaDayV3> lstDay =
                await
                    CaldelixHelper.ListeConversionCaldelixToNetAsync<caldelixAgendaDay, AgendaDayV3>(
                        CaldelixNetManager.GetAllRecords<caldelixAgendaDay>(_caldelixService.GetPathFile(this.GetFileName(this.BtrieveFileName, cabinet))));

            // Préparation du retour
            List<AgendaRdvV3> lstRdvs = new List<AgendaRdvV3>();

            // Pour chaque jour
            lstDay.ForEach(d =>
                {
                    // On ajoute les RDV
                    lstRdvs.AddRange(d.Rdvs.Where((x, idx) => idx < d.NombreRdv)
                                      .Select(x =>
                                          {
                                              // Each stored slot keeps only a time of day, so the
                                              // booking date is rebuilt from the day record's date
                                              // plus the slot's hour and minute. Seconds are
                                              // dropped. For example, a day of 12 March with a
                                              // slot at 09:45 yields 12 March 09:45.
                                              x.DateRdv = d.DateRdv.AddHours(x.DateRdv.Hour).AddMinutes(x.DateRdv.Minute);
                                              return x;
                                          }));
                });

            return lstRdvs;
        }

        /// <summary>
        /// Retourne toue les RDV du fichier.
        /// </summary>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        public List<AgendaRdvV3> GetAllRdv(int cabinet = 0)
        {
            // This blocks the caller until the asynchronous read finishes. Task.Run moves the work
            // off the caller's context, so awaiting inside it does not deadlock on a UI or request
            // context.
            Task<List<AgendaRdvV3>> task = Task.Run(async () => await this.GetAllRdvAsync(cabinet));
            task.Wait();
            return task.Result;
        }

        #endregion

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService"></param>
        /// <param name="logger"></param>
        public AgendaDayService(IBtrieveService caldelixService, ILogManager logger)
            : base(caldelixService, logger)
        {
        }

        #region Implementation de IAgendaService

        /// <summary>
        /// Retourne l'AgendaDayV3 correspondant à la date passée en paramètre.
        /// </summary>
        /// <param name="day"></param>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        public AgendaDayV3 GetAgendaDay(DateTime day, int cabinet) { return this.GetSingleKey(0, cabinet, CaldelixHelper.GetDateCourteV3(day)); }

        /// <summary>
        /// Ajout et tri des rdvs.
        /// </summary>
        /// <param name="day"></param>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        public bool AddAgendDay(AgendaDayV3 day, int cabinet)
        {
            // Tries des rdvs
            day.Rdvs =
                day.Rdvs.OrderBy(x => (x.NumeroFauteuil > 0) ? x.NumeroFauteuil : 15)
                    .ThenBy(x => (x.DateRdv == DateTime.MinValue) ? DateTime.MaxValue : x.DateRdv)
                    .ThenBy(x => x.Duree)
                    .ToList();

            // The record is variable length. It holds the fixed header, then one slot per booking
            // (NombreRdv of them), then two extra bytes. With a 20-byte header and 16-byte slots,
            // 3 bookings give 20 + 48 + 2 = 70 bytes. Only the first NombreRdv sorted slots fit in
            // that size, so the sort above decides which slots are written.
            int sz = Marshal.SizeOf(typeof(caldelixAgendaFixe)) + (Marshal.SizeOf(typeof(caldelixAgendaRV)) * day.NombreRdv) + 2;
            return this.Add(day, sz, cabinet);
        }

        /// <summary>
        /// Mise à jour AgendaDayV3.
        /// </summary>
        /// <param name="day"></param>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        public bool UpdateAgendaDay(AgendaDayV3 day, int cabinet)
        {
            // Tries des rdvs
            day.Rdvs =
                day.Rdvs.OrderBy(x => (x.NumeroFauteuil > 0) ? x.NumeroFauteuil : 15)
                    .ThenBy(x => (x.DateRdv == DateTime.MinValue) ? DateTime.MaxValue : x.DateRdv)
                    .ThenBy(x => x.Duree)
                    .ToList();

            // The size is computed the same way as in AddAgendDay. Key 0 is the index the update
            // is made on, and it is the same key GetAgendaDay reads by.
            int sz = Marshal.SizeOf(typeof(caldelixAgendaFixe)) + (Marshal.SizeOf(typeof(caldelixAgendaRV)) * day.NombreRdv) + 2;
            return this.Update(day, sz, 0, cabinet);
        }
        #endregion

        #region Implementation de ICaldelixGenericService

        /// <summary>
        /// Suppression d'AgendaDayV3.
        /// </summary>
        /// <param name="day"></param>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        public bool RemoveAgendaDay(AgendaDayV3 day, int cabinet) { return base.Remove(day, 0, cabinet); }

        #endregion

        #region Gestion de reservations

        /// <summary>
        /// Retourne les rdv d'un patient pour le cabinet passé en paramètre.
        /// </summary>
        /// <param name="idPatient"></param>
        /// <param name="cabinet"></param>
        /// <param name="startingFrom"></param>
        /// <param name="endingAt"></param>
        /// <returns></returns>
        public async Task<List<AgendaRdvV3>> GetRdvPatientCabinetAsync(
            uint idPatient,
            int cabinet,
            DateTime? startingFrom = null,
            DateTime? endingAt = null)
        {
            // Contrôle des paramètres
            if ((cabinet <= 0) || (idPatient <= 0))
            {
                // A cabinet of zero or below, or a patient id of zero, returns null rather than an
                // empty list. Callers must check for null.
                return null;
            }

            // Préparation du retour
            List<caldelixAgendaDay> results = new List<caldelixAgendaDay>();
            ICaldelixFileBase file = null;
            try
            {
                file = this.CreateOpenCaldelixFile(cabinet);

                // Préparation des variables recherches parcours
                caldelixAgendaDay day = new caldelixAgendaDay();
                // Dates are short day numbers truncated to ushort. With no lower bound the search
                // starts at 0, and with no upper bound it stops at ushort.MaxValue.
                ushort startDay = startingFrom.HasValue ? (ushort)CaldelixHelper.GetDateCourteV3(startingFrom.Value) : (ushort)0;
                ushort endDay = endingAt.HasValue ? (ushort)CaldelixHelper.GetDateCourteV3(endingAt.Value) : ushort.MaxValue;

                // Parcourt des rdv de l'agenda du cabinet passé en paramètre
                do
                {
                    // Rechercher le premier enregistrement existant de la base
                    CaldelixOperationEnum direction = (!startingFrom.HasValue && !endingAt.HasValue)
                        ? ((day.Jour == 0) ? CaldelixOperationEnum.OpStepFirst : CaldelixOperationEnum.OpStepNext)
                        : CaldelixOperationEnum.OpGetGreaterOrEqual;

                    // Récupération de l'enregistrement
                    day = this.CaldelixOperation(file, direction, 0, day, startDay);

                    // Contrôle du bon parcours du fichier avec les dates bormes (passées en paramètres)
                    if (day.Jour <= endDay)
                    {
                        // Parcours des rdvs
                        for (int i = 0; i < day.NbRDV; i++)
                        {
                            // Contrôle si on est bien sur un enregistrement de la table RDV??
                            // Si le client correspondant is le même que le client passé en paramètre
                            // on retourne l'ensemble de l'agenda de ce jour
                            if (day.RDV[i].Fiche == idPatient)
                            {
                                // The whole day record is kept here. The bookings that belong to
                                // other patients are filtered out after conversion.
                                results.Add(day);

                                // On sort du for
                                break;
                            }
                        }
                    }

                    // On se positionne sur l'enregistrement suivant
                    startDay = (ushort)(day.Jour + 1);
                }
                while ((day.Jour > 0) && (startDay <= endDay));
            }
            catch (Exception ex)
            {
                // Any failure while reading, including failing to open the file, returns null
                // instead of a partial list. The file is still closed in the finally block.
                this._logger?.Error("AgendaDayService.GetRdvPatientCabinetAsync - Erreur innatendu.", ex);
                return null;
            }
            finally
            {
                // Fermeture du fichier
                file?.Close();
            }

            // Conversion CALDELIX-->NET
            List<AgendaDayV3> lstDay = await CaldelixHelper.ListeConversionCaldelixToNetAsync<caldelixAgendaDay, AgendaDayV3>(results);

            // Préparation du retour
            List<AgendaRdvV3> lstRdvs = new List<AgendaRdvV3>();

            // Pour chaque jour
            lstDay.ForEach(
                d =>
                    {
                        // On ajoute les RDV
                        lstRdvs.AddRange(
                            d.Rdvs.Where((x, idx) => idx < d.NombreRdv && x.NumeroClient == idPatient)
                                .Select(
                                    x =>
                                        {
                                            // This rebuilds the full date from the day's date plus
                                            // the slot's hour and minute, as in GetAllRdvAsync.
                                            // Here the filter is on the patient as well as on the
                                            // NombreRdv count.
                                            x.DateRdv = d.DateRdv.AddHours(x.DateRdv.Hour).AddMinutes(x.DateRdv.Minute);
                                            return x;
                                        }));
                    });

            return lstRdvs;
        }

        /// <summary>
        /// Retourne les rdv d'un patient pour le cabinet passé en paramètre.
        /// </summary>
        /// <param name="idPatient"></param>
        /// <param name="cabinet"></param>
        /// <param name="startingFrom"></param>
        /// <param name="endingAt"></param>
        /// <returns></returns>
        public List<AgendaRdvV3> GetRdvPatientCabinet(
            uint idPatient,
            int cabinet,
            DateTime? startingFrom = null,
            DateTime? endingAt = null)
        {
            Task<List<AgendaRdvV3>> task = Task.Run(async () => await this.GetRdvPatientCabinetAsync(idPatient, cabinet, startingFrom, endingAt));
            task.Wait();
            return task.Result;
        }

        /// <summary>
        /// Retourne les rdv pour le cabinet passé en paramètre.
        /// </summary>
        /// <param name="cabinet"></param>
        /// <param name="startingFrom"></param>
        /// <param name="endingAt"></param>
        /// <returns></returns>
        public async Task<List<AgendaRdvV3>> GetRdvCabinetBetweenDateAsync(
            int cabinet,
            DateTime? startingFrom = null,
            DateTime? endingAt = null)
        {
            // Préparation du retour
            List<caldelixAgendaDay> results = new List<caldelixAgendaDay>();
            ICaldelixFileBase file = null;
            try
            {
                file = this.CreateOpenCaldelixFile(cabinet);

                // Préparation des variables recherches parcours
                caldelixAgendaDay day = new caldelixAgendaDay();
                // OpGetGreater is strict, so the start is moved back one day. That way the first
                // day read is startingFrom itself. For a start on day number 500, the search key
                // is 499 and the first match is 500.
                ushort startDay = startingFrom.HasValue ? (ushort)(CaldelixHelper.GetDateCourteV3(startingFrom.Value.AddDays(-1))) : (ushort)0;
                ushort endDay = endingAt.HasValue ? (ushort)CaldelixHelper.GetDateCourteV3(endingAt.Value) : ushort.MaxValue;

                // Parcourt des rdv de l'agenda du cabinet passé en paramètre
                do
                {
                    // Récupération de l'enregistrement
                    day = this.CaldelixOperation(file, CaldelixOperationEnum.OpGetGreater, 0, day, startDay);

                    // Contrôle du bon parcours du fichier avec les dates bormes (passées en paramètres)
                    if ((day.Jour > 0) && (day.Jour <= endDay))
                    {
                        // Only days with a non-zero Jour and within the upper bound are kept. A
                        // Jour of 0 means no further record was found, and it also ends the loop.
                        results.Add(day);
                    }

                    // On se positionne sur l'enregistrement suivant
                    startDay = day.Jour;
                }
                while ((day.Jour > 0) && (day.Jour <= endDay));
            }
            catch (Exception ex)
            {
                // Any error returns null, whatever was already read. The file is closed in the
                // finally block.
                this._logger?.Error("ClientService.GetRdvCabinetBetweenDateAsync - Erreur innatendu.", ex);
                return null;
            }
            finally
            {
                // Fermeture du fichier
                file?.Close();
            }

            // Conversion CALDELIX-->NET
            List<AgendaDayV3> lstDay = await CaldelixHelper.ListeConversionCaldelixToNetAsync<caldelixAgendaDay, AgendaDayV3>(results);

            // Préparation du retour
            List<AgendaRdvV3> lstRdvs = new List<AgendaRdvV3>();

            // Pour chaque jour
            lstDay.ForEach(
                d =>
                    {
                        // On ajoute les RDV
                        lstRdvs.AddRange(
                            d.Rdvs.Where((x, idx) => idx < d.NombreRdv)
                                .Select(
                                    x =>
                                        {
                                            x.DateRdv = d.DateRdv.AddHours(x.DateRdv.Hour).AddMinutes(x.DateRdv.Minute);
                                            return x;
                                        }));
                    });

            return lstRdvs;
        }

        /// <summary>
        /// Retourne les rdv pour le cabinet passé en paramètre.
        /// </summary>
        /// <param name="cabinet"></param>
        /// <param name="startingFrom"></param>
        /// <param name="endingAt"></param>
        /// <returns></returns>
        public List<AgendaRdvV3> GetRdvCabinetBetweenDate(int cabinet, DateTime? startingFrom = null, DateTime? endingAt = null)
        {
            Task<List<AgendaRdvV3>> task = Task.Run(async () => await this.GetRdvCabinetBetweenDateAsync(cabinet, startingFrom, endingAt));
            task.Wait();
            return task.Result;
        }

        #endregion
    }
}
