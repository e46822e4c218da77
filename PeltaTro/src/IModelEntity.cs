/*
 * A single settable ModelEntityState through which callers mark an entity's change state.
 */
namespace PeltaTro
{
    public interface IModelEntity
    {
        PeltaTro.ModelEntityState EntityState { get; set; }
    }
}
