/*
 * Describes an area process: its area id, status, error message and list of process entries.
 * Status, ErrorMessage and ProcessEntries are written through the base Set method. Changing items
 * inside the ProcessEntries list does not go through Set.
 */
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client.Resources;
using System.Collections.Generic;

namespace ShortNoticeList.Model
{
    public class AreaProcessResource : BaseResource
    {
        public int AreaId { get; set; }

        private EAreaProcessStatus _status;
        public EAreaProcessStatus Status
        {
            get { return _status; }
            set { Set(ref _status, value); }
        }

        private string _strErrorMessage;
        public string ErrorMessage
        {
            get { return _strErrorMessage; }
            set { Set(ref _strErrorMessage, value); }
        }


        private IList<AreaProcessEntryResource> _processEntries;
        public virtual IList<AreaProcessEntryResource> ProcessEntries
        {
            get { return _processEntries; }
            set { Set(ref _processEntries, value); }
        }
    }
}
