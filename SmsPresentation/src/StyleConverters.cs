/*
 * Maps status and quota values to colours, brushes, text and images for WPF bindings. Flash
 * levels, web service states, remaining credit and message statuses each go through a switch or
 * threshold to a StyleColor, wrapped in a SolidColorBrush where a brush is bound. Credit is also
 * shown as text with a placeholder for unknown values, bitmaps are copied between System.Drawing
 * and WPF image types through an in-memory stream, and template types get French labels.
 * Unrecognised inputs mostly fall back to a fixed default rather than throwing.
 */
using PeltaTro.Extensions;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.ViewModel;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Color = System.Windows.Media.Color;
namespace OblaDor.Sms.Presentation {
    public class FlashToColorConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Returns a Color, not a brush; values outside Info, Warning and Error, and non-EFlash
            // inputs, fall back to cyan.
            if (value is EFlash) {
                switch ((EFlash)value) {
                    case EFlash.Info:
                        return StyleColor.Cyan;
                    case EFlash.Warning:
                        return StyleColor.Orange;
                    case EFlash.Error:
                        return StyleColor.Red;
                }
            }
            return StyleColor.Cyan;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return EFlash.Error;
        }
    } 
    public class EWebStatusToTextConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Enum values not listed here still read as available, while a non-EWebStatus input
            // yields an empty string.
            if (value is EWebStatus) {
                switch ((EWebStatus)value) {
                    case EWebStatus.WS_ALIVE:
                        return "Le service sms est disponible";
                    case EWebStatus.WS_KO:
                        return "Le service sms est en maintenance";
                    case EWebStatus.WEB_KO:
                        return "Internet n'est pas disponible sur le serveur sms";
                }
                return "Le service sms est disponible";
            }
            return "";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return EWebStatus.WS_ALIVE;
        }
    }
    public class EWebStatusToBrushConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is EWebStatus) {
                Color tmp;
                // Only the two failure states get warning colours; WS_ALIVE and any other value
                // show green, and a non-status input shows cyan.
                switch ((EWebStatus)value) {
                    case EWebStatus.WS_KO:
                        tmp = StyleColor.Red;
                        break;
                    case EWebStatus.WEB_KO:
                        tmp = StyleColor.Orange;
                        break;
                    default:
                        tmp = StyleColor.Green;
                        break;
                }
                return new SolidColorBrush(tmp);
            }
            return new SolidColorBrush(StyleColor.Cyan);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return EWebStatus.WS_ALIVE;
        }
    }
    
    public class RemainingCreditToBrushConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            Color tmp = StyleColor.Black;
            // Thresholds: 50 or more is green, 20 to 49 orange, anything lower red, including the
            // -1 placeholder used for unknown credit; 35 gives orange. Non-int values stay black.
            if(value is int) {
                int val = (int)value;
                if (val >= 50) {
                    tmp = StyleColor.Green;
                }
                else if (val >= 20) {
                    tmp = StyleColor.Orange;
                }
                else {
                    tmp = StyleColor.Red;
                }
            }
            return new SolidColorBrush(tmp);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return EWebStatus.WS_ALIVE;
        }
    }
    public class RemainingCreditToStringConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Negative credit counts as not yet known and shows "..."; zero displays as "0".
            if (value is int && (int)value >= 0) {
                return value.ToString();
            }
            return "...";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            string vals = value as string;
            // Mirrors Convert: null or the "..." placeholder maps back to -1; other text goes
            // through int.Parse, which throws FormatException on non-numeric input.
            if(vals == null || vals == "..."){
                return -1;
            }
            return int.Parse(vals);
        }
    }

    public class DrawingBitmapToBitmapSourceConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is Bitmap) {
                Bitmap bitmap = value as Bitmap;
                try {
                    using (MemoryStream memoryStream = new MemoryStream()) {
                        // Encodes to PNG in memory so the image can be fed to BitmapImage through
                        // StreamSource.
                        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);

                        // Save leaves the position at the end; rewinding lets the decoder read
                        // from the first byte.
                        memoryStream.Position = 0;
                        BitmapImage bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = memoryStream;
                        // OnLoad decodes the whole stream during EndInit, so the image stays
                        // usable after the using block disposes the stream.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                        return bitmapImage;
                    }
                } catch (Exception e) {
                    SmsLogManager.Log.Error("Impossible de convertir une bitmap en BitmapImage", e);
                }
            }
            // Non-bitmap inputs and failed conversions both produce an empty BitmapImage, and
            // failures are logged.
            return new BitmapImage();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            if(value is BitmapImage) {
                try {
                    BitmapImage bitmapImage = value as BitmapImage;
                    using (MemoryStream memoryStream = new MemoryStream()) {
                        BitmapEncoder fileSer = new BmpBitmapEncoder();
                        fileSer.Frames.Add(BitmapFrame.Create(bitmapImage));
                        fileSer.Save(memoryStream);

                        // GDI+ needs a stream-backed Bitmap's stream kept open for the bitmap's
                        // lifetime; copying it into a second Bitmap detaches the result before the
                        // stream is disposed.
                        return new System.Drawing.Bitmap(new System.Drawing.Bitmap(memoryStream));
                    }
                } catch (Exception e) {
                    SmsLogManager.Log.Error("Impossible de convertir une bitmap en BitmapImage", e);
                }
            }
            // Returns null for non-BitmapImage input or when encoding fails.
            return null;
        }
    }

    public class EStatusToBrushConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // An SmsOrigin is coloured by the status of the message returned by
            // LastSentOriginated, through a recursive call with that status.
            if (value is PeltaTro.Sms.SmsOrigin)
                return Convert( ((PeltaTro.Sms.SmsOrigin)value).LastSentOriginated().Status, targetType, parameter, culture);
            if (value is PeltaTro.Sms.EMessageStatus) {
                switch ((PeltaTro.Sms.EMessageStatus)value) {
                    case PeltaTro.Sms.EMessageStatus.INITIATED: return new SolidColorBrush(StyleColor.Green);
                    case PeltaTro.Sms.EMessageStatus.PENDING: return new SolidColorBrush(StyleColor.Orange);
                    case PeltaTro.Sms.EMessageStatus.ACCEPTED: return new SolidColorBrush(StyleColor.Cyan);
                    // QUEUED and SENT share gray; every status not listed here falls to red.
                    case PeltaTro.Sms.EMessageStatus.QUEUED:
                    case PeltaTro.Sms.EMessageStatus.SENT: return new SolidColorBrush(StyleColor.Gray);
                    default: return new SolidColorBrush(StyleColor.Red);
                }
            }
            // Inputs that are neither an SmsOrigin nor an EMessageStatus return the colour name as
            // a string rather than a brush.
            return "Transparent";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }
    }

    public class ModelTypeToFriendlyNameConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var val = value as SelectableTemplate;
            if (val != null) {
                // The template's TxtType text is parsed with SmsType.Parse and matched against the
                // ESmsType members below; unmatched types and non-SelectableTemplate inputs get
                // the fallback label.
                switch (PeltaTro.Sms.SmsType.Parse(val.Template.TxtType)) {
                    case PeltaTro.Sms.ESmsType.MULTI_RESEARCH:
                        return "Recherches multicritères";
                    case PeltaTro.Sms.ESmsType.APPOINTMENT_CANCELLATION_WITH_REPLY:
                        return "Rappel de rdv avec réponse";
                    case PeltaTro.Sms.ESmsType.APPOINTMENT_DEPORT_NEW_PATIENT:
                        return "Rappel de rdv pour nouveau patient";
                    case PeltaTro.Sms.ESmsType.APPOINTMENT_DEPORT:
                        return "Rappel de rdv";
                    case PeltaTro.Sms.ESmsType.APPOINTMENT_STANDARD:
                        return "Confirmation de rdv";

                    case PeltaTro.Sms.ESmsType.APPOINTMENT_CANDIDATE:
                        return "Proposition de rdv";

                    case PeltaTro.Sms.ESmsType.FORBIDDEN_APPOINTMENT_SLOT:
                        return "Créneau indisponible";
                    case PeltaTro.Sms.ESmsType.PREVENTION:
                        return "Rappel de prévention";
                }
            }
            return "Non indéfini";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // One-way only: a label cannot be mapped back to a template.
            throw new NotSupportedException();
        }
    }
}
