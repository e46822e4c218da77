/*
 * Holds the label, abstract, enabled flag and context of one DMP history item. Its close command
 * changes no local state; it only sends a NotificationMessage carrying
 * MvvmMessengerHelper.MSG_NONE through the instance's messenger.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo;
using Cyvelix.Presentation.Managers;

namespace LordaLin.ViewModel.DMP
{
    /// <summary>
    /// DMP Hisotory item model
    /// </summary>
    public class DMPItemViewModel : ViewModelBase
    {
        public string Label { get; set; }

        public string Abstract { get; set; }

        public bool IsEnabled { get; set; }

        public object Context { get; set; }

        RelayCommand _dmpCloseCommand;
        /// <summary>
        /// Created on first read and reused on every later read.
        /// </summary>
        public RelayCommand CloseCmd
        {
            get
            {
                return _dmpCloseCommand ?? (_dmpCloseCommand = new RelayCommand(() =>
                {
                    MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.MSG_NONE));
                }));
            }
        }
    }
}
