// Stand-in for Telerik UI for WPF: the PDF viewer. It renders no PDF: it shows one blank page
// element per current page, keeps the document and the current page number (1-based), and
// prints its visual through the WPF print dialog.
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.FixedDocumentViewer;
using Telerik.Windows.Documents.Fixed;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Print;
using Page = Telerik.Windows.Documents.Fixed.UI.Page;

namespace Telerik.Windows.Controls
{
    public partial class RadPdfViewer : ContentControl
    {
        public static readonly DependencyProperty CurrentPageNumberProperty = DependencyProperty.Register(
            "CurrentPageNumber", typeof(int), typeof(RadPdfViewer),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCurrentPageNumberChanged));

        private RadFixedDocument _document;

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<CurrentPageChangedEventArgs> CurrentPageChanged;

        public IFixedDocumentPresenter FixedDocumentPresenter { get; set; }

        public RadFixedDocument Document
        {
            get { return _document; }
            set
            {
                RadFixedDocument old = _document;
                _document = value;
                Content = value != null ? new Page() : null;
                CurrentPageNumber = value != null && value.PagesCount > 0 ? 1 : 0;
                DocumentChanged?.Invoke(this, new DocumentChangedEventArgs(old, value));
            }
        }

        public int CurrentPageNumber
        {
            get { return (int)GetValue(CurrentPageNumberProperty); }
            set { SetValue(CurrentPageNumberProperty, value); }
        }

        public IFixedDocumentPresenter GetRegisteredPresenter(string name)
        {
            return new FixedDocumentPresenter(name);
        }

        /// <summary>
        /// Sizes the page element to the space of the viewer.
        /// </summary>
        public void FitToPage()
        {
            var page = Content as Page;
            if (page != null)
            {
                page.Width = ActualWidth;
                page.Height = ActualHeight;
            }
        }

        public void Print(PrintSettings settings)
        {
            var dialog = new PrintDialog();
            if (settings.UseDefaultPrinter || dialog.ShowDialog() == true)
                dialog.PrintVisual(this, settings.DocumentName);
        }

        private static void OnCurrentPageNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (RadPdfViewer)d;
            viewer.CurrentPageChanged?.Invoke(viewer, new CurrentPageChangedEventArgs((int)e.NewValue));
        }
    }
}

namespace Telerik.Windows.Controls.FixedDocumentViewer
{
    /// <summary>
    /// How the viewer lays out pages; the stand-in keeps the name of the presenter asked for.
    /// </summary>
    public interface IFixedDocumentPresenter
    {
        string Name { get; }
    }

    public class FixedDocumentPresenter : IFixedDocumentPresenter
    {
        public string Name { get; private set; }

        public FixedDocumentPresenter(string name)
        {
            Name = name;
        }
    }
}

namespace Telerik.Windows.Documents.Fixed.UI
{
    /// <summary>
    /// The element showing one page of the document.
    /// </summary>
    public class Page : Border
    {
    }
}
