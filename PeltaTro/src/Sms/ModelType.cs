using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Template category; TxtType holds the SmsType code.
    /// </summary>
    public class ModelType
    {
        public ModelType()
        {
        }

        /// <summary>
        /// A null source throws here, unlike Model(Model). The Models list is new, but the Model
        /// objects in it are shared.
        /// </summary>
        public ModelType(ModelType type)
        {
            Id = type.Id;
            TxtType = type.TxtType;
            Description = type.Description;
            DefaultText = type.DefaultText;
            Removable = type.Removable;
            AutoCreate = type.AutoCreate;
            Models = type.Models == null ? null : new List<Model>(type.Models);
        }

        /// <summary>
        /// Starts with an empty Models list; the caller fills it with the models of this type.
        /// </summary>
        public ModelType(dsSMS.tbTypeModèlesRow tm)
        {
            // The row key is narrowed to int.
            this.Id = (int)tm.Id;
            this.DefaultText = tm.DefaultText;
            this.Description = tm.Description;
            this.TxtType = tm.TxtType;
            this.Models = new List<Model>();
            this.AutoCreate = tm.AutoCreate;
            this.Removable = tm.Removable;
        }

        /// <summary>
        /// Identifiant du type de sms
        /// </summary>
        public int? Id { get; set; }
        /// <summary>
        /// Désignation du type de sms utilisé pour les rapports
        /// </summary>
        public string TxtType { get; set; }
        /// <summary>
        /// Description du type de sms
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Message par défaut
        /// </summary>
        public string DefaultText { get; set; }

        /// <summary>
        /// Indique si des modèles par défaut peuvent être crées automatiquement
        /// </summary>
        public bool AutoCreate { get; set; }

        /// <summary>
        /// Determine si l'utilisateur peut crée ou supprimer des modèles<br/>
        /// </summary>
        public bool Removable { get; set; }

        /// <summary>
        /// Liste des modèles contenus dans ce type
        /// </summary>
        public List<Model> Models { get; set; }

        /// <summary>
        /// Used as display text in lists; returns null when Description is null.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}
