/*
 * Four change states; Unchanged is 0 and therefore the default value.
 */
namespace PeltaTro
{
    public enum ModelEntityState
    {
        Unchanged,
        Added,
        Modified,
        Deleted
    }
}
