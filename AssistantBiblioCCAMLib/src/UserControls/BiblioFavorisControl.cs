using System;
using System.Windows.Controls;
using System.Windows.Data;
using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib.UserControls
{
    /// <summary>
    /// Favourites tab of the act library: lists the favourites outside any group; choosing one
    /// loads it (the library view model's LoadFavoriCommand) and raises OnFavoriSelection.
    /// </summary>
    public class BiblioFavorisControl : UserControl
    {
        public event EventHandler OnFavoriSelection;

        public BiblioFavorisControl()
        {
            var list = new ListBox { DisplayMemberPath = nameof(FavorisContainerViewModel.Libelle) };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(BiblioActesViewModel.FavorisHorsGroupes)));
            list.SelectionChanged += (s, e) =>
            {
                if (list.SelectedItem is FavorisContainerViewModel favori && DataContext is BiblioActesViewModel vm)
                {
                    vm.LoadFavoriCommand.Execute(favori);
                    list.SelectedItem = null;
                    OnFavoriSelection?.Invoke(this, EventArgs.Empty);
                }
            };
            Content = list;
        }
    }
}
