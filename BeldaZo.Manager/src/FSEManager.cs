/*
 * Turns raw byte arrays, passed in directly or read from a list of file paths, into FseFileSV
 * objects, keeping only those that pass their own validity check. The list conversion splits the
 * file indices into one contiguous range per processor and runs each range on its own task. Once
 * all tasks finish, it joins the per-task lists in range order. Progress is counted across tasks
 * through this instance's position and total fields under a lock, and a second list conversion
 * running at the same time would reset them.
 */
namespace BeldaZo.Manager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using PeltaTro.EntitySV;
    using BeldaZo.Manager.Abstract;
    using BeldaZo.Manager.Logging;

    public class FSEManager : IFSEManager
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        private byte[] dataBuffer;

        private int _position;
        private int _total = 1;

        private readonly object LockObject = new();

        public FSEManager() { }

        /// <summary>
        /// Returns null both for null or empty input and for content that fails the validity check,
        /// so callers cannot tell the two cases apart. The array is also kept in the instance's
        /// buffer field.
        /// </summary>
        public FseFileSV Convert(byte[] arDatas, string name = null)
        {
            if (arDatas is null || arDatas.Length == 0)
            {
                return null;
            }

            dataBuffer = arDatas;
            _ = dataBuffer.Length;
            var item = new FseFileSV(dataBuffer, name);

            if (item.IsFichierOk)
            {
                return item;
            }

            return null;
        }

        public async Task<List<FseFileSV>> ConvertListFilesAsync(List<string> fileNames, CancellationToken cancellationToken, IProgress<int> progress = null)
        {
            List<FseFileSV> result = null;

            try
            {
                // This exception is caught by the general handler below, so a null list gives the
                // caller a null result rather than an exception.
                if (fileNames is null)
                {
                    throw new Exception("ConvertListFiles : Liste d'entré vide.");
                }

                if (fileNames.Count == 0)
                {
                    return new List<FseFileSV>();
                }

                // Obtain the processor count for the max tasks we will run
                var processorCount = Environment.ProcessorCount;
                _position = 0;
                _total = fileNames.Count;
                // With 10 files on 4 processors, step is 2 and the ranges are 0-2, 2-4, 4-6 and
                // 6-10, so the last task takes the remainder. With fewer files than processors,
                // step is 0, every range but the last is empty, and one task does all the work.
                int step = _total / processorCount;

                var tasks = new Task<List<FseFileSV>>[processorCount];
                for (int i = 0; i < processorCount; i++)
                {
                    var deb = i * step;
                    var fin = i + 1 == processorCount ? _total : (i + 1) * step;
                    tasks[i] = ConvertRangeAsync(fileNames, i, deb, fin, progress, cancellationToken);
                }

                var lstByTask = await Task.WhenAll(tasks);

                var lstTotal = new List<FseFileSV>();
                lstByTask.All(x => { lstTotal.AddRange(x); return true; });

                result = lstTotal;
            }
            catch (AggregateException ae)
            {
                ae.Handle(e =>
                {
                    _logger.ErrorException("Erreur sur ConverterList", e);
                    result = null;
                    return true; // All handled.
                });
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is the only failure passed on to the caller; every other exception
                // is logged and turns into a null result.
                throw e;
            }
            catch (Exception e)
            {
                _logger.ErrorException("Erreur sur ConverterList", e);
                result = null;
            }

            return result;
        }

        private async Task<List<FseFileSV>> ConvertRangeAsync(List<string> fileNames, int i, int deb, int fin, IProgress<int> progress, CancellationToken cancellationToken)
        {
            return await Task.Factory.StartNew(() =>
            {
                int percent = 0;
                int percentOld = 0;
                // Each task uses its own instance, so Convert's buffer field is not shared between
                // threads, while the progress counters still belong to the outer instance.
                var fseManager = new FSEManager();

                List<FseFileSV> result = new();

                for (int y = deb; y < fin; y++)
                {
                    var file = fileNames[y];

                    if (!System.IO.File.Exists(file))
                    {
                        _logger.Error($"Le fichier '{file}' n'existe pas.");
                        continue;
                    }

                    using (var reader = new System.IO.BinaryReader(System.IO.File.OpenRead(file)))
                    {
                        // A null from Convert (invalid content) is added as is, so the result can
                        // hold null entries, while missing files add nothing.
                        result.Add(fseManager.Convert(reader.ReadBytes((int)reader.BaseStream.Length), System.IO.Path.GetFileName(file)));
                    }

                    if (progress is not null)
                    {
                        lock (LockObject)
                        {
                            _position++;
                            // The percentage is global across tasks: with 200 files, the third
                            // completed file gives 300 / 200 = 1.
                            percent = (_position * 100) / _total;
                        }

                        // percentOld is kept per task, so each task reports only rises it has seen
                        // itself, and two tasks may report the same value.
                        if (percentOld < percent)
                        {
                            percentOld = percent;
                            progress.Report(percentOld);
                        }
                    }

                    // The token is checked after each file, so a cancel stops a range only once
                    // its current file is done.
                    cancellationToken.ThrowIfCancellationRequested();
                }

                return result;

            }, cancellationToken);
        }
    }
}
