/*
 * Parses the text of RSP files into RspFileSV objects, each holding a tree of typed fixed-width
 * lines. Convert walks one buffer that may hold several files back to back. For each file it reads
 * a header line, builds the children with the recursive GetChildrenLines, then reads the closing
 * line. All three steps go through CreateLineRsp, which picks a line type from DicoTypeLine and
 * cuts the length given by that type's SizeLineRSPAttribut. The buffer lives in the dataBuffer
 * field and the read position is passed by ref, so one instance must not run Convert on two
 * threads at once. ConvertListFilesAsync splits a file list into one range per processor, gives
 * each range its own task and its own RSPManager, and builds a shared percentage from _position
 * and _total.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Threading;
using System.Reflection;
using PeltaTro.Noemie;
using PeltaTro.EntitySV;
using BeldaZo.Manager.Abstract;
using BeldaZo.Manager.Logging;

namespace BeldaZo.Manager
{
    /// <summary>
    /// Classe de gestion des fichiers RSP
    /// </summary>
    public class RSPManager : IRSPManager
    {
        /// <summary>
        /// Objet de verrou
        /// </summary>
        private object LockObject = new Object();

        /// <summary>
        /// Text being parsed by Convert; GetIdentite, GetLevel and GetDatasLine all read from it,
        /// so each Convert call replaces it.
        /// </summary>
        private string dataBuffer;

        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Count of files finished across all tasks of one ConvertListFilesAsync call, updated
        /// under LockObject and divided by _total to get the percentage.
        /// </summary>
        private int _position;

        private int _total = 1;

        /// <summary>
        /// Maps each line identifier to the class that parses it; CreateLineRsp casts the
        /// identifier read from the buffer to EnumTypeLine to look it up here, so an identifier
        /// with no entry throws, and Convert catches that.
        /// </summary>
        private static Dictionary<EnumTypeLine, Type> DicoTypeLine = new Dictionary<EnumTypeLine, Type> {
                { EnumTypeLine.L000_EnteteFichier,           typeof(L000_EnteteFichier) },
                { EnumTypeLine.L010_AMC,              typeof(L010_AMC) },
                { EnumTypeLine.L020_Mandataire,       typeof(L020_Mandataire) },
                { EnumTypeLine.L040_Destinataire,     typeof(L040_Destinataire) },
                { EnumTypeLine.L070_DateComptable,    typeof(L070_DateComptable) },
                { EnumTypeLine.L071_DateCompta_RefVirement,   typeof(L071_DateCompta_RefVirement) },
                { EnumTypeLine.L080_Lot,              typeof(L080_Lot) },
                { EnumTypeLine.L081_TypeRetour_LieuExec,    typeof(L081_TypeRetour_LieuExec) },
                { EnumTypeLine.L100_Facture_576,          typeof(L100_Facture_576) },
                { EnumTypeLine.L102_Facture,          typeof(L102_Facture) },
                { EnumTypeLine.L103_Assure_Beneficiaire,     typeof(L103_Assure_Beneficiaire) },
                { EnumTypeLine.L110_Assure,           typeof(L110_Assure) },
                { EnumTypeLine.L120_Malade,           typeof(L120_Malade) },
                { EnumTypeLine.L150_Assurance,        typeof(L150_Assurance) },
                { EnumTypeLine.L160_Archivage,        typeof(L160_Archivage) },
                { EnumTypeLine.L198_PartAMO,          typeof(L198_PartAMO) },
                { EnumTypeLine.L199_PartAMC,          typeof(L199_PartAMC) },
                { EnumTypeLine.L210_ActeProfessionnel,             typeof(L210_ActeProfessionnel) },
                { EnumTypeLine.L212_ActeExecutant,        typeof(L212_ActeExecutant) },
                { EnumTypeLine.L220_FraisHospitalier, typeof(L220_FraisHospitalier) },
                { EnumTypeLine.L250_Retenue,          typeof(L250_Retenue) },
                { EnumTypeLine.L261_PaiementPonct_Forfait,    typeof(L261_PaiementPonct_Forfait) },
                { EnumTypeLine.L262_DetailPaiement,   typeof(L262_DetailPaiement) },
                { EnumTypeLine.L294_Rejet,            typeof(L294_Rejet) },
                { EnumTypeLine.L295_Commentaire,      typeof(L295_Commentaire) },
                { EnumTypeLine.L990_Controle,         typeof(L990_Controle) },
                { EnumTypeLine.L999_FinFichier,     typeof(L999_FinFichier) }
                };

        public RSPManager()
        {
        }

        /// <summary>
        /// Conversion du contenu du fichier RSP en liste d'objets
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public List<RspFileSV> Convert(string buffer, string name = null)
        {
            var lst = new List<RspFileSV>();

            // A null, empty or blank buffer gives null rather than an empty list;
            // ConvertRangeAsync allows for that with lst?.Count.
            if (string.IsNullOrWhiteSpace(buffer))
            {
                return null;
            }

            uint position = 0;

            dataBuffer = buffer;

            var len = dataBuffer.Length;

            // Each pass reads one complete file from the header to the closing line, so a buffer
            // holding several files yields one RspFileSV per file, in order; the loop stops once
            // position reaches the end of the buffer.
            do
            {
                try
                {
                    RspFileSV rsp = new RspFileSV(name);

                    // Identifier 0 selects the header type, and the header is read at position
                    // without checking which identifier the buffer holds there.
                    rsp.Header = (L000_EnteteFichier)CreateLineRsp(rsp, 0, ref position);

                    // Files of a norm other than 580 or 576 are skipped unparsed: position jumps
                    // past the next "@999" plus 129 characters and the loop goes on to the next
                    // file, or stops when no marker follows. A match at index 0 counts as no
                    // match.
                    if (rsp.Header.NormeFichier != "580" && rsp.Header.NormeFichier != "576")
                    {
                        var pos = dataBuffer.IndexOf("@999", (int)position);
                        if (pos > 0)
                        {
                            position = (uint)pos + 1 + 128;//128 = size l999 bloc
                            continue;//acceptation erreur norme
                        }
                        else
                        {
                            break;
                        }
                    }

                    // GetChildrenLines stops in front of the 999 line and leaves position on it,
                    // so the next step reads that line.
                    rsp.Header.Children = GetChildrenLines(rsp, ref position);

                    rsp.EndOfFile = (L999_FinFichier)CreateLineRsp(rsp, 999, ref position);

                    lst.Add(rsp);
                }
                catch (Exception ex)
                {
                    //log error
                    _logger.ErrorException($"RSPManager::Convert fichier:{name} erreur position: {position}", ex);
                    // Any parsing error, such as an unknown identifier or a line running past the
                    // end of the buffer, ends the loop; files already parsed are still returned.
                    break;
                }
            }
            while (position < len);

            return lst;
        }

        /// <summary>
        /// Conversion de la liste des fichiers en objets RSPFile
        /// </summary>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        public async Task<List<RspFileSV>> ConvertListFilesAsync(List<string> fileNames, CancellationToken cancellationToken,
            IProgress<int> progress = null)
        {
            List<RspFileSV> result = null;

            try
            {
                // A null list throws here and the general catch below logs it, so the caller gets
                // null instead of an exception.
                if (fileNames == null)
                {
                    throw new Exception("ConvertListFiles : Liste d'entré vide.");
                }

                //Si la liste en entré est vide
                if (fileNames.Count == 0)
                {
                    return new List<RspFileSV>();
                }

                int cpu = Environment.ProcessorCount;
                _position = 0;
                _total = fileNames.Count;
                // Ranges are equal and the last task takes the remainder: 10 files on 4 processors
                // gives 2 per task and ranges 0-2, 2-4, 4-6 and 6-10. With fewer files than
                // processors nombreParCpu is 0, so every task but the last gets an empty range.
                int nombreParCpu = _total / cpu;
                var tasks = new Task<List<RspFileSV>>[cpu];
                int deb;
                int fin;

                for (int i = 0; i < cpu; i++)
                {
                    deb = i * nombreParCpu;
                    fin = (i + 1 == cpu) ? _total : (i + 1) * nombreParCpu;
                    tasks[i] = ConvertRangeAsync(fileNames, i, deb, fin, progress, cancellationToken);
                }

                var results = await Task.WhenAll(tasks);

                var lstTotal = new List<RspFileSV>();

                // Results come back in task order and the ranges ascend, so the combined list
                // keeps the order of fileNames.
                results.All(x =>
                {
                    lstTotal.AddRange(x);
                    return true;
                });

                result = lstTotal;
            }
            catch (AggregateException ae)
            {
                ae.Handle((e) =>
                {
                    _logger.ErrorException("Erreur sur ConverterList", e);
                    result = null;
                    return true;
                });
            }
            catch (OperationCanceledException oc)
            {
                // Cancellation goes back to the caller instead of being logged and turned into
                // null.
                throw oc;
            }
            catch (Exception ex)
            {
                _logger.ErrorException("Erreur sur ConverterList", ex);
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Conversion de la liste des fichiers en objets RSPFile, sur le thread appelant
        /// </summary>
        public List<RspFileSV> ConvertFiles(List<string> fileNames, CancellationToken cancellationToken)
        {
            // Runs a single range over the whole list, with no progress, and blocks until it ends;
            // a null list throws here.
            return ConvertRangeAsync(fileNames, 0, 0, fileNames.Count, null, cancellationToken).GetAwaiter().GetResult();
        }

        private async Task<List<RspFileSV>> ConvertRangeAsync(List<string> fileNames, int i, int deb, int fin, IProgress<int> progress,
            CancellationToken cancellationToken)
        {
            // The token is also passed to StartNew, so a range whose task has not started when
            // cancellation comes never runs.
            return await Task<List<RspFileSV>>.Factory.StartNew(() =>
            {
                int currentProgress = 0;
                int lastProgress = 0;
                // Each task gets a fresh instance because Convert keeps the text in the dataBuffer
                // field; tasks sharing one instance would overwrite each other's buffer.
                var rspManager = new RSPManager();

                var lstResult = new List<RspFileSV>();

                for (int iter = deb; iter < fin; iter++)
                {
                    var fileName = fileNames[iter];
                    // Missing files are logged and skipped and do not count toward progress.
                    if (!File.Exists(fileName))
                    {
                        _logger.Error($"Le fichier '{fileName}' n'existe pas.");
                        continue;
                    }

                    using (var reader = new StreamReader(fileName, Encoding.Default))
                    {
                        var lst = rspManager.Convert(reader.ReadToEnd(), Path.GetFileName(fileName));
                        if (lst?.Count > 0) lstResult.AddRange(lst);
                    }

                    if (progress != null)
                    {
                        // _position is shared by every task, hence the lock. The percentage uses
                        // integer division: with 200 files each file adds half a point, so the
                        // value rises every second file.
                        lock (LockObject)
                        {
                            _position += 1;
                            currentProgress = _position * 100 / _total;
                        }

                        // A task reports only when it sees a higher percentage than it last
                        // reported, which limits calls to progress.
                        if (lastProgress < currentProgress)
                        {
                            lastProgress = currentProgress;
                            progress.Report(lastProgress);
                        }
                    }

                    // Was cancellation already requested?
                    cancellationToken.ThrowIfCancellationRequested();
                }

                return lstResult;
            }, cancellationToken);
        }

        /// <summary>
        /// Reads the three-digit identifier at position; non-numeric text gives 0, while a buffer
        /// that is too short throws.
        /// </summary>
        private uint GetIdentite(uint position)
        {
            if (dataBuffer == null || dataBuffer.Length < position + 3)
            {
                throw new Exception("Erreur sur les paramètres d'entrées");
            }

            uint val = 0;
            uint.TryParse(dataBuffer.Substring((int)position, 3), out val);

            return val;

        }

        /// <summary>
        /// Reads the two-digit level stored right after the identifier, which is why callers pass
        /// position + 3; non-numeric text gives 0.
        /// </summary>
        private uint GetLevel(uint position)
        {
            if (dataBuffer == null || dataBuffer.Length < position + 2)
            {
                throw new Exception("Erreur sur les paramètres d'entrées");
            }

            uint val = 0;
            uint.TryParse(dataBuffer.Substring((int)position, 2), out val);

            return val;
        }

        private string GetDatasLine(uint position, int size)
        {
            return dataBuffer.Substring((int)position, size);
        }

        /// <summary>
        /// The type comes from DicoTypeLine, the length from the first SizeLineRSPAttribut on that
        /// type, and the text from the buffer at position. Position then advances by that length,
        /// so the next call reads the following line.
        /// </summary>
        private LineRSPBase CreateLineRsp(RspFileSV rsp, uint ident, ref uint position)
        {
            Type lineType = DicoTypeLine[(EnumTypeLine)ident];
            SizeLineRSPAttribut sizeLine = (SizeLineRSPAttribut)lineType.GetCustomAttributes(typeof(SizeLineRSPAttribut), false)[0];
            LineRSPBase line = (LineRSPBase)Activator.CreateInstance(lineType);
            line.Rsp = rsp;
            line.Datas = GetDatasLine(position, sizeLine.SizeLine);
            position += (uint)sizeLine.SizeLine;

            return line;

        }

        /// <summary>
        /// Récupération dynamique des enfants d'une ligne RSP
        /// </summary>
        /// <param name="rsp">Fichier RSP</param>
        /// <param name="position">Position dans le fichier RSP</param>
        /// <returns>Liste des enfants</returns>
        private List<ILineRSPBase> GetChildrenLines(RspFileSV rsp, ref uint position)
        {
            var lstLines = new List<ILineRSPBase>();

            // The level of the first line read sets the level of this list; the loop keeps adding
            // lines while the next one has that same level and returns as soon as it changes.
            var level = GetLevel(position + 3);
            uint nextLevel = 0;

            LineRSPBase parent = null;

            do
            {
                var ident = GetIdentite(position);

                // The 999 line ends every level without being consumed, so each enclosing call
                // returns in turn and Convert reads it.
                if (ident == 999) break;

                var child = CreateLineRsp(rsp, ident, ref position);

                // Decides whether the line just read gets nested lines. Under norm 580 every line
                // below level 99 with an identifier under 990 does. Under norm 576 lines below
                // level 5 do, plus 150 lines at level 5. The nested call gathers the run of
                // following lines that share one level.
                if (((rsp.Header.NormeFichier == "580" && level < 99 && ident < 990)
                    || (rsp.Header.NormeFichier == "576" && (level < 5 || level == 5 && ident == 150) && ident < 990)))
                {
                    child.Children = GetChildrenLines(rsp, ref position);
                }

                // Identifiers 990 and above are control lines: they are not listed but attached to
                // the last ordinary line of this level, so one must come before them.
                if (ident < 990)
                {
                    parent = child;
                    lstLines.Add(child);
                }
                else
                {
                    parent.ControlLine = child;
                }

                // Peeks at the level of the following line without moving position.
                nextLevel = GetLevel(position + 3);
            }
            while (nextLevel == level);

            return lstLines;
        }
    }
}
