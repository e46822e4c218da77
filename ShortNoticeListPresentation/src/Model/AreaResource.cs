/*
 * Carries one area's scheduling data for the view: start time, duration, chair and practitioner
 * ids, an auto-created flag, an optional entry id and the linked process.
 */
using System;
using Cyvelix.WebApi.Client.Resources;
using PeltaTro.OblaDor;
using System.ComponentModel.DataAnnotations;

namespace ShortNoticeList.Model
{
    public class AreaResource : BaseResource
    {
        public int AreaId { get; set; }
        public DateTime StartAt { get; set; }
        public int Duration_minute { get; set; }
        public int FauteuilId { get; set; }
        public int PractitionerId { get; set; }

        public bool AutoCreated { get; set; }
        public int? EntryId { get; set; }

        private AreaProcessResource _process;
        public AreaProcessResource Process
        {
            get => _process;
            // Only Process goes through Set; the other properties are plain auto-properties.
            set => Set(ref _process, value);
        }
    }
}
