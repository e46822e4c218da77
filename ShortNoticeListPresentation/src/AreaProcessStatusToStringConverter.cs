/*
 * Turns an EAreaProcessStatus into a fixed French description for the interface. Each status has
 * its own message except Initial and PreparingProcess, which share one. Input that is not a
 * status, or a status without a case, is handed back unchanged rather than converted, so the
 * binding target decides how to show the raw value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PeltaTro.OblaDor;

namespace ShortNoticeList
{
    ///<summary>
    /// Convertisseur pour la conversion d'un EAreaProcessStatus en string
    /// </summary>
    public class AreaProcessStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The pattern match is also false for null, which then flows to the pass-through
            // return.
            if (value is EAreaProcessStatus status)
            {
                switch (status)
                {
                    case EAreaProcessStatus.Initial:
                    case EAreaProcessStatus.PreparingProcess:
                        return "Préparation des données avant démarrage";
                    case EAreaProcessStatus.MonitorTheRecruitment:
                        return "Gestion du créneau en cours";
                    case EAreaProcessStatus.WaitingRespondFromPatient:
                        return "Attente de toutes les réponses des patients";
                    case EAreaProcessStatus.CancelByUser:
                        return "Gestion par liste d'attente annulée";
                    case EAreaProcessStatus.InterruptByUserForEditAuto:
                        return "Gestion par liste d'attente interrompue";
                    case EAreaProcessStatus.FinalizePlanning:
                        return "Rendez-vous confirmé par un patient";
                    case EAreaProcessStatus.Error:
                        return "Une erreur est survenue. Le traitement peut être retenté";
                    // NonComposite and EditedManuallyByUser get separate messages here, although
                    // the colour converter groups them under one colour.
                    case EAreaProcessStatus.NonComposite:
                        return "La gestion par liste d'attente a échoué";
                    case EAreaProcessStatus.EditedManuallyByUser:
                        return "La gestion automatique de ce créneau est périmée";
                }
            }
            // Returns the original object, not a string, so an unlisted enum member comes back
            // boxed as the enum and null stays null.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back to a status is not provided, so any write-back from the target
            // throws.
            throw new NotImplementedException("AreaProcessStatusToStringConverter.ConvertBack");
        }
    }
}
