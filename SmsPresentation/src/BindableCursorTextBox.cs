/*
 * Mirrors the text box's caret offset into a bindable CursorPosition dependency property, copying
 * SelectionStart after key presses, key releases and mouse releases so a bound view model can
 * track where the user is typing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace OblaDor.Sms.Presentation {
    public class BindableCursorTextBox : TextBox {
        public int CursorPosition {
            get { return (int)GetValue(CursorPositionProperty); }
            set { SetValue(CursorPositionProperty, value); }
        }

        /// <summary>
        /// Registered with plain PropertyMetadata, so a binding defaults to OneWay and must request
        /// TwoWay for these updates to reach its source.
        /// </summary>
        public static readonly DependencyProperty CursorPositionProperty =
            DependencyProperty.Register("CursorPosition", typeof(int), typeof(BindableCursorTextBox), new PropertyMetadata(CursorPositionValueChanged));

        private static void CursorPositionValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var value = (int)e.NewValue;
        }

        protected override void OnKeyUp(KeyEventArgs e) {
            base.OnKeyUp(e);
            CursorPosition = base.SelectionStart;
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            CursorPosition = base.SelectionStart;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e) {
            base.OnMouseUp(e);
            CursorPosition = base.SelectionStart;
        }
    }
}
