/*
 * Carries two untyped values, In and Out, between a caller and a window; RouteManager.ShowAds
 * hands one to each ad window's constructor.
 */
using System;

namespace OblaDor.Sms.Presentation
{
    public class RouteInOut
    {
        private Object IN;
        private Object OUT;

        public Object In
        {
            get
            {
                return IN;
            }
            set
            {
                IN = value;
            }
        }

        public Object Out
        {
            get
            {
                return OUT;
            }
            set
            {
                OUT = value;
            }
        }
    }
}
