/*
 * Defines data carriers used around devis handling. Three COM-visible structs expose flat public
 * fields copied field by field from PeltaTro link and devis types, so COM clients can use them
 * without those library types. The two devis structs convert in both directions. LigneDevisData
 * pairs a devis line ID with its tooth numbers, and LigneDevisAlternativeData adds a
 * ConfigAlternative.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;
using Cyvelix.Presentation;

namespace CybeNo
{
    /// <summary>
    /// Flat, COM-visible copy of a PeltaTro BridgeInfo, built by FromBridgeInfo.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct XBridgeInfo
    {
        [System.Runtime.InteropServices.ComVisible(true)]
        public string Id;
        [System.Runtime.InteropServices.ComVisible(true)]
        public string NameB;
        [System.Runtime.InteropServices.ComVisible(true)]
        public string Company;
        [System.Runtime.InteropServices.ComVisible(true)]
        public string PathB;

        /// <summary>
        /// Tolerates null: a null input gives a struct whose four strings are all null. Note the
        /// renames from Name to NameB and from BridgePath to PathB.
        /// </summary>
        public static XBridgeInfo FromBridgeInfo(PeltaTro.Link.BridgeInfo infbridge)
        {
            return new XBridgeInfo
            {
                Id = infbridge?.Id,
                Company = infbridge?.Company,
                NameB = infbridge?.Name,
                PathB = infbridge?.BridgePath
            };
        }
    }
    public class LigneDevisData
    {
        /// <summary>
        /// The default empty list is replaced by whatever the constructor receives, so the property
        /// holds the caller's own list, which may be null.
        /// </summary>
        public List<int> NumerosDents { get;  set; } = new List<int>();

        public  LigneDevisData ( int ligneDevisId, List<int> numsDents)
        {
            LigneDevisID = ligneDevisId;
            NumerosDents = numsDents;
        }
        public int LigneDevisID { get; set; }
    }
    public class LigneDevisAlternativeData : LigneDevisData
    {
        /// <summary>
        /// Only adds the alternative configuration; the base constructor stores the ID and tooth
        /// numbers.
        /// </summary>
        public LigneDevisAlternativeData (int ligneDevisId, List<int> numsDents, LordaLin.ViewModel.ConfigAlternative confAlternative) : base(ligneDevisId, numsDents)
        {
            ConfAlternative = confAlternative;
        }
        public LordaLin.ViewModel.ConfigAlternative ConfAlternative { get; set; }
    }
    /// <summary>
    /// COM-visible mirror of PeltaTro's DevisInfo, with the same five fields.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct XDevisExtraInfo
    {
        [System.Runtime.InteropServices.ComVisible(true)]
        public int DevisID;

        [System.Runtime.InteropServices.ComVisible(true)]
        public int PractitionerIndex;

        [System.Runtime.InteropServices.ComVisible(true)]
        public int PatientId;

        [System.Runtime.InteropServices.ComVisible(true)]
        public int DevisIndex;

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Title;

        /// <summary>
        /// Both operators copy the same five fields, so a conversion followed by its reverse
        /// returns those values unchanged. Because they are explicit, each needs a cast at the call
        /// site.
        /// </summary>
        public static explicit operator XDevisExtraInfo(PeltaTro.Devis.DevisInfo extraInfDevis)
        {
            return new XDevisExtraInfo
            {
                DevisID = extraInfDevis.DevisID,
                PractitionerIndex = extraInfDevis.PractitionerIndex,
                PatientId = extraInfDevis.PatientId,
                DevisIndex = extraInfDevis.DevisIndex,
                Title = extraInfDevis.Title
            };
        }

        public static explicit operator PeltaTro.Devis.DevisInfo(XDevisExtraInfo xDevisExtra)
        {
            return new PeltaTro.Devis.DevisInfo
            {
                DevisID = xDevisExtra.DevisID,
                PractitionerIndex = xDevisExtra.PractitionerIndex,
                PatientId = xDevisExtra.PatientId,
                DevisIndex = xDevisExtra.DevisIndex,
                Title = xDevisExtra.Title
            };
        }
    }
    /// <summary>
    /// COM-visible mirror of PeltaTro's DevisPropositionInfo, with the same four fields.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct XDevisPropositionExtraInfo
    {
        [System.Runtime.InteropServices.ComVisible(true)]
        public int PropositionID;
        [System.Runtime.InteropServices.ComVisible(true)]
        public int indexProposition;
        [System.Runtime.InteropServices.ComVisible(true)]
        public int DevisID;
        [System.Runtime.InteropServices.ComVisible(true)]
        public string Title;
        /// <summary>
        /// Uses the same field-by-field copy as XDevisExtraInfo for the four proposition fields,
        /// keeping the lower-case indexProposition name on both sides.
        /// </summary>
        public static explicit operator XDevisPropositionExtraInfo(PeltaTro.Devis.DevisPropositionInfo extraInfPDevis)
        {
            return new XDevisPropositionExtraInfo
            {
                PropositionID=extraInfPDevis.PropositionID,
                indexProposition=extraInfPDevis.indexProposition,
                DevisID= extraInfPDevis.DevisID,
                Title= extraInfPDevis.Title
            };
        }

        public static explicit operator PeltaTro.Devis.DevisPropositionInfo (XDevisPropositionExtraInfo xDevisPExtra)
        {
            return new PeltaTro.Devis.DevisPropositionInfo
            {
                PropositionID = xDevisPExtra.PropositionID,
                indexProposition = xDevisPExtra.indexProposition,
                DevisID = xDevisPExtra.DevisID,
                Title = xDevisPExtra.Title
            };
        }
    }
}
