/*
 * Builds, once in a static constructor, the resource dictionary that StyleColor and the windows
 * read their colors and styles from.
 */
using System;
using System.Windows;
using OblaDor.Sms.Framework;
namespace OblaDor.Sms.Presentation
{
    public static class StyleManager
    {
        public static ResourceDictionary Resources { get; private set; }
        
        static StyleManager()
        {
            try
            {
                StyleManager.Resources = new ResourceDictionary();

                var skinSource = new Uri("pack://application:,,,/CyvelixPresentation;component/OnlineStyle.xaml");

                // Setting Source loads the XAML at once; if that throws, the catch logs it and
                // leaves Resources null for every later reader.
                Resources.Source = skinSource;
            }
            catch (Exception ex)
            {
                SmsLogManager.Log.Error("Impossible de charger les styles ressources par défaut.", ex);
                StyleManager.Resources = null;
            }
        }        
    }    
}
