/*
 * Loads the bridge acts for the current user by sending the bridge CCAM codes from
 * ActesTableBaseCCAM to the act parameter service in one call, then merging each returned act onto
 * a copy of the base act for its code. Codes with no returned act keep the base act unchanged.
 * GetDataAsync keeps the merged list in LActes and only reloads it through RefreshDataAsync when
 * that list is null or empty. RefreshDataAsync logs the outcome and returns a status code, and
 * DecryptColor turns stored color integers into hex strings.
 */
#region Using

using AssistantContext;
using Cyvelix.WebApi.Client.Services;
using CalbeVo.Diagnostic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using BridgeToolLib.Model;
using System.Drawing;

#endregion

namespace BridgeToolLib.Data
{
    /// <summary>
    /// Interface avec la base de données CyvelixV3
    /// </summary>
    public class CyvelixV3DataFactory : IDataProvider
    {
        #region Variables

        private readonly IActeParamService _acteParamService;

        private readonly IContext _context;
        private readonly ILogManager _logger;
        /// <summary>
        /// Cached result of the last load. It is set to null after a failed load, so the next
        /// GetDataAsync call tries again.
        /// </summary>
        private List<ActeElementCCAM> LActes;

        #endregion

        #region Constructeur

        /// <summary>
        /// Consrtucteur
        /// </summary>
        /// <param name="context">Contexte Cyvelix</param>
        /// <param name="logger">Gestionnaire de log</param>
        /// <param name="acteParamService">Service d'accès aux données des actes</param>
        public CyvelixV3DataFactory(IContext context, ILogManager logger,IActeParamService acteParamService)
        {
            _context = context;
            _logger = logger;
            _acteParamService = acteParamService;
        }

        #endregion

        #region Méthodes


        /// <summary>
        /// Récupère les actes d'un bridge
        /// </summary>
        /// <returns>Liste d'actes</returns>
        public async Task<List<ActeElementCCAM>> GetDataAsync()
        {
            // An empty list counts as not loaded, so a user with no matching acts triggers a new
            // query on every call.
            if (LActes == null || LActes.Count == 0)
            {
                await this.RefreshDataAsync();

            }           
            return LActes;
        }

        /// <summary>
        /// Rafraichit les données d'un bridge
        /// </summary>
        /// <returns>Code retour</returns>
        public async Task<int> RefreshDataAsync()
        {
            try
            {
                _logger.Debug("BridgeToolDAL - GetData() - Récupération des données d'actes de la base CyvelixV3 pour le cabinet: " + _context.IDUtilisateur.ToString());

                _logger.Debug("BridgeToolDAL - GetData() - Patient CSS: " + (_context.PatientStatus == PatientStatus.CSS ? "Oui" : "Non"));

                // Replaces the cache even when the new list is empty.
                LActes = await GetDataFromDBAsync();

                if (LActes.Count() > 0)
                {
                    _logger.Debug("BridgeToolDAL - GetData() - Liste des actes de CyvelixV3 - Nombre d'actes trouvés : " + LActes.Count().ToString());

                    foreach (ActeElementCCAM row in LActes)
                    {
                        _logger.Debug("BridgeToolDAL - GetData() - Acte enregistré dans la liste : " + row.CodeCCAM.ToString() + " - " + row.RefActe + " - " + row.Libelle);                       
                    }

                    _logger.Debug("OK");

                    // A positive count means success. Callers can tell it apart from the negative
                    // error codes below.
                    return LActes.Count();

                }
                else if (LActes == null)
                {
                    _logger.Error("BridgeToolDAL - GetData() - Une erreur s'est produite dans la méthode CaldelixNetDALManager.ActesRepo.getActesFromCodes.");

                    return -1;
                }
                else
                {
                    // An empty list returns -2. The cache stays empty, so the next GetDataAsync
                    // reloads.
                    _logger.Info("BridgeToolDAL - GetData() - Des actes sont manquants ou aucun acte n'a été trouvé dans la base Cyvelix.");

                    return -2;
                }
            }
            catch (Exception e)
            {
                _logger.Error("BridgeToolDAL - GetData() - Erreur lors du chargement des données des actes depuis la base CyvelixV3 - " + e.Message);

                _logger.Info("BridgeToolDAL - GetData() - Chargement des données de démo pour les actes de bridges.");
                // Clears the cache after an exception so the next GetDataAsync call reloads
                // instead of returning partial data.
                LActes = null;

                return -3;
            }
        }

        #endregion     

        #region Méthode Général

