/*
 * Wraps a devis record for display. It copies the record's NumeroCabinet, NumeroClient,
 * NumeroDevis, date and propositions into read-only properties, and adds a selection flag that
 * raises change notifications. Two constructors accept different source records, and only the one
 * taking DevisV3WithExtraInfo sets Name. Label and FullName build short display strings from the
 * copied values.
 */
using AssistantBiblioCCAMLib.Datas;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Resources;
using System;
using System.Collections.Generic;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class DevisVM : GalaSoft.MvvmLight.ViewModelBase
    {

        /// <summary>
        /// Leaves Propositions null and Name unset, so FullName throws when read on an instance
        /// built this way.
        /// </summary>
        public DevisVM()
        {
        }

        public DevisVM(DevisV3 devis)
        {
            NumeroCabinet = devis.NumeroCabinet;
            NumeroClient = devis.NumeroClient;
            NumeroDevis = devis.NumeroDevis;
            DateDevis = devis.DateDevis;
            Propositions = new List<DevisPropositionExtraInfo>();
            foreach (DevisPropositionV3 p in devis.Propositions)
            {
                // The explicit cast either applies a user-defined conversion or needs each element
                // to already be a DevisPropositionExtraInfo, otherwise it throws
                // InvalidCastException.
                Propositions.Add((DevisPropositionExtraInfo)p);
            }
        }

        public DevisVM(DevisV3WithExtraInfo devis)
        {
            this.Name = devis.Title;
            this.NumeroCabinet = devis.NumeroCabinet;
            this.NumeroClient = devis.NumeroClient;
            this.NumeroDevis = devis.NumeroDevis;
            this.DateDevis = devis.DateDevis;
            this.Propositions = new List<DevisPropositionExtraInfo>();
            for (int i = 0; i < devis.Propositions.Count; i++)
            {
                // Elements are read through the record's own indexer, with the loop bound taken
                // from its Propositions count.
                Propositions.Add(devis[i]);
            }
        }

        private bool _IsSelected;

        /// <summary>
        /// Only the DevisV3WithExtraInfo constructor assigns Name; with the other constructors it
        /// stays null and Label falls back to the number.
        /// </summary>
        public string Name { get; private set; }
        public short NumeroCabinet { get; }
        public uint NumeroClient { get; }
        public short NumeroDevis { get; }
        public DateTime DateDevis { get; }
        public List<DevisPropositionExtraInfo> Propositions { get; }
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                Set<bool>(ref _IsSelected, value);
            }
        }

        public string Label
        {
            get
            {
                // Example: with Name null or blank and NumeroDevis 7, Label is "N°7".
                if (!string.IsNullOrWhiteSpace(Name))
                    return Name;
                else
                    return $"N°{NumeroDevis}";
            }
        }

        public string FullName
        {
            get
            {
                // Example: devis 12 with 2 propositions gives the date as dd/MM/yy followed by "
                // N°12 2 prop.".
                return $"{DateDevis.ToString("dd/MM/yy")} N°{NumeroDevis} {Propositions.Count} prop.";
            }
        }




    }

}
