/*
 * Keeps a folder of pending actions so that a request lost to a remote or network failure can be
 * retried. PoolDeleteAction writes one JSON file per request. Unstack picks a random pool file and
 * hands it to Process, which reads and empties the file, lets PoolFactory turn the content into an
 * IPoolBase and runs DoIt. Process writes the content back on failure and deletes the file only
 * when it ends up empty. The folder path and random generator are static and shared, while the
 * diagnostic counters belong to each instance and are updated with Interlocked.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Threading;
using OblaDor.Sms.Framework;
using Newtonsoft.Json;
using CalbeVo.Helpers;
using PeltaTro.Sms;

namespace OblaDor.Sms.XClient
{
    /// <summary>
    /// Classe pour gérer le dépot d'actions directement dans un fichier afin de ne pas perdre 
    /// une requête en cas de défaillance du serveur distant ou de problèmes réseau
    /// </summary>
    public class ResumeFromPoolManager
    {
        private static string outDir;
        private const string POOL_EXT = ".sms";
        private static Random rand;
        /// <summary>
        /// Runs once, before first use. The pool folder is PoolSms under the data path; if that
        /// path is blank or the folder cannot be created, outDir is null and every pool operation
        /// does nothing (writes return false, listings are empty).
        /// </summary>
        static ResumeFromPoolManager()
        {
            rand = new Random();

            outDir = ApplicationHelper.CyvelixDataPath();
            if (string.IsNullOrWhiteSpace(outDir))
            {
                SmsLogManager.Log.Error("Le dossier des datas de Cyvelix n'a pas été trouvé. La gestion des erreurs ne sera pas activée");
                outDir = null;
            }
            else
                outDir += "\\PoolSms";

            try
            {
                Directory.CreateDirectory(outDir);
            }
            catch
            {
                SmsLogManager.Log.Error("Le dossier des datas de Cyvelix n'est pas accessible. La gestion des erreurs ne sera pas activée");
                outDir = null;
            }
        }

        public string WorkingFolder
        {
            get { return outDir; }
        }

        /// <summary>
        /// dt counts files whose non-empty content Process read, and ds counts the successful
        /// replays recorded by Unstack. DiagFailures is their difference, so content that fails to
        /// parse or has no known action counts as a failure.
        /// </summary>
        private int dt, ds;
        public int DiagTotal
        {
            get { return dt; }
            internal set { dt = value; }
        }

        public int DiagSuccess
        {
            get { return ds; }
            internal set { ds = value; }
        }

        public int DiagFailures
        {
            get { return DiagTotal - DiagSuccess; }
        }

        /// <summary>
        /// Méthode pour enregistrer une demande de suppression de SMS
        /// </summary>
        /// <param name="message"></param>
        /// <param name="receiver"></param>
        /// <returns></returns>
        public bool PoolDeleteAction(IMessage message, IReceiver receiver)
        {
            if (outDir != null)
            {
                try
                {
                    // Action is stored next to Message and Receiver because it is the field
                    // PoolFactory.Build checks. Each file is named with a fresh GUID without
                    // dashes plus .sms, so separate requests do not share a file.
                    var binder = new { Message = message, Receiver = receiver, Action = ERegisteredAction.Delete };
                    string serialized = JsonConvert.SerializeObject(binder);
                    using (StreamWriter sw = new StreamWriter(outDir + "\\" + Guid.NewGuid().ToString().Replace("-", "") + POOL_EXT))
                    {
                        sw.Write(serialized);
                        // The return value is fixed here, but the writer is flushed only when the
                        // using block disposes it; if that throws, the catch makes the result
                        // false.
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Méthode pour déstocker un fichier du pool afin de refaire l'action en attente
        /// </summary>
        /// <param name="readAction"></param>
        /// <param name="success"></param>
        /// <returns></returns>
        public bool Unstack(out ERegisteredAction readAction, out bool success)
        {
            readAction = ERegisteredAction.Invalid;
            var fs = PoolFiles();
            if (fs != null && fs.Length > 0)
            {
                // rand.Next(0, n) yields 0 to n-1, so with three files index 0, 1 or 2 is chosen.
                // As a result, a file that keeps failing is not always the one retried first.
                success = Process(fs[rand.Next(0, fs.Count())], out readAction);
                if (readAction != ERegisteredAction.Invalid)
                {
                    if (success)
                        Interlocked.Increment(ref ds);
                }
                // True means a file was attempted, whatever the result; false with success set to
                // true means the pool is empty.
                return true;
            }
            success = true;
            return false;
        }

        public int StackSize
        {
            get { return PoolFiles().Length; }
        }

        /// <summary>
        /// Lists only *.sms files in the pool folder; a null folder or a listing error gives an
        /// empty array, never null.
        /// </summary>
        private string[] PoolFiles()
        {
            if (outDir != null)
                try
                {
                    return Directory.GetFiles(outDir, "*" + POOL_EXT);
                }
                catch { }
            return new string[0];
        }

        private bool Process(string file, out ERegisteredAction action)
        {
            action = ERegisteredAction.Invalid;
            try
            {
                // FileShare.None locks the file while it is handled. A second caller opening the
                // same file gets an exception, which is logged, and the file is kept because its
                // length is not zero.
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    // An empty file is skipped: action stays Invalid and the finally block deletes
                    // it.
                    if (fs.Length > 0)
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            string content = sr.ReadToEnd();
                            // The file is emptied before the action runs, and its content is
                            // written back if the action fails. The finally block deletes only
                            // empty files, so only a handled file is removed.
                            fs.SetLength(0);

                            Interlocked.Increment(ref dt);

                            // If the content is not valid JSON, Build throws after the file was
                            // emptied; the catch logs the error and the empty file is then
                            // deleted.
                            var pool = PoolFactory.Build(content);
                            if (pool != null)
                            {
                                action = pool.Action;
                                SmsLogManager.Log.Info("PoolProcess : Une action a été trouvé dans le fichier " + file + ". Type : " + pool.GetType().ToString());
                                bool done = false;
                                try
                                {
                                    done = pool.DoIt();
                                }
                                finally
                                {
                                    if (!done)
                                    {
                                        // The content is re-encoded with the reader's encoding and
                                        // written from offset 0 into the emptied file, restoring
                                        // what it held before DoIt ran.
                                        byte[] data = sr.CurrentEncoding.GetBytes(content);
                                        fs.Position = 0;
                                        fs.Write(data, 0, data.Length);
                                    }
                                }
                                return done;
                            }
                            else
                            {
                                // Content with no recognized action is not written back, so the
                                // file stays empty and is deleted below.
                                action = ERegisteredAction.Unknown;
                                SmsLogManager.Log.Warning("PoolProcess : Aucune action trouvée dans le fichier " + file);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SmsLogManager.Log.Error("PoolProcess : Erreur dans la lecture du fichier " + file, ex);
            }
            finally
            {
                try
                {
                    var finfo = new FileInfo(file);
                    if (finfo.Length == 0)
                    {
                        finfo.Delete();
                        finfo = null;
                        SmsLogManager.Log.Info("PoolProcess : Fichier " + file + " détruit");
                    }
                }
                catch (Exception ex)
                {
                    SmsLogManager.Log.Error("PoolProcess : Erreur lors la suppression du fichier " + file, ex);
                }
            }
            return false;
        }
    }

    public static class PoolFactory
    {
        /// <summary>
        /// Parses once without a type to read the Action field, then parses again into the concrete
        /// type. Any other Action yields null, which Process reports as Unknown.
        /// </summary>
        public static IPoolBase Build(string bindData)
        {
            dynamic probe = JsonConvert.DeserializeObject(bindData);
            if (probe.Action == ERegisteredAction.Delete)
                return JsonConvert.DeserializeObject<PoolDelete>(bindData);
            return null;
        }
    }
}
