/*
 * Dialog that edits the new-mail period in two linked forms: a slider in whole seconds and hour,
 * minute and second text boxes. Each input handler builds a TimeSpan, clamps it to the slider's
 * range with _getActualPeridOfUpdate, and passes it to _setPeriodOfUpdate, which rewrites all four
 * controls while _innerChangeOfTime makes their change handlers skip. Stored values and the
 * GettingNewMailPeriod property are in TimeSpan ticks (10,000,000 per second), so every crossing
 * between the two units multiplies or divides by that factor. The slider's range runs from the
 * passed minimum up to two hours above it.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Velvotra.Mail.Settings;

using Velvotra.Mail;
using Velvotra.Messages;

namespace Velvotra.Mail.Windows
{
    /// <summary>
    /// Логика взаимодействия для SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        #region Поля.

        /// <summary>
        /// True only while _setPeriodOfUpdate writes the controls; without it each write would
        /// re-enter a change handler and recompute from half-updated boxes.
        /// </summary>
        private bool _innerChangeOfTime = false;

        #endregion

        /// <summary>
        /// minValue is in ticks; settings is only read here, and the edited value is exposed
        /// through GettingNewMailPeriod.
        /// </summary>
        public SettingsWindow(Velvotra.Mail.Settings.Settings settings, long minValue)
        {
            InitializeComponent();

            // Ticks to whole seconds by integer division, so any fraction of a second in minValue
            // is dropped.
            this.SliderGettingNewMailPeriod.Minimum = Convert.ToInt64(minValue / 10000000L);
            // Minutes by integer division: 600,000,000 ticks / 600,000,000 = 1, shown as 1,м; a 90
            // s minimum would also show 1.
            this.LabelMinValue.Content = String.Format("{0},м", minValue / 600000000L);

            // The range spans 2 * 3600 = 7200 s above the minimum; with a 60 s minimum, Maximum is
            // 7260.
            this.SliderGettingNewMailPeriod.Maximum = this.SliderGettingNewMailPeriod.Minimum + 2 * 3600;
            // Hours rounded to the nearest whole number: 7260 / 3600 = 2.0167, shown as 2,ч.
            this.LabelMaxValue.Content = String.Format("{0},ч", Math.Round(this.SliderGettingNewMailPeriod.Maximum / 3600d, MidpointRounding.AwayFromZero));

            // Set after Minimum and Maximum, so the slider's default range does not clamp it.
            // Example: 3,000,000,000 ticks / 10,000,000 = 300 s.
            this.SliderGettingNewMailPeriod.Value = Convert.ToInt64(settings.Data.GettingNewMailPeriod / 10000000L);
        }//SettingsWindow()
        /*===============================================================================================================*/

        public long GettingNewMailPeriod
        {
            // Seconds back to ticks: a slider value of 300 gives 3,000,000,000.
            get { return Convert.ToInt64(this.SliderGettingNewMailPeriod.Value * 1e7); }
            // Ticks to seconds; the slider keeps Value within Minimum and Maximum, and the
            // ValueChanged handler then snaps it to whole seconds and refreshes the text boxes.
            set { this.SliderGettingNewMailPeriod.Value = value / 1e7; }
        }//GettingNewMailPeriod
        /*===============================================================================================================*/

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; }
        /*---------------------------------------------------------------------------------------------------------------*/

        private void RejectButton_Click(object sender, RoutedEventArgs e)
        { DialogResult = false; }
        /*---------------------------------------------------------------------------------------------------------------*/

        private void SliderGettingNewMailPeriod_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A fractional value such as 90.7 is truncated to 90 s by the clamp, and
            // _setPeriodOfUpdate writes 90 back without re-entering this handler.
            if (_innerChangeOfTime == false)
                _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(Convert.ToInt64(this.SliderGettingNewMailPeriod.Value * 1e7))));
        }//SliderGettingNewMailPeriod_ValueChanged()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void HoursTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_innerChangeOfTime == false)
            {
                int hoursValue;

                // On a failed parse TryParse sets hoursValue to 0, so non-numeric text counts as
                // zero hours.
                if (int.TryParse(this.HoursTextBox.Text, out hoursValue))
                {
                    // Hours are held to 0..1 here and in the wheel and button handlers, so those
                    // inputs reach at most 1:59:59.
                    if (hoursValue > 1) hoursValue = 1;
                    if (hoursValue < 0) hoursValue = 0;
                }
                if (String.IsNullOrEmpty(this.HoursTextBox.Text))
                    hoursValue = 0;

                // The named controls stay null until InitializeComponent has connected them, and
                // TextChanged can fire while it is still loading the XAML; the other two boxes are
                // read with Convert.ToInt32, which throws FormatException on empty or non-numeric
                // text.
                if (this.MinutesTextBox != null && this.SecondsTextBox != null && this.SliderGettingNewMailPeriod != null)
                    _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(hoursValue, Convert.ToInt32(this.MinutesTextBox.Text), Convert.ToInt32(this.SecondsTextBox.Text))));
            }
        }//HoursTextBox_TextChanged()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void MinutesTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_innerChangeOfTime == false)
            {
                int minutesValue;

                // Example: typing 75 gives 59; with 0 hours and 0 seconds that is 3540 s, inside a
                // range starting at 60, so the boxes show 0, 59, 0.
                if (int.TryParse(this.MinutesTextBox.Text, out minutesValue))
                {
                    if (minutesValue > 59) minutesValue = 59;
                    if (minutesValue < 0) minutesValue = 0;
                }

                if (String.IsNullOrEmpty(this.MinutesTextBox.Text))
                    minutesValue = 0;

                if (this.MinutesTextBox != null && this.SecondsTextBox != null && this.SliderGettingNewMailPeriod != null)
                    _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(Convert.ToInt32(this.HoursTextBox.Text), minutesValue, Convert.ToInt32(this.SecondsTextBox.Text))));
            }
        }//MinutesTextBox_TextChanged()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void SecondsTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_innerChangeOfTime == false)
            {
                // The initial 0 is overwritten by TryParse, which also yields 0 on failure.
                int secondsValue = 0;

                if (int.TryParse(this.SecondsTextBox.Text, out secondsValue))
                {
                    if (secondsValue > 59) secondsValue = 59;
                    if (secondsValue < 0) secondsValue = 0;
                }
                else if (String.IsNullOrEmpty(this.SecondsTextBox.Text))
                    secondsValue = 0;

                // Example: with a 60 s minimum, 0 h and 0 min with seconds typed as 30 give 30 s,
                // raised to 60, so the boxes become 0, 1, 0.
                if (this.MinutesTextBox != null && this.SecondsTextBox != null && this.SliderGettingNewMailPeriod != null)
                    _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(Convert.ToInt32(this.HoursTextBox.Text), Convert.ToInt32(this.MinutesTextBox.Text), secondsValue)));
            }
        }//SecondsTextBox_TextChanged()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void HoursTextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            int currentValue;
            // The result is ignored; unparseable text starts from 0.
            int.TryParse(this.HoursTextBox.Text, out currentValue);

            // One hour per wheel event in either direction, whatever the size of Delta.
            currentValue += ((e.Delta > 0) ? 1 : -1);

            if (currentValue > 1) currentValue = 1;
            if (currentValue < 0) currentValue = 0;

            _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(currentValue, Convert.ToInt32(this.MinutesTextBox.Text), Convert.ToInt32(this.SecondsTextBox.Text))));
        }//HoursTextBox_MouseWheel()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void MinutesTextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            int currentValue;
            int.TryParse(this.MinutesTextBox.Text, out currentValue);

            // Five minutes per wheel event: 57 + 5 = 62 is capped at 59 on the next lines.
            currentValue += ((e.Delta > 0) ? 5 : -5);

            if (currentValue > 59) currentValue = 59;
            if (currentValue < 0) currentValue = 0;

            _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(Convert.ToInt32(this.HoursTextBox.Text), currentValue, Convert.ToInt32(this.SecondsTextBox.Text))));
        }//MinutesTextBox_MouseWheel()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void SecondsTextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            int currentValue;
            int.TryParse(this.SecondsTextBox.Text, out currentValue);

            // Seconds also move in steps of 5 per wheel event, clamped to 0..59 below.
            currentValue += ((e.Delta > 0) ? 5 : -5);

            if (currentValue > 59) currentValue = 59;
            if (currentValue < 0) currentValue = 0;

            _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(Convert.ToInt32(this.HoursTextBox.Text), Convert.ToInt32(this.MinutesTextBox.Text), currentValue)));
        }//SecondsTextBox_MouseWheel()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void HoursUpButton_Click(object sender, RoutedEventArgs e)
        {
            int hoursValue;

            // Does nothing when the box does not parse or already shows 1.
            if (int.TryParse(this.HoursTextBox.Text, out hoursValue) && hoursValue < 1)
            {
                hoursValue++;
                _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(hoursValue, Convert.ToInt32(this.MinutesTextBox.Text), Convert.ToInt32(this.SecondsTextBox.Text))));
            }
        }//HoursUpButton_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void HoursDownButton_Click(object sender, RoutedEventArgs e)
        {
            int hoursValue;

            // Does nothing on unparseable text or at 0.
            if (int.TryParse(this.HoursTextBox.Text, out hoursValue) && hoursValue > 0)
            {
                hoursValue--;
                _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(hoursValue, Convert.ToInt32(this.MinutesTextBox.Text), Convert.ToInt32(this.SecondsTextBox.Text))));
            }
        }//HoursDownButton_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void MinutesUpButton_Click(object sender, RoutedEventArgs e)
        {
            int minutesValue;

            // Stops at 59 without carrying into the hours box.
            if (int.TryParse(this.MinutesTextBox.Text, out minutesValue) && minutesValue < 59)
            {
                minutesValue++;
                _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(Convert.ToInt32(this.HoursTextBox.Text), minutesValue, Convert.ToInt32(this.SecondsTextBox.Text))));
            }
        }//MinutesUpButton_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void MinutesDownButton_Click(object sender, RoutedEventArgs e)
        {
            int minutesValue;

            // At 0 the button does nothing; it never borrows from the hours box.
            if (int.TryParse(this.MinutesTextBox.Text, out minutesValue) && minutesValue > 0)
            {
                minutesValue--;
                _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(Convert.ToInt32(this.HoursTextBox.Text), minutesValue, Convert.ToInt32(this.SecondsTextBox.Text))));
            }
        }//MinutesDownButton_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void SecondsUpButton_Click(object sender, RoutedEventArgs e)
        {
            int secondsValue;

            // Stops at 59; no carry into minutes.
            if (int.TryParse(this.SecondsTextBox.Text, out secondsValue) && secondsValue < 59)
            {
                secondsValue++;
                _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(Convert.ToInt32(this.HoursTextBox.Text), Convert.ToInt32(this.MinutesTextBox.Text), secondsValue)));
            }
        }//SecondsUpButton_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void SecondsDownButton_Click(object sender, RoutedEventArgs e)
        {
            int secondsValue;

            // Ignored at 0 or on non-numeric text.
            if (int.TryParse(this.SecondsTextBox.Text, out secondsValue) && secondsValue > 0)
            {
                secondsValue--;
                _setPeriodOfUpdate(_getActualPeridOfUpdate(new TimeSpan(Convert.ToInt32(this.HoursTextBox.Text), Convert.ToInt32(this.MinutesTextBox.Text), secondsValue)));
            }
        }//SecondsDownButton_Click()
        /*---------------------------------------------------------------------------------------------------------------*/

        private TimeSpan _getActualPeridOfUpdate(TimeSpan timeToCheck)
        {
            // Starts from the requested length and is replaced by whichever slider bound it
            // crosses.
            double newPeriod = timeToCheck.TotalSeconds;

            if (timeToCheck.TotalSeconds < this.SliderGettingNewMailPeriod.Minimum)
                newPeriod = this.SliderGettingNewMailPeriod.Minimum;
            else if (timeToCheck.TotalSeconds > this.SliderGettingNewMailPeriod.Maximum)
                newPeriod = this.SliderGettingNewMailPeriod.Maximum;

            // The cast truncates before scaling, so 90.7 s becomes 900,000,000 ticks, exactly 90
            // s.
            return new TimeSpan((long)newPeriod * 10000000L);
        }//_getActualPeridOfUpdate()
        /*---------------------------------------------------------------------------------------------------------------*/

        private void _setPeriodOfUpdate(TimeSpan timeToSet)
        {
            // Raised before any write because each assignment below raises a change handler
            // synchronously.
            this._innerChangeOfTime = true;

            // TimeSpan.Hours is the hours component only, which matches the total hours for
            // periods under a day.
            this.HoursTextBox.Text = timeToSet.Hours.ToString();
            this.MinutesTextBox.Text = timeToSet.Minutes.ToString();
            this.SecondsTextBox.Text = timeToSet.Seconds.ToString();

            // TotalSeconds is whole here because every caller passes a result of
            // _getActualPeridOfUpdate.
            this.SliderGettingNewMailPeriod.Value = timeToSet.TotalSeconds;

            // Cleared last so later user edits are handled again.
            this._innerChangeOfTime = false;
        }//_setPeriodOfUpdate()
        /*===============================================================================================================*/

    }//class SettingsWindow
}//Velvotra.Mail.Windows
