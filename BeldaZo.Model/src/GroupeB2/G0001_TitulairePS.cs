using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Marks a property with its zero-based position in a data group so generic code can map group
    /// fields to object properties by index. The attribute can go on properties only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataInGroupSVAttribute : Attribute
    {
        // This is a positional argument
        private int index;
        /// <summary>
        /// Read-only position, fixed when the attribute is built. Each index must be unique within
        /// one class for the mapping to be unambiguous.
        /// </summary>
        public virtual int Index
        {
            get
            {
                return this.index;
            }
        }
        /// <summary>
        /// idx is the field position in the group, counted from 0 in this file.
        /// </summary>
        public DataInGroupSVAttribute(int idx)
        {
            this.index = idx;
        }
    }

    /// <summary>
    /// Titulaire de la carte PS
    /// </summary>
    public class G0001_TitulairePS : GroupeBase
    {
        /// <summary>
        /// Type de carte utilisée
        /// </summary>
        [DataInGroupSV(0)]
        public string TypeCarte { get; set; }
        /// <summary>
        /// Type de l'identification de la Carte
        /// </summary>
        [DataInGroupSV(1)]
        public string TypeID { get; set; }
        /// <summary>
        /// Numero d'identification du porteur de la carte
        /// </summary>
        [DataInGroupSV(2)]
        public string NumeroID { get; set; }
        /// <summary>
        /// Clé de vérification du numéro d'identification du porteur de la carte
        /// </summary>
        [DataInGroupSV(3)]
        public string CleNumeroID { get; set; }
        /// <summary>
        /// Code Civilite
        /// </summary>
        [DataInGroupSV(4)]
        public string CodeCivilite { get; set; }
        /// <summary>
        /// Nom d'exercice du PS
        /// </summary>
        [DataInGroupSV(5)]
        public string NomPS { get; set; }
        /// <summary>
        /// Prénom PS
        /// </summary>
        [DataInGroupSV(6)]
        public string PrenomPS { get; set; }
    }
}
