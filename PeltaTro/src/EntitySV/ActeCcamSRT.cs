/*
 * Plain data holder for a CCAM act. It holds act-level properties, then a list of ActiviteSRT, and
 * each ActiviteSRT holds its own PhaseSRT list. Only Activites starts filled, as an empty list;
 * every other reference property stays null until a reader sets it.
 */
using System;
using System.Collections.Generic;
using PeltaTro.GroupeB2;

namespace PeltaTro.EntitySV
{
    /// <summary>
    /// A CCAM act as read from the SRT library (BeldaZo.Manager.SRTManager.GetActeCcamSRT) or from
    /// the web API (Cyvelix.WebApi.Client CcamSRTService): the act-level data, then its activities.
    /// </summary>
    public class ActeCcamSRT
    {
        public string Code { get; set; }
        public string LibelleCourt { get; set; }
        public string LibelleLong { get; set; }
        public ICodeLibelle TypeActe { get; set; }
        public IEnumerable<string> ProceduresIncluantActe { get; set; }
        public string ConditionsGenerales { get; set; }
        public string Notes { get; set; }
        public IEnumerable<string> ActesIncompatibles { get; set; }
        public EnumSexeCompatible SexeCompatible { get; set; }
        public IEnumerable<string> Arborescence { get; set; }
        /// <summary>
        /// The nullable dates let a missing creation or end date stay null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DateCreation { get; set; }
        public DateTime? DateFin { get; set; }
        public ICodeLibelle CodeRemboursement { get; set; }
        public bool EstSousmisEntentePrealable { get; set; }
        public IEnumerable<ICodeLibelle> CodesExonerationTM { get; set; }
        public IEnumerable<ICodeLibelle> NaturesAssurance { get; set; }
        public ICodeLibelle CompatibiliteFraisDeplacement { get; set; }
        public IEnumerable<string> CodesForfaitCMUCompatibles { get; set; }
        /// <summary>
        /// Initialised so that callers can add activities or enumerate them without a null check,
        /// unless someone assigns null.
        /// </summary>
        public List<ActiviteSRT> Activites { get; set; } = new List<ActiviteSRT>();
    }
}
