/*
 * A RichTextBox that fills its document from an RTF file embedded in the executing assembly.
 * Setting ResFile runs OnResFileChanged, which loads the resource named
 * "OblaDor.Sms.Presentation.Resources." followed by ResFile. The loaded content replaces
 * everything in the current document.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using OblaDor.Sms.Framework;

namespace OblaDor.Sms.Presentation
{
    class RichTextFile : RichTextBox
    {
        /// <summary>
        /// The change callback runs only when the value actually changes, so setting the same name
        /// again does not reload.
        /// </summary>
        public static DependencyProperty ResFileProperty = DependencyProperty.Register(
            "ResFile", typeof(string), typeof(RichTextFile), new PropertyMetadata(OnResFileChanged));

        private static void OnResFileChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextFile richTextBox = d as RichTextFile;
            if (d == null) return;
            ReadResFile((String)richTextBox.ResFile, (FlowDocument)richTextBox.Document);
        }

        private static void ReadResFile(string inFilename, FlowDocument inFlowDocument)
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                foreach (var n in assembly.GetManifestResourceNames())
                {
                    Console.Out.Write(n);
                }
                // GetManifestResourceStream returns null when no resource has that name. Any
                // exception from the lookup or the load is logged and not rethrown.
                using (Stream stream = assembly.GetManifestResourceStream("OblaDor.Sms.Presentation.Resources." + inFilename))
                {
                    TextRange range = new TextRange(inFlowDocument.ContentStart, inFlowDocument.ContentEnd);
                    range.Load(stream, DataFormats.Rtf);
                }
            }
            catch (Exception ext)
            {
                SmsLogManager.Log.Error("Erreur de lecture de la ressource " + inFilename, ext, false);
            }

        }


        public string ResFile
        {
            get { return (string)GetValue(ResFileProperty); }


            set
            {
                SetValue(ResFileProperty, value);
            }
        }



    }
}
