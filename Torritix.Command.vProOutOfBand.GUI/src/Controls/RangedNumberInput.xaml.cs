/*
 * Provides a WPF numeric input control that keeps a bound double Value between Minimum and Maximum
 * and on a grid of Step-sized increments counted from Minimum. Keystroke filters on the inner text
 * box reject spaces, any text that is not an integer, and a second decimal separator, beeping each
 * time they reject something. Any change to Value, Minimum, Maximum or Step runs AutoCorrectValue.
 * That method may assign Value again, which re-enters the change callback until the value settles
 * on the grid. If correction throws, the previous value is put back. NaN means "no value" and is
 * never corrected.
 */
using System;
using System.Globalization;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torritix.Command.vProOutOfBand.GUI.Controls
{
    /// <summary>
    /// Numeric input that keeps its value within a range and on a step grid.
    /// </summary>
    public partial class RangedNumberInput : UserControl
    {
        public RangedNumberInput()
        {
            InitializeComponent();

            // The handlers are attached after InitializeComponent because PART_TextBox only exists
            // once the XAML has loaded.
            PART_TextBox.PreviewTextInput += new TextCompositionEventHandler(PART_TextBox_PreviewTextInput);
            PART_TextBox.PreviewKeyDown += new KeyEventHandler(PART_TextBox_PreviewKeyDown);
            PART_TextBox.LostFocus += new RoutedEventHandler(PART_TextBox_LostFocus);
        }

        private void PART_TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A space is rejected with a beep, and every other key is passed on to the text box.
            if (e.Key == Key.Space)
            {
                SystemSounds.Beep.Play();
                e.Handled = true;
                return;
            }

            e.Handled = false;
        }

        private void PART_TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // The separator follows the current culture, for example "." or ",".
                string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

                if (e.Text == decimalSeparator)
                {
                    TextBox textBox = sender as TextBox;
                    // A second separator is rejected by throwing into the catch below, which beeps
                    // and marks the input handled.
                    if (textBox != null && textBox.Text.Contains(decimalSeparator))
                        throw new Exception("Text value already contains a NumberDecimalSeparator");
                }
                else
                {
                    // This conversion only tests validity, and its result is discarded. Text such
                    // as "7" passes, while "a" or "-" throw a FormatException and are rejected.
                    Convert.ToInt32(e.Text);
                }

                e.Handled = false;
            }
            catch
            {
                SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }

        private void PART_TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Emptied text is refilled from Value when focus leaves, so the box never stays blank.
            // A NaN Value comes back as the text form of NaN.
            if (string.IsNullOrEmpty(PART_TextBox.Text))
                PART_TextBox.Text = Value.ToString();
        }

        #region Value

        /// <summary>
        /// The default is NaN, meaning "unset". Two-way binding by default lets the control's
        /// corrections flow back to the bound source.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangedNumberInput),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnValueChanged)));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            RangedNumberInput input = obj as RangedNumberInput;
            if (input != null)
                input.OnValueChanged((double)ea.OldValue, (double)ea.NewValue);
        }

        protected void OnValueChanged(double oldValue, double newValue)
        {
            // Equal values stop here, which ends the chain of re-entrant calls once
            // AutoCorrectValue stops changing Value.
            if (newValue == oldValue)
                return;

            try
            {
                AutoCorrectValue();
            }
            catch
            {
                // Assigning Value re-enters OnValueChanged with the restored value.
                Value = oldValue;
            }
        }

        #endregion

        #region Range

        /// <summary>
        /// By default the range is 0 to double.MaxValue with step 1.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RangedNumberInput),
            new FrameworkPropertyMetadata(double.MaxValue, new PropertyChangedCallback(OnRangeParamChanged)));

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(double), typeof(RangedNumberInput),
            new PropertyMetadata(1d, new PropertyChangedCallback(OnRangeParamChanged)));

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RangedNumberInput),
            new FrameworkPropertyMetadata(0d, new PropertyChangedCallback(OnRangeParamChanged)));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        private static void OnRangeParamChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            RangedNumberInput input = obj as RangedNumberInput;
            if (input == null)
                return;

            // A range that collapses to one point is refused by putting the property that just
            // changed back to its old value. For example, with Minimum 0 and Maximum 10, setting
            // Maximum to 0 puts it back to 10. That assignment runs this callback once more.
            if (input.Minimum == input.Maximum)
            {
                switch (ea.Property.Name)
                {
                    case "Minimum":
                        input.Minimum = (double)ea.OldValue;
                        break;

                    case "Maximum":
                        input.Maximum = (double)ea.OldValue;
                        break;
                }
            }

            // A step of zero or less is reset to 1. With a zero step, the modulo and division in
            // AutoCorrectValue would produce NaN.
            if (input.Step <= 0d)
                input.Step = 1d;

            // This is captured before correction so it can be restored if correction throws.
            double previousValue = input.Value;
            try
            {
                input.AutoCorrectValue();
            }
            catch
            {
                input.Value = previousValue;
            }
        }

        #endregion

        /// <summary>
        /// Clamps Value into the range, then rounds it to the nearest grid point. A remainder of
        /// half a step or more rounds up, as long as that does not pass Maximum. Each assignment to
        /// Value re-enters this method through OnValueChanged.
        /// </summary>
        private void AutoCorrectValue()
        {
            if (double.IsNaN(Value))
                return;

            if (Value < Minimum)
            {
                Value = Minimum;
                return;
            }

            // Minimum is always on the grid, so nothing more is needed.
            if (Value == Minimum)
                return;

            // There is no return after clamping, so a Maximum that is off the grid is still
            // snapped below. Example: Min 0, Max 10, Step 3, and Value 10.5 is clamped to 10, then
            // 10 becomes 9.
            if (Value > Maximum)
                Value = Maximum;

            if ((Value - Minimum) % Step == 0d)
                return;

            double offset = Value - Minimum;
            long stepCount = (long)Math.Truncate(offset / Step);
            double remainder = offset % Step;

            // Example: Min 0, Max 10, Step 3, Value 8. The offset 8 gives stepCount 2 and
            // remainder 2. Since 2 is at least 1.5, the value rounds up to 9.
            if (remainder >= Step / 2d)
            {
                double roundedUp = Minimum + (stepCount + 1L) * Step;
                if (roundedUp <= Maximum)
                {
                    Value = roundedUp;
                    return;
                }
            }

            // This rounds down. It also covers a round-up that would pass Maximum: with Max 8,
            // Step 3 and Value 8, the round-up to 9 is refused and the result is 6.
            Value = Minimum + stepCount * Step;
        }
    }
}
