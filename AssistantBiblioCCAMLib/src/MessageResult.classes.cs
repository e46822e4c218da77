/*
 * Plain payload types passed to message callbacks: one holds parent and child association lists,
 * the other a success flag.
 */
using System.Collections.Generic;

using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class RActesAssoCallbackArgs
    {
        #region Proprietes
        /// <summary>
        /// Both lists start empty rather than null, so a receiver can add to them directly.
        /// </summary>
        public List<ElementRechercheActe> LAssoParents { get; set; } = new List<ElementRechercheActe>();
        public List<ElementRechercheActe> LAssoEnfants { get; set; } = new List<ElementRechercheActe>();
        #endregion
    }

    public class SuccessCallbackArgs
    {
        #region Constructeur
        /// <summary>
        /// Called with no argument, Success is true.
        /// </summary>
        public SuccessCallbackArgs(bool result = true)
        {
            Success = result;
        }
        #endregion

        #region Proprietes
        public bool Success { get; set; }
        #endregion
    }
}
