using System;

namespace PeltaTro.Sms
{
    /// <summary>
    /// An SMS template that belongs to one sender and is grouped under a ModelType.
    /// </summary>
    public class Model : Base
    {

        public Model()
        {
        }
        /// <summary>
        /// A null source leaves every field at its default value instead of throwing.
        /// </summary>
        public Model(Model m)
        {
            if (m == null)
                return;

            Id = m.Id;
            IdEmetteur = m.IdEmetteur;
            Text = m.Text;
            IsDefault = m.IsDefault;
            Name = m.Name;
            IsDeleted = m.IsDeleted;
            // Type is deep-copied, but its Models list holds the same Model instances as the
            // source.
            Type = m.Type == null ? null : new ModelType(m.Type);
        }
        public Model(dsSMS.tbModèlesRow m, ModelType type)
        {
            // The row keys are narrowed to int; values outside the int range overflow.
            Id = (int)m.Id;
            IdEmetteur = (int)m.IdEmetteur;
            IsDefault = m.ParDéfaut;
            Name = m.Name;
            Text = m.Texte;
            Type = type;
            IsDeleted = m.IsDeleted;
        }
        /// <summary>
        /// The ModelType built here has an empty Models list, so AllowDelete will be true through
        /// the null-or-count check only after the list is filled.
        /// </summary>
        public Model(dsSMS.tbModèlesRow m, dsSMS.tbTypeModèlesRow tm)
        {
            Id = (int)m.Id;
            IdEmetteur = (int)m.IdEmetteur;
            IsDefault = m.ParDéfaut;
            IsDeleted = m.IsDeleted;
            Name = m.Name;
            Text = m.Texte;
            Type = new ModelType(tm);
        }

        /// <summary>
        /// Identifiant du modèle
        /// </summary>
        public int? Id { get; set; }
        /// <summary>
        /// Identifiant de l'éméteur
        /// </summary>
        public int IdEmetteur { get; set; }

        /// <summary>
        /// Texte du modèle
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// true indique que c'est le modèle par défaut
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Nom du modèle
        /// </summary>
        public string Name { get; set; }

        public bool IsDeleted { get; set; }

       public ModelType Type { get; set; }

        /// <summary>
        /// A model can be deleted when its type is missing or removable, or when at least one other
        /// model of a non-removable type remains; for example Count 1 gives false and Count 2 gives
        /// true.
        /// </summary>
        public bool AllowDelete
        {
            get
            {
                return Type == null || Type.Removable // Si type pas défini, ou type est amovible
                    || Type.Models == null || Type.Models.Count > 1; // Si type est non amovible
                // il faut qu'il y ai deux modèles
            }
        }

        /// <summary>
        /// indique si l'Instance peut supporter le clonage
        /// </summary>
        public bool AllowClone
        { 
            get 
            {
                // Broadcast ("RMC") models cannot be cloned.
                return !IsBroadcast;
            }
        }

        public override string ToString()
        {
            // Returns null when Name is null.
            return Name;
        }

        /// <summary>
        /// Retourne vrai si le modèle est prévu pour un sms de Reccal multicritère
        /// </summary>
        public bool IsBroadcast
        {
            // Compares against the code that SmsType.ToString gives for MULTICRITERIA; the match
            // is case-sensitive.
            get { return Type != null && Type.TxtType == "RMC"; }
        }
    }
}
