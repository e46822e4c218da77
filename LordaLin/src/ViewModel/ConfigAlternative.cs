/*
 * Holds the data behind an alternative-treatment configuration. A BaseCCAM pairs a code with a
 * care basket and looks up its material once, when it is constructed. CorrespondanceCyvelix maps
 * one such base to a list of act references, and ConfigAlternative ties a base and an alternative
 * to a type and a location. The explicit conversions copy only the code and basket from the view
 * models into fresh BaseCCAM instances, so the material is recomputed rather than copied.
 */
using System;
using System.Collections.Generic;

namespace LordaLin.ViewModel
{
    public class BaseCCAM
    {
        public BaseCCAM(string codeCCAM, AssistantBiblioCCAMLib.Models.PanierDeSoin panier)
        {
            CodeCCAM = codeCCAM;
            Panier = panier;
            // Materiau is fixed here from the code through the static lookup, and all three
            // setters are private, so the code and material cannot drift apart later.
            Materiau = AlternativesDevisViewModel.GetMateriauFromCode(codeCCAM);
        }
        public string CodeCCAM { get; private set; }
        public AssistantBiblioCCAMLib.Models.PanierDeSoin Panier { get; private set; }
        public Materiau Materiau { get; private set; }
        public static explicit operator BaseCCAM(AlternativeCCAMViewModel alternative)
        {
            // Goes through the constructor with the source's code and basket, so the result has
            // its own freshly looked-up material.
            return new BaseCCAM(alternative.BaseCCAM.CodeCCAM, alternative.BaseCCAM.Panier);
        }
    }

    public class ElementParamActeCyvelix
    {
        public string RefActe { get; set; }
        public string Libelle { get; set; }
    }
    public class CorrespondanceCyvelix
    {
        public CorrespondanceCyvelix(string codeCCAM, AssistantBiblioCCAMLib.Models.PanierDeSoin panier)
        {
            BaseCCAM = new BaseCCAM(codeCCAM, panier);
        }
        public BaseCCAM BaseCCAM { get; private set; }
        /// <summary>
        /// The constructor does not set this list, so it is null until a caller assigns one.
        /// </summary>
        public List<ElementParamActeCyvelix> ActesCyvelix { get; set; }
    }

    public class ConfigAlternative
    {
        public ConfigType Type { get; set; }
        public int Localisation { get; set; }
        public BaseCCAM Base { get; set; }
        public BaseCCAM Alternative { get; set; }
        public string RefActeAlternative { get; set; }
        public string RefActeLibelle { get; set; }
        public bool AlternativeNonPratiquee { get; set; }
        public static explicit operator ConfigAlternative (ViewModel.ConfigurationViewModel configVM)
        {
            return new ConfigAlternative()
            {
                Type = configVM.Type,
                Localisation = configVM.Localisation,
                Base = new BaseCCAM(configVM.Base.CodeCCAM, configVM.Base.Panier),
                Alternative = new BaseCCAM(configVM.Alternative.CodeCCAM, configVM.Alternative.Panier),
                AlternativeNonPratiquee = configVM.AlternativeNonPratiquee,
                RefActeAlternative = configVM.RefActeAlternative,
                RefActeLibelle = configVM.RefActeLibelle
            };
        }

        /// <summary>
        /// Identity is Type, Localisation and the base code only. Two configurations that differ
        /// just in their alternative, act references or AlternativeNonPratiquee compare equal, so a
        /// set or dictionary keeps only one of them.
        /// </summary>
        public override bool Equals(object obj)
        {
            var equal = (obj as ConfigAlternative);
            return equal != null &&
                   Type == equal.Type &&
                   Localisation == equal.Localisation &&
                   Base.CodeCCAM == equal.Base.CodeCCAM;
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal objects always land in
            // the same bucket.
            return Type.GetHashCode() ^ Localisation.GetHashCode() ^ Base.CodeCCAM.GetHashCode();
        }
    }
}
