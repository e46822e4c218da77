/*
 * Event arguments that carry a single WPF Page.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OblaDor.Sms.Presentation
{
    public class OnGotoMainPage : EventArgs
    {
        public Page Page { get; set; }
    }
}
