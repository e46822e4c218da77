/*
 * A titled menu entry whose IsClicked setter runs the Route delegate, when one is assigned, each
 * time it is set to true; setting false only stores the flag.
 */
using OblaDor.Sms.Presentation.ViewModel;
using System;
namespace OblaDor.Sms.Presentation {
    public class ClickableItem : Notifier {
        public String Title { get; set; }
        public String Description { get; set; }
        public DelegateRouteMethodHandler Route { get; set; }

        bool _isClicked;
        public Boolean IsClicked {
            get { return _isClicked; }
            set {
                _isClicked = value;
                if (_isClicked && Route != null) Route();
            }
        }
    }
}
