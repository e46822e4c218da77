namespace BridgeToolLib.Model
{
    /// <summary>
    /// CCAM codes of the bridge acts the tool knows (ActesTableBaseCCAM); the name is the code.
    /// </summary>
    public enum CodeBridgeCCAM
    {
        HBLD023,
        HBLD033,
        HBLD034,
        HBLD040,
        HBLD043,
        HBLD088,
        HBLD090,
        HBLD093,
        HBLD178,
        HBLD179,
        HBLD227,
        HBLD245,
        HBLD321,
        HBLD411,
        HBLD414,
        HBLD425,
        HBLD453,
        HBLD465,
        HBLD466,
        HBLD745,
        HBLD750,
        HBLD785,
        HBMD072,
        HBMD081,
        HBMD082,
        HBMD087,
        HBMD342,
        HBMD433,
        HBMD479,
        HBMD490,
        HBMD689,
        HBMD776
    }

    /// <summary>
    /// Base codes of the 3-element cantilever bridges (pillar in second position).
    /// </summary>
    public enum CodeBridgeCCAMCantilever3Elems
    {
        HBLD321,
        HBLD411,
        HBLD465,
        HBLD750
    }
}
