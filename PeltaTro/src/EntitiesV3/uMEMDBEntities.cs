using System;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Types de données Btrieve
    /// </summary>
    public enum TypeDataBtrieve : int
    {
        /// <summary>
        /// Chaîne de caractères [0 to (n-1)]
        /// </summary>
        String = 0,
        /// <summary>
        /// Chaîne de caractères avec longeur [0 - 65535]
        /// </summary>
        LString = 10,
        /// <summary>
        /// Chaîne de caractères terminée par '\0' [0 to (n-2)]
        /// </summary>
        ZString = 11,
        /// <summary>
        /// Entier (Données en LSB First) [(n-(2,4,6,8))]
        /// </summary>
        Integer = 1,
        /// <summary>
        /// Réels simple précision IEEE
        /// </summary>
        Float = 2,
        /// <summary>
        /// Données Binaires en Unicode
        /// </summary>
        UBinary = 14,
        /// <summary>
        /// Entier à incrémentation automatique
        /// </summary>
        AutoIncrement = 15,
        /// <summary>
        /// En date [YYYYMMDD]
        /// </summary>
        Date = 3,
        /// <summary>
        /// En heure [HHMMSSHH]
        /// </summary>
        Time = 4,
        /// <summary>
        /// Donnée au format MMM-4 (Borland)
        /// </summary>
        Decimal = 5,
        /// <summary>
        /// Donnée au format V-10 (VisualBasic)
        /// </summary>
        Money = 6,
        /// <summary>
        /// Chaine de caractères 0, 1
        /// </summary>
        Logical = 7,
        /// <summary>
        /// Numérique US
        /// </summary>
        Numeric = 8,
        /// <summary>
        /// Value 9 sits between Numeric and NumericSTS; the members are not declared in numeric
        /// order, so never rely on declaration order.
        /// </summary>
        BFloat = 9,
        /// <summary>
        /// Données numériques
        /// </summary>
        NumericSTS = 17,
        /// <summary>
        /// Données numériques
        /// </summary>
        NumericCSA = 18,
        /// <summary>
        /// Données numériques
        /// </summary>
        Currency = 19,
        /// <summary>
        /// Donnée de type Timestamp en octet = 8
        /// </summary>
        Timestamp = 20
    }

    /// <summary>
    /// Bit flags combined to describe a key; for example Duplicate | Modifiable | Descending gives
    /// 0x43.
    /// </summary>
    [Flags]
    public enum BtrieveKeyFlag
    {
        /// <summary>
        /// This member is zero, so HasFlag(OldString1) is always true; compare it by equality.
        /// </summary>
        OldString1 = 0,
        /// <summary>
        /// Permettra les valeurs dupliquées
        /// </summary>
        Duplicate = 0x0001,
        /// <summary>
        /// L'indice pourra être modifié lors du Update
        /// </summary>
        Modifiable = 0x0002,
        /// <summary>
        /// Indice en mode binaire
        /// </summary>
        Binary = 0x0004,
        /// <summary>
        /// The remaining bits are 0x08 through 0x400; each member owns one bit, so any new member
        /// needs an unused power of two.
        /// </summary>
        Nullable = 0x0008,
        Segmented = 0x0010,
        ALTCOLSEQ = 0x0020,
        /// <summary>
        /// Pour classer les clef du plus fort au plus faible 
        /// </summary>
        Descending = 0x0040,
        /// <summary>
        /// RepeatDuplicate (0x80) and Duplicate (0x01) are separate bits and can both be set.
        /// </summary>
        RepeatDuplicate = 0x0080,
        Extended_Type = 0x0100,
        NullKeyAny = 0x0200,
        CaseInsensitive = 0x0400,
    }

    /// <summary>
    /// Backed by short, so a cast from an int outside the short range overflows.
    /// </summary>
    public enum ChoixCompareADRiCVBasePatient : short
    {
        Aucun = 0,
        ADRi = 1,
        CarteVitale = 2,
        BasePatient = 3
    }
}
