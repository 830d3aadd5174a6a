/*
 * Edits the cover of a quotation-query offer for one lot and sends it to the server proxy. A cover
 * holds a participant (candidate), the lot with its criteria tree, the attached document types and
 * a page count. The constructor loads start data with the competition's lots and document types.
 * When the query already has a cover open date, it also loads the saved cover and merges its lot
 * and document choices into the start data. _coverData is the object that gets sent; its Lots and
 * Docs lists are emptied after loading and refilled only at save time from the current combo
 * selection and checked documents. The candidate handlers only set _coverData.Candidate and the
 * participant label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Convert = System.Convert;

namespace Velvotra.Client.Operator.WPF.Quotationquery
{
    /// <summary>
    /// Interaction logic for OpenCoverForm.xaml
    /// </summary>
    public partial class OpenCoverForm
    {
        /// <summary>
        /// Cover passed to SaveQuotationQueryCover. It starts empty for a new cover.
        /// </summary>
        private QuotationCoverData _coverData = new QuotationCoverData();
        /// <summary>
        /// Lots and document types bound to the combo and list. Each document's IsSelected flag
        /// decides whether it is saved.
        /// </summary>
        private QuotationCoverStartData _startData = new QuotationCoverStartData();
        /// <summary>
        /// Candidates shown in lv_Candidate. A search replaces the list and adding a candidate
        /// reduces it to the new one.
        /// </summary>
        private List<QuotationCoverCandidateData> _candidates = new List<QuotationCoverCandidateData>();

        public OpenCoverForm()
        {
            InitializeComponent();
        }

        public OpenCoverForm(QuotationQuery querry) : this()
        {
            // A set CoverOpenDate other than MinValue means an existing cover is loaded; otherwise
            // a new cover is started.
            if ((querry.CoverOpenDate.HasValue) && (querry.CoverOpenDate != DateTime.MinValue))
            {
                _startData = ServerProxyCommon.Instance.GetQuotationQueryCoverStartData(querry.CompCode);

                _coverData = ServerProxyCommon.Instance.GetQuotationQueryCover(querry);
                // The saved lot replaces the start-data lot with the same Lot_Id, so the combo
                // shows the stored criteria values.
                _startData.Lots[_startData.Lots.IndexOf(_startData.Lots.First(x => x.Lot_Id == _coverData.Lots.First().Lot_Id))] = _coverData.Lots.First();

                label_Order.Content = _startData.CompCode;
                QuotationCoverCandidateData candidate = _coverData.Candidate;
                string s = string.Format("Данные участника: {0},  ИНН: {1}, КПП: {2}, Адрес: {3}",candidate.Name,candidate.INN,candidate.KPP,candidate.Adress);
                label_Candidate.Content = new TextBlock { Text = s, TextWrapping = TextWrapping.Wrap };
                label_Candidate.ToolTip = new TextBlock { Text = s, TextWrapping = TextWrapping.Wrap };
                Title = string.Format("Наименование торгов: {0}", querry.CompName);
                cb_LotNumber.ItemsSource = _startData.Lots;
                // The index is taken from the lot number, e.g. LotNumber 3 gives index 2. This
                // relies on start-data lots being ordered by number from 1.
                cb_LotNumber.SelectedIndex = _coverData.Lots.First().LotNumber - 1;
                // Called directly with null arguments to fill the lot name and criteria tree. The
                // handler reads only the combo's selection.
                cb_LotNumber_SelectionChanged(null, null);
                _coverData.Quotation_Query = querry;
                _coverData.Comp_Id = Convert.ToInt32(_startData.Comp_Id);
                // Lots are emptied so saving adds only the lot selected at that time.
                _coverData.Lots.Clear();

                tb_numberOfpages.Text = _coverData.NumberOfPages.ToString();
                // Each saved document type that also exists in the start data is checked in the
                // list. Saved types missing from the start data are dropped.
                foreach (var doc in _coverData.Docs)
                {
                    if (_startData.Docs.Count(x => x.DocTypeId == doc.DocTypeId) > 0)
                    {
                        _startData.Docs.First(x => x.DocTypeId == doc.DocTypeId).IsSelected = true;
                    }
                }
                _coverData.Docs.Clear();
                lv_Documents.ItemsSource = _startData.Docs;
                lv_Documents.Items.Refresh();
            }
            else
            {
                _startData = ServerProxyCommon.Instance.GetQuotationQueryCoverStartData(querry.CompCode);
                label_Order.Content = _startData.CompCode;
                Title = string.Format("Наименование торгов: {0}", querry.CompName);

                cb_LotNumber.ItemsSource = _startData.Lots;
                int lotNum = 1;
                // Lot_Number is used only if it lies in 1..count, otherwise the first lot is
                // shown; e.g. with 5 lots, 0 or 7 shows lot 1.
                if ((querry.Lot_Number > 0) && (querry.Lot_Number <= cb_LotNumber.Items.Count))
                {
                    lotNum = querry.Lot_Number;
                }
                cb_LotNumber.SelectedIndex = lotNum - 1;
                cb_LotNumber_SelectionChanged(null, null);

                _coverData.Quotation_Query = querry;
                _coverData.Comp_Id = Convert.ToInt32(_startData.Comp_Id);
                lv_Documents.ItemsSource = _startData.Docs;
                lv_Documents.Items.Refresh();
            }
        }

        private void b_findCandidate_Click(object sender, RoutedEventArgs e)
        {
            _candidates = ServerProxyCommon.Instance.SelectCandidatesList(tb_INN.Text, tb_CandidateName.Text, tb_CandidateAdress.Text).ToList();
            lv_Candidate.ItemsSource = _candidates;
            lv_Candidate.Items.Refresh();
        }

        private void b_addCandidate_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Вы действительно хотите добавить нового кандидата?","Добавление кандидата",MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                return;
            }

            // After adding, the list holds only the new candidate, and it becomes the cover's
            // participant at once.
            _candidates.Clear();
            _candidates.Add(ServerProxyCommon.Instance.AddCandidate(tb_INN.Text, tb_CandidateName.Text, tb_CandidateAdress.Text));
            lv_Candidate.ItemsSource = _candidates;
            lv_Candidate.Items.Refresh();

            _coverData.Candidate = _candidates[0];
            string s = string.Format("Данные участника: {0},  ИНН: {1}, КПП: {2}, Адрес: {3}", _candidates[0].Name, _candidates[0].INN, _candidates[0].KPP, _candidates[0].Adress);
            label_Candidate.Content = new TextBlock { Text = s, TextWrapping = TextWrapping.Wrap };
            label_Candidate.ToolTip = new TextBlock { Text = s, TextWrapping = TextWrapping.Wrap };
        }

        private void b_selectCandidate_Click(object sender, RoutedEventArgs e)
        {
            if (lv_Candidate.SelectedItem == null)
            {
                return;
            }
            var candidate = lv_Candidate.SelectedItem as QuotationCoverCandidateData;
            string s = string.Format("Данные участника: {0},  ИНН: {1}, КПП: {2}, Адрес: {3}", candidate.Name, candidate.INN, candidate.KPP, candidate.Adress);
            label_Candidate.Content = new TextBlock { Text = s, TextWrapping = TextWrapping.Wrap };
            label_Candidate.ToolTip = new TextBlock { Text = s, TextWrapping = TextWrapping.Wrap };
            _coverData.Candidate = candidate;
        }

        private void cb_LotNumber_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var lot = cb_LotNumber.SelectedItem as QuotationCoverLotData;
            label_LotName.Content = new TextBlock { Text = string.Format("Наименование лота: {0}", lot.LotName), TextWrapping = TextWrapping.Wrap };
            label_LotName.ToolTip = new TextBlock { Text = string.Format("Наименование лота: {0}", lot.LotName), TextWrapping = TextWrapping.Wrap };
            tlv_offerCriteria.ItemsSource = lot.Criteria;
            tlv_offerCriteria.RefreshData();
            // The criteria tree is fully expanded after each lot change.
            tlv_offerCriteriaView.ExpandAllNodes();
        }

        private void b_saveAll_Click(object sender, RoutedEventArgs e)
        {
            // A Candidate_Id of -1 means no participant has been chosen.
            if (_coverData.Candidate.Candidate_Id == -1)
            {
                MessageBox.Show("Не указан участник!", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            int numberOfPages;
            if (!int.TryParse(tb_numberOfpages.Text, out numberOfPages))
            {
                MessageBox.Show("Неверно указано количество страниц!", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The confirmation comes only after both checks pass, so nothing is sent on invalid
            // input.
            if (MessageBox.Show("Вы действительно хотите подать предложение?", "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            var lot = cb_LotNumber.SelectedItem as QuotationCoverLotData;
            // The selected lot is marked as having an offer and is the only lot sent.
            lot.HasOffer = true;

            _coverData.Lots.Add(lot);
            // The document list is rebuilt from the items checked at save time.
            _coverData.Docs = _startData.Docs.Where(x => x.IsSelected).ToList();
            // The page count was parsed and checked above, before anything is sent.
            _coverData.NumberOfPages = numberOfPages;

            ServerProxyCommon.Instance.SaveQuotationQueryCover(_coverData);

            Close();
        }

        private void chb_Offer_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
