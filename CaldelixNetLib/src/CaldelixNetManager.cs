using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;

namespace CaldelixNetLib
{
    /// <summary>
    /// Static entry point over CaldelixCore; InitBtrieve must run first so that BtrieveDataPath and
    /// Logger are set before files are opened.
    /// </summary>
    public static class CaldelixNetManager
    {
        public static ILogManager? Logger { get; private set; }
        public static string? BtrieveDataPath { get; set; }

        /// <summary>
        /// Init du service Btrieve
        /// </summary>
        /// <returns></returns>
        public static short InitBtrieve(string caldelixDataPath, ILogManager logger)
        {
            BtrieveDataPath = caldelixDataPath;
            Logger = logger;
            // The user name is cut to at most 8 characters, but the result is never passed on:
            // CaldelixCore.InitBtrieve always receives an empty string.
            String strUserInformation = Environment.UserName;

            if (strUserInformation.Length > 8)
                strUserInformation = strUserInformation.Substring(0, 8);

            return (CaldelixCore.InitBtrieve(""));
        }

        public static short GetBtrieveVersion(out short version, out short revision, out byte MKDEId)
        {
            version = 0;
            revision = 0;
            MKDEId = 0;
            return CaldelixCore.GetVersion(out version, out revision, out MKDEId);
        }

        public static short StopBtrieve()
        {
            return CaldelixCore.StopBtrieve();
        }

        /// <summary>
        /// Returns true only when CaldelixCore reports status 0; any other status gives false.
        /// </summary>
        public static bool BeginTransaction(short concurrent = 1000)
        {
            return CaldelixCore.BeginTransaction(concurrent) == 0;
        }

        public static bool StopTransaction(bool bAbort = false)
        {
            return CaldelixCore.StopTransaction(bAbort) == 0;
        }

        /// <summary>
        /// Clone la structure d'un fichier vers un autre
        /// </summary>
        /// <param name="fileSource"></param>
        /// <param name="fileClone"></param>
        /// <returns></returns>
        public static bool CloneFile(string fileSource, string fileClone)
        {
            InteropBtrieve.caldelixFileSpec dataFile = new InteropBtrieve.caldelixFileSpec();
            return _cloneFile(fileSource, fileClone, ref dataFile);
        }

        /// <summary>
        /// The filename is combined with BtrieveDataPath. If Open returns a non-zero status, the
        /// file is disposed and null is returned, so callers must check for null.
        /// </summary>
        public static CaldelixFileBase<T> OpenFile<T>(string filename) where T : struct
        {
            CaldelixFileBase<T> caldelixFile = new CaldelixFileBase<T>(Path.Combine(BtrieveDataPath!, filename), Logger);
            var status = caldelixFile.Open();
            if ((short)status != 0)
            {
                Console.WriteLine("Erreur Open file:" + filename);
                caldelixFile.Dispose();
                return null;
            }
            return caldelixFile;
        }

        public static bool GetNextData<T>(CaldelixFileBase<T> caldelixFile, CaldelixOperationEnum operation, ref T data) where T : struct
        {
            return GetNextData(caldelixFile, operation, 0, 0, ref data);
        }

