/*
 * Adds per-cell validation to a RadGridView through an attached IsValidationEnabled property.
 * Setting it to true on a grid creates a behavior instance whose CellValidating handler checks the
 * phone and email columns, sets the grid's error message and validity, and shows or clears the
 * error as the cell's tooltip. The grid's event holds the handler, and that keeps the instance
 * alive with no other reference to it.
 */
using GalaSoft.MvvmLight;
using ShortNoticeList.Presentation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using System.Text.RegularExpressions;
using Telerik.Windows.Controls.GridView.Cells;


namespace ShortNoticeList.Uc
{
    public class GridValidationBehavior
    {
        public static readonly DependencyProperty IsValidationEnabledProperty =
                        DependencyProperty.RegisterAttached("IsValidationEnabled",
                        typeof(Boolean), typeof(GridValidationBehavior),
                        new PropertyMetadata(OnValidationSummaryPropertyChanged));

        public static void SetIsValidationEnabled(DependencyObject dependencyObject, bool isEnabled)
        {
            dependencyObject.SetValue(IsValidationEnabledProperty, isEnabled);
        }

        public static bool GetIsValidationEnabled(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsValidationEnabledProperty);
        }

        public static void OnValidationSummaryPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            RadGridView grid = dependencyObject as RadGridView;
            // Only a true value on a RadGridView attaches a handler, and a false value does
            // nothing here.
            bool isEnabled = (bool)e.NewValue;

            if (grid != null && isEnabled)
            {
                new GridValidationBehavior(grid, isEnabled);
            }
        }

        private readonly RadGridView gridView;
        private readonly bool isValidationEnabled;

        public GridValidationBehavior(RadGridView gridView, bool isEnabled)
        {
            this.gridView = gridView;

            this.isValidationEnabled = isEnabled;

            this.gridView.CellValidating += new EventHandler<GridViewCellValidatingEventArgs>(GridView_CellValidating);
        }

        private void GridView_CellValidating(object sender, GridViewCellValidatingEventArgs e)
        {
            bool isValid = true;
            string errorMessage = "Attention : ";
            GridViewCell cell = e.Cell;

            // Columns are matched by UniqueName, and any column other than PhoneNumber and Email
            // is always accepted.
            switch (cell.Column.UniqueName)
            {
                case "PhoneNumber":
                    isValid = ValidatePhone((string)e.NewValue);
                    if (!isValid)
                        errorMessage += "Ce numéro est invalide" + Environment.NewLine;
                    break;

                case "Email":
                    isValid = ValidateEmail((string)e.NewValue);
                    if (!isValid)
                        errorMessage += "Cette adresse email est invalide" + Environment.NewLine;
                    break;

                default:
                    break;
            } 

            if(!isValid)
                this.MarkCell(cell, errorMessage);
            else
                this.RestoreCell(cell);

            // The message is assigned even when the value is valid, and in that case it holds only
            // the "Attention : " prefix.
            e.ErrorMessage = errorMessage;
            e.IsValid = isValid;
        }

        private static bool ValidateEmail(string email)
        {
            return string.IsNullOrEmpty(email) || Regex.IsMatch(email, @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
        }

        /// <summary>
        /// The second pattern accepts an optional parenthesised prefix, then groups of digits
        /// separated by hyphens or spaces, and must end in digits: "(33) 01 23-45" passes and "12a"
        /// fails.
        /// </summary>
        private static bool ValidatePhone(string phone)
        {
            // A null phone fails both tests and is reported invalid, like an empty phone.
            return (!string.IsNullOrEmpty(phone) && Regex.IsMatch(phone,
        " ^ ([0-9]+\\.){3}[0-9]+$")) || (phone != null && Regex.IsMatch(phone, @"^(\([0-9]+\))?\s?([0-9]+(-|\s)*)*[0-9]+\s*$"));
        }

        private void MarkCell(Control cell, string validationText)
        {
            ToolTipService.SetToolTip(cell, validationText);
        }

        private void RestoreCell(Control cell)
        {
            ToolTipService.SetToolTip(cell, null);
        }
    }
}
