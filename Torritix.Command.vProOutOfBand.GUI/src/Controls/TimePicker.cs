/*
 * Provides a WPF control for choosing a time of day, held in the nullable SelectedTime property,
 * with Hour, Minute and Meridiem properties that mirror it for editing. Edits flow both ways.
 * Typing or clicking changes Hour, Minute or Meridiem, and their change handlers validate the
 * value and rebuild SelectedTime. Every change to SelectedTime runs UpdateTimeText, which rewrites
 * those parts and the summary text box, while the shared _updating flag stops that rewrite from
 * feeding back into the handlers. The constructor reads the current UI culture once to choose a
 * 12- or 24-hour clock and the hour format, and the up/down buttons act on SelectedTime directly.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;
using Torritix.Clarity.Controls;

namespace Torritix.Command.vProOutOfBand.GUI.Controls
{
    /// <summary>
    /// A time picker that uses the Torritix Clarity theme.
    /// </summary>
	public partial class TimePicker : UserControl
	{

        #region Dependency properties

        /// <summary>
        /// Holds the chosen time, or null when none is chosen; it binds two-way by default, and
        /// each change calls UpdateTimeText to refresh the editing fields and the displayed text.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeProperty =
            DependencyProperty.Register("SelectedTime", typeof(DateTime?), typeof(TimePicker),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedTimePropertyChanged));
        public DateTime? SelectedTime
        {
            get { return (DateTime?)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }
        private static void OnSelectedTimePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            var timepicker = obj as TimePicker;
            if (timepicker != null)
                timepicker.OnSelectedTimePropertyChanged((DateTime?)ea.OldValue, (DateTime?)ea.NewValue);
        }
        /// <summary>
        /// The old and new values are not used; the displayed parts are rebuilt from SelectedTime
        /// alone.
        /// </summary>
        protected void OnSelectedTimePropertyChanged(DateTime? oldValue, DateTime? newValue)
        {
            UpdateTimeText();
        }

        /// <summary>
        /// Holds the hour as text, empty by default; changes not made by UpdateTimeText are
        /// range-checked and then written back into SelectedTime.
        /// </summary>
        public static readonly DependencyProperty HourProperty =
            DependencyProperty.Register("Hour", typeof(string), typeof(TimePicker),
                                        new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender, OnHourPropertyChanged));
        public string Hour
        {
            get { return (string)GetValue(HourProperty); }
            set { SetValue(HourProperty, value); }
        }
        private static void OnHourPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            var timepicker = obj as TimePicker;
            if (timepicker != null)
                timepicker.OnHourPropertyChanged((string)ea.OldValue, (string)ea.NewValue);
        }
        protected void OnHourPropertyChanged(string oldValue, string newValue)
        {
            // Returns while UpdateTimeText is filling in the parts, so its writes are not turned
            // back into a new SelectedTime.
            if (_updating)
                return;

            // Empty text counts as 0, so on the 12-hour clock an empty hour fails the 1 to 12
            // check below.
            int val = GetValue(newValue);

            if(_clock == ClockHourType.TwelveHour)
            {
                if (val < 1 || val > 12)
                {
                    // Puts back the previous text and beeps instead of changing SelectedTime.
                    Hour = oldValue;
                    SystemSounds.Beep.Play();
                    return;
                }
            }
            if (_clock == ClockHourType.TwentyFourHour)
            {
                if (val < 0 || val > 23)
                {
                    Hour = oldValue;
                    SystemSounds.Beep.Play();
                    return;
                }
            }

            // The minute comes from the Minute text rather than from SelectedTime, so the two text
            // fields together define the new time.
            var minVal = GetMinuteValue();
            UpdateTimeText(val, minVal);
        }
        private int GetHourValue()
        {
            return GetValue(this.Hour);
        }

        /// <summary>
        /// Holds the minute as text; UpdateTimeText writes it with two digits, e.g. 5 becomes "05".
        /// </summary>
        public static readonly DependencyProperty MinuteProperty =
            DependencyProperty.Register("Minute", typeof(string), typeof(TimePicker),
                                        new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender, OnMinutePropertyChanged));
        public string Minute
        {
            get { return (string)GetValue(MinuteProperty); }
            set { SetValue(MinuteProperty, value); }
        }
        private static void OnMinutePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            var timepicker = obj as TimePicker;
            if (timepicker != null)
                timepicker.OnMinutePropertyChanged((string)ea.OldValue, (string)ea.NewValue);
        }
        protected void OnMinutePropertyChanged(string oldValue, string newValue)
        {
            if (_updating)
                return;

            var val = GetValue(newValue);
            // Minutes are checked against 0 to 59 whichever clock type is in use.
            if (val < 0 || val > 59)
            {
                this.Minute = oldValue;
                SystemSounds.Beep.Play();
                return;
            }

            var hrVal = GetHourValue();
            UpdateTimeText(hrVal, val);
        }
        private int GetMinuteValue()
        {
            return GetValue(this.Minute);
        }

        /// <summary>
        /// Holds AM, PM or null; UpdateTimeText sets it from the hour of SelectedTime on the
        /// 12-hour clock.
        /// </summary>
        public static readonly DependencyProperty MeridiemProperty =
            DependencyProperty.Register("Meridiem", typeof(MeridiemType?), typeof(TimePicker),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnMeridiemPropertyChanged));
        public MeridiemType? Meridiem
        {
            get { return (MeridiemType?)GetValue(MeridiemProperty); }
            set { SetValue(MeridiemProperty, value); }
        }
        private static void OnMeridiemPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            var timepicker = obj as TimePicker;
            if (timepicker != null)
                timepicker.OnMeridiemPropertyChanged((MeridiemType?)ea.OldValue, (MeridiemType?)ea.NewValue);
        }
        protected void OnMeridiemPropertyChanged(MeridiemType? oldValue, MeridiemType? newValue)
        {
            if (_updating)
                return;

            // A null meridiem leaves SelectedTime unchanged. Otherwise the time moves by 12 hours
            // only when it lies in the other half of the day: choosing AM for 14:05 gives 02:05,
            // and choosing AM for 09:00 changes nothing. SelectedTime must already have a value
            // here.
            if (newValue != null)
            {
                if (newValue.Value == MeridiemType.AM)
                {
                    if (this.SelectedTime.Value.Hour >= 12)
                        this.SelectedTime = this.SelectedTime.Value.AddHours(-12);
                }
                if (newValue.Value == MeridiemType.PM)
                {
                    if (this.SelectedTime.Value.Hour < 12)
                        this.SelectedTime = this.SelectedTime.Value.AddHours(12);
                }
            }
        }
        #endregion
        /// <summary>
        /// Numeric format for the hour on the 24-hour clock: "0" shows 9 as "9", "00" shows it as
        /// "09". The 12-hour branch of UpdateTimeText does not read it.
        /// </summary>
        private string _hourFormat = "0";
        /// <summary>
        /// Private fields
        /// </summary>
        private ClockHourType _clock;
        /// <summary>
        /// Set by UpdateTimeText while it writes Hour, Minute and Meridiem. The change handlers of
        /// those properties return early while it is set, so each write does not rebuild
        /// SelectedTime and start a loop.
        /// </summary>
        private bool _updating;
        /// <summary>
        /// Starts true, so a KeyUp in the popup is ignored unless a PreviewKeyDown inside the popup
        /// cleared it first. For example, the release of a key that was pressed before the popup
        /// opened does nothing.
        /// </summary>
        private bool _skipPopupKeyUp = true;


        /// <summary>
        /// Empty constructor
        /// </summary>
        public TimePicker()
        {
            InitializeComponent();

            // The culture is read only here, so a later change of CurrentUICulture does not switch
            // the clock type of an existing control.
            var cultureInfo = CultureInfo.CurrentUICulture;
            var culture = cultureInfo.DateTimeFormat;

            separator.Text = culture.TimeSeparator;

            //use twenty-four hour clock
            if (string.IsNullOrEmpty(culture.AMDesignator) ||
                string.IsNullOrEmpty(culture.PMDesignator) ||
                culture.ShortTimePattern.Contains('H'))
            {
                // A culture with no AM or PM designator, or whose short time pattern contains 'H',
                // gets the 24-hour clock and the meridiem selector is collapsed. For example, a
                // pattern of "HH:mm" selects the 24-hour clock and the "00" hour format.
                _clock = ClockHourType.TwentyFourHour;
                meridiem.Visibility = Visibility.Collapsed;

                if (culture.ShortTimePattern.Contains("HH"))
                {
                    _hourFormat = "00";
                }
            }
            else
            {
                // For the 12-hour clock the AM and PM choices are labelled with the culture's own
                // designators.
                this.amText.Text = culture.AMDesignator;
                this.pmText.Text = culture.PMDesignator;

                if (culture.ShortTimePattern.Contains("hh"))
                {
                    _hourFormat = "00";
                }
            }
        }

        //*********************************
        //PRIVATE METHODS
        //*********************************

        /// <summary>
        /// Only uint without a "." (dot) are allowed in the textBoxes 
        /// </summary>
        private int GetValue(string value)
        {
            // Null or empty text maps to 0. Any other text goes through Convert.ToInt32, which
            // throws for text that is not an integer within the Int32 range.
            return Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
        }

        //*********************************
        //EVENT HANDLERS
        //*********************************

        #region TimePicker
        private void PART_Button_Click(object sender, RoutedEventArgs e)
        {
            // With no time chosen yet, the current local date and time become the starting value,
            // so the popup's fields and buttons have a SelectedTime to work on.
            if (!this.SelectedTime.HasValue)
            {
                this.SelectedTime = DateTime.Now;
            }

            this.PART_Popup.IsOpen = true;
            // Moves keyboard focus forward from the popup's content, so keystrokes go into the
            // popup rather than staying on the button.
            this.PART_Popup.Child.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void PART_Popup_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {

                if (!this._skipPopupKeyUp)
                {
                    // Return and Escape both close the popup and move focus on to the next
                    // control; edits are already in SelectedTime, so neither key discards them.
                    if (e.Key == Key.Return || e.Key == Key.Escape)
                    {
                        if (PART_Popup.IsOpen)
                        {
                            PART_Popup.IsOpen = false;
                            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                }
            }
            finally
            {
                // Reset after every KeyUp, so each key must be pressed inside the popup for its
                // release to count.
                this._skipPopupKeyUp = true;
            }
        }

        private void PART_Popup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this._skipPopupKeyUp = false;
        }

        private void UpdateTimeText()
        {
            // Prevents a second run from starting while this one is writing the parts.
            if (this._updating)
                return;

            try
            {
                this._updating = true;

                // With no time set, the parts are cleared, Meridiem becomes null and the watermark
                // is shown instead of the text.
                if (!this.SelectedTime.HasValue)
                {
                    this.PART_TextBox.Text = string.Empty;
                    this.PART_Watermark.Visibility = Visibility.Visible;

                    this.Hour = string.Empty;
                    this.Minute = string.Empty;
                    this.Meridiem = null;
                    return;
                }

                if (_clock == ClockHourType.TwelveHour)
                {
                    // Converts the 0 to 23 hour to the 12-hour form: 0 becomes "12" AM, 9 stays
                    // "9" AM, 12 stays "12" PM and 15 becomes "3" PM.
                    if (this.SelectedTime.Value.Hour < 12)
                    {
                        this.Meridiem = MeridiemType.AM;
                        if (this.SelectedTime.Value.Hour == 0)
                            this.Hour = "12";
                        else
                            this.Hour = this.SelectedTime.Value.Hour.ToString();
                    }
                    else
                    {
                        this.Meridiem = MeridiemType.PM;
                        if (this.SelectedTime.Value.Hour == 12)
                            this.Hour = this.SelectedTime.Value.Hour.ToString();
                        else
                            this.Hour = (this.SelectedTime.Value.Hour - 12).ToString();
                    }
                }
                else
                {
                    this.Hour = this.SelectedTime.Value.Hour.ToString(this._hourFormat);
                }
                this.Minute = this.SelectedTime.Value.Minute.ToString("00");
                this.PART_Watermark.Visibility = Visibility.Collapsed;
                // The summary text uses the culture's short time pattern, whatever hour format the
                // edit box uses.
                this.PART_TextBox.Text = this.SelectedTime.Value.ToShortTimeString();
            }
            finally
            {
                this._updating = false;
            }
        }

        /// <summary>
        /// Rebuilds SelectedTime from its current date plus the given hour and minute, so
        /// SelectedTime must already have a value, and the date is kept. On the 12-hour clock the
        /// meridiem decides the real hour: hr 3 with PM and min 30 gives 15:30, hr 12 with AM gives
        /// midnight plus the minutes, and hr 12 with PM stays noon.
        /// </summary>
        private void UpdateTimeText(int hr, int min)
        {
            //Handle TwelveHour clock model
            DateTime dt = (this.SelectedTime.Value.Date).AddHours(hr).AddMinutes(min);
            // On the 12-hour clock Meridiem must have a value here, since its Value is read.
            if (_clock == ClockHourType.TwelveHour)
            {
                // cater the AM PM
                if (this.Meridiem.Value == MeridiemType.PM && hr < 12)
                {
                    dt = (dt.Date).AddHours(hr + 12).AddMinutes(min);
                }
                else if (this.Meridiem.Value == MeridiemType.AM && hr == 12)
                {
                    dt = dt.Date.AddMinutes(min);
                }
            }

            // When the time differs, setting SelectedTime runs UpdateTimeText, which rewrites Hour
            // and Minute in their usual form, e.g. a typed "07" on the 12-hour clock comes back as
            // "7".
            this.SelectedTime = dt;
        }
        #endregion

        #region Hour and Minute TextBoxes
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Typed text is accepted only if Convert.ToInt32 parses it. A letter throws, beeps
                // and is blocked by marking the event handled. Range checks happen later in the
                // Hour and Minute change handlers.
                Convert.ToInt32(e.Text);
                e.Handled = false;
            }
            catch
            {
                SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked as a key press, with the same beep as other rejected input.
            if (e.Key == Key.Space)
            {
                // Beep on space
                SystemSounds.Beep.Play();

                e.Handled = true;
                return;
            }

            e.Handled = false;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting everything on focus lets a typed value replace the old one rather than
            // being appended to it.
            TextBox tb = (TextBox)sender;
            tb.SelectAll();
            e.Handled = true;
        }

        private void TextBox_Mouse(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Gives mouse clicks the same select-all behaviour as keyboard focus.
            tb.SelectAll();
        }
        #endregion

        #region Up/Down Buttons
        private void IncreaseHour_Click(object sender, RoutedEventArgs e)
        {
            // Starts from midnight of the selected date. The wrap cases add hours and minutes to
            // that, while the normal case moves the full time on by one hour.
            var hr = this.SelectedTime.Value.Date;
            // The minute is read from the Minute text, which UpdateTimeText keeps equal to
            // SelectedTime's minute.
            var min = GetMinuteValue();
            if (this._clock == ClockHourType.TwelveHour)
            {
                // On the 12-hour clock the hour wraps within its half of the day: 11 PM (23) goes
                // to 12 PM (12) and 11 AM (11) goes to 12 AM (0), keeping the minutes and the
                // date. Any other hour gains one, e.g. 09:15 becomes 10:15.
                if (this.Meridiem == MeridiemType.PM && this.SelectedTime.Value.Hour == 23)
                {
                    hr = hr.AddHours(12).AddMinutes(min);
                }
                else if (this.Meridiem == MeridiemType.AM && this.SelectedTime.Value.Hour == 11)
                {
                    hr = hr.AddMinutes(min);
                }
                else
                {
                    hr = this.SelectedTime.Value.AddHours(1);
                }
            }
            else
            {
                // On the 24-hour clock 23 wraps to 0 on the same date instead of moving to the
                // next day.
                if (this.SelectedTime.Value.Hour == 23)
                {
                    hr = hr.AddMinutes(min);
                }
                else
                {
                    hr = this.SelectedTime.Value.AddHours(1);
                }
            }
            this.SelectedTime = hr;
        }

        private void IncreaseMin_Click(object sender, RoutedEventArgs e)
        {
            var min = this.SelectedTime.Value;
            // Minutes wrap within the hour: 10:59 becomes 10:00, not 11:00.
            if (this.SelectedTime.Value.Minute == 59)
            {
                min = min.AddMinutes(-59);
            }
            else
            {
                min = min.AddMinutes(1);
            }
            this.SelectedTime = min;
        }

        private void DecreaseHour_Click(object sender, RoutedEventArgs e)
        {
			var hr = this.SelectedTime.Value.Date;
            var min = GetMinuteValue();
            if (this._clock == ClockHourType.TwelveHour)
            {
                // Mirrors IncreaseHour_Click: 12 PM goes to 11 PM (23) and 12 AM (0) goes to 11 AM
                // (11) on the same date. Any other hour loses one.
                if (this.Meridiem == MeridiemType.PM && this.SelectedTime.Value.Hour == 12)
                {
                    hr = hr.AddHours(23).AddMinutes(min);
                }
                else if (this.Meridiem == MeridiemType.AM && this.SelectedTime.Value.Hour == 0)
                {
                    hr = hr.AddHours(11).AddMinutes(min);
                }
                else
                {
                    hr = this.SelectedTime.Value.AddHours(-1);
                }
            }
            else
            {
                // Hour 0 wraps to 23 on the same date rather than the previous day.
                if (this.SelectedTime.Value.Hour == 0)
                {
                    hr = hr.AddHours(23).AddMinutes(min);
                }
                else
                {
                    hr = this.SelectedTime.Value.AddHours(-1);
                }
            }
            this.SelectedTime = hr;
        }

        private void DecreaseMin_Click(object sender, RoutedEventArgs e)
        {
            var min = this.SelectedTime.Value;
            // At minute 0 the time wraps within the hour, so 10:00 becomes 10:59.
            if (this.SelectedTime.Value.Minute == 0)
            {
                min = min.AddMinutes(59);
            }
            else
            {
                min = min.AddMinutes(-1);
            }
            this.SelectedTime = min;
        }
        #endregion

        private void AmPm_Click(object sender, RoutedEventArgs e)
        {
            // Maps the radio buttons to Meridiem; with neither checked it becomes null, which
            // leaves SelectedTime as it is.
            if (this.am.IsChecked == true)
            {
                this.Meridiem = MeridiemType.AM;
            }
            else if (this.pm.IsChecked == true)
            {
                this.Meridiem = MeridiemType.PM;
            }
            else
            {
                this.Meridiem = null;
            }
        }
	}
}
