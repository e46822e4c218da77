/*
 * WPF one-way value converters that turn SMS template selections, recall month offsets and editor
 * view models into display text or visibility. The first four take a SelectableTemplate, parse its
 * template's TxtType with SmsType.Parse and choose a string from the pair of groupment and SMS
 * type, or from the type alone for the header. Three converters map a signed month offset to
 * French labels. The last shows or hides UI depending on the editor's replacement fields. Every
 * ConvertBack throws NotImplementedException, so a binding that pushes a value back through any of
 * these converters hits that exception.
 */
using PeltaTro.Sms;
using OblaDor.Sms.Presentation.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace OblaDor.Sms.Presentation
{
    /// <summary>
    /// Gives the description sentence for a template. The same SMS type can read differently by
    /// group: REMINDER_ON_DEMAND has one text under REMINDERS and another under SHORTNOTICELIST, so
    /// both Groupment and the parsed type must match a case.
    /// </summary>
    public class ModelTypeToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selTemplate = value as SelectableTemplate;
            if (selTemplate != null)
            {
                // Unlike the month and slider converters, this has no try/catch, so a null
                // Template, or an exception thrown by SmsType.Parse, reaches the binding engine
                // instead of becoming an empty string.
                var smsType = SmsType.Parse(selTemplate.Template.TxtType);
                switch (selTemplate.Groupment)
                {
                    case EGroupment.REMINDERS:
                        switch (smsType)
                        {
                            case ESmsType.REMINDER_ON_DEMAND:
                                return "Le patient est informé de son rdv dès qu'il quitte le cabinet";

                            case ESmsType.REMINDER_D_1:
                            case ESmsType.APPOINTMENT_QUICK_REMINDER:
                                return "Le patient reçoit un sms à une date proche du rdv pour le lui rappeler";

                            case ESmsType.REMINDER_D_7:
                                return "Le patient reçoit un sms quelque temps avant le rdv pour le lui rappeler";
                        }

                        // A type that does not belong to this group breaks out to the empty-string
                        // fallback below, for example RECALL under REMINDERS.
                        break;

                    case EGroupment.RECALLS:
                        if (smsType == ESmsType.RECALL)
                        {
                            return "Le patient est invité à revenir au cabinet pour une visite de contrôle";
                        }

                        break;

                    case EGroupment.SHORTNOTICELIST:
                        switch (smsType)
                        {
                            case ESmsType.AVAILABLE_SLOT_INVITATION:
                                return "Un créneau libre est proposé au patient. Il peut répondre OUI s'il lui convient";

                            case ESmsType.REMINDER_ON_DEMAND:
                                return "Le patient reçoit un sms pour lui indiquer que le créneau lui a été attribué";

                            case ESmsType.AVAILABLE_SLOT_ALREADY_BOOKED:
                                return "Le patient reçoit un sms pour lui indiquer que le créneau n'est plus disponible";
                        }

                        break;

                    case EGroupment.INSTANT:
                        switch (smsType)
                        {
                            case ESmsType.INSTANT_SMS:
                            case ESmsType.INSTANT_SMS_FROM_REQUEST:
                                return "Un ensemble de patients issues d'une recherche multicritère Cyvelix reçoit un sms";
                        }
                        break;
                }
            }

            // Reached for null, for a value that is not a SelectableTemplate, for an unlisted
            // group, and for any group and type pair without a case.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Description text cannot be turned back into a template, so only the forward
            // direction is supported.
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Gives a short code for when the SMS goes out, using the same group and type table as the
    /// description converter. For example REMINDERS with REMINDER_D_1 or APPOINTMENT_QUICK_REMINDER
    /// both give "J-1", while REMINDER_D_7 gives "J-7".
    /// </summary>
    public class ModelTypeToRefDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selTemplate = value as SelectableTemplate;
            if (selTemplate != null)
            {
                var smsType = SmsType.Parse(selTemplate.Template.TxtType);
                switch (selTemplate.Groupment)
                {
                    case EGroupment.REMINDERS:
                        switch (smsType)
                        {
                            case ESmsType.REMINDER_ON_DEMAND:
                                return "+15\"";

                            case ESmsType.REMINDER_D_7:
                                return "J-7";

                            case ESmsType.REMINDER_D_1:
                            case ESmsType.APPOINTMENT_QUICK_REMINDER:
                                return "J-1";
                        }

                        break;

                    case EGroupment.RECALLS:
                        if (smsType == ESmsType.RECALL)
                        {
                            return "DATE CONVENUE";
                        }

                        break;

                    case EGroupment.SHORTNOTICELIST:
                        switch (smsType)
                        {
                            case ESmsType.AVAILABLE_SLOT_INVITATION:
                                // Within SHORTNOTICELIST only the invitation gets "NON"; the two
                                // follow-up messages below both give "OUI".
                                return "NON";

                            case ESmsType.REMINDER_ON_DEMAND:
                                return "OUI";

                            case ESmsType.AVAILABLE_SLOT_ALREADY_BOOKED:
                                return "OUI";
                        }

                        break;

                    case EGroupment.INSTANT:
                        switch (smsType)
                        {
                            case ESmsType.INSTANT_SMS:
                            case ESmsType.INSTANT_SMS_FROM_REQUEST:
                                return "Imm.";
                        }
                        break;
                }
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Tooltip matching the short code from ModelTypeToRefDateConverter. Both use the same case
    /// table, so a new group or type added to one should be added to the other, or the code and its
    /// tooltip fall out of step and one of them comes back empty.
    /// </summary>
    public class ModelTypeToRefDateTooltipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selTemplate = value as SelectableTemplate;
            if (selTemplate != null)
            {
                var smsType = SmsType.Parse(selTemplate.Template.TxtType);
                switch (selTemplate.Groupment)
                {
                    case EGroupment.REMINDERS:
                        switch (smsType)
                        {
                            case ESmsType.REMINDER_ON_DEMAND:
                                return "Le sms part dans le quart d'heure suivant la prise de rdv";

                            case ESmsType.REMINDER_D_1:
                            case ESmsType.APPOINTMENT_QUICK_REMINDER:
                                return "Le rappel est envoyé 24h avant le rdv";

                            case ESmsType.REMINDER_D_7:
                                return "Le rappel est envoyé 7j avant le rdv";
                        }

                        break;

                    case EGroupment.RECALLS:
                        if (smsType == ESmsType.RECALL)
                        {
                            return "Le sms part à la date définie par le paramétrage des rappels de prévention";
                        }

                        break;

                    case EGroupment.SHORTNOTICELIST:
                        switch (smsType)
                        {
                            case ESmsType.AVAILABLE_SLOT_INVITATION:
                                return "Le sms part lorsqu'un patient répond NON à un rappel et que le créneau se libère";

                            case ESmsType.REMINDER_ON_DEMAND:
                                return "Le sms part dès que le patient répond OUI à l'invitation";

                            case ESmsType.AVAILABLE_SLOT_ALREADY_BOOKED:
                                return "Le sms part dès que le patient répond OUI à l'invitation alors que le créneau n'est plus disponible";
                        }

                        break;

                    case EGroupment.INSTANT:
                        switch (smsType)
                        {
                            case ESmsType.INSTANT_SMS:
                            case ESmsType.INSTANT_SMS_FROM_REQUEST:
                                return "Les sms partent dans l'instant vers la liste des destinataires";
                        }
                        break;
                }
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Switches on the SMS type only and ignores Groupment. REMINDER_ON_DEMAND therefore gets the
    /// reminder header even under SHORTNOTICELIST. RECALL and INSTANT_SMS have no case and give an
    /// empty header.
    /// </summary>
    public class ModelTypeToHeaderTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var selTemplate = value as SelectableTemplate;
            if (selTemplate != null)
            {
                switch (SmsType.Parse(selTemplate.Template.TxtType))
                {
                    case ESmsType.INSTANT_SMS_FROM_REQUEST:
                        return "Liste de vos requètes créées depuis la recherche multicritère";
                    case ESmsType.REMINDER_D_1:
                    case ESmsType.REMINDER_D_7:
                    case ESmsType.REMINDER_ON_DEMAND:
                    case ESmsType.APPOINTMENT_QUICK_REMINDER:
                        return "Choisissez ou modifiez vos modèles de rappel de rendez-vous";
                    case ESmsType.AVAILABLE_SLOT_INVITATION:
                        return "Liste de vos requètes créées depuis la recherche multicritère";
                    case ESmsType.AVAILABLE_SLOT_ALREADY_BOOKED:
                        return "Liste de vos requètes créées depuis la recherche multicritère";
                }
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Words a recall contact point's offset in months from the recall due day. A value that is not
    /// an EditableRecallContactPointViewModel, including null, makes the cast or member access
    /// throw, and the catch turns that into an empty string.
    /// </summary>
    public class MonthsFromRecallToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var converted = ((EditableRecallContactPointViewModel)value).NbOfMonthsFromRecallDueDay;
                // The offsets -1, 0 and 1 get fixed wording; 0 is worded as the day before rather
                // than as zero months.
                switch (converted)
                {
                    case -1:
                        return "1 mois avant";
                    case 0:
                        return "la veille de";
                    case 1:
                        return "1 mois après";
                }

                if (converted < 0)
                {
                    // Negative offsets are negated so the count is shown positive with "avant".
                    // For example -3 gives "3 mois avant"; 6 falls through to "6 mois après".
                    return string.Format("{0} mois avant", -converted);
                }
                return string.Format("{0} mois après", converted);
            }
            catch
            {
                return "";
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MonthsFromRecallToTextConverter.ConvertBack");
        }
    }

    /// <summary>
    /// Labels a recall slider position in months. The value is unboxed as double, so a boxed int or
    /// any other type throws at the cast and falls through to the empty string after the catch.
    /// </summary>
    public class RecallSliderTickToTextValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double converted = (double)value;
                // Matching a double against the constants -1, 0 and 1 uses exact equality, so only
                // whole-number ticks get the fixed wording; 0.5 goes on to the general format.
                switch (converted)
                {
                    case -1:
                        return "Le mois précédent";
                    case 0:
                        return "La veille";
                    case 1:
                        return "Le mois suivant";
                }

                if (converted < 0)
                {
                    // string.Format uses the current culture, not the culture argument, so a
                    // fractional tick such as -2.5 gives "2.5 mois avant" or "2,5 mois avant"
                    // depending on the thread culture.
                    return string.Format("{0} mois avant", -converted);
                }
                return string.Format("{0} mois après", converted);
            }
            catch
            {
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("RecallSliderTickToTextValueConverter.ConvertBack");
        }
    }

    /// <summary>
    /// Short tick labels for the recall slider. Only -1, 0, 1, 6 and 12 are labelled; every other
    /// tick value, and any value that is not a boxed double, gives an empty string, which leaves
    /// those ticks unlabelled.
    /// </summary>
    public class RecallSliderTickToTextHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double converted = (double)value;
                switch (converted)
                {
                    case -1:
                        return "-1M";
                    case 0:
                        return "0";
                    case 1:
                        return "+1M";
                    case 6:
                        return "+6M";
                    case 12:
                        return "+12M";
                }
            }
            catch
            {
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("RecallSliderTickToTextHeaderConverter.ConvertBack");
        }
    }


    /// <summary>
    /// Shows the response-related UI only when the editor offers a response placeholder among its
    /// replacement fields. A value that is not a ModelEditorViewModel collapses it, and so does any
    /// exception thrown while reading the fields.
    /// </summary>
    public class AllowResponseToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var converted = value as ModelEditorViewModel;
                if (converted != null)
                {
                    // Any stops at the first field whose Value exactly equals one of the two
                    // tokens; the comparison is case-sensitive. The token array is rebuilt for
                    // each field checked, and a null AvailableReplacementFields throws into the
                    // catch below.
                    bool match = converted.AvailableReplacementFields.Select(x => x.Value).Any(x => new []{"|*Invitation_Oui|", "|*Réponse_Non|"}.Contains(x));
                    return match ? Visibility.Visible : Visibility.Collapsed;
                }

                return Visibility.Collapsed;
            }
            catch
            {
                // Failures collapse the element rather than showing it, so the response UI is
                // hidden whenever the check cannot finish.
                return Visibility.Collapsed;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("AllowResponseToVisibilityConverter.ConvertBack");
        }
    }
}
