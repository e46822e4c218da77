/*
 * Data holder pairing an object with its VTest checks and a display title.
 */
namespace CalbeVo
{
    public class VItem
    {
        public object Item { get; set; }
        public VTest[] Methods { get; set; }
        public string Title { get; set; }
    }
}
