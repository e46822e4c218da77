/*
 * Contract for any item whose selected state can be read and set.
 */
namespace LordaLin.ViewModel
{
    public interface ISelectionnable
    {
        bool IsSelected { get; set; }
    }
}
