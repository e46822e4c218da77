namespace PeltaTro.Link
{
    /// <summary>
    /// Descriptor of one bridge: an optional storage Id, a display name, its owner and a path
    /// relative to BridgeInfo.dll.
    /// </summary>
    public class BridgeInfo : IBridgeInfo
    {
        /// <summary>
        /// A place to store an universal ID. Can be useful when referencing in a database this bridge.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of the bridge
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Name of the company owning this bridge
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Path to the API relative to the BridgeInfo.dll location
        /// </summary>
        public string BridgePath { get; set; }
    }
}
