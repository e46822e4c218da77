/*
 * Family view-model contract with a nullable ID, three settable labels, a read-only LibelleF, an
 * icon name and a colour string. ToString is listed again, though object's version already
 * satisfies it.
 */
namespace AssistantBiblioCCAMLib.ViewModel
{
    public interface IFamVM
    {
        #region Properties

        #region Properties

        int? ID { get; set; }

        string Libelle1 { get; set; }

        string Libelle2 { get; set; }

        string Libelle3 { get; set; }

        string LibelleF { get; }

        string IconName { get; set; }

        string Color { get; set; }

        #endregion

        #endregion

        string ToString();
    }
}
