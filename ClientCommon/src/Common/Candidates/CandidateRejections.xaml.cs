/*
 * Shows a window listing the rejection records the server returns for one INN, with details for
 * the selected row and click-to-sort columns. The constructor loads the records into rej and binds
 * that list to Dg1. Selecting a row reveals a caption and value pair only for the text fields that
 * row has filled. Clicking a column header re-sorts rej by that column, rebinds the grid and flips
 * that column's own direction flag, so rej and the five flags are the state the handlers share.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.ForAuxiliaryMethods;

namespace Velvotra.Common.Candidates
{
	/// <summary>
	/// Логика взаимодействия для CandidateRejections.xaml
	/// </summary>
	public partial class CandidateRejections : Window
	{
		/// <summary>
		/// Always the list currently bound to Dg1; each sort replaces it with a new ordered list.
		/// </summary>
		List<CandidateRejectionsEnt> rej = new List<CandidateRejectionsEnt>();
		/// <summary>
		/// Each flag means the next click on its column sorts ascending; flags are independent, so
		/// switching columns does not reset them.
		/// </summary>
		bool CandAsc = true;
		bool CompAsc = true;
		bool DateAsc = true;
		bool ParticAsc = true;
		bool OfferAsc = true;
		public CandidateRejections(string inn)
		{
			// The data is fetched before InitializeComponent, so the window opens already filled
			// and a failing server call stops it from being built.
			rej = ServerProxyCommon.Instance.GetCandidateRejections(inn).ToList();
			InitializeComponent();
			window.Title = "Отклонения участников с ИНН:" + inn.ToString();
			
			Dg1.ItemsSource = rej;
		}
		
		private void Dg1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			CandidateRejectionsEnt r = (CandidateRejectionsEnt)Dg1.SelectedItem;
			// SelectedItem is null when no row is selected, and the detail panel is then left
			// unchanged.
			if (r == null)
				return;
			// Same as !string.IsNullOrEmpty; an empty or missing value hides both the caption and
			// its label and clears the stale text from a previous row.
			if (r.Rg3_result_participation != string.Empty && r.Rg3_result_participation != null)
			{
				reasonPartic.Visibility = System.Windows.Visibility.Visible;
				LabelPartic.Visibility = System.Windows.Visibility.Visible;
				LabelPartic.Content = r.Rg3_result_participation;
			}
			else
			{
				reasonPartic.Visibility = System.Windows.Visibility.Collapsed;
				LabelPartic.Visibility = System.Windows.Visibility.Collapsed;
				LabelPartic.Content = string.Empty;
			}

			if (r.Comment != string.Empty && r.Comment != null)
			{
				l1.Visibility = System.Windows.Visibility.Visible;
				LabelPatricComment.Visibility = System.Windows.Visibility.Visible;
				LabelPatricComment.Content = r.Comment;
			}
			else
			{
				l1.Visibility = System.Windows.Visibility.Collapsed;
				LabelPatricComment.Visibility = System.Windows.Visibility.Collapsed;
				LabelPatricComment.Content = string.Empty;
			}

			if (r.Rg3_result_offer != string.Empty && r.Rg3_result_offer != null)
			{
				reasonOffer.Visibility = System.Windows.Visibility.Visible;
				LabelOffer.Visibility = System.Windows.Visibility.Visible;
				LabelOffer.Content = r.Rg3_result_offer;
			}
			else
			{
				reasonOffer.Visibility = System.Windows.Visibility.Collapsed;
				LabelOffer.Visibility = System.Windows.Visibility.Collapsed;
				LabelOffer.Content = string.Empty;
			}

			if (r.Resume_offer != string.Empty && r.Resume_offer != null)
			{
				l2.Visibility = System.Windows.Visibility.Visible;
				LabelOfferComment.Visibility = System.Windows.Visibility.Visible;
				LabelOfferComment.Content = r.Resume_offer;
			}
			else
			{
				l2.Visibility = System.Windows.Visibility.Collapsed;
				LabelOfferComment.Visibility = System.Windows.Visibility.Collapsed;
				LabelOfferComment.Content = string.Empty;
			}
		}

		private void Sort(object sender, RoutedEventArgs e)
		{
			// Columns are told apart by header text, so each case string must equal its header
			// exactly; any other header hits default and does nothing.
			string t = ((GridViewColumnHeader)sender).Content.ToString();
			switch (t)
			{
				case "Наименование участника":
					// For example, the first click sorts names ascending and sets the flag false,
					// and the second sorts descending and sets it true again.
					if (CandAsc)
					{
						rej = rej.OrderBy(x => x.CandidateName).ToList();
						// Assigning the new list makes the grid show the new order.
						Dg1.ItemsSource = rej;
						CandAsc = false;
					}
					else
					{
						rej = rej.OrderByDescending(x => x.CandidateName).ToList();
						Dg1.ItemsSource = rej;
						CandAsc = true;
					}
					break;
				case "Наименование торгов":
					if (CompAsc)
					{
						rej = rej.OrderBy(x => x.CompName).ToList();
						Dg1.ItemsSource = rej;
						CompAsc = false;
					}
					else
					{
						rej = rej.OrderByDescending(x => x.CompName).ToList();
						Dg1.ItemsSource = rej;
						CompAsc = true;
					}
					break;
				case "Дата опубликования торгов":
					if (DateAsc)
					{
						rej = rej.OrderBy(x => x.CompDatePublic).ToList();
						Dg1.ItemsSource = rej;
						DateAsc = false;
					}
					else
					{
						rej = rej.OrderByDescending(x => x.CompDatePublic).ToList();
						Dg1.ItemsSource = rej;
						DateAsc = true;
					}
					break;
				case "Учавствует в торгах":
					if (ParticAsc)
					{
						rej = rej.OrderBy(x => x.Participant).ToList();
						Dg1.ItemsSource = rej;
						ParticAsc = false;
					}
					else
					{
						rej = rej.OrderByDescending(x => x.Participant).ToList();
						Dg1.ItemsSource = rej;
						ParticAsc = true;
					}
					break;
				case "Предложение":
					if (OfferAsc)
					{
						rej = rej.OrderBy(x => x.OfferAccepted).ToList();
						Dg1.ItemsSource = rej;
						OfferAsc = false;
					}
					else
					{
						rej = rej.OrderByDescending(x => x.OfferAccepted).ToList();
						Dg1.ItemsSource = rej;
						OfferAsc = true;
					}
					break;
				default:
					break;
			}
		}
	}
}
