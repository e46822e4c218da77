/*
 * Plain implementation of the assistant's user preference interface, holding a user id, window
 * origin, splitter positions and pin and disable flags.
 */
using System.Timers;

using System.Windows;


using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class PrefUtilisateur : AssistantContext.IPrefUtilisateur
    {
        #region Proprietes
        public int IDUtilisateur { get; set; }

        public double OriginXPosition { get; set; }

        public double OriginYPosition { get; set; }

        /// <summary>
        /// Splitter positions default to 500 horizontally and 200 vertically; the other positions
        /// start at zero.
        /// </summary>
        public double HorizontalGridSplitterPosition { get; set; } = 500;

        public double HorizontalTopSplitterPosition { get; set; }

        public double VerticalGridSplitterPosition { get; set; } = 200;

        public double VerticalRightSplitterPosition { get; set; }

        public bool PinWindow { get; set; }
        #endregion

        public bool CanDisableAssistant { get; set; }
    }
}
