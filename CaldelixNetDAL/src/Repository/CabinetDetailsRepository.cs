using System;
using System.Linq;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using CaldelixNetLib.Converter;
using CaldelixNetDAL.CaldelixNetException;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;
using System.IO;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Repository for the single practice detail record in FILE_CABDETAI_DAT; every operation opens
    /// the file, does one keyed access and closes it again.
    /// </summary>
    public class CabinetDetailsRepository : IGenericDataRepository<PeltaTro.EntitiesV3.CabinetDetails>
    {
        private readonly ILogManager _logger;

        internal CabinetDetailsRepository(ILogManager logger = null)
        {
            _logger = logger;
        }

        /// <summary>
        /// Retourne les détails du cabinet.
        /// </summary>
        /// <returns></returns>
        public PeltaTro.EntitiesV3.CabinetDetails GetCabinetDetails()
        {
            // Only the record with key 0 equal to 1 is ever read; a file holding the details under
            // another identifier returns null here.
            return getCabinetDetails(1);
        }

        /// <summary>
        /// Ajoute un nouveau détails de cabinet dans le fichier btrieve.<br/>
        /// Format du fichier: {0} => {CabinetDetails}.<br/>
        /// Le fichier se trouve dans le repertoire common.<br/>
        /// </summary>
        /// <returns></returns>
        public bool Add(PeltaTro.EntitiesV3.CabinetDetails item)
        {
            return Add(ref item);
        }

        /// <summary>
        /// Ajoute un nouveau détails de cabinet dans le fichier btrieve.<br/>
        /// l'objet "PeltaTro.EntitiesV3.CabinetDetails" est utilisé en paramètre entrant/sortant.<br/>
        /// Format du fichier: {0} => {CabinetDetails}.<br/>
        /// Le fichier se trouve dans le repertoire common.<br/>
        /// L'objet retourné contient la clé primaire IDCABINEDETAILS généré par le fichier Btrieve.
        /// </summary>
        /// <param name="item">Ce paramètre est utilisé en entrant/sortant</param>
        /// <returns></returns>
        public bool Add(ref PeltaTro.EntitiesV3.CabinetDetails item)
        {
            return addCabinetDetails(ref item);
        }

        /// <summary>
        /// Supprime les détails du cabinet dans le fichier btrieve.<br/>
        /// Format du fichier: {0} => {CabinetDetails}.<br/>
        /// Le fichier se trouve dans le repertoire common.<br/>
        /// Si l'objet est null, une exception est propagée.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(PeltaTro.EntitiesV3.CabinetDetails item)
        {
            return deleteCabinetDetails(item);
        }

        /// <summary>
        /// Met à jour le fichier btrieve détail du cabinet.<br/>
        /// Format du fichier: {0} => {CabinetDetails}.<br/>
        /// Le fichier se trouve dans le repertoire common.<br/>
        /// Si l'objet est null, une exception est propagée.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Update(PeltaTro.EntitiesV3.CabinetDetails item)
        {
            return updateCabinetDetails(item);
        }

        #region Méthodes privées

        /// <summary>
        /// Retourne un objet CabinetDetails rempli par rapport à un identifiant
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        PeltaTro.EntitiesV3.CabinetDetails getCabinetDetails(uint id)
        {
            CaldelixErrorEnum errorCode = CaldelixErrorEnum.NoError;
            InteropBtrieve.caldelixCabinetDetails caldelixCabDetails = new InteropBtrieve.caldelixCabinetDetails();
            var file = CaldelixNetDALManager.FILE_CABDETAI_DAT;
            // A missing file is treated as "no details yet" and yields null instead of letting
            // Open fail with an exception.
            if(File.Exists(file) == false)
                return null;     

            using (var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixCabinetDetails>(CaldelixNetDALManager.FILE_CABDETAI_DAT, _logger))
            {
                //Ouverture du fichier
                var resOpen = caldelixFile.Open();
                if (resOpen != (short)CaldelixErrorEnum.NoError)
                {
                    throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)resOpen, "Erreur getCabinetDetails: Open file " + CaldelixNetDALManager.FILE_CABDETAI_DAT);
                }

                //recherche
                errorCode = caldelixFile.Index(CaldelixOperationEnum.GetEqual, 0, ref caldelixCabDetails, id);

                // KeyNotFoundForExtended is the only status read as an absent record; any other
                // failure throws, so callers see null only for a missing file or missing key.
                if (errorCode == CaldelixErrorEnum.KeyNotFoundForExtended)
                {
                    caldelixFile.Close();
                    return null;
                }

                if (errorCode != CaldelixErrorEnum.NoError)
                {
                    caldelixFile.Close();
                    _logger?.Error("Erreur getCabinetDetails: get failed. " + errorCode.ToString());
                    throw CaldelixNetDALManager.GetCaldelixNetException(errorCode, "Erreur getCabinetDetails: get failed. " + errorCode.ToString());
                }

                caldelixFile.Close();
                // Conversion happens after Close; the struct is already filled and no longer needs
                // the file.
                return CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixCabinetDetails, PeltaTro.EntitiesV3.CabinetDetails>(caldelixCabDetails);
            }
        }

        /// <summary>
        /// Ajoute un enregistrement dans le fichier btrieve.<br/>
        /// Format du fichier {0} => {CabinetDetails}.<br/>
        /// Le fichier se trouve dans le repertoire common.<br/>
        /// /// Si l'objet est null, une exception est propagée.
        /// Cette méthode utilise l'objet en entrant pour mettre à jour la clé primaire btrieve dans l'objet passé en paramètre.
        /// </summary>
        /// <param name="cabDetails"></param>
        /// <returns>True: succes</returns>
        bool addCabinetDetails(ref PeltaTro.EntitiesV3.CabinetDetails cabDetails)
        {
            CaldelixErrorEnum errorCode = CaldelixErrorEnum.NoError;
            var caldelixDetails = CaldelixHelper.ConversionNetToCaldelix<PeltaTro.EntitiesV3.CabinetDetails,InteropBtrieve.caldelixCabinetDetails>(cabDetails);

            // A non-positive identifier after conversion is taken as a failed conversion, so the
            // caller must set CabinetDetailsId before adding; zero is rejected, never
            // auto-assigned here.
            if (caldelixDetails.CabinetDetailsId <= 0)
            {
                _logger?.Error("Erreur sur addCabinetDetails: echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException("Erreur sur addCabinetDetails: echec ConversionNetToCaldelix");
            }
            // This file handle is not in a using block, so every exit path below calls Close
            // explicitly; a new early return must do the same.
            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixCabinetDetails>(CaldelixNetDALManager.FILE_CABDETAI_DAT, _logger);
            var resOpen = caldelixFile.Open();
            if (resOpen != (short)CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur addCabinetDetails: Open file " + CaldelixNetDALManager.FILE_CABDETAI_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)resOpen, "Erreur addCabinetDetails: Open file " + CaldelixNetDALManager.FILE_CABDETAI_DAT);
            }

            //insert
            errorCode = caldelixFile.Index(CaldelixOperationEnum.Insert, ref caldelixDetails);

            if (errorCode != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur addCabinetDetails: insertion failed. " + errorCode.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(errorCode,"Erreur addCabinetDetails: insertion failed. " + errorCode.ToString());
            }

            caldelixFile.Close();
            return true;
        }

        /// <summary>
        /// Met à jour un enregsitrement dans le fichier BTrieve.<br/>
        /// Format du fichier {0} => {CabinetDetails}.<br/>
        /// Le fichier se trouve dans le repertoire common.<br/>
        /// Si l'objet est null, une exception est propagée.
        /// </summary>
        /// <param name="cabDetails"></param>
        /// <returns>True: succes</returns>
        bool updateCabinetDetails(PeltaTro.EntitiesV3.CabinetDetails cabDetails)
        {
            CaldelixErrorEnum errorCode = CaldelixErrorEnum.NoError;

            var caldelixDetails = CaldelixHelper.ConversionNetToCaldelix<PeltaTro.EntitiesV3.CabinetDetails, InteropBtrieve.caldelixCabinetDetails>(cabDetails);

            if (caldelixDetails.CabinetDetailsId <= 0)
            {
                _logger?.Error("Erreur sur updateCabinetDetails: echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException("Erreur sur updateCabinetDetails: echec ConversionNetToCaldelix");
            }

            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixCabinetDetails>(CaldelixNetDALManager.FILE_CABDETAI_DAT, _logger);
            var resOpen = caldelixFile.Open();
            if (resOpen != (short)CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateCabinetDetails: Open file " + CaldelixNetDALManager.FILE_CABDETAI_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)resOpen, "Erreur updateCabinetDetails: Open file " + CaldelixNetDALManager.FILE_CABDETAI_DAT);
            }

            //on recherche les détails de cabinet blindé via la clé 0
            var caldelixDetailsPourRecherche = new InteropBtrieve.caldelixCabinetDetails();//on crée un détail de cabinet vide pour la recherche
            errorCode = caldelixFile.Index(CaldelixOperationEnum.GetEqual, 0, ref caldelixDetailsPourRecherche,cabDetails.CabinetDetailsId);

            // Any status here, including a missing key, throws, so updating an identifier that is
            // not yet stored fails rather than inserting.
            if (errorCode != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateCabinetDetails: cabinet details non trouvé. " + errorCode.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(errorCode, "Erreur updateCabinetDetails: cabinet details non trouvé. " + errorCode.ToString());
            }

            //update
            errorCode = caldelixFile.Index(CaldelixOperationEnum.Update, 0, ref caldelixDetails, cabDetails.CabinetDetailsId);

            if (errorCode != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur updateCabinetDetails: update failed. " + errorCode.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(errorCode, "Erreur updateCabinetDetails: update failed. " + errorCode.ToString());
            }

            caldelixFile.Close();
            return true;
        }

        /// <summary>
        /// Deletes the record whose key 0 matches CabinetDetailsId; the identifier must be positive
        /// and the record must exist, otherwise an exception is thrown.
        /// </summary>
        bool deleteCabinetDetails(PeltaTro.EntitiesV3.CabinetDetails cabDetails)
        {
            CaldelixErrorEnum errorCode = CaldelixErrorEnum.NoError;
            var caldelixDetails = CaldelixHelper.ConversionNetToCaldelix<PeltaTro.EntitiesV3.CabinetDetails, InteropBtrieve.caldelixCabinetDetails>(cabDetails);

            if (caldelixDetails.CabinetDetailsId <= 0)
            {
                _logger?.Error("Erreur sur deleteCabinetDetails: echec ConversionNetToCaldelix");
                throw new ConversionNetToCaldelixException("Erreur sur deleteCabinetDetails: echec ConversionNetToCaldelix");
            }

            var caldelixFile = new CaldelixFileBase<InteropBtrieve.caldelixCabinetDetails>(CaldelixNetDALManager.FILE_CABDETAI_DAT, _logger);
            var resOpen = caldelixFile.Open();
            if (resOpen != (short)CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur deleteCabinetDetails: Open file " + CaldelixNetDALManager.FILE_CABDETAI_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)resOpen, "Erreur deleteCabinetDetails: Open file " + CaldelixNetDALManager.FILE_CABDETAI_DAT);
            }

            //on recherche les détails de cabinet blindé via la clé 0
            var caldelixDetailsPourRecherche = new InteropBtrieve.caldelixCabinetDetails();//on crée un détail de cabinet vide pour la recherche
            // Positioning on the record is required before a Delete; a missing record throws here,
            // so a double delete fails on the second call.
            errorCode = caldelixFile.Index(CaldelixOperationEnum.GetEqual, 0, ref caldelixDetailsPourRecherche, cabDetails.CabinetDetailsId);

            if (errorCode != CaldelixErrorEnum.NoError)
            {
                _logger?.Error("Erreur deleteCabinetDetails: cabinet details non trouvé. " + errorCode.ToString());
                caldelixFile.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(errorCode, "Erreur deleteCabinetDetails: cabinet details non trouvé. " + errorCode.ToString());
            }

            //delete
            if(errorCode == CaldelixErrorEnum.NoError)
                errorCode = caldelixFile.Index(CaldelixOperationEnum.Delete, 0, ref caldelixDetails, cabDetails.CabinetDetailsId);

            // KeyNotFoundForExtended after a successful positioning is still counted as success,
            // so a record vanishing between the two calls does not raise.
            switch (errorCode)
            {
                case CaldelixErrorEnum.NoError:
                case CaldelixErrorEnum.KeyNotFoundForExtended:
                    caldelixFile.Close();
                    return true;
                    
                default:
                    _logger?.Error("Erreur deleteCabinetDetails: cabinet details failed. " + errorCode.ToString());
                    caldelixFile.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(errorCode, "Erreur deleteCabinetDetails: cabinet details à supprimer failed. " + errorCode.ToString());
            }
        }
        #endregion
    }
}
