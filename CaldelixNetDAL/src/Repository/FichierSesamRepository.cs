namespace CaldelixNetDAL.Repository
{
    #region using Directives

    using CaldelixNetDAL.CaldelixNetException;

    using CaldelixNetLib;
    using CaldelixNetLib.Btrieve;
    using CaldelixNetLib.Converter;

    using CalbeVo.Diagnostic;
    using PeltaTro.EntitiesV3;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    using CaldelixErrorEnum = CaldelixNetLib.Btrieve.CaldelixErrorEnum;
    using caldelixFichierSesam = CaldelixNetLib.Interop.InteropBtrieve.caldelixFichierSesam;
    using caldelixFileSpec = CaldelixNetLib.Interop.InteropBtrieve.caldelixFileSpec;
    using caldelixHeaderFactureRsp = CaldelixNetLib.Interop.InteropBtrieve.caldelixHeaderFactureRsp;
    using caldelixKey = CaldelixNetLib.Interop.InteropBtrieve.caldelixKey;
    using caldelixLigneFactureRsp = CaldelixNetLib.Interop.InteropBtrieve.caldelixLigneFactureRsp;
    using IOFile = System.IO.File;

    #endregion

    /// <summary>
    /// The fichier sesam repository.
    /// </summary>
    public partial class FichierSesamRepository : IGenericDataRepository<FichierSesamV3>
    {
        #region Fields

        /// <summary>
        /// The _logger.
        /// </summary>
        private readonly ILogManager _logger;

        #endregion

        #region Constructor
        /// <summary>
        /// Internal so that instances come only from within this assembly. The logger is optional,
        /// and every log call uses ?. so a null logger only silences logging.
        /// </summary>
        internal FichierSesamRepository(ILogManager logger = null)
        {
            this._logger = logger;
        }
        #endregion

        #region Implement IGenericDataRepository
        /// <summary>
        /// Forwards to the ref overload, so any change that overload makes to the record is lost to
        /// the caller here.
        /// </summary>
        public bool Add(FichierSesamV3 item)
        {
            return this.Add(ref item);
        }

        /// <summary>
        /// Met à jour les données d'un <see cref="FichierSesamV3"/>.
        /// </summary>
        /// <param name="item"> Le fichier sesam à mettre à jour </param>
        /// <returns> <c>False</c> En cas d'échec. </returns>
        /// <exception cref="CaldelixNetException"> Exception CaldelixNet </exception>
        /// <exception cref="Exception"> Exception dans la méthode </exception>
        public bool Update(FichierSesamV3 item)
        {
            // Définition de la variable d'erreur CaldelixNet
            var caldelixError = CaldelixErrorEnum.Success;

            // Conversion du Net vers le Caldelix
            var temp = CaldelixHelper.ConversionNetToCaldelix<FichierSesamV3, caldelixFichierSesam>(item);
            // A zero record number is treated as a failed conversion, so a return record numbered
            // 0 can never be updated.
            if (temp.NumFichier == 0)
            {
                this._logger?.Error("Erreur sur Update FichierSesam: echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException("Erreur sur Update FichierSesam: echec ConversionNetToCaldelix");
            }

            // On ouvre le fichier des retours
            var caldelixFile = new CaldelixFileBase<caldelixFichierSesam>(string.Format(CaldelixNetDALManager.FILE_FICHIER_RET_DAT, item.NumeroCabinet), this._logger);
            // Open returns a Btrieve status. Zero means success, and any other value is mapped
            // back to CaldelixErrorEnum to pick the exception type.
            var status = (short)caldelixFile.Open();
            if (status != 0)
            {
                this._logger?.Error("Erreur  Update FichierSesam: Open file " + string.Format(CaldelixNetDALManager.FILE_FICHIER_RET_DAT, item.NumeroCabinet));
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)status, "Erreur  Update FichierSesam: Open file " + string.Format(CaldelixNetDALManager.FILE_FICHIER_RET_DAT, item.NumeroCabinet));
            }

            // Receives the current record. Its content is discarded, but the GetEqual establishes
            // the position that the following Btrieve Update acts on.
            caldelixFichierSesam key = default;

            // On récupère l'enregistrement
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref key, item.NumeroFichier);
            // A missing record is an error here. Update never inserts, unlike
            // AddorUpdateHeaderFacture.
            if (caldelixError != CaldelixErrorEnum.Success)
            {
                this._logger?.Error("Erreur Update FichierSesam: fichier non trouvé. " + caldelixError.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, "Erreur Update FichierSesam: fichier non trouvé. " + caldelixError.ToString());
            }

            // On modifie le contenu
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.Update, 0, Marshal.SizeOf(temp), ref temp, item.NumeroFichier);
            // The buffer length comes from the marshalled struct size, so the struct layout must
            // match the record length of the file on disk.
            if (caldelixError != CaldelixErrorEnum.Success)
            {
                this._logger?.Error("Erreur Update FichierSesam: update failed. " + caldelixError.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, "Erreur Update FichierSesam: update failed. " + caldelixError.ToString());
            }

            // On ferme le fichier
            caldelixFile.Close();

            // Every failure path throws, so this method never returns false.
            return true;
        }
        #endregion

        /// <summary>
        /// Retourne tous les RSP <see cref="FichierSesamV3"/> d'un cabinet.
        /// </summary>
        /// <param name="numCab"> Le numéro du cabinet du fichier </param>
        /// <param name="onlyRSP580"> true si seul les rsp 580 </param>
        public List<FichierSesamV3> GetAllRSP(uint numCab, bool onlyRSP580 = false)
        {
            // liste de réponse
            var pResult = new List<FichierSesamV3>();

            // Any exception while reading or converting is logged and turned into a null result,
            // not rethrown.
            try
            {
                // Reads every record of the practice's return file. The filters below run in
                // memory, so cost grows with the file size.
                var liste = CaldelixNetManager.GetAllRecords<caldelixFichierSesam>(string.Format(CaldelixNetDALManager.FILE_FICHIER_RET_DAT, numCab));
                // A null list from the reader gives an empty list. Only an exception gives null.
                if (liste != null)
                {
                    // on peut avoir plusieurs types de retour, on ne garde que ceux dont le type de retour est renseigné
                    var _listRSP = liste.Where(x => x.TypeRetour > 0).ToList();

                    // t=Typeretour est vide dans le cas d'IMMEDIAT.
                    if (onlyRSP580)
                    {
                        // Keeps only records whose standard value is 80. Records with TypeRetour 0
                        // were already dropped above, whatever their standard.
                        _listRSP = _listRSP.Where(x => x.NormeRSP == 80).ToList();
                    }
                    // Conversion happens after filtering, so only kept records are converted.
                    return _listRSP.ListeConversionCaldelixToNet<caldelixFichierSesam, FichierSesamV3>();
                }
                return new List<FichierSesamV3>();
            }
            catch (Exception e)
            {
                // The exception object is passed to the logger along with the message.
                this._logger?.Error($"Erreur sur " + nameof(this.GetAllRSP), e);
                // Callers must handle null as a separate outcome from an empty list.
                return null;
            }
        }

        /// <summary>
        /// Retourne tous les RSP <see cref="FichierSesamV3"/> compatible 5.8 d'un cabinet.
        /// </summary>
        /// <remarks> Qu'il soit ou pas traité </remarks>
        /// <param name="numCab"> Le numéro du cabinet du fichier </param>
        public List<FichierSesamV3> GetAllRSP580(uint numCab)
        {
            // Returns every 80-standard return, whatever its processing status.
            return this.GetAllRSP(numCab, true);
        }

        /// <summary>
        /// Retourne tous les RSP <see cref="FichierSesamV3"/> compatible 5.8 non traité d'un cabinet.
        /// </summary>
        /// <param name="numCab"> Le numéro du cabinet du fichier </param>
        public List<FichierSesamV3> GetAllRSP580NonTraite(uint numCab)
        {
            // Any status other than exactly "O" counts as unprocessed, including null, empty or
            // lowercase values.
            return this.GetAllRSP(numCab, true).Where(f => f.StatutRspTraitement != "O").ToList();
        }

        /// <summary>
        /// Ajoute ou met à jour les en-têtes <see cref="HeaderFactureRspV3"/>.
        /// </summary>
        /// <param name="item"> Le fichier à ajouter ou mettre à jour </param>
        /// <returns> <c>False</c> En cas d'échec. </returns>
        /// <exception cref="ConversionNetToCaldelixException"> Exception de conversion </exception>
        /// <exception cref="CaldelixNetException"> Exception CaldelixNet </exception>
        /// <exception cref="Exception"> Exception dans la méthode </exception>
        public bool AddorUpdateHeaderFacture(HeaderFactureRspV3 item)
        {
            // Header records live in a separate file per practice, whose name comes from the
            // practice number.
            var fileName = string.Format(CaldelixNetDALManager.FILE_FICHIER_RSP_HEADER_FACT_DAT, item.Cabinet);
            // Creates the file on first use, so callers never need to create it. The same check is
            // not made by the read or remove methods.
            if (!IOFile.Exists(fileName))
            {
                // A creation failure is reported with the conversion exception type, not a CaldelixNet
                // exception.
                var createRet = this.CreateFileHeaderFacture(fileName);
                if (createRet != CaldelixErrorEnum.Success)
                {
                    this._logger?.Error($"Erreur sur " + nameof(AddorUpdateHeaderFacture) + $": Erreur {createRet} sur la création du fichier {fileName}");
                    throw new ConversionNetToCaldelixException($"Erreur sur " + nameof(AddorUpdateHeaderFacture) + $": Erreur {createRet} sur la création du fichier {fileName}");
                }
            }

            // Définition de la variable d'erreur CaldelixNet
            var caldelixError = CaldelixErrorEnum.Success;

            // Conversion du Net vers le Caldelix
            var temp = CaldelixHelper.ConversionNetToCaldelix<HeaderFactureRspV3, caldelixHeaderFactureRsp>(item);
            // As in Update, a zero file number means the conversion failed, so file number 0
            // cannot be stored.
            if (temp.NumeroFichier == 0)
            {
                this._logger?.Error($"Erreur sur " + nameof(AddorUpdateHeaderFacture) + ": echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException($"Erreur sur " + nameof(AddorUpdateHeaderFacture) + ": echec ConversionNetToCaldelix");
            }

            // On ouvre le fichier des entêtes de facture
            var caldelixFile = new CaldelixFileBase<caldelixHeaderFactureRsp>(fileName, this._logger);
            // Conversion and file creation both happen before the open, so those failures leave no
            // file handle to close.
            var status = (short)caldelixFile.Open();
            if (status != 0)
            {
                this._logger?.Error($"Erreur  " + nameof(AddorUpdateHeaderFacture) + ": Open file " + fileName);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)status, $"Erreur  " + nameof(AddorUpdateHeaderFacture) + ": Open file " + fileName);
            }

            // On vérifie si l'entëte est déjà enregistrée
            caldelixHeaderFactureRsp key = default;

            // On récupère l'enregistrement
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref key, item.NumeroFichier, item.Cabinet, item.IndexFacture);

            // KeyNotFound is the only status that leads to an insert. Any other non-success status
            // aborts.
            if (caldelixError == CaldelixErrorEnum.KeyNotFound)
            {
                // l'enregistrement n'existe pas en base il faut l'ajouter
                caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.Insert, 0, ref temp);
                if (caldelixError != CaldelixErrorEnum.Success)
                {
                    this._logger?.Error($"Erreur " + nameof(AddorUpdateHeaderFacture) + ": insert failed. " + caldelixError.ToString());
                    caldelixFile.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(AddorUpdateHeaderFacture) + ": insert failed. " + caldelixError.ToString());
                }
            }
            else if (caldelixError != CaldelixErrorEnum.Success)
            {
                this._logger?.Error($"Erreur " + nameof(AddorUpdateHeaderFacture) + ": Get failed. " + caldelixError.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(AddorUpdateHeaderFacture) + ": Get failed. " + caldelixError.ToString());
            }
            else
            {
                // On modifie le contenu
                caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.Update, 0, ref temp, item.NumeroFichier, item.Cabinet, item.IndexFacture);
                if (caldelixError != CaldelixErrorEnum.Success)
                {
                    this._logger?.Error($"Erreur " + nameof(AddorUpdateHeaderFacture) + ": update failed. " + caldelixError.ToString());
                    caldelixFile.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(AddorUpdateHeaderFacture) + ": update failed. " + caldelixError.ToString());
                }
            }

            // On ferme le fichier
            caldelixFile.Close();

            // Header and lines are written in separate steps. If a line fails, the lines are
            // removed and then the header is removed before the exception is raised again.
            try
            {
                // On enregistre les lignes de la facture
                if (item.Lignes != null)
                {
                    // Each line is added or updated by its own key, so lines already stored and
                    // absent from the list are left as they are.
                    item.Lignes.ForEach(l => this.AddorUpdateLigneFacture(l));
                }
            }
            catch (Exception e)
            {
                // en cas d'erreur sur l'enregistrement des lignes on annule tout.
                var lignes = item.Lignes;
                lignes.ForEach(l => { try { this.RemoveLigneFacture(l); } catch (Exception ex) { this._logger?.Error($"Erreur sur " + nameof(AddorUpdateHeaderFacture), ex); } });
                item.Lignes = new List<LigneFactureRspV3>();
                try { this.RemoveHeaderFacture(item); }
                catch (Exception ex) { this._logger?.Error($"Erreur sur " + nameof(AddorUpdateHeaderFacture), ex); }
                finally { item.Lignes = lignes; }
                // The caught exception is raised again to the caller after the removals.
                throw;
            }

            // Every failure throws, so true is the only value returned.
            return true;
        }

        /// <summary>
        /// Supprime les en-têtes <see cref="HeaderFactureRspV3"/>.
        /// </summary>
        /// <param name="item"> Le fichier à supprimer </param>
        /// <returns> <c>False</c> En cas d'échec. </returns>
        public bool RemoveHeaderFacture(HeaderFactureRspV3 item)
        {
            // On supprime toutes les lignes
            item.Lignes.ForEach(l => this.RemoveLigneFacture(l));

            var fileName = string.Format(CaldelixNetDALManager.FILE_FICHIER_RSP_HEADER_FACT_DAT, item.Cabinet);

            // Définition de la variable d'erreur CaldelixNet
            var caldelixError = CaldelixErrorEnum.Success;

            // Conversion du Net vers le Caldelix
            var temp = CaldelixHelper.ConversionNetToCaldelix<HeaderFactureRspV3, caldelixHeaderFactureRsp>(item);
            // The converted record is needed only for this validity check and as the buffer for
            // the delete.
            if (temp.NumeroFichier == 0)
            {
                this._logger?.Error($"Erreur sur " + nameof(RemoveHeaderFacture) + ": echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException($"Erreur sur " + nameof(RemoveHeaderFacture) + ": echec ConversionNetToCaldelix");
            }

            // On ouvre le fichier des entêtes de facture
            var caldelixFile = new CaldelixFileBase<caldelixHeaderFactureRsp>(fileName, this._logger);
            var status = (short)caldelixFile.Open();
            if (status != 0)
            {
                this._logger?.Error($"Erreur  " + nameof(RemoveHeaderFacture) + ": Open file " + fileName);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)status, $"Erreur  " + nameof(RemoveHeaderFacture) + ": Open file " + fileName);
            }

            // On vérifie si l'entëte est déjà enregistrée
            caldelixHeaderFactureRsp key = default;

            // On récupère l'enregistrement
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref key, item.NumeroFichier, item.Cabinet, item.IndexFacture);

            // A missing header throws here, so removing a header that is already gone is an error,
            // not a no-op.
            if (caldelixError != CaldelixErrorEnum.Success)
            {
                this._logger?.Error($"Erreur " + nameof(RemoveHeaderFacture) + ": Get failed. " + caldelixError.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(RemoveHeaderFacture) + ": Get failed. " + caldelixError.ToString());
            }
            else
            {
                // On efface l'enregistrement
                caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.Delete, 0, ref temp, item.NumeroFichier, item.Cabinet, item.IndexFacture);
                if (caldelixError != CaldelixErrorEnum.Success)
                {
                    this._logger?.Error($"Erreur " + nameof(RemoveHeaderFacture) + ": suppression failed. " + caldelixError.ToString());
                    caldelixFile.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(RemoveHeaderFacture) + ": suppression failed. " + caldelixError.ToString());
                }
            }

            // On ferme le fichier
            caldelixFile.Close();

            // Every failure throws, so this method never returns false.
            return true;
        }

        /// <summary>
        /// Retourne l'entête <see cref="HeaderFactureRspV3"/> demandée.
        /// </summary>
        /// <param name="numFichier"> Le numéro du fichier </param>
        /// <param name="cabinet"> Le numéro du cabinet </param>
        /// <param name="indexFacture"> Le numéro de la facture </param>
        public HeaderFactureRspV3 GetFacture(uint numFichier, short cabinet, short indexFacture)
        {
            // No existence check is made here. A missing file fails at Open and throws, while a
            // missing record returns null.
            var fileName = string.Format(CaldelixNetDALManager.FILE_FICHIER_RSP_HEADER_FACT_DAT, cabinet);

            // Définition de la variable d'erreur CaldelixNet
            var caldelixError = CaldelixErrorEnum.Success;

            // On ouvre le fichier des entêtes de facture
            var caldelixFile = new CaldelixFileBase<caldelixHeaderFactureRsp>(fileName, this._logger);
            // The header file is opened only for this single lookup.
            var status = (short)caldelixFile.Open();
            if (status != 0)
            {
                this._logger?.Error($"Erreur  " + nameof(GetFacture) + ": Open file " + fileName);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)status, $"Erreur  " + nameof(GetFacture) + ": Open file " + fileName);
            }

            // GetEqual fills this buffer with the stored header.
            caldelixHeaderFactureRsp key = default;

            // On récupère l'enregistrement
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref key, numFichier, cabinet, indexFacture);

            // On ferme le fichier
            caldelixFile.Close();

            // Not found and other read errors both end up as a logged null result.
            if (caldelixError != CaldelixErrorEnum.Success)
            {
                this._logger?.Error($"Erreur " + nameof(GetFacture) + ": get failed. " + caldelixError.ToString());
                return null;
            }
            var facture = CaldelixHelper.ConversionCaldelixToNet<caldelixHeaderFactureRsp, HeaderFactureRspV3>(key);
            // Lines are always loaded, so the result carries the full invoice. If none are found,
            // the list is empty.
            facture.Lignes = this.GetLignesFacture(numFichier, cabinet, indexFacture);
            return facture;
        }

        /// <summary>
        /// Retourne la liste des entêtes <see cref="HeaderFactureRspV3"/> demandée.
        /// </summary>
        /// <param name="numFichier"> Le numéro du fichier </param>
        /// <param name="cabinet"> Le numéro du cabinet </param>
        public List<HeaderFactureRspV3> GetFacturesFile(uint numFichier, short cabinet)
        {
            // Reads every header for one file number from the practice's header file.
            var fileName = string.Format(CaldelixNetDALManager.FILE_FICHIER_RSP_HEADER_FACT_DAT, cabinet);

            // Définition de la variable d'erreur CaldelixNet
            var caldelixError = CaldelixErrorEnum.Success;

            // On ouvre le fichier des entêtes de facture
            var caldelixFile = new CaldelixFileBase<caldelixHeaderFactureRsp>(fileName, this._logger);
            var status = (short)caldelixFile.Open();
            if (status != 0)
            {
                this._logger?.Error($"Erreur  " + nameof(GetFacturesFile) + ": Open file " + fileName);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)status, $"Erreur  " + nameof(GetFacturesFile) + ": Open file " + fileName);
            }

            var liste = new List<caldelixHeaderFactureRsp>();

            // On récupère les enregistrements

            short indexF = 0;
            caldelixHeaderFactureRsp key = default;
            // The scan starts from an exact match on invoice index 0. If no header with index 0
            // exists for this file, the loop never runs and the list is empty.
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref key, numFichier, cabinet, indexF);
            // Headers follow key order, and the scan stops at the first record with another file
            // number.
            while (caldelixError == CaldelixErrorEnum.Success && numFichier == key.NumeroFichier)
            {
                liste.Add(key);
                key = default;
                // GetNext moves from the current position; the key values passed here do not
                // select the next record.
                caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetNext, 0, ref key, numFichier, cabinet, indexF);
                indexF = key.IndexFacture;
            }

            // On ferme le fichier
            caldelixFile.Close();

            // Records are converted only after the file is closed.
            var retList = liste.ListeConversionCaldelixToNet<caldelixHeaderFactureRsp, HeaderFactureRspV3>();
            // Each header opens the line file once to load its lines.
            retList.ForEach(x => x.Lignes = this.GetLignesFacture(x.NumeroFichier, x.Cabinet, x.IndexFacture));
            return retList;
        }

        /// <summary> Crée le fichier <paramref name="fileName"/> </summary>
        /// <param name="fileName"> Le nom du fichier a créer </param>
        private CaldelixErrorEnum CreateFileHeaderFacture(string fileName)
        {
            // On prépare le fichier des entêtes de facture
            var caldelixFile = new CaldelixFileBase<caldelixHeaderFactureRsp>(fileName, this._logger);

            // The record length comes from the marshalled header struct, so changing that struct
            // means new files are needed.
            caldelixFileSpec fileSpec = default;
            fileSpec.Length = (short)Marshal.SizeOf(typeof(caldelixHeaderFactureRsp));
            fileSpec.PageSize = 4096;
            // Index count 1 with three segments: the first two are flagged as segment parts and
            // the last ends the key.
            fileSpec.NumberIndex = 1;// 1 index numero de fichier (unique)
            // Positions are 1-based byte offsets. Bytes 1 to 4 hold the file number, bytes 5 to 6
            // the practice and bytes 7 to 8 the invoice index, for an 8-byte key.
            fileSpec.NumberRecords = 0;
            fileSpec.arKeys = new caldelixKey[]
                                     {
                                         new caldelixKey
                                             {
                                                 Position = 1,
                                                 Length = 4,
                                                 IndexFlag = (short)FileIndexFlag.NumberedAccessFileSpecificationKeysUserKeyNumberOfDuplicatesAllowedSegmentKey,
                                                 Type = (byte)FileIndexType.Unsigned,
                                                 Total = 0,
                                                 NumKey = 0
                                             },
                                         new caldelixKey
                                             {
                                                 Position = 5,
                                                 Length = 2,
                                                 IndexFlag = (short)FileIndexFlag.NumberedAccessFileSpecificationKeysUserKeyNumberOfDuplicatesAllowedSegmentKey,
                                                 Type = (byte)FileIndexType.Unsigned,
                                                 Total = 0,
                                                 NumKey = 0
                                             },
                                         new caldelixKey
                                             {
                                                 Position = 7,
                                                 Length = 2,
                                                 IndexFlag = (short)FileIndexFlag.NumberedAccessFileSpecificationKeysNullKey,
                                                 Type = (byte)FileIndexType.Unsigned,
                                                 Total = 0,
                                                 NumKey = 0
                                             },
                                     };
            // Returns the Btrieve status rather than throwing, so the caller decides how to report
            // a failure.
            return caldelixFile.CreateNewFile(fileSpec);
        }

        /// <summary>
        /// Ajoute ou met à jour les lignes <see cref="LigneFactureRspV3"/>.
        /// </summary>
        /// <param name="item"> Le fichier à ajouter ou mettre à jour </param>
        /// <returns> <c>False</c> En cas d'échec. </returns>
        /// <exception cref="ConversionNetToCaldelixException"> Exception de conversion </exception>
        /// <exception cref="CaldelixNetException"> Exception CaldelixNet </exception>
        /// <exception cref="Exception"> Exception dans la méthode </exception>
        public bool AddorUpdateLigneFacture(LigneFactureRspV3 item)
        {
            // Line records use their own per-practice file, separate from the headers.
            var fileName = string.Format(CaldelixNetDALManager.FILE_FICHIER_RSP_LINE_FACT_DAT, item.Cabinet);
            // Creates the file on first use, just as for headers.
            if (!IOFile.Exists(fileName))
            {
                var createRet = this.CreateFileLigneFacture(fileName);
                if (createRet != CaldelixErrorEnum.Success)
                {
                    this._logger?.Error($"Erreur sur " + nameof(AddorUpdateLigneFacture) + $": Erreur {createRet} sur la création du fichier {fileName}");
                    throw new ConversionNetToCaldelixException($"Erreur sur " + nameof(AddorUpdateLigneFacture) + $": Erreur {createRet} sur la création du fichier {fileName}");
                }
            }

            // Définition de la variable d'erreur CaldelixNet
            var caldelixError = CaldelixErrorEnum.Success;

            // Conversion du Net vers le Caldelix
            var temp = CaldelixHelper.ConversionNetToCaldelix<LigneFactureRspV3, caldelixLigneFactureRsp>(item);
            // A zero file number marks a failed conversion, so lines of file 0 cannot be stored.
            if (temp.NumeroFichier == 0)
            {
                this._logger?.Error($"Erreur sur " + nameof(AddorUpdateLigneFacture) + ": echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException($"Erreur sur " + nameof(AddorUpdateLigneFacture) + ": echec ConversionNetToCaldelix");
            }

            // On ouvre le fichier des lignes de facture
            var caldelixFile = new CaldelixFileBase<caldelixLigneFactureRsp>(fileName, this._logger);
            var status = (short)caldelixFile.Open();
            if (status != 0)
            {
                this._logger?.Error($"Erreur  " + nameof(AddorUpdateLigneFacture) + ": Open file " + fileName);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)status, $"Erreur  " + nameof(AddorUpdateLigneFacture) + ": Open file " + fileName);
            }

            // On vérifie si la ligne est déjà enregistrée
            caldelixLigneFactureRsp key = default;

            // On récupère l'enregistrement
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref key, item.NumeroFichier, item.Cabinet, item.IndexFacture, item.IndexLigne);

            // Only KeyNotFound leads to an insert. Any other error aborts.
            if (caldelixError == CaldelixErrorEnum.KeyNotFound)
            {
                // l'enregistrement n'existe pas en base il faut l'ajouter
                caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.Insert, 0, ref temp);
                if (caldelixError != CaldelixErrorEnum.Success)
                {
                    this._logger?.Error($"Erreur " + nameof(AddorUpdateLigneFacture) + ": insert failed. " + caldelixError.ToString());
                    caldelixFile.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(AddorUpdateLigneFacture) + ": insert failed. " + caldelixError.ToString());
                }
            }
            else if (caldelixError != CaldelixErrorEnum.Success)
            {
                this._logger?.Error($"Erreur " + nameof(AddorUpdateLigneFacture) + ": Get failed. " + caldelixError.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(AddorUpdateLigneFacture) + ": Get failed. " + caldelixError.ToString());
            }
            else
            {
                // On modifie le contenu
                caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.Update, 0, ref temp, item.NumeroFichier, item.Cabinet, item.IndexFacture, item.IndexLigne);
                if (caldelixError != CaldelixErrorEnum.Success)
                {
                    this._logger?.Error($"Erreur " + nameof(AddorUpdateLigneFacture) + ": update failed. " + caldelixError.ToString());
                    caldelixFile.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(AddorUpdateLigneFacture) + ": update failed. " + caldelixError.ToString());
                }
            }

            // On ferme le fichier
            caldelixFile.Close();

            // Every failure throws, so true is the only value returned.
            return true;
        }

        /// <summary>
        /// Supprime les lignes <see cref="LigneFactureRspV3"/>.
        /// </summary>
        /// <param name="item"> Le fichier à supprimer </param>
        /// <returns> <c>False</c> En cas d'échec. </returns>
        public bool RemoveLigneFacture(LigneFactureRspV3 item)
        {
            // No existence check is made here, so a missing file makes Open fail and throw.
            var fileName = string.Format(CaldelixNetDALManager.FILE_FICHIER_RSP_LINE_FACT_DAT, item.Cabinet);

            // Définition de la variable d'erreur CaldelixNet
            var caldelixError = CaldelixErrorEnum.Success;

            // Conversion du Net vers le Caldelix
            var temp = CaldelixHelper.ConversionNetToCaldelix<LigneFactureRspV3, caldelixLigneFactureRsp>(item);
            if (temp.NumeroFichier == 0)
            {
                this._logger?.Error($"Erreur sur " + nameof(RemoveLigneFacture) + ": echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException($"Erreur sur " + nameof(RemoveLigneFacture) + ": echec ConversionNetToCaldelix");
            }

            // On ouvre le fichier des lignes de facture
            var caldelixFile = new CaldelixFileBase<caldelixLigneFactureRsp>(fileName, this._logger);
            var status = (short)caldelixFile.Open();
            if (status != 0)
            {
                this._logger?.Error($"Erreur  " + nameof(RemoveLigneFacture) + ": Open file " + fileName);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)status, $"Erreur  " + nameof(RemoveLigneFacture) + ": Open file " + fileName);
            }

            // On vérifie si la ligne est déjà enregistrée
            caldelixLigneFactureRsp key = default;

            // On récupère l'enregistrement
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref key, item.NumeroFichier, item.Cabinet, item.IndexFacture, item.IndexLigne);

            // A missing line throws. During the rollback in AddorUpdateHeaderFacture, such an
            // exception is logged and ignored.
            if (caldelixError != CaldelixErrorEnum.Success)
            {
                this._logger?.Error($"Erreur " + nameof(RemoveLigneFacture) + ": Get failed. " + caldelixError.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(RemoveLigneFacture) + ": Get failed. " + caldelixError.ToString());
            }
            else
            {
                // On efface l'enregistrement
                caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.Delete, 0, ref temp, item.NumeroFichier, item.Cabinet, item.IndexFacture, item.IndexLigne);
                if (caldelixError != CaldelixErrorEnum.Success)
                {
                    this._logger?.Error($"Erreur " + nameof(RemoveLigneFacture) + ": remove failed. " + caldelixError.ToString());
                    caldelixFile.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixError, $"Erreur " + nameof(RemoveLigneFacture) + ": remove failed. " + caldelixError.ToString());
                }
            }

            // On ferme le fichier
            caldelixFile.Close();

            // Every failure throws, so this method never returns false.
            return true;
        }

        /// <summary>
        /// Retourne la ligne <see cref="LigneFactureRspV3"/> demandée.
        /// </summary>
        /// <param name="numFichier"> Le numéro du fichier </param>
        /// <param name="cabinet"> Le numéro du cabinet </param>
        /// <param name="indexFacture"> Le numéro de facture </param>
        /// <param name="indexLigne"> Le numéro de la ligne </param>
        public LigneFactureRspV3 GetLigneFacture(uint numFichier, short cabinet, short indexFacture, short indexLigne)
        {
            // Single lookup by the full four-part line key.
            var fileName = string.Format(CaldelixNetDALManager.FILE_FICHIER_RSP_LINE_FACT_DAT, cabinet);

            // Définition de la variable d'erreur CaldelixNet
            var caldelixError = CaldelixErrorEnum.Success;

            // On ouvre le fichier des lignes de facture
            var caldelixFile = new CaldelixFileBase<caldelixLigneFactureRsp>(fileName, this._logger);
            var status = (short)caldelixFile.Open();
            if (status != 0)
            {
                this._logger?.Error($"Erreur  " + nameof(GetLigneFacture) + ": Open file " + fileName);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)status, $"Erreur  " + nameof(GetLigneFacture) + ": Open file " + fileName);
            }

            caldelixLigneFactureRsp key = default;

            // On récupère l'enregistrement
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref key, numFichier, cabinet, indexFacture, indexLigne);

            // On ferme le fichier
            caldelixFile.Close();

            // Any read error, including not found, ends up as a logged null result.
            if (caldelixError != CaldelixErrorEnum.Success)
            {
                this._logger?.Error($"Erreur " + nameof(GetLigneFacture) + ": get failed. " + caldelixError.ToString());
                return null;
            }
            return CaldelixHelper.ConversionCaldelixToNet<caldelixLigneFactureRsp, LigneFactureRspV3>(key);
        }

        /// <summary>
        /// Retourne la liste des lignes <see cref="LigneFactureRspV3"/> demandées.
        /// </summary>
        /// <param name="numFichier"> Le numéro du fichier </param>
        /// <param name="cabinet"> Le numéro du cabinet </param>
        /// <param name="indexFacture"> Le numéro de la facture </param>
        public List<LigneFactureRspV3> GetLignesFacture(uint numFichier, short cabinet, short indexFacture)
        {
            // Reads all lines of one invoice in key order.
            var fileName = string.Format(CaldelixNetDALManager.FILE_FICHIER_RSP_LINE_FACT_DAT, cabinet);

            // Définition de la variable d'erreur CaldelixNet
            var caldelixError = CaldelixErrorEnum.Success;

            // On ouvre le fichier des lignes de facture
            var caldelixFile = new CaldelixFileBase<caldelixLigneFactureRsp>(fileName, this._logger);
            var status = (short)caldelixFile.Open();
            if (status != 0)
            {
                this._logger?.Error($"Erreur  " + nameof(GetLignesFacture) + ": Open file " + fileName);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)status, $"Erreur  " + nameof(GetLignesFacture) + ": Open file " + fileName);
            }

            var liste = new List<caldelixLigneFactureRsp>();
            caldelixLigneFactureRsp key = default;
            // The scan starts from an exact match on line index 0. If no line with index 0 exists,
            // the list is empty.
            short indexFirst = 0;

            // On récupère les enregistrements
            caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetEqual, 0, ref key, numFichier, cabinet, indexFacture, indexFirst);
            // Stops at the first record whose file number or invoice index differs. The practice
            // is not compared, because the file already belongs to one practice.
            while (caldelixError == CaldelixErrorEnum.Success && numFichier == key.NumeroFichier && key.IndexFacture == indexFacture)
            {
                liste.Add(key);
                key = default;
                // GetNext moves from the current position; the key arguments do not select the
                // record.
                caldelixError = caldelixFile.Index(CaldelixNetLib.Btrieve.CaldelixOperationEnum.GetNext, 0, ref key, numFichier, cabinet, indexFacture, indexFirst);
                indexFirst = key.IndexLigne;
            }

            // On ferme le fichier
            caldelixFile.Close();

            // Converted after the file is closed. With no lines found, this gives an empty list,
            // not null.
            return liste.ListeConversionCaldelixToNet<caldelixLigneFactureRsp, LigneFactureRspV3>();

        }

        /// <summary> Crée le fichier <paramref name="fileName"/> </summary>
        /// <param name="fileName"> Le nom du fichier a créer </param>
        private CaldelixErrorEnum CreateFileLigneFacture(string fileName)
        {
            // On prépare le fichier des lignes de facture
            var caldelixFile = new CaldelixFileBase<caldelixLigneFactureRsp>(fileName, this._logger);

            // The record length comes from the marshalled line struct and must match it.
            caldelixFileSpec fileSpec = default;
            fileSpec.Length = (short)Marshal.SizeOf(typeof(caldelixLigneFactureRsp));
            fileSpec.PageSize = 4096;
            // One index built from four segments: the first three are flagged as segment parts and
            // the last ends the key.
            fileSpec.NumberIndex = 1;// 1 index numero de fichier (unique)
            fileSpec.NumberRecords = 0;
            // Positions are 1-based byte offsets: file number in bytes 1 to 4, practice in 5 to 6,
            // invoice index in 7 to 8 and line index in 9 to 10, for a 10-byte key.
            fileSpec.arKeys = new caldelixKey[]
                                     {
                                         new caldelixKey
                                             {
                                                 Position = 1,
                                                 Length = 4,
                                                 IndexFlag = (short)FileIndexFlag.NumberedAccessFileSpecificationKeysUserKeyNumberOfDuplicatesAllowedSegmentKey,
                                                 Type = (byte)FileIndexType.Unsigned,
                                                 Total = 0,
                                                 NumKey = 0
                                             },
                                         new caldelixKey
                                             {
                                                 Position = 5,
                                                 Length = 2,
                                                 IndexFlag = (short)FileIndexFlag.NumberedAccessFileSpecificationKeysUserKeyNumberOfDuplicatesAllowedSegmentKey,
                                                 Type = (byte)FileIndexType.Unsigned,
                                                 Total = 0,
                                                 NumKey = 0
                                             },
                                          new caldelixKey
                                             {
                                                 Position = 7,
                                                 Length = 2,
                                                 IndexFlag = (short)FileIndexFlag.NumberedAccessFileSpecificationKeysUserKeyNumberOfDuplicatesAllowedSegmentKey,
                                                 Type = (byte)FileIndexType.Unsigned,
                                                 Total = 0,
                                                 NumKey = 0
                                             },
                                         new caldelixKey
                                             {
                                                 Position = 9,
                                                 Length = 2,
                                                 IndexFlag = (short)FileIndexFlag.NumberedAccessFileSpecificationKeysNullKey,
                                                 Type = (byte)FileIndexType.Unsigned,
                                                 Total = 0,
                                                 NumKey = 0
                                             },
                                     };
            // Returns the Btrieve status for the caller to check.
            return caldelixFile.CreateNewFile(fileSpec);
        }
    }
}
