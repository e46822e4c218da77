/*
 * Turns an AggregateException bound in WPF into one user-facing message and logs REST and
 * unexpected errors. ProvideValue returns one shared instance, so XAML can use the class as a
 * markup extension. Convert passes AggregateException values to GetMessageException, which builds
 * the text from the inner exceptions.
 */
using JCFrameworkUILib.Web;
using SelbeRa.Logging;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Markup;

namespace SelbeRa.Converters
{
    public class AggregateExceptionToStringConverter : MarkupExtension, IValueConverter
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();
        static AggregateExceptionToStringConverter _converter = null;

        /// <summary>
        /// The static instance is created on the first call and reused by every later XAML use.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
                _converter = new AggregateExceptionToStringConverter();
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // On test que la valeur passée en variable soit bien une AggregateException
                if (value is AggregateException)
                {
                    AggregateException aex = value as AggregateException;
                    return GetMessageException(aex);
                }
            }

            // Null and any value that is not an AggregateException both give null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        private string GetMessageException(AggregateException ex)
        {
            string msg = null;

            // Handle visits each inner exception in order, and each branch overwrites msg. With
            // two inner exceptions, only the second one's text is returned.
            ex.Handle(e =>
            {
                if (e is AggregateException)
                {
                    // Nested aggregates are walked recursively, and their result replaces msg.
                    msg = GetMessageException(e as AggregateException);
                }
                else if (e is CyvelixRestException)
                {
                    CyvelixRestException aex = (e as CyvelixRestException);
                    msg = "AggregateExceptionToStringConverter: ";

                    msg += "\n" + aex.GetErrorMessage();
                    Logger.Error(msg);
                }
                else if (e is TaskCanceledException)
                {
                    // A cancelled task whose token was never asked to cancel is reported as a
                    // timeout. A requested cancellation is reported as the user cancelling the
                    // send.
                    if ((e as TaskCanceledException).CancellationToken.IsCancellationRequested == false)
                        msg = "Timeout : Le serveur CyvelixTab n'a pa répondu dans le délai accordé.";
                    else
                        msg = "L'envoi du pdf a été annulé. ";
                }
                else
                {
                    msg = "AggregateExceptionToStringConverter:  " + e.Message;
                    Logger.ErrorException(msg, e);
                }
                // Returning true marks every inner exception as handled, so Handle never rethrows.
                return true;
            });
            return msg;
        }

    }
}
