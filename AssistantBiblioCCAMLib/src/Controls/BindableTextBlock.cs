using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AssistantBiblioCCAMLib.Controls
{
  //
  // Summary:
  //     Displays a block of read-only text.
  public class BindableTextBlock : TextBlock
  {
    //
    // Summary:
    //     Gets or sets a System.Collections.ObjectModel.ObservableCollection that contains
    //     the content of the Inlines.
    //
    // Returns:
    //     The List that represents the content of the Inlines
    public ObservableCollection<Inline> InlineList
    {
      get
      {
        return (ObservableCollection<Inline>)GetValue(InlineListProperty);
      }
      set
      {
        SetValue(InlineListProperty, value);
      }
    }

    //
    // Summary:
    //     Identifies the BindableTextBlock.InlineList dependency
    //     property.
    //
    // Returns:
    //     The identifier for the BindableTextBlock.InlineList dependency
    //     property.
    public static readonly DependencyProperty InlineListProperty = 
      DependencyProperty.Register("InlineList", typeof(ObservableCollection<Inline>), 
      typeof(BindableTextBlock), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));

    /// <summary>
    /// Replaces the displayed inlines with the new collection and follows later additions to it.
    /// </summary>
    private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Setting the property to null leaves the current inlines displayed.
      if(null == e.NewValue)
      {
        return;
      }

      var textBlock = sender as BindableTextBlock;

      textBlock.Inlines.Clear();

      var newVal = (ObservableCollection<Inline>)e.NewValue;

      // AddRange moves each Inline into this block, since an Inline can belong to only one parent.
      textBlock.Inlines.AddRange((ObservableCollection<Inline>)e.NewValue);

      // The handler is never removed, so a collection reassigned away still feeds this block; only
      // the first item of each Add is copied, and removals are ignored.
      newVal.CollectionChanged += (s, ee) =>
      {
        if(ee.Action == NotifyCollectionChangedAction.Add)
        {
          textBlock.Inlines.Add(ee.NewItems[0] as Inline);
        }

      };

    }
  }
}