        /// <summary>
        /// A null cleVal picks the Index overload without a key value. Any non-zero status, or any
        /// exception, gives false, and the exception is only written to the console.
        /// </summary>
        public static bool GetNextData<T>(CaldelixFileBase<T> caldelixFile, CaldelixOperationEnum operation, int cle, int? cleVal, ref T data) where T : struct
        {
            try
            {
                CaldelixErrorEnum status = CaldelixErrorEnum.NO_ERROR;

                if (cleVal != null)
                    status = caldelixFile.Index(operation, cle, ref data, cleVal.Value);
                else
                    status = caldelixFile.Index(operation, cle, ref data);

                if (status == CaldelixErrorEnum.NO_ERROR)
                    return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// The filename is combined with BtrieveDataPath, as in OpenFile. It returns -1
        /// when the open or the BSTAT call fails, so callers cannot tell an error from a count they
        /// can use.
        /// </summary>
        public static int GetNumberRecords(string filename)
        {
            InteropBtrieve.caldelixFileSpec dataFile = new InteropBtrieve.caldelixFileSpec();

            using (var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixFileSpec>(Path.Combine(BtrieveDataPath!, filename), Logger))
            {
                var status = caldelixFile.Open();
                if ((short)status == 0)
                {
                    if (caldelixFile.Index(CaldelixOperationEnum.BSTAT, ref dataFile) == CaldelixErrorEnum.NO_ERROR)
                        return dataFile.NumberRecords;
                }
            }

            return -1;
        }

        /// <summary>
        /// Recupération de tous le enregistrements d'un fichiers Btrieve
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static List<T>? GetAllRecords<T>(string filename) where T : struct
        {
            // A count below 1 covers both an empty file and a failure, and both give null rather
            // than an empty list.
            int count = GetNumberRecords(filename);
            if (count < 1)
            {
                Logger?.Warning("CaldelixNetManager.GetAllRecords - Unable to get reocrds count!");
                return null;
            }

            List<T> results = new List<T>(10000);
            // OpenFile combines the name with BtrieveDataPath, as GetNumberRecords does, so both
            // reach the same file.
            CaldelixFileBase<T>? caldelixFile = OpenFile<T>(filename);

            try
            {
                T data = new T();
                int index = 0;
                do
                {
                    // The first pass steps to the first record and later passes step to the next
                    // one. A failed step ends the loop without adding the unchanged buffer again.
                    if (!GetNextData<T>(caldelixFile!, index == 0 ? CaldelixOperationEnum.BSTEPFIRST : CaldelixOperationEnum.BSTEPNEXT, 0, null, ref data))
                        break;

                    results.Add(data);
                    index++;

                } while (!EqualityComparer<T>.Default.Equals(data, new T()) && index < count);
            }
            finally
            {
                caldelixFile?.Close();
            }

            return results;
        }

        /// <summary>
        /// Recupération de tous le enregistrements d'un fichiers Btrieve
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static List<byte[]> GetAllBinaryRecords(string filename)
        {
            // A count of -1 is not checked here: the loop still runs once, but a failed first step
            // ends it without adding a record.
            int count = GetNumberRecords(filename);
            List<byte[]> results = new List<byte[]>(10000);

            var caldelixFile = OpenFile<InteropBtrieve.caldelixGeneric8Ko>(filename);
            try
            {
                InteropBtrieve.caldelixGeneric8Ko data = new InteropBtrieve.caldelixGeneric8Ko();
                data.dataBuffer = new byte[8192];
                int index = 0;
                do
                {
                    // A failed step ends the loop without adding the buffer.
                    if (!GetNextData(caldelixFile!, index == 0 ? CaldelixOperationEnum.BSTEPFIRST : CaldelixOperationEnum.BSTEPNEXT, 0, null, ref data))
                        break;

                    // Only the first ReadRecordLength bytes are kept, so each copy has the length
                    // of the record read rather than the full 8192-byte buffer.
                    byte[] record = data.dataBuffer.Take(caldelixFile.ReadRecordLength).ToArray();

                    results.Add(record);
                    index++;
                } while (!EqualityComparer<InteropBtrieve.caldelixGeneric8Ko>.Default.Equals(data, new InteropBtrieve.caldelixGeneric8Ko()) && index < count);
            }
            finally
            {
                caldelixFile?.Close();
            }
            return results;
        }

        /// <summary>
        /// Copie d'un fichier btrieve en écrasant les données si celui-ci existe déja
        /// </summary>
        /// <param name="fileSource"></param>
        /// <param name="fileClone"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static bool CopyFile(string fileSource, string fileClone) => CopyFile(fileSource, fileClone, CancellationToken.None);

        /// <summary>
        /// Copie d'un fichier btrieve en écrasant les données si celui-ci existe déja
        /// </summary>
        /// <param name="fileSource"></param>
        /// <param name="fileClone"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static bool CopyFile(string fileSource, string fileClone, CancellationToken cancellationToken)
        {
            // The clone's structure is created first, and dataFile comes back holding the source's
            // NumberRecords, which is used for the final check.
            InteropBtrieve.caldelixFileSpec dataFile = new InteropBtrieve.caldelixFileSpec();
            if (!_cloneFile(fileSource, fileClone, ref dataFile))
                throw new Exception("Impossible de cloner la structure du fichier " + fileSource + " vers " + fileClone);

            var caldelixFileClone = new CaldelixFileBase<InteropBtrieve.caldelixGeneric8Ko>(Path.Combine(BtrieveDataPath!, fileClone), Logger);
            // Every source record is loaded into memory before any insert takes place.
            List<byte[]> records = GetAllBinaryRecords(fileSource);
            var status = caldelixFileClone.Open();
            if ((short)status != 0)
                throw new Exception("Erreur Open file: " + fileClone);

            InteropBtrieve.caldelixGeneric8Ko data = new InteropBtrieve.caldelixGeneric8Ko();
            data.dataBuffer = new byte[8192];

            try
            {
                // Lecture du fichier source et ecriture dans la copie
                for (int i = 0; i < records.Count; i++)
                {
                    // The buffer is reused between records. Only records[i].Length bytes are passed to
                    // the insert, so leftover bytes from a longer earlier record are not written.
                    Array.Copy(records[i], data.dataBuffer, records[i].Length);
                    CaldelixErrorEnum insertStatus = caldelixFileClone.Index(CaldelixOperationEnum.BINSERT, 0, records[i].Length, ref data, 0);
                    if (insertStatus != CaldelixErrorEnum.NO_ERROR)
                    {
                        Console.WriteLine();
                        Console.WriteLine(insertStatus.ToString());
                        throw new Exception(insertStatus.ToString());
                    }

                    // Cancellation is checked after each insert, so records already inserted
                    // remain in the clone.
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
            catch (OperationCanceledException opex)
            {
                caldelixFileClone.Close();
                throw opex;
            }
            catch (Exception ex)
            {
                caldelixFileClone.Close();
                throw ex;
            }

            caldelixFileClone.Close();
            // Success means the clone's record count matches the source count read through BSTAT
            // before copying.
            return GetNumberRecords(fileClone) == dataFile.NumberRecords;
        }

        private static bool _cloneFile(string fileSource, string fileClone, ref InteropBtrieve.caldelixFileSpec dataFile)
        {
            CaldelixErrorEnum eStat = CaldelixErrorEnum.NO_ERROR;

            // Ouverture du fichier source et récupération 
            // des informations du fichier
            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixFileSpec>(Path.Combine(BtrieveDataPath!, fileSource), Logger);
            // The source is closed straight after BSTAT, before the new file is created.
            if ((short)caldelixFile.Open() == 0)
            {
                eStat = caldelixFile.Index(CaldelixOperationEnum.BSTAT, ref dataFile);
                caldelixFile.Close();
                if (eStat != CaldelixErrorEnum.NO_ERROR)
                    return false;
            }
            else
            {
                return false;
            }

            // Creation du nouveau fichier
            var caldelixFileClone = new CaldelixFileBase<InteropBtrieve.caldelixFileSpec>(Path.Combine(BtrieveDataPath!, fileClone), Logger);

            int nbRecord = dataFile.NumberRecords;
            // NumberRecords is set to zero for BCREATE so the new file starts empty, and is then
            // restored so the caller can compare counts.
            dataFile.NumberRecords = 0;
            eStat = caldelixFileClone.Index(CaldelixOperationEnum.BCREATE, 0, ref dataFile, caldelixFileClone.FileName);
            if (eStat != CaldelixErrorEnum.NO_ERROR)
                return false;

            dataFile.NumberRecords = nbRecord;
            return true;
        }
    }
}
