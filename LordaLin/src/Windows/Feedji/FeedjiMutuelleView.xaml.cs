/*
 * Closes itself as soon as an OnUpdatePatientMutuelleEventArgs message is published on the default
 * messenger, marshalling the close onto the window's dispatcher because the message may come from
 * another thread.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using LordaLin.Messengers;
using LordaLin.ViewModel;

namespace LordaLin.Windows.Feedji
{
    /// <summary>
    /// Interaction logic for FeedjiMutuelleView.xaml
    /// </summary>
    public partial class FeedjiMutuelleView : Window
    {
        public FeedjiMutuelleView()
        {
            InitializeComponent();

            Messenger.Default.Register<OnUpdatePatientMutuelleEventArgs>(this, e => 
            {
                this.Dispatcher.BeginInvoke(new Action(() => {
                    this.Close();
                }));
            });
        }
    }
}
