using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using PeltaTro.EntitiesV3;
using System;
using System.Linq;
using CaldelixNetLib.Btrieve;

namespace CaldelixNetDAL.Helpers
{
    public static class RdvObservationHelpers
    {
        /// <summary>
        /// Looks up one appointment observation by its number on key 0; returns null when it is
        /// absent or the read fails, and retCaldelix carries the status.
        /// </summary>
        public static AgendaObs GetObservation(uint numObs, out CaldelixErrorEnum retCaldelix)
        {
            retCaldelix = CaldelixErrorEnum.OK;
            var caldelixObservation = new InteropBtrieve.caldelixAgendaObs();

            var fb = new CaldelixFileBase<InteropBtrieve.caldelixAgendaObs>(CaldelixNetDALManager.FILE_AGENDAOBS_DAT);
            var res = fb.Open(0);
            // A failed open throws instead of returning null, so callers must handle both
            // outcomes.
            if ((CaldelixErrorEnum)res != CaldelixErrorEnum.OK)
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)res, "Erreur getObservation: Open file " + CaldelixNetDALManager.FILE_AGENDAOBS_DAT);

            retCaldelix = fb.Index(CaldelixOperationEnum.Get, 0, ref caldelixObservation, numObs);

            // A missing key is expected and is not an error to the caller, who can still tell it
            // apart through retCaldelix.
            if (retCaldelix == CaldelixErrorEnum.KeyNotFound)
            {
                fb.Close();
                return null;
            }

            if (retCaldelix != CaldelixErrorEnum.OK)
            {
                fb.Close();
                return null;
            }

            // The file is closed on every path before conversion, so the returned entity holds no
            // open handle.
            fb.Close();

            return CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixAgendaObs, AgendaObs>(caldelixObservation);
        }
    }
}
