/*
 * Holds an editable contact point of a recall setting: its media, its template, its order and its
 * offset from the recall due day. The offset is stored in days, and the month count and its French
 * phrase are derived from it in thirty-day steps. A constructor copies a ContactPoint and attaches
 * a template view model, and the template setter keeps the template id in step. Most properties
 * notify through MvvmLight's Set, but the id, cabinet and timestamp properties do not.
 */
using System;
using System.Collections.Generic;
using PeltaTro.OblaDor;
using GalaSoft.MvvmLight;
using PeltaTro;
using PeltaTro.Extensions;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class EditableRecallContactPointViewModel : ViewModelBase
    {
        bool _inEditionMode;
        bool _isLocked;
        int _recallSettingsId;
        EMedia _media;
        int _mediaTemplateId;
        SmsMediaTemplateViewModel _mediaTemplate;
        int _order;
        int _nbOfDaysFromRecallDueDay;

        public bool InEditionMode
        {
            get { return _inEditionMode; }
            set { Set(ref _inEditionMode, value); }
        }
        public bool IsLocked
        {
            get { return _isLocked; }
            set { Set(ref _isLocked, value); }
        }
        /// <summary>
        /// Built on each read from the month count: -65 days gives -2 months, because integer
        /// division truncates toward zero, so the phrase reads 2 mois avant. Any offset under 30
        /// days in either direction reads as the recall date itself.
        /// </summary>
        public string NbOfMonthsFromRecallDueDayPhrase
        {
            get
            {
                if (NbOfMonthsFromRecallDueDay == 0)
                    return "à la date du rappel de prévention souhaitée";
                else if (NbOfMonthsFromRecallDueDay > 0)
                    return $"{Math.Abs(NbOfMonthsFromRecallDueDay)} mois après la date du rappel de prévention souhaitée";
                else
                    return $"{Math.Abs(NbOfMonthsFromRecallDueDay)} mois avant la date du rappel de prévention souhaitée";
            }
        }

        public EditableRecallContactPointViewModel()
        {
        }

        public EditableRecallContactPointViewModel(
            ContactPoint contactPoint,
            SmsMediaTemplateViewModel model)
        {
            ContactPointId = contactPoint.ContactPointId;
            Media = contactPoint.Media;
            MediaTemplateId = contactPoint.MediaTemplateId;
            // The template setter rewrites the id field to model.Id, or to 0 when model is null,
            // which replaces the id copied from the contact point just above.
            MediaTemplate = model;

            if (model != null)
                MediaTemplateId = model.Id;

            NbOfDaysFromRecallDueDay = contactPoint.NbOfDaysFromDueDay;
            RecallSettingsId = contactPoint.RecallSettingsId;
            Order = contactPoint.Order;
            CreatedAt = contactPoint.CreatedAt;
            UpdatedAt = contactPoint.UpdatedAt;
            CabinetId = contactPoint.CabinetId;
        }

        #region RecallContactPoint // ContactPoint
        public int ContactPointId { get; set; }
        public int RecallSettingsId
        {
            get { return _recallSettingsId; }
            set { Set(ref _recallSettingsId, value); }
        }
        public EMedia Media
        {
            get { return _media; }
            set { Set(ref _media, value); }
        }
        public int MediaTemplateId
        {
            get { return _mediaTemplateId; }
            set { Set(ref _mediaTemplateId, value); }
        }
        public SmsMediaTemplateViewModel MediaTemplate
        {
            get { return _mediaTemplate; }
            set
            {
                Set(ref _mediaTemplate, value);
                // Writes the field directly, so no change of MediaTemplateId is raised.
                _mediaTemplateId = _mediaTemplate != null ? _mediaTemplate.Id : 0;
            }
        }

        public int Order
        {
            get { return _order; }
            set { Set(ref _order, value); }
        }
        public int NbOfDaysFromRecallDueDay
        {
            get { return _nbOfDaysFromRecallDueDay; }
            set { Set(ref _nbOfDaysFromRecallDueDay, value); }
        }
        /// <summary>
        /// Builds a new list on each read, offering only Sms.
        /// </summary>
        public List<EMedia> AllMedia
        {
            get
            {
                return new List<EMedia>()
                {
                   EMedia.Sms
                };
            }
        }

        /// <summary>
        /// Days are what is stored: setting 3 stores 90 days, and 45 stored days read as 1. The
        /// change is raised under this property's name only, not under NbOfDaysFromRecallDueDay.
        /// </summary>
        public  int NbOfMonthsFromRecallDueDay
        {
            get { return _nbOfDaysFromRecallDueDay / 30; }
            set {  Set(ref _nbOfDaysFromRecallDueDay, value * 30, nameof(NbOfMonthsFromRecallDueDay)); }
        }
        #endregion

        #region BaseModel
        public int CabinetId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        #endregion
    }
}
