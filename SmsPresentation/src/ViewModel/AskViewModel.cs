/*
 * Relays a yes/no question raised through Mailer.OnAskYesNo to a bound view and sends the user's
 * answer back through the handler carried by that event. The event stores the question text and
 * its response handler. The Yes and No commands call that handler with Success set and Yes true or
 * false, then hide the window passed as the command parameter.
 */
using System;
using System.Windows;
using System.Windows.Input;
using OblaDor.Sms.XClient.Service;
using OblaDor.Sms.Presentation.View;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class AskViewModel : Notifier
    {
        #region "AskVar"

        private string _question = "";
        /// <summary>
        /// Only the latest request's handler is kept, so a newer OnAskYesNo event replaces one that
        /// has not yet been answered.
        /// </summary>
        DelegateOnAskYesNoResponseHandler _lastResponseHandler;

        #endregion "AskVar"
      
        #region "AskFonction"
        public AskViewModel()
        {
            YesCommand = new RelayCommand((object s) => { Yes(s); });
            NoCommand = new RelayCommand((object s) => { No(s); });


            Mailer.OnAskYesNo += (object o, OnAskYesNoEventArgs e) =>
            {
                if (e != null)
                {
                    Question = e.Question;
                    _lastResponseHandler = e.ResponseHandler;
                }
            };
        }


        public string Question
        {
            get { return _question; }
            set
            {
                _question = value;
                Notify("Question");
            }
        }
        public ICommand YesCommand { get; private set; }
        public ICommand NoCommand { get; private set; }

        #endregion "AskFonction"

        #region "Function Action "

        private void Yes(object containerView)
        {
            // Before any request has arrived the handler is null, and the command only hides the
            // window.
            if (_lastResponseHandler != null)
                _lastResponseHandler(this, new OnAskYesNoResponseEventArgs() { Success = true, Yes = true });

            if (containerView is Window)
                (containerView as Window).Hide();
        }

        private void No(object containerView)
        {
            if (_lastResponseHandler != null)
                _lastResponseHandler(this, new OnAskYesNoResponseEventArgs() { Success = true, Yes = false });

            if (containerView is Window)
                (containerView as Window).Hide();
        }
        #endregion "Function Action "

    }
}
