/*
 * Renders a checkbox merge field in a Telerik rich-text mail merge. Registering with the
 * code-based field factory lets documents create it by type name. At merge time it reads a bool
 * property of the current QMedicalPrintVM record and emits one of two characters in the Wingdings
 * font.
 */
using QMedicalLib.Models;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Telerik.Windows.Documents.Model;

namespace QMedicalLib.MergeFields
{
    public class CheckBoxMergeField : MergeField
    {
        private const string CheckBoxFieldName = "CHECKBOXFIELD";
        private static FontFamily FONT_WINDINGS = new FontFamily("Wingdings");

        static CheckBoxMergeField()
        {
            // The static constructor runs before the first instance is built or a static member is
            // touched, so the factory knows this type name only from then on.
            CodeBasedFieldFactory.RegisterFieldType(CheckBoxFieldName, () => new CheckBoxMergeField());
        }

        public override string FieldTypeName
        {
            get
            {
                return CheckBoxFieldName;
            }
        }

        public override Field CreateInstance()
        {
            return new CheckBoxMergeField();
        }

        protected override DocumentFragment GetDisplayNameFragment()
        {
            return this.CreateFragmentFromText("x");
        }

        protected override DocumentFragment GetResultFragment()
        {
            var czPVM = this.Document.MailMergeDataSource.CurrentItem as QMedicalPrintVM;
            if (czPVM == null) return null;

            // PropertyPath names the property, found by reflection; a name the record lacks gives
            // no result instead of an error.
            var prop = czPVM.GetType().GetProperty(this.PropertyPath);
            if (prop == null) return null;

            // The property must hold a bool, since the cast throws on null or any other type. True
            // picks the first character and false the second.
            string content = ((bool)prop.GetValue(czPVM) == true) ? "þ" : "¨";
            var fragment = this.CreateFragmentFromText(content);
            var spans = fragment.EnumerateChildrenOfType<Telerik.Windows.Documents.Model.Span>();
            if (spans != null && spans.FirstOrDefault() != null)
            {
                spans.First().FontFamily = new FontFamily("Wingdings");
            }
            return fragment;
        }


    }
}
