/*
 * Builds the footer's two clickable links, each with a route delegate that sends a Messenger
 * message: one asks to open the about view, the other asks to open a web address. Whoever listens
 * for those messages does the actual work.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ShortNoticeList.Message;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ShortNoticeList.ViewModel
{
    public class FooterViewModel : ViewModelBase
    {
        private List<ClickableItem> _linkItems;
        public List<ClickableItem> LinkItems { get { return _linkItems; } set { Set(ref _linkItems, value); } }

        public FooterViewModel()
        {
            // The list is assigned through the property so that Set raises the change notification
            // for the view.
            LinkItems = (new ClickableItem[] {
                                                 new ClickableItem(){Title="A PROPOS",Description="Affichez les informations de votre logiciel",
                                                     Route=() => { Messenger.Default.Send(new OnOpenAboutArgs()); }
                                                 },
                                                 new ClickableItem(){Title="EDITEUR.EXAMPLE", Description="Naviguez sur la page editeur.example",
                                                     Route=() => { Messenger.Default.Send(new OnOpenUriArgs() { Uri = "www.editeur.example" }); }
                                                 }
                                             }).ToList();
        }
    }

    public class ClickableItem : ViewModelBase
    {
        private bool _isClicked;
        public string Title { get; set; }
        public string Description { get; set; }
        public DelegateRouteMethodHandler Route { get; set; }

        /// <summary>
        /// The setter does not call Set, so no property change notification is raised here.
        /// </summary>
        public bool IsClicked
        {
            get { return _isClicked; }
            set
            {
                // The route runs on every assignment of true, even if the flag was already true;
                // assigning false only stores the value.
                _isClicked = value;
                if (_isClicked && Route != null)
                {
                    Route();
                }
            }
        }
    }
}
