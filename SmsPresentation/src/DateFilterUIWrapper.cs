/*
 * Wraps a DateFilter for binding. Title and Description live on the wrapper, while Filter, A, B
 * and their _Allowed flags read and write through to Source. Setters raise change notifications
 * through Notifier. Changing Filter can also move B forward to A, and it asks bindings to re-read
 * the allowed flags. The list of filter choices is built once for the type and shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Cyvelix.Presentation.Lib;
using Cyvelix.Presentation.Converters;
using CalbeVo.Helpers;
using Cyvelix.Presentation.Interface;
using PeltaTro.Session;
using Cyvelix.Presentation.Interface.Converter;
using OblaDor.Sms.Framework;
using PeltaTro.Sms;
using PeltaTro.Extensions;
using OblaDor.Sms.Presentation.ViewModel;


namespace OblaDor.Sms.Presentation
{
    public class DateFilterUIWrapper : Notifier
    {
        private string _description;
        private string _title;
        /// <summary>
        /// Shared by all instances. The static constructor fills it with every EDateFilter value,
        /// in the order Enum.GetValues returns them, which is sorted by underlying value.
        /// </summary>
        private static List<EDateFilter> _availableFilters;

        static DateFilterUIWrapper()
        {
            GetAvailableFilters();
        }

        public string Description
        {
            get => _description;

            set
            {
                _description = value;
                Notify(nameof(Description));
            }
        }
        public string Title
        {
            get => _title;

            set
            {
                _title = value;
                Notify(nameof(Title));
            }
        }

        /// <summary>
        /// The setter replaces the shared list for every instance, but only this instance raises
        /// the notification.
        /// </summary>
        public List<EDateFilter> AvailableFilters
        {
            get => _availableFilters;

            set
            {
                _availableFilters = value;
                Notify(nameof(AvailableFilters));
            }
        }

        private static void GetAvailableFilters()
        {
            // The null check keeps the list from being rebuilt if this runs again.
            if (_availableFilters == null)
            {
                _availableFilters = new List<EDateFilter>();
                foreach (var value in System.Enum.GetValues(typeof(EDateFilter)))
                {
                    _availableFilters.Add((EDateFilter)value);
                }

            }
        }


        public DateFilter Source { get; private set; }

        public DateFilterUIWrapper(DateFilter data)
        {
            Source = data;
        }


        public EDateFilter Filter
        {
            get => Source.Filter;
            set
            {
                Source.Filter = value;

                // After the filter changes, an allowed B earlier than A is moved up to A, so the
                // range never ends before it starts. For example, A on day 10 and B on day 5
                // leaves both on day 10. Assigning through the B property raises its own
                // notification.
                if (B_Allowed && B < A)
                {
                    B = A;
                }

                // A_Allowed and B_Allowed come straight from Source, so bindings are told to
                // re-read them along with Filter.
                Notify("Filter");
                Notify("A_Allowed");
                Notify("B_Allowed");
            }
        }

        public List<ESmsType> Types { get; set; }

        public DateTime A
        {
            get => Source.A;
            set
            {
                // Writes and notifies only on a real change, so setting the same date twice raises
                // nothing.
                if (Source.A != value)
                {
                    Source.A = value;
                    Notify("A");
                }
            }
        }
        public bool A_Allowed => Source.A_Allowed;

        public DateTime B
        {
            get => Source.B;
            set
            {
                if (Source.B != value)
                {
                    Source.B = value;
                    Notify("B");
                }
            }
        }
        public bool B_Allowed => Source.B_Allowed;

        public string FieldName => Source.FieldName;

        /// <summary>
        /// Lets a control that displays the wrapper as text show its Title.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

    }




}
