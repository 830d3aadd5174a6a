/*
 * Edits one LotParameters object in place through a WinForms dialog. The constructor uses the
 * competition type, the placing way fetched from the server and two Parameters flags to choose
 * which panels are shown and which SanityCheck rules apply. On Load, FillForm copies every item
 * value into the controls and rebuilds the preference and constraint lists from server data. The
 * amount, percent and count boxes switch to plain editable text on Enter. On Leave they parse the
 * text, clamp it for some placing ways, store it in the item and call FillForm again. The OK click
 * forces a final Leave, runs SanityCheck and may keep the dialog open, while the customer and
 * classification buttons also write straight into the item.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Text;

using Velvotra.Common;
using Velvotra.Common.SaleService;
using Velvotra.Messages;
using Velvotra.DataSets;

namespace Velvotra.Common.Competition
{
    public class LotParametersEditForm : Form
    {
        /// <summary>
        /// Builds only the designer controls. The public constructor chains here so that every
        /// panel exists before it hides panels or resizes the form.
        /// </summary>
        protected LotParametersEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Edits are written straight into item as each field loses focus. This form keeps no
        /// separate copy of it.
        /// </summary>
        public LotParametersEditForm(int competitionType, LotParameters item, Func<CustomerDetailDS.CustomerRow> selectCustomerRoutine, int compId)
            : this()
        {
            // Stored here and called only when the customer button is clicked.
            _selectCustomerRoutine = selectCustomerRoutine;
            // Compared against CompetitionType constants, in the constructor to pick the layout
            // and in FillForm and the price-cut handlers to pick rules.
            _competitionType = competitionType;
            _item = item;

            // The placing way is fetched for every competition type. The Leave handlers check it
            // regardless of which panels are visible.
            _compPlacingWay = ServerProxyCommon.Instance.GetCompetitionPlacingWay(compId);

            // При типах торгов отличных от конкурса или аукциона, панель с шагом торгов скрывается
            if (_competitionType != CompetitionType.CommonAuction && _competitionType != CompetitionType.ClosedAuction)
            {
                // Clearing this flag makes SanityCheck skip the step-versus-sum check for the
                // hidden panel. The form shrinks by the panel height so no gap is left.
                _setLotStep = false;
                this.panelLotStep.Visible = false;
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - this.panelLotStep.Size.Height);
            }

            if (!Parameters.Instance["CustomLotStep"])
            {
                // Clearing this flag makes SanityCheck skip both limit checks.
                _setLotStepLimits = false;
                this.lotStepsLimitsPanel.Visible = false;
                this.openAuctionPeriodPanel.Visible = false;
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - this.lotStepsLimitsPanel.Size.Height);
            }

            // Only CommonAuction gets a layout per placing way. For other competition types the
            // layout stays as the two checks above left it.
            if (_competitionType == CompetitionType.CommonAuction)
            {
                label2.Text = "НМЦ";
                // Placing ways not listed here keep the panels the earlier checks left visible.
                // Hiding a panel in this switch does not clear _setLotStep or _setLotStepLimits,
                // so SanityCheck still checks the hidden values. The form is not resized either,
                // and the Fill-docked mainPanel takes up the freed space.
                switch (_compPlacingWay)
                {
                    case CompetitionPlacingWay.JapanAuction:
                        lotStepsLimitsPanel.Visible = false;
                        break;
                    case CompetitionPlacingWay.DutchAuction:
                        panelLotStep.Visible = false;
                        openAuctionPeriodPanel.Visible = false;
                        // Dutch auction overwrites whatever limits the item came with: 0.0005 is
                        // shown as 0.050000 and 0.05 as 5.000000. This happens before Load, so
                        // FillForm displays the forced values.
                        _item.MinStepPercent = 0.0005M;
                        _item.MaxStepPercent = 0.05M;
                        break;
                    case CompetitionPlacingWay.TotalPceAuction:
                        lotStepsLimitsPanel.Visible = false;
                        openAuctionPeriodPanel.Visible = false;
                        break;
                    case CompetitionPlacingWay.AntiDutch:
                        panelLotStep.Visible = false;
                        openAuctionPeriodPanel.Visible = false;
                        // The designer creates this panel hidden, so the price-cut fields appear
                        // only for an AntiDutch common auction.
                        PriceCutPanel.Visible = true;
                        // label4 sits next to the max-step boxes and label3 next to the min-step
                        // boxes. Under AntiDutch their Leave handlers cap both at 5% of Sum.
                        label4.Text = "Шаг повышения";
                        label3.Text = "Шаг понижения";
                        break;
                    case CompetitionPlacingWay.BLimitedRefactory:
                        lotStepsLimitsPanel.Visible = false;
                        openAuctionPeriodPanel.Visible = false;
                        break;                    
                }
            }

            // The classification code panel is shown only for MultilotOnline when the
            // ShowOKDPForOnlineCompetitionBy31 parameter is on.
            if (_competitionType != CompetitionType.MultilotOnline || 
                Parameters.Instance["ShowOKDPForOnlineCompetitionBy31"] == false)
            {
                // A hidden panel also turns off SanityCheck's missing-code warning, because that
                // check tests okdpPanel.Visible.
                okdpPanel.Visible = false;
            }

            // A new NumberFormatInfo starts from invariant settings. Percent boxes therefore
            // format with a '.' separator, while amount boxes follow the user's culture. "N" with
            // 6 digits shows 0.05 × 100 as "5.000000".
            _percentNumberFormat = new NumberFormatInfo();
            _percentNumberFormat.NumberDecimalDigits = 6;

            // The current culture's format is cloned, because CurrentCulture.NumberFormat can be
            // read-only. Blanking the symbol makes "C" give grouped amounts with no currency sign.
            _format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            _format.CurrencySymbol = string.Empty;
            _format.PercentDecimalDigits = 6;
        }

        /// <summary>
        /// Disposes the components container only on an explicit dispose. The null check covers a
        /// form whose container was never created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Pushes every _item value into the controls. Amounts use "C" for display, while the Enter
        /// handlers switch to plain "N" text for editing.
        /// </summary>
        private void FillForm()
        {
            // Setting NumericUpDown.Value above Maximum throws, so the maximum is raised to fit
            // the number.
            if (_item.Number > lotNumberUpDown.Maximum)
            {
                lotNumberUpDown.Maximum = _item.Number;
            }
            lotNumberUpDown.Value = _item.Number;
            lotNameTextBox.Text = _item.Name;
            // LotPeriod and StepsCount are shown as plain integers, the same text their Enter
            // handlers write, so only parsing on Leave matters for them.
            tbLotPeriod.Text = _item.LotPeriod.ToString();
            tbStepsCount.Text = _item.StepsCount.ToString();

            // With the blank currency symbol, "C" gives grouped amounts with the culture's
            // currency decimals, for example 1234567.5 becomes 1,234,567.50 under en-US settings.
            lotSumTextBox.Text = _item.Sum.ToString("C", _format);
            lotStepTextBox.Text = _item.Step.ToString("C", _format);
            // Six decimal digits are passed so the shown percent matches what the Enter handler
            // writes with _percentNumberFormat.
            lotStepPercentTextBox.Text = Utils.DecimalToProcentString(_item.StepPercent, _percentNumberFormat.NumberDecimalDigits);
            maxLotStepTextBox.Text = _item.MaxStep.ToString("C", _format);
            maxLotStepPercentTextBox.Text = Utils.DecimalToProcentString(_item.MaxStepPercent, _percentNumberFormat.NumberDecimalDigits);
            minLotStepTextBox.Text = _item.MinStep.ToString("C", _format);
            minLotStepPercentTextBox.Text = Utils.DecimalToProcentString(_item.MinStepPercent, _percentNumberFormat.NumberDecimalDigits);

            tbPriceCut.Text = _item.PriceCut.ToString("C", _format);
            tbPriceCutPercent.Text = Utils.DecimalToProcentString(_item.PriceCutPercent, _percentNumberFormat.NumberDecimalDigits);

            // An OKDPId of 0 means no code is chosen, so no server lookup is made.
            if (_competitionType == CompetitionType.MultilotOnline && _item.OKDPId != 0)
            {
                // The node's code and description are joined the same way okdpButton_Click formats
                // a fresh pick.
                OKDPNode node = ServerProxyCommon.Instance.GetOKDPNode(_item.OKDPId);
                okdpTextBox.Text = node.Code + ": " + node.Description;
            }

            Preference[] prefArr = ServerProxyCommon.Instance.FetchPreferences();
            // Clearing first keeps repeated FillForm calls from stacking duplicate entries.
            this.preferencesList.lv.Items.Clear();
            foreach (Preference pref in prefArr)
            {
                // An entry with Id 0 is never offered. ImageKey carries the id as text, and the
                // CheckedChanged handlers parse it back.
                if (pref.Id != 0)
                {
                    this.preferencesList.lv.Items.Add(new ListViewItem()
                    {
                        Text = pref.Name,
                        ImageKey = pref.Id.ToString(),
                        Checked = _item.PreferenceId.Contains(pref.Id)
                    });
                }
            }

            // Constraints arrive as Preference objects too and follow the same rules: Id 0 is
            // skipped, the id goes into ImageKey, and the check comes from the item's id array.
            Preference[] constraintArr = ServerProxyCommon.Instance.FetchConstraint();
            this.ConstraintsList.lv.Items.Clear();
            foreach (Preference constraint in constraintArr)
            {
                if (constraint.Id != 0)
                {
                    this.ConstraintsList.lv.Items.Add(new ListViewItem()
                    {
                        Text = constraint.Name,
                        ImageKey = constraint.Id.ToString(),
                        Checked = _item.ConstraintId.Contains(constraint.Id)
                    });
                }
            }
        }

        /// <summary>
        /// Returns an empty string when nothing is wrong. Otherwise it returns one line per
        /// problem, followed by a yes/no question for okButton_Click to show.
        /// </summary>
        public string SanityCheck()
        {
            // All checks read _item, not the text boxes, so the values are only as current as the
            // last Leave handler made them.
            StringBuilder result = new StringBuilder();

            // With Sum 100,000, a Step of 150,000 adds this line, while a Step equal to Sum
            // passes.
            if (_setLotStep == true && _item.Step > _item.Sum)
            {
                result.Append("Шаг лота превышает сумму лота.\r\n");
            }

            if (_setLotStepLimits == true)
            {
                // MaxStep is compared only with Sum. MinStep has no check of its own against Sum.
                if (_item.MaxStep > _item.Sum)
                {
                    result.Append("Максимальный шаг лота превышает сумму лота.\r\n");
                }

                // Under AntiDutch the constructor relabels the max field as the raise step and the
                // min field as the lowering step. They are then two separate amounts, not an
                // ordered pair, so the min-above-max warning is not raised.
                if (_item.MaxStep < _item.MinStep && _compPlacingWay != CompetitionPlacingWay.AntiDutch)
                {
                    result.Append("Минимальный шаг лота не может быть больше максимального шага лота.\r\n");
                }
            }

            // The panel's visibility was set in the constructor from the competition type and the
            // ShowOKDPForOnlineCompetitionBy31 parameter.
            if (okdpPanel.Visible && _item.OKDPId == 0)
            {
                result.Append("Код ОКДП не выбран.\r\n");
            }

            // The question is added only when at least one line was written, so a result with no
            // problems stays exactly string.Empty, which okButton_Click compares against.
            if (result.Length > 0)
            {
                result.Append("\r\nПродолжить?");
            }

            return result.ToString();
        }

        private void LotParametersEditForm_Load(object sender, EventArgs e)
        {
            // Filling on Load rather than in the constructor runs the server lookups in FillForm
            // only when the form is shown, after any values the constructor forced.
            FillForm();
        }

        private void lotNumberUpDown_Leave(object sender, EventArgs e)
        {
            // The value is copied without a FillForm call. The cast is exact because the up-down
            // keeps its default of zero decimal places.
            _item.Number = (int)lotNumberUpDown.Value;
        }

        private void lotNameTextBox_Leave(object sender, EventArgs e)
        {
            // Leaving the name empty keeps the previous name rather than clearing it.
            if (lotNameTextBox.Text != string.Empty)
            {
                // An emptied box is not written back. The next FillForm triggered by another
                // field's Leave refills it with the old name.
                _item.Name = lotNameTextBox.Text;
            }
        }

        private void lotStepTextBox_Enter(object sender, EventArgs e)
        {
            // "N" keeps group separators but drops the blank currency pattern, so 1234567.5 shows
            // as 1,234,567.50 under en-US settings while editing.
            lotStepTextBox.Text = _item.Step.ToString("N", _format);
        }

        private void lotStepTextBox_Leave(object sender, EventArgs e)
        {
            // Text that does not parse skips the whole block, so only FillForm runs and the old
            // Step comes back.
            if (Utils.StringIsDecimal(lotStepTextBox.Text))
            {
                // Japan auction allows a step of 5% to 20% of Sum. With Sum 1,000,000 that is
                // 50,000 to 200,000. Anything outside is replaced by 50,000. Step and StepPercent
                // are stored separately; neither is recomputed from the other here.
                if ((Utils.StringToDecimal(lotStepTextBox.Text) > _item.Sum * 0.2M || Utils.StringToDecimal(lotStepTextBox.Text) < _item.Sum * 0.05M)
                    && _compPlacingWay == CompetitionPlacingWay.JapanAuction)
                {
                    MessageBox.Show("Шаг лота для данного типа торгов должен быть в диапазоне от 5% до 20%."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    // The clamp uses Sum as it is at this moment. A later change to Sum does not
                    // rescale the stored Step.
                    _item.Step = _item.Sum * 0.05M;
                }
                else if (Utils.StringToDecimal(lotStepTextBox.Text) > _item.Sum * 0.05M
                    && (   _compPlacingWay == CompetitionPlacingWay.TotalPceAuction 
                        || _compPlacingWay == CompetitionPlacingWay.BLimitedRefactory ))
                {
                    MessageBox.Show("Шаг лота для данного типа торгов не должен превышать 5%."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    _item.Step = _item.Sum * 0.05M;
                }
                else
                {
                    _item.Step = Utils.StringToDecimal(lotStepTextBox.Text);
                }
            }

            // Every Leave handler ends with FillForm, which re-renders all fields in display
            // format and restores the stored value when the text did not parse. It also refetches
            // and rebuilds both lists from _item.
            FillForm();
        }

        private void lotStepPercentTextBox_Enter(object sender, EventArgs e)
        {
            // Shows the stored fraction as a percent with '.' as the separator whatever the
            // culture: 0.075 becomes 7.500000.
            lotStepPercentTextBox.Text = (_item.StepPercent * _percentMod).ToString("N", _percentNumberFormat);
        }

        private void lotStepPercentTextBox_Leave(object sender, EventArgs e)
        {
            if (Utils.StringIsDecimal(lotStepPercentTextBox.Text))
            {
                // The typed text is a percent, so it is compared directly with 5 and 20. Typing
                // 4.9 fails and the fraction 0.05 is stored.
                if ((Utils.StringToDecimal(lotStepPercentTextBox.Text) > 20M || Utils.StringToDecimal(lotStepPercentTextBox.Text) < 5M)
                    && _compPlacingWay == CompetitionPlacingWay.JapanAuction)
                {
                    MessageBox.Show("Шаг лота для данного типа торгов должен быть в диапазоне от 5% до 20%."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    _item.StepPercent = 0.05M;
                }
                else if (Utils.StringToDecimal(lotStepPercentTextBox.Text) > 5M
                    && (   _compPlacingWay == CompetitionPlacingWay.TotalPceAuction 
                        || _compPlacingWay == CompetitionPlacingWay.BLimitedRefactory ))
                {
                    MessageBox.Show("Шаг лота для данного типа торгов не должен превышать 5%."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    _item.StepPercent = 0.05M;
                }
                else
                {
                    // Percent fields are typed as percents but stored as fractions. Typing 7.5
                    // stores 0.075. The clamp values above are already fractions, so they are not
                    // divided.
                    _item.StepPercent = Utils.StringToDecimal(lotStepPercentTextBox.Text) / _percentMod;
                }
            }

            FillForm();
        }

        private void lotSumTextBox_Enter(object sender, EventArgs e)
        {
            // Switches to the editable "N" form, the same pattern as the other amount boxes.
            lotSumTextBox.Text = _item.Sum.ToString("N", _format);
        }

        private void lotSumTextBox_Leave(object sender, EventArgs e)
        {
            if (Utils.StringIsDecimal(lotSumTextBox.Text))
            {
                // A new Sum does not re-check Step, MaxStep, MinStep or PriceCut. Their caps apply
                // only when their own boxes are left, and SanityCheck compares them later.
                _item.Sum = Utils.StringToDecimal(lotSumTextBox.Text);
            }
            FillForm();
        }

        private void tbStepsCount_Enter(object sender, EventArgs e)
        {
            tbStepsCount.Text = _item.StepsCount.ToString();
        }

        private void tbStepsCount_Leave(object sender, EventArgs e)
        {
            // Text that is not a valid Int32 leaves the stored count unchanged, and FillForm then
            // restores the old text.
            if (Utils.StringIsInt32(tbStepsCount.Text))
            {
                // Parsing succeeds here because StringIsInt32 has already accepted the text.
                _item.StepsCount = Convert.ToInt32(tbStepsCount.Text);
            }
            FillForm();
        }

        private void tbLotPeriod_Enter(object sender, EventArgs e)
        {
            tbLotPeriod.Text = _item.LotPeriod.ToString();
        }

        private void tbLotPeriod_Leave(object sender, EventArgs e)
        {
            if (Utils.StringIsInt32(tbLotPeriod.Text))
            {
                // Same pattern as tbStepsCount: invalid text keeps the old period and FillForm
                // shows it again.
                _item.LotPeriod = Convert.ToInt32(tbLotPeriod.Text);
            }
            FillForm();
        }

        private void maxLotStepTextBox_Enter(object sender, EventArgs e)
        {
            maxLotStepTextBox.Text = _item.MaxStep.ToString("N", _format);
        }

        private void maxLotStepTextBox_Leave(object sender, EventArgs e)
        {
            if (Utils.StringIsDecimal(maxLotStepTextBox.Text))
            {
                // In AntiDutch the raise step may be at most 5% of Sum. With Sum 400,000 the cap
                // is 20,000.
                if (Utils.StringToDecimal(maxLotStepTextBox.Text) > _item.Sum * 0.05M && _compPlacingWay == CompetitionPlacingWay.AntiDutch)
                {
                    MessageBox.Show("Шаг повышения не может превышать 5%."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    _item.MaxStep = _item.Sum * 0.05M;
                }
                else
                {
                    // Outside AntiDutch there is no cap here. A MaxStep above Sum is stored and
                    // left for SanityCheck to report.
                    _item.MaxStep = Utils.StringToDecimal(maxLotStepTextBox.Text);
                }
            }
            FillForm();
        }

        private void minLotStepTextBox_Enter(object sender, EventArgs e)
        {
            minLotStepTextBox.Text = _item.MinStep.ToString("N", _format);
        }

        private void minLotStepTextBox_Leave(object sender, EventArgs e)
        {
            if (Utils.StringIsDecimal(minLotStepTextBox.Text))
            {
                // The lowering step has the same 5% cap as the raise step.
                if (Utils.StringToDecimal(minLotStepTextBox.Text) > _item.Sum * 0.05M && _compPlacingWay == CompetitionPlacingWay.AntiDutch)
                {
                    MessageBox.Show("Шаг понижения не может превышать 5%."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    _item.MinStep = _item.Sum * 0.05M;
                }
                else
                {
                    // Outside AntiDutch any parsed value is stored, including one above MaxStep,
                    // which SanityCheck may later flag.
                    _item.MinStep = Utils.StringToDecimal(minLotStepTextBox.Text);
                }
            }
            FillForm();
        }

        private void maxLotStepPercentTextBox_Enter(object sender, EventArgs e)
        {
            maxLotStepPercentTextBox.Text = (_item.MaxStepPercent * _percentMod).ToString("N", _percentNumberFormat);
        }

        private void maxLotStepPercentTextBox_Leave(object sender, EventArgs e)
        {
            if (Utils.StringIsDecimal(maxLotStepPercentTextBox.Text))
            {
                // 5M compares the typed percent, while the clamped 0.05M is the stored fraction
                // for the same 5%.
                if (Utils.StringToDecimal(maxLotStepPercentTextBox.Text) > 5M && _compPlacingWay == CompetitionPlacingWay.AntiDutch)
                {
                    MessageBox.Show("Шаг повышения не может превышать 5%."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    _item.MaxStepPercent = 0.05M;
                }
                else
                {
                    // Typing 3 stores 0.03, which FillForm then shows as 3.000000.
                    _item.MaxStepPercent = Utils.StringToDecimal(maxLotStepPercentTextBox.Text) / _percentMod;
                }
            }
            FillForm();
        }

        private void minLotStepPercentTextBox_Enter(object sender, EventArgs e)
        {
            minLotStepPercentTextBox.Text = (_item.MinStepPercent * _percentMod).ToString("N", _percentNumberFormat);
        }

        private void minLotStepPercentTextBox_Leave(object sender, EventArgs e)
        {
            if (Utils.StringIsDecimal(minLotStepPercentTextBox.Text))
            {
                if (Utils.StringToDecimal(minLotStepPercentTextBox.Text) > 5M && _compPlacingWay == CompetitionPlacingWay.AntiDutch)
                {
                    MessageBox.Show("Шаг понижения не может превышать 5%."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    _item.MinStepPercent = 0.05M;
                }
                else
                {
                    // Stored as a fraction in the same way as the max-step percent. Typing 2.5
                    // stores 0.025.
                    _item.MinStepPercent = Utils.StringToDecimal(minLotStepPercentTextBox.Text) / _percentMod;
                }
            }
            FillForm();
        }

        private void tbPriceCut_Enter(object sender, EventArgs e)
        {
            tbPriceCut.Text = _item.PriceCut.ToString("N", _format);
        }

        private void tbPriceCut_Leave(object sender, EventArgs e)
        {
            if (Utils.StringIsDecimal(tbPriceCut.Text) == true)
            {
                // The cut-off price is capped at half the starting price, and only for
                // CommonAuction. With Sum 2,000,000 any larger value becomes 1,000,000.
                if (Utils.StringToDecimal(tbPriceCut.Text) > _item.Sum * 0.5M && _competitionType == CompetitionType.CommonAuction)
                {
                    MessageBox.Show("Цена отсечения не может превышать 50% от НМЦ."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    _item.PriceCut = _item.Sum * 0.5M;
                }
                else
                {
                    _item.PriceCut = Utils.StringToDecimal(tbPriceCut.Text);
                }
            }
            FillForm();
        }

        private void tbPriceCutPercent_Enter(object sender, EventArgs e)
        {
            tbPriceCutPercent.Text = (_item.PriceCutPercent * _percentMod).ToString("N", _percentNumberFormat);
        }

        private void tbPriceCutPercent_Leave(object sender, EventArgs e)
        {
            if (Utils.StringIsDecimal(tbPriceCutPercent.Text))
            {
                // Same 50% cap as the amount field. The stored fraction is 0.5, not 50.
                if (Utils.StringToDecimal(tbPriceCutPercent.Text) > 50M && _competitionType == CompetitionType.CommonAuction)
                {
                    MessageBox.Show("Цена отсечения не может превышать 50% от НМЦ."
                        , "Внимание"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Asterisk);

                    _item.PriceCutPercent = 0.5M;
                }
                else
                {
                    // Typing 25 stores 0.25, which FillForm shows as 25.000000.
                    _item.PriceCutPercent = Utils.StringToDecimal(tbPriceCutPercent.Text) / _percentMod;
                }
            }
            
            FillForm();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Moving focus here fires Leave on whichever field was being edited, so its value is
            // parsed into _item before SanityCheck reads it. Without this, the last typed value
            // would be missed.
            okButton.Focus();

            string message = SanityCheck();
            // The question appears only when SanityCheck returned text. An empty result lets the
            // click close the form with the button's OK result.
            if (message != string.Empty && 
                MessageBox.Show(this, message, "Параметры лота",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                // okButton carries DialogResult.OK, so the click would close the form. Resetting
                // it to None keeps the dialog open when the user answers No to the warnings.
                DialogResult = DialogResult.None;
            }
        }

        private void preferencesList_CheckedChanged(object sender, EventArgs e)
        {
            // The list rebuild in FillForm takes its checks from _item. The checked ids must be
            // copied back on every change, or the next field Leave would undo the user's ticks.
            _item.PreferenceId = this.preferencesList.lv.CheckedItems.Cast<ListViewItem>().Select(x => int.Parse(x.ImageKey)).ToArray();
        }

        private void constraintsList_CheckedChanged(object sender, EventArgs e)
        {
            // Same copy-back as for preferences. int.Parse succeeds because FillForm wrote every
            // ImageKey from an int id.
            _item.ConstraintId = this.ConstraintsList.lv.CheckedItems.Cast<ListViewItem>().Select(x => int.Parse(x.ImageKey)).ToArray();
        }

        private void okdpButton_Click(object sender, EventArgs e)
        {
            // A fresh picker is created on each click and shown modally, so the code below runs
            // only after it closes.
            OKDPForm selectOKDPDlg = new OKDPForm();
            selectOKDPDlg.ShowDialog();

            // Only an OK result changes the code. Closing the picker any other way keeps the
            // current one.
            if (selectOKDPDlg.DialogResult == DialogResult.OK)
            {
                // The code and name only feed the text box. The value SanityCheck tests and
                // FillForm looks up again is OKDPId.
                _okdpCode = selectOKDPDlg.OKDPCode;
                _okdpName = selectOKDPDlg.OKDPName;
                okdpTextBox.Text = _okdpCode + ": " + _okdpName;
                _item.OKDPId = selectOKDPDlg.OKDPDbId;
            }
        }

        #region Member fields

        /// <summary>
        /// Null until a customer is picked, then copied into _item.CustomerId.
        /// </summary>
        private int? _customerId;
        private string _customerName;
        
        private LotParameters _item;
        private int _competitionType;
        
        /// <summary>
        /// Converts between typed percents and stored fractions: the Enter handlers multiply by it
        /// and the Leave handlers divide by it.
        /// </summary>
        private decimal _percentMod = 100M;

        private NumberFormatInfo _format;
        private NumberFormatInfo _percentNumberFormat;

        /// <summary>
        /// Both flags start true. The constructor clears them only when it hides the related panel
        /// for the competition type or the CustomLotStep setting.
        /// </summary>
        private bool _setLotStep = true;
        private bool _setLotStepLimits = true;

        private string _okdpCode;
        private string _okdpName;

        /// <summary>
        /// Holds a CompetitionPlacingWay value from the server. It is read in the constructor,
        /// SanityCheck and the step Leave handlers.
        /// </summary>
        private int _compPlacingWay;

        private Func<CustomerDetailDS.CustomerRow> _selectCustomerRoutine;
        #endregion

        private System.Windows.Forms.Label numberLabel;
        private System.Windows.Forms.Label lotNameLabel;
        private System.Windows.Forms.NumericUpDown lotNumberUpDown;
        private System.Windows.Forms.TextBox lotNameTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel dialogPanel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel lotStepsLimitsPanel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox lotSumTextBox;
        private System.Windows.Forms.TextBox lotStepTextBox;
        private System.Windows.Forms.TextBox lotStepPercentTextBox;
        private System.Windows.Forms.TextBox minLotStepPercentTextBox;
        private System.Windows.Forms.TextBox minLotStepTextBox;
        private System.Windows.Forms.TextBox maxLotStepPercentTextBox;
        private System.Windows.Forms.TextBox maxLotStepTextBox;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Panel panelLotStep;
        private System.Windows.Forms.Label okdpLabel;
        private System.Windows.Forms.TextBox okdpTextBox;
        private System.Windows.Forms.Panel okdpPanel;
        private System.Windows.Forms.Button okdpButton;
        /// <summary>
        /// Its lv list holds one item per preference, with the id kept as text in ImageKey.
        /// </summary>
        private Velvotra.Controls.UC_ComboCheckBox preferencesList;
        private System.Windows.Forms.Label PreferenceLabel;
        private System.Windows.Forms.Panel customerPanel;
        private System.Windows.Forms.Label customerLabel;
        private System.Windows.Forms.Button changeCustomerButton;
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Panel openAuctionPeriodPanel;
        private System.Windows.Forms.TextBox tbStepsCount;
        private System.Windows.Forms.TextBox tbLotPeriod;
        private System.Windows.Forms.Label lblPeriodCount;
        private System.Windows.Forms.Label lblPeriod;
        private System.Windows.Forms.Panel PriceCutPanel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbPriceCut;
        private System.Windows.Forms.TextBox tbPriceCutPercent;
        private System.Windows.Forms.Label label6;
        private Velvotra.Controls.UC_ComboCheckBox ConstraintsList;

        /// <summary>
        /// Creates the controls and wires each box to its Enter and Leave handlers. A box without
        /// those handlers would never write into the item. The Controls.Add order at the end
        /// decides how the docked panels stack around the Fill-docked mainPanel.
        /// </summary>
        private void InitializeComponent()
        {
            this.numberLabel = new System.Windows.Forms.Label();
            this.lotNameTextBox = new System.Windows.Forms.TextBox();
            this.lotNameLabel = new System.Windows.Forms.Label();
            this.lotNumberUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.lotStepTextBox = new System.Windows.Forms.TextBox();
            this.lotStepPercentTextBox = new System.Windows.Forms.TextBox();
            this.lotSumTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.dialogPanel = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.ConstraintsList = new Velvotra.Controls.UC_ComboCheckBox();
            this.PreferenceLabel = new System.Windows.Forms.Label();
            this.preferencesList = new Velvotra.Controls.UC_ComboCheckBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.lotStepsLimitsPanel = new System.Windows.Forms.Panel();
            this.maxLotStepPercentTextBox = new System.Windows.Forms.TextBox();
            this.maxLotStepTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.minLotStepPercentTextBox = new System.Windows.Forms.TextBox();
            this.minLotStepTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.panelLotStep = new System.Windows.Forms.Panel();
            this.okdpLabel = new System.Windows.Forms.Label();
            this.okdpTextBox = new System.Windows.Forms.TextBox();
            this.okdpPanel = new System.Windows.Forms.Panel();
            this.okdpButton = new System.Windows.Forms.Button();
            this.customerPanel = new System.Windows.Forms.Panel();
            this.customerLabel = new System.Windows.Forms.Label();
            this.changeCustomerButton = new System.Windows.Forms.Button();
            this.openAuctionPeriodPanel = new System.Windows.Forms.Panel();
            this.tbLotPeriod = new System.Windows.Forms.TextBox();
            this.lblPeriodCount = new System.Windows.Forms.Label();
            this.lblPeriod = new System.Windows.Forms.Label();
            this.tbStepsCount = new System.Windows.Forms.TextBox();
            this.PriceCutPanel = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.tbPriceCut = new System.Windows.Forms.TextBox();
            this.tbPriceCutPercent = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.lotNumberUpDown)).BeginInit();
            this.dialogPanel.SuspendLayout();
            this.lotStepsLimitsPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.panelLotStep.SuspendLayout();
            this.okdpPanel.SuspendLayout();
            this.customerPanel.SuspendLayout();
            this.openAuctionPeriodPanel.SuspendLayout();
            this.PriceCutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // numberLabel
            // 
            this.numberLabel.Location = new System.Drawing.Point(8, 8);
            this.numberLabel.Name = "numberLabel";
            this.numberLabel.Size = new System.Drawing.Size(96, 16);
            this.numberLabel.TabIndex = 0;
            this.numberLabel.Text = "№ лота";
            this.numberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lotNameTextBox
            // 
            this.lotNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lotNameTextBox.Location = new System.Drawing.Point(112, 32);
            this.lotNameTextBox.MaxLength = 8000;
            this.lotNameTextBox.Multiline = true;
            this.lotNameTextBox.Name = "lotNameTextBox";
            this.lotNameTextBox.Size = new System.Drawing.Size(316, 91);
            this.lotNameTextBox.TabIndex = 1;
            this.lotNameTextBox.Leave += new System.EventHandler(this.lotNameTextBox_Leave);
            // 
            // lotNameLabel
            // 
            this.lotNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lotNameLabel.Location = new System.Drawing.Point(8, 32);
            this.lotNameLabel.Name = "lotNameLabel";
            this.lotNameLabel.Size = new System.Drawing.Size(100, 91);
            this.lotNameLabel.TabIndex = 3;
            this.lotNameLabel.Text = "Предмет контракта";
            this.lotNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lotNumberUpDown
            // 
            this.lotNumberUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lotNumberUpDown.Location = new System.Drawing.Point(112, 8);
            this.lotNumberUpDown.Name = "lotNumberUpDown";
            this.lotNumberUpDown.Size = new System.Drawing.Size(316, 20);
            this.lotNumberUpDown.TabIndex = 0;
            this.lotNumberUpDown.Leave += new System.EventHandler(this.lotNumberUpDown_Leave);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 23);
            this.label1.TabIndex = 5;
            this.label1.Text = "Шаг лота";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lotStepTextBox
            // 
            this.lotStepTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lotStepTextBox.Location = new System.Drawing.Point(112, 8);
            this.lotStepTextBox.Name = "lotStepTextBox";
            this.lotStepTextBox.Size = new System.Drawing.Size(216, 20);
            this.lotStepTextBox.TabIndex = 3;
            this.lotStepTextBox.Enter += new System.EventHandler(this.lotStepTextBox_Enter);
            this.lotStepTextBox.Leave += new System.EventHandler(this.lotStepTextBox_Leave);
            // 
            // lotStepPercentTextBox
            // 
            this.lotStepPercentTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lotStepPercentTextBox.Location = new System.Drawing.Point(336, 8);
            this.lotStepPercentTextBox.MaxLength = 10;
            this.lotStepPercentTextBox.Name = "lotStepPercentTextBox";
            this.lotStepPercentTextBox.Size = new System.Drawing.Size(92, 20);
            this.lotStepPercentTextBox.TabIndex = 4;
            this.lotStepPercentTextBox.Enter += new System.EventHandler(this.lotStepPercentTextBox_Enter);
            this.lotStepPercentTextBox.Leave += new System.EventHandler(this.lotStepPercentTextBox_Leave);
            // 
            // lotSumTextBox
            // 
            this.lotSumTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lotSumTextBox.Location = new System.Drawing.Point(112, 131);
            this.lotSumTextBox.Name = "lotSumTextBox";
            this.lotSumTextBox.Size = new System.Drawing.Size(316, 20);
            this.lotSumTextBox.TabIndex = 2;
            this.lotSumTextBox.Enter += new System.EventHandler(this.lotSumTextBox_Enter);
            this.lotSumTextBox.Leave += new System.EventHandler(this.lotSumTextBox_Leave);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.Location = new System.Drawing.Point(8, 127);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 27);
            this.label2.TabIndex = 9;
            this.label2.Text = "Начальная цена контракта";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dialogPanel
            // 
            this.dialogPanel.Controls.Add(this.label6);
            this.dialogPanel.Controls.Add(this.ConstraintsList);
            this.dialogPanel.Controls.Add(this.PreferenceLabel);
            this.dialogPanel.Controls.Add(this.preferencesList);
            this.dialogPanel.Controls.Add(this.cancelButton);
            this.dialogPanel.Controls.Add(this.okButton);
            this.dialogPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dialogPanel.Location = new System.Drawing.Point(0, 495);
            this.dialogPanel.Name = "dialogPanel";
            this.dialogPanel.Size = new System.Drawing.Size(434, 89);
            this.dialogPanel.TabIndex = 10;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 34);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(73, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Ограничения";
            // 
            // ConstraintsList
            // 
            this.ConstraintsList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ConstraintsList.AutoGenerateEventForCheckAllBox = false;
            this.ConstraintsList.BoldStyleUpdateButton = null;
            this.ConstraintsList.CheckBoxForAllCheck = null;
            this.ConstraintsList.DropHeigth = 142;
            this.ConstraintsList.DropHeigthAuto = true;
            this.ConstraintsList.DropHeigthMax = 600;
            this.ConstraintsList.EnableInverse = true;
            this.ConstraintsList.FirstColumnWidthAuto = true;
            this.ConstraintsList.Location = new System.Drawing.Point(111, 34);
            this.ConstraintsList.Name = "ConstraintsList";
            this.ConstraintsList.Size = new System.Drawing.Size(310, 21);
            this.ConstraintsList.TabIndex = 11;
            this.ConstraintsList.WidthOffset = 0;
            this.ConstraintsList.CheckedChanged += new System.EventHandler(this.constraintsList_CheckedChanged);
            // 
            // PreferenceLabel
            // 
            this.PreferenceLabel.AutoSize = true;
            this.PreferenceLabel.Location = new System.Drawing.Point(8, 7);
            this.PreferenceLabel.Name = "PreferenceLabel";
            this.PreferenceLabel.Size = new System.Drawing.Size(84, 13);
            this.PreferenceLabel.TabIndex = 10;
            this.PreferenceLabel.Text = "Преимущества";
            // 
            // preferencesList
            // 
            this.preferencesList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preferencesList.AutoGenerateEventForCheckAllBox = false;
            this.preferencesList.BoldStyleUpdateButton = null;
            this.preferencesList.CheckBoxForAllCheck = null;
            this.preferencesList.DropHeigth = 142;
            this.preferencesList.DropHeigthAuto = true;
            this.preferencesList.DropHeigthMax = 600;
            this.preferencesList.EnableInverse = true;
            this.preferencesList.FirstColumnWidthAuto = true;
            this.preferencesList.Location = new System.Drawing.Point(111, 7);
            this.preferencesList.Name = "preferencesList";
            this.preferencesList.Size = new System.Drawing.Size(310, 21);
            this.preferencesList.TabIndex = 9;
            this.preferencesList.WidthOffset = 0;
            this.preferencesList.CheckedChanged += new System.EventHandler(this.preferencesList_CheckedChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(346, 57);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 24);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Отмена";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(266, 57);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // lotStepsLimitsPanel
            // 
            this.lotStepsLimitsPanel.Controls.Add(this.maxLotStepPercentTextBox);
            this.lotStepsLimitsPanel.Controls.Add(this.maxLotStepTextBox);
            this.lotStepsLimitsPanel.Controls.Add(this.label4);
            this.lotStepsLimitsPanel.Controls.Add(this.minLotStepPercentTextBox);
            this.lotStepsLimitsPanel.Controls.Add(this.minLotStepTextBox);
            this.lotStepsLimitsPanel.Controls.Add(this.label3);
            this.lotStepsLimitsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lotStepsLimitsPanel.Location = new System.Drawing.Point(0, 357);
            this.lotStepsLimitsPanel.Name = "lotStepsLimitsPanel";
            this.lotStepsLimitsPanel.Size = new System.Drawing.Size(434, 72);
            this.lotStepsLimitsPanel.TabIndex = 11;
            // 
            // maxLotStepPercentTextBox
            // 
            this.maxLotStepPercentTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.maxLotStepPercentTextBox.Location = new System.Drawing.Point(336, 8);
            this.maxLotStepPercentTextBox.MaxLength = 10;
            this.maxLotStepPercentTextBox.Name = "maxLotStepPercentTextBox";
            this.maxLotStepPercentTextBox.Size = new System.Drawing.Size(92, 20);
            this.maxLotStepPercentTextBox.TabIndex = 5;
            this.maxLotStepPercentTextBox.Enter += new System.EventHandler(this.maxLotStepPercentTextBox_Enter);
            this.maxLotStepPercentTextBox.Leave += new System.EventHandler(this.maxLotStepPercentTextBox_Leave);
            // 
            // maxLotStepTextBox
            // 
            this.maxLotStepTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maxLotStepTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.maxLotStepTextBox.Location = new System.Drawing.Point(112, 8);
            this.maxLotStepTextBox.Name = "maxLotStepTextBox";
            this.maxLotStepTextBox.Size = new System.Drawing.Size(216, 20);
            this.maxLotStepTextBox.TabIndex = 5;
            this.maxLotStepTextBox.Enter += new System.EventHandler(this.maxLotStepTextBox_Enter);
            this.maxLotStepTextBox.Leave += new System.EventHandler(this.maxLotStepTextBox_Leave);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.Location = new System.Drawing.Point(8, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 32);
            this.label4.TabIndex = 11;
            this.label4.Text = "Максимальный шаг лота";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // minLotStepPercentTextBox
            // 
            this.minLotStepPercentTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.minLotStepPercentTextBox.Location = new System.Drawing.Point(336, 40);
            this.minLotStepPercentTextBox.MaxLength = 10;
            this.minLotStepPercentTextBox.Name = "minLotStepPercentTextBox";
            this.minLotStepPercentTextBox.Size = new System.Drawing.Size(92, 20);
            this.minLotStepPercentTextBox.TabIndex = 6;
            this.minLotStepPercentTextBox.Enter += new System.EventHandler(this.minLotStepPercentTextBox_Enter);
            this.minLotStepPercentTextBox.Leave += new System.EventHandler(this.minLotStepPercentTextBox_Leave);
            // 
            // minLotStepTextBox
            // 
            this.minLotStepTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.minLotStepTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.minLotStepTextBox.Location = new System.Drawing.Point(112, 40);
            this.minLotStepTextBox.Name = "minLotStepTextBox";
            this.minLotStepTextBox.Size = new System.Drawing.Size(216, 20);
            this.minLotStepTextBox.TabIndex = 7;
            this.minLotStepTextBox.Enter += new System.EventHandler(this.minLotStepTextBox_Enter);
            this.minLotStepTextBox.Leave += new System.EventHandler(this.minLotStepTextBox_Leave);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.Location = new System.Drawing.Point(8, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 31);
            this.label3.TabIndex = 8;
            this.label3.Text = "Минимальный шаг лота";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.lotSumTextBox);
            this.mainPanel.Controls.Add(this.label2);
            this.mainPanel.Controls.Add(this.numberLabel);
            this.mainPanel.Controls.Add(this.lotNameTextBox);
            this.mainPanel.Controls.Add(this.lotNameLabel);
            this.mainPanel.Controls.Add(this.lotNumberUpDown);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 40);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(434, 201);
            this.mainPanel.TabIndex = 12;
            // 
            // panelLotStep
            // 
            this.panelLotStep.Controls.Add(this.label1);
            this.panelLotStep.Controls.Add(this.lotStepTextBox);
            this.panelLotStep.Controls.Add(this.lotStepPercentTextBox);
            this.panelLotStep.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelLotStep.Location = new System.Drawing.Point(0, 317);
            this.panelLotStep.Name = "panelLotStep";
            this.panelLotStep.Size = new System.Drawing.Size(434, 40);
            this.panelLotStep.TabIndex = 10;
            // 
            // okdpLabel
            // 
            this.okdpLabel.AutoSize = true;
            this.okdpLabel.Location = new System.Drawing.Point(8, 26);
            this.okdpLabel.Name = "okdpLabel";
            this.okdpLabel.Size = new System.Drawing.Size(61, 13);
            this.okdpLabel.TabIndex = 0;
            this.okdpLabel.Text = "Код ОКДП";
            // 
            // okdpTextBox
            // 
            this.okdpTextBox.Location = new System.Drawing.Point(111, 9);
            this.okdpTextBox.Multiline = true;
            this.okdpTextBox.Name = "okdpTextBox";
            this.okdpTextBox.ReadOnly = true;
            this.okdpTextBox.Size = new System.Drawing.Size(267, 50);
            this.okdpTextBox.TabIndex = 1;
            // 
            // okdpPanel
            // 
            this.okdpPanel.Controls.Add(this.okdpButton);
            this.okdpPanel.Controls.Add(this.okdpTextBox);
            this.okdpPanel.Controls.Add(this.okdpLabel);
            this.okdpPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okdpPanel.Location = new System.Drawing.Point(0, 429);
            this.okdpPanel.Name = "okdpPanel";
            this.okdpPanel.Size = new System.Drawing.Size(434, 66);
            this.okdpPanel.TabIndex = 13;
            // 
            // okdpButton
            // 
            this.okdpButton.Location = new System.Drawing.Point(385, 21);
            this.okdpButton.Name = "okdpButton";
            this.okdpButton.Size = new System.Drawing.Size(43, 23);
            this.okdpButton.TabIndex = 2;
            this.okdpButton.Text = "...";
            this.okdpButton.UseVisualStyleBackColor = true;
            this.okdpButton.Click += new System.EventHandler(this.okdpButton_Click);
            // 
            // customerPanel
            // 
            this.customerPanel.Controls.Add(this.customerLabel);
            this.customerPanel.Controls.Add(this.changeCustomerButton);
            this.customerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.customerPanel.Location = new System.Drawing.Point(0, 0);
            this.customerPanel.Name = "customerPanel";
            this.customerPanel.Size = new System.Drawing.Size(434, 40);
            this.customerPanel.TabIndex = 14;
            // 
            // customerLabel
            // 
            this.customerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customerLabel.Location = new System.Drawing.Point(89, 0);
            this.customerLabel.Name = "customerLabel";
            this.customerLabel.Size = new System.Drawing.Size(345, 40);
            this.customerLabel.TabIndex = 5;
            this.customerLabel.Text = "Заказчик не выбран";
            this.customerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // changeCustomerButton
            // 
            this.changeCustomerButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.changeCustomerButton.Location = new System.Drawing.Point(0, 0);
            this.changeCustomerButton.Name = "changeCustomerButton";
            this.changeCustomerButton.Size = new System.Drawing.Size(89, 40);
            this.changeCustomerButton.TabIndex = 4;
            this.changeCustomerButton.Text = "Выбрать заказчика";
            this.changeCustomerButton.UseVisualStyleBackColor = true;
            this.changeCustomerButton.Click += new System.EventHandler(this.changeCustomerButton_Click);
            // 
            // openAuctionPeriodPanel
            // 
            this.openAuctionPeriodPanel.Controls.Add(this.tbLotPeriod);
            this.openAuctionPeriodPanel.Controls.Add(this.lblPeriodCount);
            this.openAuctionPeriodPanel.Controls.Add(this.lblPeriod);
            this.openAuctionPeriodPanel.Controls.Add(this.tbStepsCount);
            this.openAuctionPeriodPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.openAuctionPeriodPanel.Location = new System.Drawing.Point(0, 241);
            this.openAuctionPeriodPanel.Name = "openAuctionPeriodPanel";
            this.openAuctionPeriodPanel.Size = new System.Drawing.Size(434, 76);
            this.openAuctionPeriodPanel.TabIndex = 15;
            // 
            // tbLotPeriod
            // 
            this.tbLotPeriod.Location = new System.Drawing.Point(112, 39);
            this.tbLotPeriod.Name = "tbLotPeriod";
            this.tbLotPeriod.Size = new System.Drawing.Size(216, 20);
            this.tbLotPeriod.TabIndex = 14;
            this.tbLotPeriod.Enter += new System.EventHandler(this.tbLotPeriod_Enter);
            this.tbLotPeriod.Leave += new System.EventHandler(this.tbLotPeriod_Leave);
            // 
            // lblPeriodCount
            // 
            this.lblPeriodCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblPeriodCount.Location = new System.Drawing.Point(8, 31);
            this.lblPeriodCount.Name = "lblPeriodCount";
            this.lblPeriodCount.Size = new System.Drawing.Size(96, 34);
            this.lblPeriodCount.TabIndex = 13;
            this.lblPeriodCount.Text = "Количество диапазонов";
            this.lblPeriodCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPeriod
            // 
            this.lblPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblPeriod.Location = new System.Drawing.Point(8, 8);
            this.lblPeriod.Name = "lblPeriod";
            this.lblPeriod.Size = new System.Drawing.Size(96, 20);
            this.lblPeriod.TabIndex = 12;
            this.lblPeriod.Text = "Диапазон";
            this.lblPeriod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbStepsCount
            // 
            this.tbStepsCount.Location = new System.Drawing.Point(112, 9);
            this.tbStepsCount.Name = "tbStepsCount";
            this.tbStepsCount.Size = new System.Drawing.Size(216, 20);
            this.tbStepsCount.TabIndex = 1;
            this.tbStepsCount.Enter += new System.EventHandler(this.tbStepsCount_Enter);
            this.tbStepsCount.Leave += new System.EventHandler(this.tbStepsCount_Leave);
            // 
            // PriceCutPanel
            // 
            this.PriceCutPanel.Controls.Add(this.label5);
            this.PriceCutPanel.Controls.Add(this.tbPriceCut);
            this.PriceCutPanel.Controls.Add(this.tbPriceCutPercent);
            this.PriceCutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PriceCutPanel.Location = new System.Drawing.Point(0, 201);
            this.PriceCutPanel.Name = "PriceCutPanel";
            this.PriceCutPanel.Size = new System.Drawing.Size(434, 40);
            this.PriceCutPanel.TabIndex = 16;
            this.PriceCutPanel.Visible = false;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.Location = new System.Drawing.Point(7, 10);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 23);
            this.label5.TabIndex = 8;
            this.label5.Text = "Цена отсечения";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbPriceCut
            // 
            this.tbPriceCut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPriceCut.Location = new System.Drawing.Point(111, 10);
            this.tbPriceCut.Name = "tbPriceCut";
            this.tbPriceCut.Size = new System.Drawing.Size(216, 20);
            this.tbPriceCut.TabIndex = 6;
            this.tbPriceCut.Enter += new System.EventHandler(this.tbPriceCut_Enter);
            this.tbPriceCut.Leave += new System.EventHandler(this.tbPriceCut_Leave);
            // 
            // tbPriceCutPercent
            // 
            this.tbPriceCutPercent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPriceCutPercent.Location = new System.Drawing.Point(335, 10);
            this.tbPriceCutPercent.MaxLength = 10;
            this.tbPriceCutPercent.Name = "tbPriceCutPercent";
            this.tbPriceCutPercent.Size = new System.Drawing.Size(92, 20);
            this.tbPriceCutPercent.TabIndex = 7;
            this.tbPriceCutPercent.Enter += new System.EventHandler(this.tbPriceCutPercent_Enter);
            this.tbPriceCutPercent.Leave += new System.EventHandler(this.tbPriceCutPercent_Leave);
            // 
            // LotParametersEditForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(434, 584);
            this.Controls.Add(this.PriceCutPanel);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.openAuctionPeriodPanel);
            this.Controls.Add(this.panelLotStep);
            this.Controls.Add(this.lotStepsLimitsPanel);
            this.Controls.Add(this.okdpPanel);
            this.Controls.Add(this.dialogPanel);
            this.Controls.Add(this.customerPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "LotParametersEditForm";
            this.Text = "Параметры лота";
            this.Load += new System.EventHandler(this.LotParametersEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.lotNumberUpDown)).EndInit();
            this.dialogPanel.ResumeLayout(false);
            this.dialogPanel.PerformLayout();
            this.lotStepsLimitsPanel.ResumeLayout(false);
            this.lotStepsLimitsPanel.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.panelLotStep.ResumeLayout(false);
            this.panelLotStep.PerformLayout();
            this.okdpPanel.ResumeLayout(false);
            this.okdpPanel.PerformLayout();
            this.customerPanel.ResumeLayout(false);
            this.openAuctionPeriodPanel.ResumeLayout(false);
            this.openAuctionPeriodPanel.PerformLayout();
            this.PriceCutPanel.ResumeLayout(false);
            this.PriceCutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private void changeCustomerButton_Click(object sender, EventArgs e)
        {
            // The routine passed to the constructor runs the customer choice and returns the
            // chosen row.
            CustomerDetailDS.CustomerRow customer = _selectCustomerRoutine();
            // A null row means no customer was picked, so the current customer stays.
            if (customer == null)
            {
                return;
            }

            _customerId = customer.Cust_Id;
            // FullName is preferred. Cust_Name is used when FullName is null or empty.
            _customerName = (customer.IsFullNameNull() || string.IsNullOrEmpty(customer.FullName)) ? customer.Cust_Name : customer.FullName;
            customerLabel.Text = _customerName;

            // Only the id goes into the item. The name lives in _customerName and the label, and
            // FillForm never redraws the customer.
            _item.CustomerId = _customerId;
        }

    }
}
