/*
 * Exposes screen work-area sizes and window layout values (splitter positions, origin button
 * position and pin state), kept in step with the current user's preferences in the shared context.
 * The values are loaded from the context at construction and again on every CurentUserChanged
 * message sent on the context's channel. Setters write back to the preferences, except while that
 * load is running, which bUpdateFromContext guards. Setting the top horizontal splitter or the
 * right vertical splitter also recomputes the row height or column width limits derived from it.
 */
using AssistantContext;
using GalaSoft.MvvmLight;
using CalbeVo.Diagnostic;
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class WindowProperty : GalaSoft.MvvmLight.ViewModelBase
    {
        private IContext _context;
        private ILogManager _logger;

        /// <summary>
        /// Constructeur
        /// </summary>
        public WindowProperty(IContext context, ILogManager logger)
        {
            _context = context;
            _logger = logger;
            _logger?.Info("Création de WindowProperty");

            // The token is the context name, so only messages sent with that same token reach this
            // handler.
            MessengerInstance.Register<ContextMessage>(this, _context.ContextName, (x) =>
             {
                 if (x.Type == ContextNotificationType.CurentUserChanged)
                 {
                     UpdateUserPrefs();
                 }
             });
            
            _logger?.Info("WindowProperty - Appel à UpdateUserPrefs");
            
            // Runs after _context is assigned, because UpdateUserPrefs reads
            // _context.CurrentUserPrefs.
            UpdateUserPrefs();

            _logger?.Info("Création de WindowProperty => OK");
        }

        /// <summary>
        /// Largeur de l'Ecran
        /// </summary>
        public double FullScreenWidth
        {
            get
            {
                // SystemParameters.WorkArea is the primary display's work area, which excludes the
                // taskbar.
                return SystemParameters.WorkArea.Width;
            }
        }
        /// <summary>
        /// Hauteur de l'écran
        /// </summary>
        public double FullScreenHeight
        {
            get
            {
                return SystemParameters.WorkArea.Height;
            }
        }
        /// <summary>
        /// Largeur maximum zone utile
        /// </summary>
        public double MaxDeadZoneWidth
        {
            get
            {
                // Three quarters of the width; for example, a 1920 wide work area gives 1440.
                return FullScreenWidth * 3 / 4;
            }
        }
        /// <summary>
        /// Hauteur maximum zone utile
        /// </summary>
        public double MaxDeadZoneHeight
        {
            get
            {
                // Half the height; for example, a 1040 high work area gives 520.
                return FullScreenHeight / 2;
            }
        }
       
        /// <summary>
        /// True while UpdateUserPrefs copies preferences in, so the setters do not write those same
        /// values straight back into the context.
        /// </summary>
        private bool bUpdateFromContext = false;

        private void UpdateUserPrefs()
        {
            try
            {
                bUpdateFromContext = true;                
                HorizontalSplitterPosition = _context.CurrentUserPrefs.HorizontalGridSplitterPosition;
                VerticalSplitterPosition = _context.CurrentUserPrefs.VerticalGridSplitterPosition;
                // A stored value of 0 is treated as unset. X then defaults to the centre minus 55,
                // so a width of 1920 gives 905. Y defaults to the height minus 65, so a height of
                // 1040 gives 975.
                OriginButtonXPosition = (_context.CurrentUserPrefs.OriginXPosition == 0 ? FullScreenWidth/2-55 : _context.CurrentUserPrefs.OriginXPosition);
                OriginButtonYPosition = (_context.CurrentUserPrefs.OriginYPosition == 0 ? FullScreenHeight - 65 : _context.CurrentUserPrefs.OriginYPosition);
                PinWindow = _context.CurrentUserPrefs.PinWindow;
                // Again, 0 means unset. The top splitter then takes a quarter of the height (1040
                // gives 260), and the next line gives the right splitter half the width (1920
                // gives 960). These setters also recompute the row and column limits.
                HorizontalTopSplitterPosition = (_context.CurrentUserPrefs.HorizontalTopSplitterPosition == 0 ? FullScreenHeight/4 : _context.CurrentUserPrefs.HorizontalTopSplitterPosition);
                VerticalRightSplitterPosition = (_context.CurrentUserPrefs.VerticalRightSplitterPosition == 0 ? FullScreenWidth / 2 : _context.CurrentUserPrefs.VerticalRightSplitterPosition);
                bUpdateFromContext = false;
            }
            catch (Exception e)
            {
                // Only the message is logged and nothing is rethrown, so the constructor finishes
                // with whichever values were assigned before the failure.
                var sb = new StringBuilder();
                sb.AppendLine("Erreur dans UpdateUserPrefs.");
                sb.Append(e.Message);
                _logger?.Error(sb.ToString());
            }
        }

        private double _MinRowHeigth;
        public double MinRowHeigth
        {
            get { return _MinRowHeigth; }
            set
            {
                Set(ref _MinRowHeigth, value);
            }
        }
        private double _MaxRowHeigth;
        public double MaxRowHeigth
        {
            get { return _MaxRowHeigth; }
            set
            {
                Set(ref _MaxRowHeigth, value);
            }
        }
        private void SetMinMaxRowHeigth()
        {
            // The height below the top splitter is split into sixths, and the maximum is five of
            // them. For example, a height of 1040 with the splitter at 260 gives a minimum of 130
            // and a maximum of 650.
            MinRowHeigth = ((FullScreenHeight - HorizontalTopSplitterPosition) / 6);
            MaxRowHeigth = MinRowHeigth * 5;            
        }


        private double _MinColumnWidth;
        public double MinColumnWidth
        {
            get { return _MinColumnWidth; }
            set
            {
                Set(ref _MinColumnWidth, value);
            }
        }
        private double _MaxColumnWidth;
        public double MaxColumnWidth
        {
            get { return _MaxColumnWidth; }
            set
            {
                Set(ref _MaxColumnWidth, value);
            }
        }
        private void SetMinMaxColumnWidth()
        {
            // Same rule applied to the width: 1920 with the right splitter at 960 gives a minimum
            // of 160 and a maximum of 800.
            MinColumnWidth = ((FullScreenWidth - VerticalRightSplitterPosition) / 6);
            MaxColumnWidth = MinColumnWidth * 5;
        }

        private double _HorizontalTopSplitterPosition;
        public double HorizontalTopSplitterPosition
        {
            get { return _HorizontalTopSplitterPosition; }
            set
            {
                // The field is stored before SetMinMaxRowHeigth runs, so the limits use the new
                // position. The recompute happens on every assignment, even when the value is
                // unchanged.
                Set(ref _HorizontalTopSplitterPosition, value);

                if (!bUpdateFromContext)
                {
                    // Writes through to the preferences only when the change comes from the UI,
                    // not from UpdateUserPrefs.
                    _context.CurrentUserPrefs.HorizontalTopSplitterPosition = value;
                }
                SetMinMaxRowHeigth();
            }
        }
        private double _HorizontalSplitterPosition;
        public double HorizontalSplitterPosition
        {
            get { return _HorizontalSplitterPosition; }
            set
            {
                Set(ref _HorizontalSplitterPosition, value);

                if (!bUpdateFromContext)
                {
                    _context.CurrentUserPrefs.HorizontalGridSplitterPosition = value;
                }
            }
        }
        private double _VerticalRightSplitterPosition;
        public double VerticalRightSplitterPosition
        {
            get { return _VerticalRightSplitterPosition; }
            set
            {
                // Stored first so that SetMinMaxColumnWidth reads the new position.
                Set(ref _VerticalRightSplitterPosition, value);

                if (!bUpdateFromContext)
                {
                    _context.CurrentUserPrefs.VerticalRightSplitterPosition = value;
                }
                SetMinMaxColumnWidth();
            }
        }
        private double _VerticalSplitterPosition;
        public double VerticalSplitterPosition
        {
            get { return _VerticalSplitterPosition; }
            set
            {
                Set(ref _VerticalSplitterPosition, value);

                if (!bUpdateFromContext)
                {
                    _context.CurrentUserPrefs.VerticalGridSplitterPosition = value;
                }
            }
        }

        private double _OriginButtonXPosition;
        public double OriginButtonXPosition
        {
            get { return _OriginButtonXPosition; }
            set
            {
                // Like the other layout setters, this one writes back to the preferences unless a
                // load from the context is in progress.
                Set(ref _OriginButtonXPosition, value);
                if (!bUpdateFromContext)
                {
                    _context.CurrentUserPrefs.OriginXPosition = value;
                }
            }
        }

        private double _OriginButtonYPosition;
        public double OriginButtonYPosition
        {
            get { return _OriginButtonYPosition; }
            set
            {
                Set(ref _OriginButtonYPosition, value);
                if (!bUpdateFromContext)
                {
                    _context.CurrentUserPrefs.OriginYPosition = value;
                }
            }
        }

        private bool _PinWindow;
        public bool PinWindow
        {
            get { return _PinWindow; }
            set
            {
                // The pin state follows the same write-back rule as the positions.
                Set(ref _PinWindow, value);
                if (!bUpdateFromContext)
                {
                    _context.CurrentUserPrefs.PinWindow = value;
                }
            }
        }
    }
}
