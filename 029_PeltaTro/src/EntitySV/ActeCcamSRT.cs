namespace PeltaTro.EntitySV
{
    /// <summary>
    /// A CCAM act as the SRT table describes it (read by Cyvelix.WebApi.Client's CcamSRTService,
    /// filled by BeldaZo's SRTManager). Holds only the members its callers use.
    /// </summary>
    public class ActeCcamSRT
    {
    }
}
