namespace BridgeToolLib.Model
{
    /// <summary>
    /// Role of a tooth in a bridge: a pillar (present tooth carrying the bridge) or an
    /// intermediate (pontic in place of a missing tooth). Indefini in a rule means any element.
    /// </summary>
    public enum BridgeElementType
    {
        Indefini = 0,
        Normal,
        Pilier,
        Inter,
        Dent
    }

    /// <summary>
    /// Material of a bridge element; GetCodeMateriau gives its stored code. Indefini in a rule
    /// means any material.
    /// </summary>
    public enum BridgeMateriau
    {
        Indefini = 0,
        Resine,
        Metal,
        Ceramometallique,
        Ceramoceramique,
        Precieu,
        Métal = Metal,
        Céramométal = Ceramometallique
    }

    /// <summary>
    /// What sets a bridge apart from a plain one; 0 is none.
    /// </summary>
    public enum BridgeSpecificite
    {
        Provisoire = 1,
        Colle,
        CeramoCeram,
        Precieux
    }

    /// <summary>
    /// Kind of a bridge act. Acts are sorted by this value. The n-th extra element of a material
    /// is found as the value 30 + n (ElemSupp1, ElemSupp2); from the third on, ElementSuppPlur. An
    /// extra element at an end of the bridge (2018 convention) is an ElemExt.
    /// </summary>
    public enum ActeType
    {
        InlayCore = 1,
        Base = 10,
        PilierSupp = 20,
        ElemSupp1 = 31,
        ElemSupp2 = 32,
        ElemSupp3Plus = 33,
        ElementSuppPlur = ElemSupp3Plus,
        ElemExt = 34,
        ElementSuppSing = ElemExt,
        Provisoire = 50,
        Couronne = 60
    }

    public enum ActeValidationRuleType
    {
        Definition,
        Configuration,
        Localisation,
        TypeElementRequis
    }

    /// <summary>
    /// Priority of a CCAM code among candidates for the same element; the highest sorts first.
    /// </summary>
    public enum CodePriority
    {
        High = 0,
        Haute = High,
        Moderate = 1
    }

    /// <summary>
    /// Care basket of an act, with the values of the assistant's PanierDeSoin.
    /// </summary>
    public enum PanierDeSoin
    {
        Sante100 = 1,
        Modere = 2,
        Libre = 3,
        PanierLibre = Libre
    }

    /// <summary>
    /// Overcharge of an act, named as the settings store it (DepassementAdulte); NaN is not set.
    /// </summary>
    public enum DepassementBridge
    {
        NaN = 0,
        NR,
        ED,
        FDC,
        ACTE,
        ISACTE,
        PACTEDemande,
        Depassement_autorise,
        Element_pris_en_charge
    }
}
