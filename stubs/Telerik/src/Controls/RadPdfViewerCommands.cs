// Stand-in for Telerik UI for WPF: the PDF viewer's command descriptors that the viewer screens
// bind (rotate, zoom out, fit to width, fit to page). They turn and scale the page element the
// stand-in shows.
using System;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Documents.Commands.Descriptors;
using Page = Telerik.Windows.Documents.Fixed.UI.Page;

namespace Telerik.Windows.Controls
{
    public partial class RadPdfViewer
    {
        private DefaultCommandDescriptors _commandDescriptors;
        private double _rotation;

        public DefaultCommandDescriptors CommandDescriptors
        {
            get { return _commandDescriptors ?? (_commandDescriptors = new DefaultCommandDescriptors(this)); }
        }

        /// <summary>
        /// The zoom of the page, 1 for its fitted size.
        /// </summary>
        public double ScaleFactor { get; private set; } = 1;

        /// <summary>
        /// Telerik rotates the document's pages; this stub only turns the one page element it shows
        /// and keeps the angle from 0 up to 360, so a turn of -90 from 0 gives (0 - 90 + 360) % 360
        /// = 270.
        /// </summary>
        internal void Rotate(double degrees)
        {
            _rotation = (_rotation + degrees + 360) % 360;
            ApplyTransform();
        }

        internal void ZoomOut()
        {
            ScaleFactor = Math.Max(0.1, ScaleFactor / 1.25);
            ApplyTransform();
        }

        /// <summary>
        /// Sizes the page element to the width of the viewer, at the height of an A4 page.
        /// </summary>
        internal void FitToWidth()
        {
            var page = Content as Page;
            if (page != null)
            {
                page.Width = ActualWidth;
                // Telerik fits the document's own page sizes; this stub always takes an A4 shape,
                // so a viewer 420 wide gets a page 420 * 297 / 210 = 594 high.
                page.Height = ActualWidth * 297 / 210;
            }
            ScaleFactor = 1;
            ApplyTransform();
        }

        internal void FitToPageAndReset()
        {
            FitToPage();
            ScaleFactor = 1;
            ApplyTransform();
        }

        private void ApplyTransform()
        {
            var page = Content as Page;
            if (page == null)
                return;
            var transform = new TransformGroup();
            transform.Children.Add(new ScaleTransform(ScaleFactor, ScaleFactor));
            transform.Children.Add(new RotateTransform(_rotation));
            page.LayoutTransform = transform;
        }
    }
}

namespace Telerik.Windows.Documents.Commands.Descriptors
{
    using Telerik.Windows.Controls;

    public class CommandDescriptor
    {
        public ICommand Command { get; private set; }

        public CommandDescriptor(ICommand command)
        {
            Command = command;
        }
    }

    public class DefaultCommandDescriptors
    {
        public CommandDescriptor RotateClockwiseCommandDescriptor { get; private set; }
        public CommandDescriptor RotateCounterClockwiseCommandDescriptor { get; private set; }
        public CommandDescriptor ZoomOutCommandDescriptor { get; private set; }
        public CommandDescriptor FitToWidthFixedDocumentPagesPresenterCommandDescriptor { get; private set; }
        public CommandDescriptor FitToPageFixedDocumentSinglePageViewPresenterCommandDescriptor { get; private set; }

        public DefaultCommandDescriptors(RadPdfViewer viewer)
        {
            RotateClockwiseCommandDescriptor = new CommandDescriptor(new ViewerCommand(viewer, () => viewer.Rotate(90)));
            RotateCounterClockwiseCommandDescriptor = new CommandDescriptor(new ViewerCommand(viewer, () => viewer.Rotate(-90)));
            ZoomOutCommandDescriptor = new CommandDescriptor(new ViewerCommand(viewer, viewer.ZoomOut));
            FitToWidthFixedDocumentPagesPresenterCommandDescriptor = new CommandDescriptor(new ViewerCommand(viewer, viewer.FitToWidth));
            FitToPageFixedDocumentSinglePageViewPresenterCommandDescriptor = new CommandDescriptor(new ViewerCommand(viewer, viewer.FitToPageAndReset));
        }

        /// <summary>
        /// A viewer command: it can run once a document is shown.
        /// </summary>
        private class ViewerCommand : ICommand
        {
            private readonly RadPdfViewer _viewer;
            private readonly Action _action;

            public ViewerCommand(RadPdfViewer viewer, Action action)
            {
                _viewer = viewer;
                _action = action;
                _viewer.DocumentChanged += (s, e) => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return _viewer.Document != null;
            }

            public void Execute(object parameter)
            {
                if (CanExecute(parameter))
                    _action();
            }
        }
    }
}
