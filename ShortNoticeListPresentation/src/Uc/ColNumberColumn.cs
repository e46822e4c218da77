/*
 * Shows a 1-based row number in a RadGridView column and keeps it current when rows are removed.
 * CreateCellElement writes each row's position, and OnPropertyChanged hooks the grid's item
 * collection so that a removal refreshes the column and the numbers are rewritten.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Controls.GridView;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using CalbeVo.Diagnostic;


namespace ShortNoticeList.Uc
{
    public class ColNumberColumn : Telerik.Windows.Controls.GridViewColumn
    {
       
        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            // A TextBlock already in the cell is reused and only its text is replaced.
            TextBlock indexControl = cell.Content as TextBlock;
            if (indexControl == null)
            {
                indexControl = new TextBlock();
            }

            // The number is the item's position in the grid's Items plus one, so the third item
            // shows "3".
            indexControl.Text = string.Format("{0}", this.DataControl.Items.IndexOf(dataItem) + 1);
            return indexControl;
		}
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

			
            if (args.PropertyName == "DataControl")
            {
                if (this.DataControl != null && this.DataControl.Items != null)
                {
                    this.DataControl.Items.CollectionChanged += (s, e) =>
                    {
                        // Only removals trigger a refresh, which rebuilds the cells so the rows
                        // below a deleted one are renumbered.
                        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                        {
                            this.Refresh();
                        }
                    };
                }
            }
        }
    }

    internal class DependencyPropertyInfo
    {
        public object PropertyType
        {
            get;
            internal set;
        }
    }
}
