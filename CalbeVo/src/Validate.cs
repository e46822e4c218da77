/*
 * Begin returns null as the start of a chain; ValidationExtensions creates the Validation only
 * when a check fails.
 */
namespace CalbeVo
{
    public static class Validate
    {
        public static Validation Begin()
        {
            return null;
        }
    }
}
