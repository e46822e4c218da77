using System;
using Cyvelix.WebApi.Client.Resources;

/// <summary>
/// The model namespace.
/// </summary>
namespace ShortNoticeList.Model
{
    /// <summary>
    /// Class AreaProcessSettingsResource.
    /// </summary>
    public class AreaProcessSettingsResource : BaseResource
    {
        /// <summary>
        /// Gets or sets the area identifier.
        /// </summary>
        /// <value>The area identifier.</value>
        public int AreaId { set; get; }

        /// <summary>
        /// Gets or sets the area process.
        /// </summary>
        /// <value>The area process.</value>
        public AreaProcessResource AreaProcess { get; set; }

        /// <summary>
        /// Gets or sets the number of entries by wave.
        /// </summary>
        /// <value>The number of entries by wave.</value>
        public int NbOfEntriesByWave { get; set; }
        /// <summary>
        /// Gets or sets the number of waves.
        /// </summary>
        /// <value>The number of waves.</value>
        public int NbOfWaves { get; set; } //Nombre de vagues

        /// <summary>
        /// Gets or sets a value indicating whether this instance can execute.
        /// </summary>
        /// <value><c>true</c> if this instance can execute; otherwise, <c>false</c>.</value>
        public bool CanExecute { get; set; } //Peut on executer

        /// <summary>
        /// Gets or sets the start process at.
        /// </summary>
        /// <value>The start process at.</value>
        public DateTime StartProcessAt_local { get; set; } //Début du déroulement

        /// <summary>
        /// Gets or sets the send first invitation after.
        /// </summary>
        /// <value>The send first invitation after.</value>
        public int SendFirstInvitationAfter_min { get; set; }

        /// <summary>
        /// Gets or sets the length of the wave.
        /// </summary>
        /// <value>The length of the wave.</value>
        public int WaveLength_min { get; set; }

        /// <summary>
        /// Gets or sets the valid till.
        /// </summary>
        /// <value>The valid till.</value>
        public DateTime ValidTill_local { get; set; }
    }
}
