/*
 * Keeps a local JSON store of news items on disk and applies the user's reactions, read from
 * rendered HTML, to that store. Both lists live in static fields shared by every instance and by
 * NewsManager. Each operation edits listeDynamikActuLocal in memory and then rewrites the whole
 * file. The favourite methods read and write the same file as the plain ones, so a favourite is
 * just an entry flagged IsFavoris. The Ajouter and Delete methods reload the list from disk before
 * editing it, while Update, Archiver and Desactiver work on whatever the static field already
 * holds.
 */
using CalbeVo.Diagnostic;
using PeltaTro.DynamikActu;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Manager_Dynamik
{
    public class ManagerActu : IManagerActu
    {
        private readonly ILogManager _logger;
        private readonly IRequeteur _requeteur;        
        private readonly IPathService _pathService;
        /// <summary>
        /// Fetched items; TraiteHtmlContent indexes this list by CurrentActu, and NewsManager
        /// compares its Ids with the local list.
        /// </summary>
        public static List<DynamikActu> ListContenu;
        /// <summary>
        /// In-memory copy of the local file; it is null until first loaded or assigned, and each
        /// getter replaces it wholesale.
        /// </summary>
        public static List<DynamikActuLocal> listeDynamikActuLocal;


        public ManagerActu(ILogManager logManager, IRequeteur requeteur, IPathService pathService)
        {
            _logger = logManager;
            _requeteur = requeteur;            
            _pathService = pathService;
        }


        /// <summary>
        /// Delegates the download to the requeteur and returns its result; any exception is logged
        /// and yields false.
        /// </summary>
        public async Task<bool> GetContenuWebDynamik(int IdPoste)
        {
            bool ret = false;
            try
            {
                _logger.Info("Démarrage de la récupération des news sur le web");
                ret = await _requeteur.RecupererListItem(IdPoste);
                _logger.Info("Fin de la récupération des news sur le web avec le résultat " + ret);
                return ret;
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de récupérer des news", ex);
                return ret;                
            }
        }

        /// <summary>
        /// Upserts by Id: it removes the entry with the same Id and appends the new object, so the
        /// updated entry moves to the end. When nothing matches, Find returns null and
        /// List.Remove(null) just returns false. The file is then rewritten from memory without
        /// being reloaded first.
        /// </summary>
        public void UpdateDynamikActu(DynamikActuLocal dynamikActu)
        {
            try
            {
                if (listeDynamikActuLocal == null)
                {
                    listeDynamikActuLocal = new List<DynamikActuLocal>() { dynamikActu };
                }
                else
                {
                    listeDynamikActuLocal.Remove(listeDynamikActuLocal.Find(i => i.Id == dynamikActu.Id));
                    listeDynamikActuLocal.Add(dynamikActu);
                }
                SaveListDynamikLocalActu(listeDynamikActuLocal);
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de mettre à jour la dynamikActu", ex.InnerException?.ToString() ?? ex.ToString());
            }

        }

        /// <summary>
        /// Reloads the list from disk first. When the getter returns null (file missing or empty),
        /// it starts a fresh one-item list; otherwise a known Id goes through UpdateDynamikActu and
        /// a new Id is appended.
        /// </summary>
        public void AjouterLocalDynamikActu(DynamikActuLocal dynamikActu, int idposte)
        {
            try {
                if (GetListDynamikLocalActu(1) != null)
                {
                    // This relies on the getter having just reassigned listeDynamikActuLocal, so
                    // Find sees the on-disk contents.
                    if(listeDynamikActuLocal.Find(i => i.Id == dynamikActu.Id) != null)
                    {
                        UpdateDynamikActu(dynamikActu);
                    }
                    else
                    {
                        listeDynamikActuLocal.Add(dynamikActu);
                        SaveListDynamikLocalActu(listeDynamikActuLocal);
                    }                     
                }
                else {
                    listeDynamikActuLocal = new List<DynamikActuLocal>() { dynamikActu };
                    SaveListDynamikLocalActu(listeDynamikActuLocal);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible d'ajouter la dynamikActu", ex.InnerException?.ToString() ?? ex.ToString());
            }            
        }

        public void ArchiverLocalDynamikActu(DynamikActuLocal dynamikActu, int idposte)
        {
            try
            {
                if (listeDynamikActuLocal == null)
                {
                    listeDynamikActuLocal = new List<DynamikActuLocal>() { dynamikActu };
                }
                else
                {
                    listeDynamikActuLocal.Remove(listeDynamikActuLocal.Find(i => i.Id == dynamikActu.Id));
                    listeDynamikActuLocal.Add(dynamikActu);
                }
                SaveListDynamikLocalActu(listeDynamikActuLocal);
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible d'archiver la dynamikActu", ex.InnerException?.ToString() ?? ex.ToString());
            }
        }

        public void DesactiverLocalDynamikActu(DynamikActuLocal dynamikActu, int idposte)
        {
            try
            {
                // Mutates the caller's object before storing it, so the caller also sees IsActif
                // as false, and the list holds that same instance.
                dynamikActu.IsActif = false;
                if (listeDynamikActuLocal == null)
                {
                    listeDynamikActuLocal = new List<DynamikActuLocal>() { dynamikActu };
                }
                else
                {
                    listeDynamikActuLocal.Remove(listeDynamikActuLocal.Find(i => i.Id == dynamikActu.Id));
                    listeDynamikActuLocal.Add(dynamikActu);
                }
                SaveListDynamikLocalActu(listeDynamikActuLocal);
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible d'archiver la dynamikActu", ex.InnerException?.ToString() ?? ex.ToString());
            }
        }

        /// <summary>
        /// Returns null when the file did not exist; the folder and an empty file are created
        /// first. Otherwise it replaces the static list with the file contents and returns it. An
        /// existing but empty file deserializes to null, which makes AddRange throw, so that case
        /// also ends in the catch that returns null.
        /// </summary>
        public List<DynamikActuLocal> GetListDynamikLocalActu(int IdPoste)
        {
            try
            {
                if (!File.Exists(PathManager.PathDirectoryLocalData + "ListDynamikActuLocal.json"))
                {
                    _pathService.CreateDirectory();
                    // Dispose releases the handle from File.Create at once, so a later
                    // StreamWriter can open the same path.
                    File.Create(PathManager.PathDirectoryLocalData + "ListDynamikActuLocal.json").Dispose();
                    return null;
                }

                listeDynamikActuLocal = new List<DynamikActuLocal>();
                using (TextReader reader = new StreamReader(PathManager.PathDirectoryLocalData + "ListDynamikActuLocal.json"))
                {
                    var json = reader.ReadToEnd();
                    listeDynamikActuLocal.AddRange(JsonConvert.DeserializeObject<List<DynamikActuLocal>>(json));
                }

                return listeDynamikActuLocal;
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de récupérer la liste des dynamikActus Local", ex);
                return null;
            }
        }

        /// <summary>
        /// StreamWriter truncates the existing file, so the whole file is replaced by the
        /// serialized list each time; any failure is logged and reported as false.
        /// </summary>
        public bool SaveListDynamikLocalActu(List<DynamikActuLocal> listDynamik)
        {
            try
            {
                var json = JsonConvert.SerializeObject(listDynamik);
                using (TextWriter sw = new StreamWriter(PathManager.PathDirectoryLocalData + "ListDynamikActuLocal.json"))
                {
                    sw.Write(json)
                        ;
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de sauvegarder la liste des dynamik actus local", ex);
                return false;
            }
        }

        /// <summary>
        /// Flags the object as a favourite before storing it. The favourites getter reloads the
        /// full list into the static field, so the Id lookup and the append run against everything
        /// on disk, not only the favourites it returns. The result goes back to the same file.
        /// </summary>
        public void AjouterLocalDynamikActuFavoris(DynamikActuLocal dynamikActulocalFavoris, int idposte)
        {
            try
            {
                dynamikActulocalFavoris.IsFavoris = true;
                if (GetListDynamikLocalActuFavoris(1) != null)
                {
                    if (listeDynamikActuLocal.Find(i => i.Id == dynamikActulocalFavoris.Id) != null)
                    {
                        UpdateDynamikActu(dynamikActulocalFavoris);
                    }
                    else
                    {
                        listeDynamikActuLocal.Add(dynamikActulocalFavoris);
                        SaveListDynamikLocalActuFavoris(listeDynamikActuLocal);
                    }
                }
                else
                {
                    listeDynamikActuLocal = new List<DynamikActuLocal>() { dynamikActulocalFavoris };
                    SaveListDynamikLocalActuFavoris(listeDynamikActuLocal);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible d'ajouter la dynamikActu", ex.InnerException?.ToString() ?? ex.ToString());
            }
        }

        public void DeleteLocalDynamikActuFavoris(DynamikActuLocal dynamikActulocalFavoris, int idposte)
        {
            try
            {
                // Does nothing when the getter returns null (file missing or empty). Otherwise it
                // removes the matching Id from the full list and rewrites the file, even when
                // nothing matched.
                if (GetListDynamikLocalActuFavoris(1) != null)
                {
                    if (listeDynamikActuLocal.Find(i => i.Id == dynamikActulocalFavoris.Id) != null)
                    {
                        listeDynamikActuLocal.Remove(listeDynamikActuLocal.Find(i => i.Id == dynamikActulocalFavoris.Id));

                    }
                    SaveListDynamikLocalActuFavoris(listeDynamikActuLocal);
                }               
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible d'ajouter la dynamikActu", ex.InnerException?.ToString() ?? ex.ToString());
            }
        }
         
        /// <summary>
        /// Unlike GetListDynamikLocalActu, it does not return early on a newly created file; it
        /// reads it, gets null, and FindAll throws, so the catch returns null. On success the
        /// static field holds the full list, while only the entries with IsFavoris true are
        /// returned.
        /// </summary>
        public List<DynamikActuLocal> GetListDynamikLocalActuFavoris(int IdPoste)
        {
            try
            {
                if (!File.Exists(PathManager.PathDirectoryLocalData + "ListDynamikActuLocal.json"))
                {
                    _pathService.CreateDirectory();
                    File.Create(PathManager.PathDirectoryLocalData + "ListDynamikActuLocal.json").Dispose();
                }

                listeDynamikActuLocal = new List<DynamikActuLocal>();
                using (TextReader reader = new StreamReader(PathManager.PathDirectoryLocalData + "ListDynamikActuLocal.json"))
                {
                    listeDynamikActuLocal = JsonConvert.DeserializeObject<List<DynamikActuLocal>>(reader.ReadToEnd());
                }                
                return listeDynamikActuLocal.FindAll(i => i.IsFavoris==true);
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de récupérer la liste des dynamikActus Local favoris", ex);
                return null;
            }
        }

        /// <summary>
        /// Writes whatever list it gets to the same file as SaveListDynamikLocalActu, so passing
        /// only the favourites would leave just those in the file.
        /// </summary>
        public bool SaveListDynamikLocalActuFavoris(List<DynamikActuLocal> listDynamikFavoris)
        {
            try
            {
                var json = JsonConvert.SerializeObject(listDynamikFavoris);
                using (TextWriter sw = new StreamWriter(PathManager.PathDirectoryLocalData + "ListDynamikActuLocal.json"))
                {
                    sw.Write(json)
                        ;
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de sauvegarder la liste des dynamiks actus locals", ex);
                return false;
            }
        }

        /// <summary>
        /// Same upsert by Id as UpdateDynamikActu, saved through SaveListDynamikLocalActu; it does
        /// not set IsFavoris itself.
        /// </summary>
        public void UpdateDynamikActuFavoris(DynamikActuLocal dynamikActu)
        {
            try
            {
                if (listeDynamikActuLocal == null)//JSON File null ? on ajoute la nouvelle entrée
                {
                    listeDynamikActuLocal = new List<DynamikActuLocal>() { dynamikActu };
                }
                else
                {
                    //On supprime l'ancienne Dynamik...
                    listeDynamikActuLocal.Remove(listeDynamikActuLocal.Find(i => i.Id == dynamikActu.Id));
                    //puis on la rajoute pour réactualiser ses propriétés
                    listeDynamikActuLocal.Add(dynamikActu);
                }
                //Dans tous les cas, on sauvegarde le JSON
                SaveListDynamikLocalActu(listeDynamikActuLocal);
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de mettre à jour la dynamikActu Favoris", ex.InnerException?.ToString() ?? ex.ToString());
            }
        }

        public void CleanDynamikActu()
        {
            try
            {
                // Keeps an entry when its DateFin is still in the future or when it is not a
                // favourite, so only favourites past their DateFin are dropped. For example, a
                // favourite that ended yesterday is removed, while a non-favourite that ended
                // yesterday is kept. A null result from the getter is passed to the saver as is.
                SaveListDynamikLocalActu(GetListDynamikLocalActu(1)?.FindAll(i => (i.DateFin > DateTime.Now || (i.IsFavoris == false))));
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de nettoyer les dynamikActu", ex,false);
            }
        }
               

        /// <summary>
        /// Chooses the storage action from marker strings in the HTML, branching first on whether
        /// the Id at ListContenu[CurrentActu] is absent, stored as a favourite, or stored as a
        /// plain entry. A null local list counts as absent. The Id checked comes from ListContenu,
        /// while the stored object is built from da. Exceptions from indexing ListContenu are not
        /// caught here. Every path returns true, and a null HtmlContent changes nothing.
        /// </summary>
        public bool TraiteHtmlContent(string HtmlContent, DynamikActu da, int IdPoste, int CurrentActu)
        {
            if (HtmlContent != null)
            {
                //On n'a pas cet ID dans listeDynamikActuLocal pour l'ajouter
                if (listeDynamikActuLocal?.Find(i => i.Id == ListContenu[CurrentActu].Id) == null)
                {
                    // Inside this block, a dislike or a favourite marker returns at once. HTML
                    // with only likeGreen falls through and is added as a new entry, unless its
                    // text contains the survey phrase checked below.
                    if (HtmlContent.Contains("favorisYellow") || HtmlContent.Contains("likeGreen") || HtmlContent.Contains("dislikeRed"))
                    {
                        da.ContentData = HtmlContent;
                        //cas 1
                        if (HtmlContent.Contains("dislikeRed"))
                        {
                            DesactiverLocalDynamikActu(new DynamikActuLocal(da), IdPoste);
                            // Reloads the static list from disk after the write, so later lookups
                            // see the stored entry.
                            GetListDynamikLocalActu(IdPoste);
                            return true;
                        }
                        //cas 2
                        if (HtmlContent.Contains("favorisYellow"))
                        {
                            var dynamikActuLocalFavoris = new DynamikActuLocal(da);
                            // Stores the item as a favourite and then deactivates the same
                            // instance, so it ends up both IsFavoris and inactive.
                            AjouterLocalDynamikActuFavoris(dynamikActuLocalFavoris, IdPoste);
                            DesactiverLocalDynamikActu(dynamikActuLocalFavoris, IdPoste);
                            // Starts a fresh download without awaiting it, so true is returned
                            // before that task completes.
                            GetContenuWebDynamik(IdPoste);
                            return true;
                        }
                    }
                    //cas 3
                    if (HtmlContent.Contains("Questionnaire") && !HtmlContent.Contains("favorisYellow") && !HtmlContent.Contains("likeGreen") && HtmlContent.Contains("dislikeRed"))
                    {
                        da.ContentData = HtmlContent;
                        DesactiverLocalDynamikActu(new DynamikActuLocal(da), IdPoste);
                    }
                    //cas 6
                    else
                    if (da.ContentData?.Contains("à notre sondage") ?? false)
                    {
                        // ContentData is da's own text unless the marker block above replaced it
                        // with HtmlContent; a null ContentData counts as no match.
                        DesactiverLocalDynamikActu(new DynamikActuLocal(da), IdPoste);
                        GetListDynamikLocalActu(IdPoste);
                    }
                    else
                    {
                        // Any other absent item becomes a new local entry, which removes it from
                        // NewsManager's count.
                        AjouterLocalDynamikActu(new DynamikActuLocal(da), IdPoste);
                    }

                }
                else
                //On a cet ID dans listeDynamikActuLocal Favoris pour l'ajouter
                if (listeDynamikActuLocal?.Find(i => i.Id == ListContenu[CurrentActu].Id && i.IsFavoris == true) != null)
                {
                    //cas 4
                    if (HtmlContent.Contains("likeGreen"))
                    {
                        //Suppression du wishlisted au cas ou il serait présent
                        if (HtmlContent.Contains("favorisWhite"))
                        {
                            // Removing the favourite first takes the entry out of the file;
                            // UpdateDynamikActu then re-adds the entry built from da.
                            DeleteLocalDynamikActuFavoris(new DynamikActuLocal(da), IdPoste);
                        }
                        UpdateDynamikActu(new DynamikActuLocal(da));
                    }
                    //cas 5
                    else if (HtmlContent.Contains("dislikeRed"))
                    {
                        DesactiverLocalDynamikActu(new DynamikActuLocal(da), IdPoste);
                    }
                    //Rajout d'un troisième cas où la button Wishlisted est préssée
                    else if (HtmlContent.Contains("favorisWhite"))
                    {
                        // With favorisWhite and neither a like nor a dislike marker, the entry is
                        // removed from the file entirely.
                        DeleteLocalDynamikActuFavoris(new DynamikActuLocal(da), IdPoste);
                    }
                }

                //On a cet ID dans listeDynamikActuLocal pour l'ajouter
                else
                if (listeDynamikActuLocal?.Find(i => i.Id == ListContenu[CurrentActu].Id) != null)
                {
                    //cas 7
                    if (HtmlContent.Contains("dislikeRed"))
                    {
                        // For plain stored entries, a dislike deactivates the entry and reloads
                        // the list, as in the absent-item path.
                        DesactiverLocalDynamikActu(new DynamikActuLocal(da), IdPoste);
                        GetListDynamikLocalActu(IdPoste);
                    }
                    //cas 8
                    else
                    if (da.ContentData?.Contains("à notre sondage") ?? false)
                    {
                        DesactiverLocalDynamikActu(new DynamikActuLocal(da), IdPoste);
                        GetListDynamikLocalActu(IdPoste);
                    }
                    else
                    {
                        //Rajout d'un deuxième cas où la button Wishlist est préssée
                        if (HtmlContent.Contains("favorisYellow"))
                        {
                            // A yellow favourite marker first stores the favourite;
                            // UpdateDynamikActu then replaces that entry by Id with a fresh object
                            // built from da.
                            AjouterLocalDynamikActuFavoris(new DynamikActuLocal(da), IdPoste);
                        }
                        UpdateDynamikActu(new DynamikActuLocal(da));
                    }
                }
            }

            return true;
        }

        public void AddReadPostActu(int idposte, int idDynamik)
        {
            try
            {
                // Any exception thrown by this call is logged, not rethrown.
                _requeteur.AddReadDynamik(idposte, idDynamik);
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible d'ajouter la dynamikActu", ex.InnerException?.ToString() ?? ex.ToString());
            }
        }

    }

}
