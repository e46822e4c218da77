/*
 * Models decision criteria: each CritereDecisionnel has a type, an optional minimum and maximum,
 * its possible values, and relations tying one of its value IDs to value IDs of other criteria.
 * Incompatibilite links a criterion to another criterion and to a list of that criterion's values.
 * Each class has a ShallowCopy and DeepCopy pair, and only CritereDecisionnel.DeepCopy rebuilds
 * its lists.
 */
using System;
using System.Collections.Generic;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Incompatibilité entre critère de décision donnée selon des valeurs précises
    /// </summary>
    public class Incompatibilite
    {
        public int CritereID { get; set; }
        public int RefCritereID { get; set; }
        /// <summary>
        /// There is no initializer here, so RefValeurs is null on a new Incompatibilite until it is
        /// assigned.
        /// </summary>
        public List<int> RefValeurs { get; set; }

        public Incompatibilite ShallowCopy()
        {
            return (Incompatibilite)MemberwiseClone();
        }

        public Incompatibilite DeepCopy()
        {
            return this.ShallowCopy();
        }
    }

    /// <summary>
    /// Critère décisionnel
    /// </summary>
    public class CritereDecisionnel
    {
        public int ID { get; set; }
        public string Libelle { get; set; } = string.Empty;
        /// <summary>
        /// Starts as NonIdendifie until a type is assigned.
        /// </summary>
        public CritereType Type { get; set; } = CritereType.NonIdendifie;
        /// <summary>
        /// Both bounds are nullable, so a criterion may have no minimum, no maximum, or neither.
        /// </summary>
        public int? ValeurMin { get; set; }
        public int? ValeurMax { get; set; }
        public List<CriterePossibleValeur> Valeurs { get; set; } = new List<CriterePossibleValeur>();
        public List<RelationValeurs> RelationsValeurs { get; set; } = new List<RelationValeurs>();

        public int? Defaut { get; set; }

        public CritereMaterial CritereMaterial { get; set; }

        public CritereDecisionnel ShallowCopy()
        {
            return (CritereDecisionnel)MemberwiseClone();
        }

        /// <summary>
        /// Gives the copy new Valeurs and RelationsValeurs lists filled with copies of each
        /// element. CritereMaterial stays the same reference, and a null list here throws
        /// NullReferenceException.
        /// </summary>
        public CritereDecisionnel DeepCopy()
        {
            CritereDecisionnel copy = this.ShallowCopy();

            copy.Valeurs = new List<CriterePossibleValeur>();
            this.Valeurs.ForEach(val => copy.Valeurs.Add(val.DeepCopy()));

            copy.RelationsValeurs = new List<RelationValeurs>();
            this.RelationsValeurs.ForEach(rel => copy.RelationsValeurs.Add(rel.DeepCopy()));

            return copy;
        }
    }
    /// <summary>
    /// Valeur possible d'un critère de décision
    /// </summary>
    public class CriterePossibleValeur
    {
        public int ParentCritereID { get; set; }
        public int IDValeur { get; set; }
        public string Valeur { get; set; }

        public CriterePossibleValeur ShallowCopy()
        {
            return (CriterePossibleValeur)MemberwiseClone();
        }

        public CriterePossibleValeur DeepCopy()
        {
            return this.ShallowCopy();
        }
    }

    /// <summary>
    /// Relation d'une valeur d'un critère de décision relativement aux valeurs des autres critères
    /// </summary>
    public class RelationValeurs
    {
        public int IDValeur { get; set; }
        public List<int> RefValeurs { get; set; } = new List<int>();

        public RelationValeurs ShallowCopy()
        {
            return (RelationValeurs)MemberwiseClone();
        }

        public RelationValeurs DeepCopy()
        {
            return this.ShallowCopy();
        }
    }
}
