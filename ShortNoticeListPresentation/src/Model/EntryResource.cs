/*
 * Models one short-notice entry for a practitioner and a patient. Its properties are written
 * through the base Set helper, a new entry gets default values, Copy clones another entry, and an
 * indexer gives per-property validation messages.
 */
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client.Resources;
using System;
using System.ComponentModel.DataAnnotations;

namespace ShortNoticeList.Model
{
    public class EntryResource : PersonBaseResource
    {
        public EntryResource()
            : base()
        {
            // A new entry targets the local date 14 days from today at midnight, lasts 15 minutes,
            // has NORMAL criticity and an empty note.
            _targetDate_locale = DateTime.Now.Date.AddDays(14);

            _duration_minute = 15;
            _criticity = Criticity.NORMAL;
            _note = "";
        }

        public EntryResource(EntryResource clone)
        {
            // Repeats the defaults of the parameterless constructor before Copy overwrites them
            // from clone.
            _targetDate_locale = DateTime.Now.Date.AddDays(14);

            _duration_minute = 15;
            _criticity = Criticity.NORMAL;
            _note = "";

            Copy(clone);
        }
        public void Copy(EntryResource clone)
        {
            base.Copy(clone);

            this.EntryId = clone.EntryId;
            this.PractitionerId = clone.PractitionerId;
            this.TargetDate_locale = clone.TargetDate_locale;
            this.Duration_minute = clone.Duration_minute;
            this.Criticity = clone.Criticity;
            this.Note = clone.Note;
            // The patient object is shared by reference with clone, while the availability below
            // is duplicated, or left null when clone has none.
            this.CyvelixPatient = clone.CyvelixPatient;

            this.EntryAvailability = clone.EntryAvailability == null ? null : new EntryAvailabilityResource(clone.EntryAvailability);
        }
        private int _entryId;
        public int EntryId
        {
            get => _entryId;
            set => Set(ref _entryId, value);
        }

        private int _practitionerId;
        public int PractitionerId
        {
            get => _practitionerId;
            set => Set(ref _practitionerId, value);
        }

        private DateTime _targetDate_locale;
        [Required(ErrorMessage = "La date butoir doit être renseignée")]
        public DateTime TargetDate_locale
        {
            get => _targetDate_locale;
            set => Set(ref _targetDate_locale, value);
        }

        private int _duration_minute;
        public int Duration_minute
        {
            get => _duration_minute;
            set => Set(ref _duration_minute, value);
        }

        private Criticity _criticity;
        public Criticity Criticity
        {
            get => _criticity;
            set => Set(ref _criticity, value);
        }

        public string _note;
        public string Note
        {
            get => _note;
            set => Set(ref _note, value);
        }

        public override string this[string columnName]
        {
            get
            {
                // A message from the base class takes precedence. Otherwise only CyvelixPatient is
                // checked here, and every other column returns null, meaning valid.
                string ret = base[columnName];
                if (ret != null)
                {
                    return ret;
                }

                switch (columnName)
                {
                    default:
                        break;
                    case nameof(this.CyvelixPatient):
                        // With no patient selected the entry reports a message asking for one; any
                        // patient object clears it.
                        return this.CyvelixPatient == null ? "Veuillez sélectionner un patient" : null;
                }
                return null;
            }
        }
        public Cyvelix.WebApi.Client.Resources.PatientResource CyvelixPatient { get; set; }

        public EntryAvailabilityResource EntryAvailability { get; set; }
    }
}
