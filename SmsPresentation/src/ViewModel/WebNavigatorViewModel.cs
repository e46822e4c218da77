/*
 * Keeps a browser-style history of visited pages with back and next commands. AddNavigation
 * records a page and moves the index to it. The commands move the index one step, ask Mailer to
 * navigate to the stored address, then refresh both commands' enabled state. A sender change on
 * Mailer replaces the history with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cyvelix;
using OblaDor.Sms.XClient.Service;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class WebNavigatorViewModel : Notifier
    {
        #region Public Properties
        private string _navigation;

        public string Navigation
        {
            get { return _navigation; }
            set
            {
                _navigation = value;
                // Refreshes both commands whenever the bound navigation text changes.
                RaiseCanExecuteChanged();
                Notify("Navigation");
            }
        }

        #endregion

        /// <summary>
        /// Position of the current page in navigationCache; it starts at 0.
        /// </summary>
        private int navigationIndex;
        public List<Uri> navigationCache = new List<Uri>();

        public WebNavigatorViewModel()
        {
            BackCommand = new RelayCommand(s => NavBack(s), CanNavBack);
            NextCommand = new RelayCommand(s => NavNext(s), CanNavNext);

            Mailer.OnSenderChanged += (o, e) =>
            {
                navigationCache = new List<Uri>();
            };

        }

        #region Commands

        public ICommand BackCommand { get; set; }
        public ICommand NextCommand { get; set; }

        public void AddNavigation(Uri page)
        {
            if (page == null)
                return;

            // Example: with A, B, C cached and the index back at 0, RemoveRange(1, 2) drops B and
            // C, so adding D gives A, D with the index at 1.
            if (CanNavNext(null))
            {
                // On se déplace dans le cache pour ajouter une nouvelle entrée.
                // Si on se trouve au "milieu" d'une série de naviagtion, on efface mtn les entrée supérieur à l'index courant
                navigationCache.RemoveRange(navigationIndex + 1, navigationCache.Count - navigationIndex - 1);
            }
            navigationCache.Add(page);
            navigationIndex = navigationCache.Count - 1;

            (NextCommand as RelayCommand).RaiseCanExecuteChanged();
            (BackCommand as RelayCommand).RaiseCanExecuteChanged();
        }

        private void NavBack(object param)
        {
            // The pre-decrement moves the index before the read, so the stored previous page is
            // requested; CanNavBack is false at index 0, so the command is disabled there.
            Mailer.Navigate(this, new OnNavigateToUrlEventArgs { Url = navigationCache[--navigationIndex].AbsoluteUri });
            (NextCommand as RelayCommand).RaiseCanExecuteChanged();
            (BackCommand as RelayCommand).RaiseCanExecuteChanged();
        }

        private bool CanNavBack(object parameter)
        {
            return navigationCache.Count > 1 &&
                             navigationIndex > 0;
        }

        private void NavNext(object param)
        {
            Mailer.Navigate(this, new OnNavigateToUrlEventArgs { Url = navigationCache[++navigationIndex].AbsoluteUri });
            (NextCommand as RelayCommand).RaiseCanExecuteChanged();
            (BackCommand as RelayCommand).RaiseCanExecuteChanged();
        }

        private bool CanNavNext(object parameter)
        {
            // False on an empty history or when the index sits on the last entry.
            return navigationCache.Count > 0 &&
                             !(navigationIndex == navigationCache.Count - 1);
        }

        private void RaiseCanExecuteChanged()
        {
            (BackCommand as RelayCommand).RaiseCanExecuteChanged();
            (NextCommand as RelayCommand).RaiseCanExecuteChanged();
        }
        #endregion

    }
  
}