        /// <summary>
        /// Récupère tous les actes de la xml de base merge avec la base de donnée
        /// </summary>
        /// <returns></returns>
        public async Task<List<ActeElementCCAM>> GetDataFromDBAsync()
        {
            List<ActeElementCCAM> Lreturn = new List<ActeElementCCAM>();

            List<string>  codesCCAM = ActesTableBaseCCAM.GetBridgeActesCodes();
            // One service call covers all codes. Results are then split per code in memory, and
            // the output order follows codesCCAM.
            var actes = await _acteParamService.GetActesByCodesAsync(_context.IDUtilisateur, codesCCAM.ToArray());
            // A code matches when both sides are equal after Trim and ToLowerInvariant, so "
            // hbld001 " matches "HBLD001". If a code matches several service acts, each one
            // becomes its own entry.
            foreach (var Code in codesCCAM)
            {
                //Récupère tous les actes avec la bonne methode 
                List<PeltaTro.EntitiesV3.ActeParamV3> actesForRef = actes.Where(acte => acte.DepassementCMU.CodeCCAM.Trim().ToLowerInvariant() == Code.Trim().ToLowerInvariant())?.ToList();

                //Si aucun acte n'est trouvé dans CYVELIX pour cette reférence
                if (actesForRef == null || actesForRef.Count == 0)
                {
                    //On rajoute l'acte de base dans la liste
                    Lreturn.Add(ActesTableBaseCCAM.getDataActeRefFromCode(Code));
                }
                else
                {
                    //on récupère l'acteBase en fonction du XMLB de Base.
                    var acteBase = ActesTableBaseCCAM.getDataActeRefFromCode(Code);
                    
                    //On trie dans chaque acte pour rajouter les informations Cyvelix    

                    actesForRef.ForEach(acteP =>
                    {
                        // When the base table has no act for this code, the service acts for it
                        // are dropped.
                        if (acteBase != null)
                        {
                            // Each service act is written onto its own copy from DeepCopy and
                            // never onto acteBase itself.
                            var DeepCopyActe = acteBase.DeepCopy();
                            DeepCopyActe.Libelle = acteP.NomActeParam;
                            // The amount is turned into text and parsed back with the current
                            // culture. If parsing fails, the tariff from the base act stays.
                            if (double.TryParse(acteP.MontantAdulte.ToString(), out double montantAdulte))
                            {
                                DeepCopyActe.TarifStandard = montantAdulte;
                            }
                            if (double.TryParse(acteP.DepassementCMU.MontantAdulteCMU.ToString(), out double tarifCmu))
                            {
                                DeepCopyActe.TarifCMU = tarifCmu;
                            }
                            // The text is matched against DepassementBridge names or numbers. If
                            // nothing matches, the base value stays.
                            if (Enum.TryParse(acteP.DepassementAdulte, out DepassementBridge depasEnum))
                            {
                                DeepCopyActe.Depassement = depasEnum;
                            }
                            DeepCopyActe.RefActe = acteP.CodeActeParam;
                            DeepCopyActe.CodeGraph =  acteP.CodeGraphique;
                            DeepCopyActe.CouleurActe = DecryptColor(acteP.CouleurActe);
                            // Both color fields come from the same stored value.
                            DeepCopyActe.CouleurActe2 = DecryptColor(acteP.CouleurActe);
                            Lreturn.Add(DeepCopyActe);
                        }
                    });
                }
            }

            return Lreturn;
        }
        /// <summary>
        /// Reads the stored value with red in its lowest byte and returns an opaque "#aarrggbb"
        /// string. For example, 255 (0x000000FF) gives R=0 and B=255, is swapped to red, and
        /// returns "#ffff0000". A null value, or one above int.MaxValue that fails int.TryParse,
        /// returns an empty string.
        /// </summary>
        public static string DecryptColor(uint? color)
        {
            
            //On cast l'unit en int
            if (color.HasValue && int.TryParse(color.ToString(), out int res))
            {
                //Codage d'une couleur.
                System.Drawing.Color storedColor = System.Drawing.Color.FromArgb(res);
                byte red = storedColor.R;
                byte blue = storedColor.B;
                byte green = storedColor.G;
                // The three-argument FromArgb swaps red and blue and sets alpha to 255, so any
                // alpha in the stored value is discarded.
                var displayColor = System.Drawing.Color.FromArgb(blue, green, red);

                // For a color built this way, Name gives eight lowercase hex digits in alpha, red,
                // green, blue order.
                return "#" + displayColor.Name;
            }
            return string.Empty;
        }
        #endregion
    }
}
