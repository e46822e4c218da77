/*
 * Keeps one sender's SMS message templates and their types in memory, loaded as a dataset through
 * DataAccess, and writes edits back to it. Loading builds ModelType objects from the type table,
 * then attaches a Model to its type for each non-deleted template row, naming unnamed ones and
 * saving those names at once. SaveModel, SaveModels and DeleteModel first snapshot the dataset,
 * change rows through ChangeInDataset or DeleteInDataset and call DataAccess.MAJModèles. They then
 * reload or patch the in-memory objects, and any exception restores the snapshot and rebuilds the
 * types. Static helpers fetch fusion fields and replace placeholder tokens in a template's text
 * with their example values.
 */
using CalbeVo.Diagnostic;
using PeltaTro.Sms;
using OblaDor.Sms.Framework;
using OblaDor.Sms.XClient.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OblaDor.Sms.XClient.DAL
{
    public class ModelManager
    {
        /// <summary>
        /// Sender whose templates are read by LoadDataSet; it also appears in the log and error
        /// messages.
        /// </summary>
        private int _senderId;
        public int SenderId { get { return _senderId; } private set { _senderId = value; } }

        /// <summary>
        /// Rebuilt by BuildModel from dsPractModel; every Model made by GetModels is also put into
        /// its type's Models list.
        /// </summary>
        private List<ModelType> _types;

        /// <summary>
        /// Working dataset that edits go into and that is handed to DataAccess.MAJModèles.
        /// </summary>
        private dsSMS dsPractModel { get; set; }
        /// <summary>
        /// Copy taken by StartTransaction, which RollbackTransaction makes the working dataset
        /// again.
        /// </summary>
        private dsSMS rollbackPractModel { get; set; }

        /// <summary>
        /// Loads at once, so construction throws if the templates can't be read.
        /// </summary>
        public ModelManager(int idCyvelixPractitioner)
        {
            _senderId = idCyvelixPractitioner;
            LoadDataSet();
        }

        public void ForceReload()
        {
            LoadDataSet();
        }

        /// <summary>
        /// Replaces the working dataset with a fresh read and rebuilds Types; a non-blank message
        /// from DataAccess counts as failure even when a dataset comes back.
        /// </summary>
        private void LoadDataSet()
        {
            string dbMessage = "";
            dsPractModel = DataAccess.ChargeModèles(SenderId, ref dbMessage);
            if (!string.IsNullOrWhiteSpace(dbMessage) || dsPractModel == null)
                throw new Exception("Echec de la lecture des modèles pour le praticien (idjulie) " + SenderId + ". Erreur : " + dbMessage);
            else
                BuildModel();
        }

        /// <summary>
        /// Built on demand only while _types is null; once LoadDataSet has run it is already set.
        /// </summary>
        public List<ModelType> Types { get { if (_types == null) BuildModel(); return _types; } }

        /// <summary>
        /// Walks every template row, skips deleted rows and rows whose type id matches no loaded
        /// type, and links each new Model to its type both ways.
        /// </summary>
        private void GetModels()
        {
            List<Model> models = new List<Model>();
            // Per type text, the next number to give an unnamed template, starting at 1: two
            // unnamed rows of one type become "Modele 1" and "Modele 2".
            Dictionary<string, int> nameIndexes = new Dictionary<string, int>();
            foreach (ModelType type in Types)
                nameIndexes[type.TxtType] = 1;

            bool hasRenameModel = false;
            for (int i = 0; i < dsPractModel.tbModèles.Count(); i++)
            {
                dsSMS.tbModèlesRow dataModel = dsPractModel.tbModèles[i];
                var jType = Types.Find(t => t.Id == dataModel.TypeModèle);
                if (jType != null && dataModel.IsDeleted == false)
                {
                    if (String.IsNullOrWhiteSpace(dataModel.Name))
                    {
                        hasRenameModel = true;
                        dataModel.Name = "Modele " + nameIndexes[jType.TxtType];
                        nameIndexes[jType.TxtType]++;
                    }
                    Model m = new Model()
                    {
                        Id = (int)dataModel.Id,
                        IdEmetteur = (int)dataModel.IdEmetteur,
                        IsDefault = dataModel.ParDéfaut,
                        Name = dataModel.Name,
                        Text = dataModel.Texte,
                        Type = jType
                    };
                    models.Add(m);
                    if (jType.Models == null)
                        jType.Models = new List<Model>();
                    jType.Models.Add(m);
                }
            }

            // Generated names are written back at once; a failed write is only logged, so the
            // in-memory names stay while the database may keep blanks.
            if (hasRenameModel)
            {
                string dbMessage = "";
                if (DataAccess.MAJModèles(dsPractModel, ref dbMessage))
                    SmsLogManager.Log.Info("Les modèles ont été mis à jour pour le praticien (id cyvelix) " + SenderId);
                else
                    SmsLogManager.Log.Error("Les modèles n'ont pas pu être mis à jour pour le praticien (id cyvelix) " + SenderId + ". Erreur : " + dbMessage);
            }
        }


        /// <summary>
        /// Copies a Model into the working dataset and keeps one default per type. Returns true
        /// when the Model had no Id, whatever row was touched, so callers know its stored Id must
        /// be read back.
        /// </summary>
        private bool ChangeInDataset(Model m)
        {
            bool found = false;
            bool isCreation = m.Id.HasValue == false;
            bool wasDefault = false;
            bool newDefault = false;

            if (!isCreation)
                foreach (dsSMS.tbModèlesRow row in dsPractModel.tbModèles)
                    if (row.Id == m.Id.Value)
                    {
                        // wasDefault means the row loses its default flag, newDefault means it
                        // gains it; both stay false when the flag does not change.
                        wasDefault = row.ParDéfaut && !m.IsDefault;
                        newDefault = !row.ParDéfaut && m.IsDefault;

                        found = true;
                        row.IdEmetteur = m.IdEmetteur;
                        row.TypeModèle = m.Type.Id.Value;
                        row.Texte = m.Text;
                        row.ParDéfaut = m.IsDefault;
                        row.Name = m.Name;
                        row.IsDeleted = false;
                        row.UpdatedAt = DateTime.Now;
                        break;
                    }

            if (found == false)
            {
                // With no row matched by Id, a non-deleted row of the same type and name is reused
                // before a new row is made, so saving a new template twice under one name updates
                // one row.
                dsSMS.tbModèlesRow dlmRow = dsPractModel.tbModèles.FirstOrDefault(x => x.Name == m.Name && x.TypeModèle == m.Type.Id.Value && x.IsDeleted == false) ?? (dsSMS.tbModèlesRow)dsPractModel.tbModèles.NewRow();
                dlmRow.IdEmetteur = m.IdEmetteur;
                dlmRow.TypeModèle = m.Type.Id.Value;
                dlmRow.Texte = m.Text;
                dlmRow.ParDéfaut = m.IsDefault;
                dlmRow.Name = m.Name;
                dlmRow.IsDeleted = false;
                dlmRow.CreatedAt = dlmRow.UpdatedAt = DateTime.Now;

                // Only a row whose Id is not positive is added to the table and treated as a new
                // default; a reused stored row stays where it is.
                if (dlmRow.Id <= 0)
                {
                    newDefault = m.IsDefault;
                    dsPractModel.tbModèles.AddtbModèlesRow(dlmRow);
                }
            }
            // Example: a type holds A (default) and B. Saving B as default sets newDefault, so A
            // loses its flag; saving A as not default sets wasDefault, so the first other
            // non-deleted row, B, becomes default. A type left with one non-deleted row always has
            // it as default.
            if (wasDefault || newDefault)
            {
                var modelsOfType = dsPractModel.tbModèles.Where(x => x.TypeModèle == m.Type.Id.Value && x.IsDeleted == false);
                if (modelsOfType.Count() == 1)
                    modelsOfType.First().ParDéfaut = true;
                else if (wasDefault)
                    modelsOfType.First(x => x.Id != m.Id).ParDéfaut = true;
                else
                    modelsOfType.Where(x => x.Id > 0 && x.Id != m.Id).ToList().ForEach(x => x.ParDéfaut = false);
            }

            return isCreation;
        }

        /// <summary>
        /// Flags the row with the Model's Id as deleted instead of removing it and clears its
        /// default flag; returns false when the Model has no Id or no row matches.
        /// </summary>
        private bool DeleteInDataset(Model m)
        {
            if (m.Id.HasValue)
                foreach (dsSMS.tbModèlesRow row in dsPractModel.tbModèles)
                    if (row.Id == m.Id.Value)
                    {
                        row.ParDéfaut = false;
                        row.IsDeleted = true;
                        row.UpdatedAt = DateTime.Now;
                        return true;
                    }
            return false;
        }

        /// <summary>
        /// Types must exist before GetModels, which looks up each row's type in them; all earlier
        /// ModelType and Model objects are dropped.
        /// </summary>
        private void BuildModel()
        {
            _types = dsPractModel.tbTypeModèles.Select(tm => new ModelType(tm)).ToList();
            GetModels();
        }

        /// <summary>
        /// The snapshot covers only the in-memory dataset.
        /// </summary>
        private void StartTransaction()
        {
            rollbackPractModel = (dsSMS)dsPractModel.Copy();
        }

        private void RollbackTransaction()
        {
            // Model and ModelType objects handed out before the rollback are no longer part of
            // Types once it is rebuilt.
            dsPractModel = rollbackPractModel;
            BuildModel();
        }

        private void CommitTransaction()
        {

        }

        /// <summary>
        /// A creation reloads everything so the new row's stored Id shows up in Types; an update
        /// only copies Name and Text onto the cached Model, reloading when that Model is not
        /// cached. Any exception, including one from the reload, rolls back to the snapshot.
        /// </summary>
        public void SaveModel(Model m)
        {
            bool success = false;
            try
            {
                StartTransaction();
                var isCreate = ChangeInDataset(m);
                string dbMessage = "";
                if (DataAccess.MAJModèles(dsPractModel, ref dbMessage))
                {
                    if (isCreate)
                    {
                        LoadDataSet();
                    }
                    else
                    {
                        var jType = Types.Find(type => m.Type.Id == type.Id);
                        if (jType != null)
                        {
                            var jModel = jType.Models != null ? jType.Models.Find(model => model.Id == m.Id) : null;
                            if (jModel != null)
                            {
                                jModel.Name = m.Name;
                                jModel.Text = m.Text;
                            }
                            else
                                LoadDataSet();
                        }
                    }

                    success = true;
                }
                else
                    throw new Exception("Echec de l'enregistrement des données pour l'émetteur " + SenderId + ". Erreur : " + dbMessage);
            }
            finally
            {
                if (success)
                    CommitTransaction();
                else
                    RollbackTransaction();
            }
        }

        /// <summary>
        /// Applies every Model, then saves once, so one failure loses the whole batch. The result
        /// counts created Models, not all changed ones: three Models of which one has no Id return
        /// 1.
        /// </summary>
        public int SaveModels(List<Model> models)
        {
            bool isSuccess = false;
            try
            {
                StartTransaction();

                int changeCount = 0;
                foreach (Model m in models)
                    if (ChangeInDataset(m)) changeCount++;

                string dbMessage = "";
                isSuccess = DataAccess.MAJModèles(dsPractModel, ref dbMessage);
                // A non-blank message is treated as failure too, even when MAJModèles returned
                // true.
                if (!isSuccess || !string.IsNullOrWhiteSpace(dbMessage))
                    throw new Exception("Echec de l'enregistrement de l'ensemble des modèles du praticien (idjulie) " + SenderId);

                // Only creations need a reload, since their Ids come from the database.
                if (changeCount > 0)
                {
                    LoadDataSet();
                }
                return changeCount;
            }
            finally
            {
                if (isSuccess)
                    CommitTransaction();
                else
                    RollbackTransaction();
            }
        }

        /// <summary>
        /// Deleting a default Model first makes the first other Model in its type's cached list the
        /// default and saves that write on its own, before the deletion. ChangeInDataset then also
        /// clears the flag of the other stored rows of the type, the one being deleted included.
        /// </summary>
        public void DeleteModel(Model m)
        {
            StartTransaction();
            bool isSuccess = false;
            try
            {
                if (m.IsDefault)
                    if (m.Id.HasValue)
                    {
                        foreach (var other in m.Type.Models)
                            if (other.Id != m.Id.Value)
                            {
                                other.IsDefault = true;
                                ChangeInDataset(other);
                                break;
                            }

                        string dbMessage = "";
                        if (DataAccess.MAJModèles(dsPractModel, ref dbMessage))
                        {
                            // Marks the saved rows as unchanged in the dataset.
                            dsPractModel.AcceptChanges();
                        }
                        else
                        {
                            SmsLogManager.Log.Error("Une erreur s'est produite pendant la modification du modèle par défaut");
                            throw new ArgumentException("Le modèle par défaut n'a pas pu être changé");
                        }
                    }
                
                // The row is only flagged as deleted; a Model whose Id is missing or not in the
                // dataset ends in ArgumentException and a rollback.
                if (DeleteInDataset(m))
                {
                    string dbMessage = "";
                    if (DataAccess.MAJModèles(dsPractModel, ref dbMessage))
                    {
                        isSuccess = true;
                        dsPractModel.AcceptChanges();
                        // Rebuilding without a reload drops the deleted Model from Types, since
                        // GetModels skips deleted rows.
                        BuildModel();
                    }
                    else
                        throw new Exception("Echec de la suppression du modèle id " + m.Id + " du praticien " + SenderId + ". Erreur : " + dbMessage);
                }
                else
                {
                    SmsLogManager.Log.Error("Le modèle id " + m.Id + " n'a pas été trouvé et ne peut donc pas être supprimé");
                    throw new ArgumentException("Le modèle n'a pas été trouvé");
                }
            }
            finally
            {
                if (isSuccess)
                    CommitTransaction();
                else
                    RollbackTransaction();
            }
        }

        /// <summary>
        /// Returns an empty list when the lookup fails (after logging) or when no table comes back,
        /// so callers never get null.
        /// </summary>
        public static List<FusionField> GetFusionFieldsFromModelType(ModelType type)
        {
            List<FusionField> fields = new List<FusionField>();
            dsSMS.tbChampFusionDataTable fldTable;
            string dbMessage;
            if (!DataAccess.GetChampsFusionByModelType(type.TxtType, out fldTable, out dbMessage))
            {
                SmsLogManager.Log.Error("La récupération des champs de fusion a échoué pour le type " + type.TxtType + ". " + dbMessage);
            }
            else if (fldTable != null)
            {
                foreach (dsSMS.tbChampFusionRow row in fldTable.Rows)
                    fields.Add(new FusionField
                    {
                        Description = row.description,
                        Example = row.example,
                        Value = row.value
                    });
            }
            return fields;
        }

        /// <summary>
        /// Loads the fusion fields of the model's type from the database on each call.
        /// </summary>
        public static string FromModelToConcrete(Model model)
        {
            if (model == null || model.Type == null)
                throw new ArgumentException("Le modèle est vide ou n'est lié à aucun type");
            else
                return FromModelToConcrete(model, GetFusionFieldsFromModelType(model.Type));
        }

        /// <summary>
        /// Tokens are a pipe, an asterisk, word characters and a pipe. Each is replaced by the
        /// Example of the first field whose Value equals the whole token, and unknown tokens stay
        /// as they are: text "Hi |*X|" with a field of Value "|*X|" and Example "Y" gives "Hi Y".
        /// </summary>
        public static string FromModelToConcrete(Model model, List<FusionField> fusionFields)
        {
            Regex regex = new Regex(@"\|\*[\w]+\|");
            return regex.Replace(model.Text, m =>
            {
                foreach (FusionField fld in fusionFields)
                {
                    if (m.Value == fld.Value)
                    {
                        return fld.Example;
                    }
                }
                return m.Value;
            });
        }

        /// <summary>
        /// Looks for a Model of the "RMC" type named after the broadcast's QueryName. Without one
        /// it returns a new default Model with placeholder text and no Id, so SaveModel treats it
        /// as a creation; its Type is null when no "RMC" type is loaded.
        /// </summary>
        public Model CreateOrGetModelFromBroadcast(BroadcastMessage message)
        {
            Model foundModel = null;
            var rmcType = Types.Find(type => type.TxtType == "RMC");
            if (rmcType != null)
            {
                if (rmcType.Models != null)
                    foreach (var model in rmcType.Models)
                        if (model.Name == message.QueryName)
                        {
                            foundModel = model;
                            break;
                        }
            }
            if (foundModel == null)
            {
                foundModel = new Model
                {
                    IdEmetteur = SenderId,
                    IsDefault = true,
                    Text = "Ecrivez votre message",
                    Type = rmcType,
                    Name = message.QueryName
                };
            }
            return foundModel;
        }
    }
}
