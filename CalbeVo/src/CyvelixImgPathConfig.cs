namespace CalbeVo
{
    /// <summary>
    /// Imaging settings of this workstation, read from "&lt;machine name&gt;.cfg" in the Cyvelix
    /// configuration folder (see Juliew.GetCyvelixImageConfig). No caller reads a setting yet.
    /// </summary>
    public class CyvelixImgPathConfig
    {
    }
}
