/*
 * Keeps fusion-field tokens in the text from being partly edited. Before each key is processed,
 * the key's edit range is compared with every occurrence of a FusionFields value in Text. A range
 * touching a token is widened to cover the whole token, so the key then acts on the token as one
 * unit. A key that would hit every occurrence of a value listed in FusionFieldsUnremovable is
 * swallowed. The edit position comes from CursorPosition on the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Text.RegularExpressions;
using PeltaTro.Sms;

namespace OblaDor.Sms.Presentation
{
    public class FusionFieldsTextBox : BindableCursorTextBox
    {

        public List<FusionField>  FusionFields
        {
            get { return (List<FusionField>)GetValue(FusionFieldsProperty); }
            set { SetValue(FusionFieldsProperty, value); }
        }

        public static readonly DependencyProperty FusionFieldsProperty =
            DependencyProperty.Register("FusionFields", typeof(List<FusionField>), typeof(FusionFieldsTextBox),
                new PropertyMetadata(new PropertyChangedCallback(FusionFieldsValueChanged)));

        private static void FusionFieldsValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            List<FusionField> newValue = (List<FusionField>)e.NewValue;
        }




        public List<FusionField> FusionFieldsUnremovable
        {
            get { return (List<FusionField>)GetValue(FusionFieldsUnremovableProperty); }
            set { SetValue(FusionFieldsUnremovableProperty, value); }
        }

        public static readonly DependencyProperty FusionFieldsUnremovableProperty =
            DependencyProperty.Register("FusionFieldsUnremovable", typeof(List<FusionField>), typeof(FusionFieldsTextBox),
                new PropertyMetadata(new PropertyChangedCallback(FusionFieldsUnremovableValueChanged)));

        private static void FusionFieldsUnremovableValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            List<FusionField> newValue = (List<FusionField>)e.NewValue;
        }


        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+C and Ctrl+Z pass through untouched. Only Control alone counts, so Ctrl+Shift+Z
            // goes on to the checks.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control &&
                (e.Key == Key.C || e.Key == Key.Z))
            {
                return;
            }

            if (FusionFields != null && FusionFields.Count > 0)
            {
                int start, end;


                // With no selection, Delete covers the character after the cursor and Backspace
                // the one before it. For example, cursor 12 gives [12, 13) and [11, 12).
                if (SelectedText.Length == 0 &&
                    (e.Key == Key.Delete || e.Key == Key.Back) &&
                   CursorPosition >= 0)
                {
                    if (e.Key == Key.Delete)
                    {
                        start = CursorPosition; end = CursorPosition + 1;
                    }
                    else
                    {
                        start = CursorPosition - 1; end = CursorPosition;
                    }
                }
                else
                {
                    // Otherwise the selection is anchored at the cursor: if the text there equals
                    // the selection it runs forward, else it lies before the cursor. For example,
                    // cursor 5 with a 3-character selection not found at 5 gives end 2, swapped
                    // below into [2, 5). Any other key with no selection gives the empty range
                    // [cursor, cursor).
                    start = CursorPosition;
                    end = Text.Length >= (CursorPosition + SelectedText.Length) &&
                          Text.Substring(CursorPosition, SelectedText.Length) == SelectedText ?
                          CursorPosition + SelectedText.Length : CursorPosition - SelectedText.Length;
                }



                // Each field value becomes a regex alternative, escaped so that it is matched
                // literally.
                String pattern = String.Join("|", FusionFields.Select(x => Regex.Escape(x.Value)));

                if (start > end)
                {
                    int swap = end;
                    end = start;
                    start = swap;
                }

                int actualMinBound = start;
                int actualMaxBound = end;

                Dictionary<string, int> occurencesCount = new Dictionary<string, int>();
                Dictionary<string, int> forbiddenCount = new Dictionary<string, int>();

                // Matches never overlap, and where two values could start at the same place the
                // first listed one wins. Only values in FusionFields are found, so an unremovable
                // value absent from that list is never matched here.
                foreach (Match match in Regex.Matches(Text, pattern))
                {
                    int min = match.Index;
                    int max = min + match.Length;

                    if (!occurencesCount.ContainsKey(match.Value))
                    {
                        occurencesCount[match.Value] = 1;
                    }
                    else
                    {
                        ++occurencesCount[match.Value];
                    }


                    // This is a half-open overlap test. With a token at [10, 15), Backspace at
                    // cursor 15 gives [14, 15) and hits it. Typing at cursor 10 gives [10, 10) and
                    // does not hit it, since 10 > 10 is false. An empty range counts only when the
                    // cursor sits strictly inside a token.
                    if (start < max && end > min)
                    {
                        // Only occurrences the range touches are counted as forbidden hits, per
                        // value.
                        if (FusionFieldsUnremovable != null && FusionFieldsUnremovable.Select(x => x.Value).Contains(match.Value))
                        {
                            if (!forbiddenCount.ContainsKey(match.Value))
                            {
                                forbiddenCount[match.Value] = 1;
                            }
                            else
                            {
                                ++forbiddenCount[match.Value];
                            }
                        }

                        actualMinBound = Math.Min(actualMinBound, Math.Min(min, start));
                        actualMaxBound = Math.Max(actualMaxBound, Math.Max(max, end));
                    }

                }

                // A value is blocked only when every one of its occurrences is hit. Two
                // occurrences with one hit leaves 1 and is allowed; a single occurrence that is
                // hit leaves 0, and the key is cancelled.
                foreach (var KV in forbiddenCount)
                {
                    if (occurencesCount[KV.Key] - KV.Value < 1)
                    {
                        e.Handled = true;

                        return;
                    }
                }

                // When tokens widened the range, the selection is enlarged and the unhandled key
                // then acts on the whole token. For example, Backspace at cursor 12 inside [10,
                // 15) selects 10 to 15.
                if (start != actualMinBound || end != actualMaxBound)
                {
                    Select(actualMinBound, actualMaxBound - actualMinBound);
                }
            }

        }



    }
}
