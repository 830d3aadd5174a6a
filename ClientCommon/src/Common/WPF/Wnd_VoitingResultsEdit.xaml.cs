/*
 * A WPF window for viewing and editing a session's voting results. The main grid has one row per
 * commission member and two generated columns (a decision checkbox and a comment) per application,
 * and a second grid summarises the final decision per application. GetData loads everything on a
 * background worker, rebuilds the generated columns and the summary table, then raises change
 * notifications. Save, auto-create, delete and restore run on the same worker and reload through
 * GetData when they finish. Edits set HasChanges, and every save path runs PrepareForSaving and
 * then CheckChanges, and saves only if the check passes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.Competitions;
using Velvotra.Common.WPF.CompetitionDocuments;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Votings;
using Velvotra.Security;

namespace Velvotra.Common.WPF
{
	/// <summary>
	///     Interaction logic for Wnd_VoitingResultsEdit.xaml
	/// </summary>
	public partial class Wnd_VoitingResultsEdit : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The handler is copied to a local first, so an unsubscribe between the null check and the
		/// call cannot leave a null delegate to invoke.
		/// </summary>
		protected void OnPropertyChanged(String name)
		{
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(name));
		}

		#region Dependency properties

		/// <summary>
		/// Defaults to false. Each background operation sets it to true when it starts and back to
		/// false in its completion callback.
		/// </summary>
		public static readonly DependencyProperty IsDataLoadingProperty =
			DependencyProperty.Register("IsDataLoading",
				typeof(bool), typeof(Wnd_VoitingResultsEdit),
				new PropertyMetadata(false));

		public bool IsDataLoading
		{
			get { return (bool)GetValue(IsDataLoadingProperty); }
			set { SetValue(IsDataLoadingProperty, value); }
		}

		#endregion

		#region Arguments

		/// <summary>
		/// Fixed at construction. It selects the data to load, the results to auto-create and the
		/// session passed to the criteria window.
		/// </summary>
		private readonly Int32 _sessionId;

		#endregion

		#region Objects

		/// <summary>
		/// One worker instance is shared by load, save, create, delete and restore.
		/// </summary>
		private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

		/// <summary>
		/// Backs the member grid. GetData clears and refills this list rather than replacing it, so
		/// the field never becomes null after construction.
		/// </summary>
		private List<VoitingResultData> _voitingData = new List<VoitingResultData>();

		#endregion Objects

		#region Data

		public DataTable ItogList { get; set; }

		/// <summary>
		/// ToList returns a new list object on each read, so raising PropertyChanged("Voitings")
		/// gives the binding a fresh collection. The items are the same objects held in
		/// _voitingData, so edits to them still reach _data.
		/// </summary>
		public List<VoitingResultData> Voitings
		{
			get { return _voitingData.ToList(); }
		}

		public Boolean IsSecretary { get; set; }

		/// <summary>
		/// The whole server response: member results, extensions, reason lists and competition
		/// info. SaveAllVoitingResultData sends this object, so grid edits must land on the same
		/// VoitingResultData instances that its list holds.
		/// </summary>
		private VoitingResultExtensionData _data = new VoitingResultExtensionData();

		public Boolean AllowDelete
		{
			get { return PermissionSet.LocalPermissions["Session", "AllowDeleteVoitingResults"]; }
		}

		public Boolean AllowAddDocument
		{
			get
			{
				return PermissionSet.LocalPermissions["Session", "AllowAddDocument"]
				       || (IsSecretary && PermissionSet.LocalPermissions["Session", "AllowAddDocumentBySecretary"]);
			}
		}

		/// <summary>
		/// True only when some member's protocol has a positive document id and the user lacks the
		/// EditVoitingResultsWithProtocol permission. It makes the decision columns read-only and
		/// suppresses every save prompt. An empty list gives false.
		/// </summary>
		public Boolean HasProtocol
		{
			get
			{
				if (_voitingData != null)
				{
					if (_voitingData.Any(v => v.Protocol.CompetitionDocumentId > 0))
						return !PermissionSet.LocalPermissions["Session", "EditVoitingResultsWithProtocol"];
				}
				return false;
			}
		}

		/// <summary>
		/// True when no member is marked present and no result has a positive VoitingId. All
		/// returns true on an empty list, so creation is allowed before any data exists.
		/// </summary>
		public Boolean AllowCreateVoiting
		{
			get
			{
				if (_voitingData != null)
				{
					return _voitingData.All(v => !v.CompetitionWorkGroupIsPresent
					                             && !v.VoitingResults.Any(r => r.VoitingId > 0));
				}
				return false;
			}
		}

		/// <summary>
		/// A plain auto-property with no notification, so every writer raises
		/// PropertyChanged("HasChanges") itself.
		/// </summary>
		public Boolean HasChanges { get; set; }

		#endregion

		#region Constructor and load

		public Wnd_VoitingResultsEdit(Int32 sessionId)
		{
			_sessionId = sessionId;
			InitializeComponent();
		}

		/// <summary>
		/// The completion callback runs after the server call returns and does all grid work there.
		/// If the result is null, only the loading flag is reset, and the previous rows and columns
		/// stay on screen.
		/// </summary>
		private void GetData()
		{
			IsDataLoading = true;
			_myBackgroundWorker.UseBackgroundWorker((o, args) =>
			{
				args.Result = ServerProxyCommon.Instance.GetVoitingResultData(_sessionId);
			},
				(o, args) =>
				{
					if (args != null && args.Result != null)
					{
						_data = args.Result as VoitingResultExtensionData;

						_voitingData.Clear();

						// If the list is null, the member grid stays empty but the notifications
						// below still fire.
						if (_data.VoitingResultDataList != null)
						{
							_voitingData.AddRange(_data.VoitingResultDataList.ToArray());
						}

						//таблица результатов
						if (mgrid.Columns.Count > 3)
						{
							// Columns 0–2 are the fixed ones; everything after them was generated
							// by a previous load. The loop counts down so the remaining indices
							// stay valid. For example, with 9 columns it removes indices 8 down to
							// 3, which is six columns.
							for (var i = mgrid.Columns.Count - 1; i > 2; i--)
							{
								mgrid.Columns.RemoveAt(i);
							}
						}

						// The first member that has votings and at least one result with a
						// positive VoitingId serves as the template. Its result list defines the
						// set and order of the generated columns for every row. If there is no
						// such member, no columns are generated and ItogList is not rebuilt.
						var shema = _voitingData.FirstOrDefault(v => v.HasVoitings && v.VoitingResults.Count(r => r.VoitingId > 0) > 0);
						if (shema != null)
						{
							if (!String.IsNullOrWhiteSpace(shema.CompetitiveComissionSessionName))
								Title = shema.CompetitiveComissionSessionName;

							foreach (var result in shema.VoitingResults)
							{
								// Decision column for one application. It is read-only when
								// HasProtocol holds, and tableView_ShowingEditor blocks it further
								// for absent or non-voting members.
								var cVotingResult = new GridColumn
								{
									ReadOnly = HasProtocol,
									HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center,
									Header = "Заявка № " + result.RegNumber
								};
								if (!String.IsNullOrWhiteSpace(result.LotNumber))
								{
									cVotingResult.Header += " Лот " + result.LotNumber;
								}
								// The path goes through VoitingResultData's indexer. For example,
								// VoitingId 42 gives the path "[42]".
								cVotingResult.Binding = new System.Windows.Data.Binding(String.Format("[{0}]", result.VoitingId))
								{
									Mode = System.Windows.Data.BindingMode.TwoWay
								};
								// The Tag holds the VoitingId. Later handlers match results and
								// comment columns by this value, and untagged columns count as
								// fixed ones.
								cVotingResult.Tag = result.VoitingId;
								cVotingResult.EditSettings = Resources["checkEditSettings"] as CheckEditSettings;
								mgrid.Columns.Add(cVotingResult);

								// Always read-only. The comment is changed only through the label
								// click handler in CellWithCommentTemplate.
								var cComment = new GridColumn
								{
									ReadOnly = true,
									HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center,
									Header = "Комментарий по заявке № " + result.RegNumber
								};
								if (!String.IsNullOrWhiteSpace(result.LotNumber))
								{
									cComment.Header += " Лот " + result.LotNumber;
								}
								cComment.CellTemplate = mgrid.Resources["CellWithCommentTemplate"] as DataTemplate;
								// The two-argument indexer path, for example "[42, Comment]",
								// reads the comment of result 42.
								cComment.Binding = new System.Windows.Data.Binding(String.Format("[{0}, Comment]", result.VoitingId))
								{
									Mode = System.Windows.Data.BindingMode.TwoWay
								};
								cComment.Tag = result.VoitingId;
								mgrid.Columns.Add(cComment);
							}

							CreateMainResultRow(shema);
						}

						// The grid now mirrors the server state, so any earlier edits count as
						// saved or discarded.
						HasChanges = false;
						OnPropertyChanged("HasChanges");
						OnPropertyChanged("ItogList");
						OnPropertyChanged("Voitings");
						OnPropertyChanged("AllowAddDocument");
						OnPropertyChanged("AllowDelete");
						OnPropertyChanged("HasProtocol");
						OnPropertyChanged("AllowCreateVoiting");
					}
					IsDataLoading = false;
				});
		}

		/// <summary>
		/// Rebuilds the summary grid: a 160-wide title column, then one column per template result
		/// whose field name is "[CoverId]". The field names match the ItogList columns created
		/// below.
		/// </summary>
		private void CreateMainResultRow(VoitingResultData shema)
		{
			dgMainResult.Columns.Clear();

			var cTitle = new GridColumn
			{
				ReadOnly = true,
				HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center,
				Header = String.Empty,
				FieldName = "Title",
				Width = 160,
				Tag = null
			};
			dgMainResult.Columns.Add(cTitle);

			foreach (var result in shema.VoitingResults)
			{
				var cVoiting = new GridColumn
				{
					ReadOnly = true,
					HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center,
					Header = "Заявка № " + result.RegNumber,
					FieldName = "[" + result.CoverId + "]",
					Tag = _data.ExtensionList.FirstOrDefault(r => r.Key == result.VoitingId)
				};
				if (!String.IsNullOrWhiteSpace(result.LotNumber))
				{
					cVoiting.Header += " Лот " + result.LotNumber;
				}

				// Cell templates come from the window's selector resource, not from a single
				// template.
				cVoiting.CellTemplateSelector = mwindow.Resources["VoitingResultsCellTemplateSelector"] as System.Windows.Controls.DataTemplateSelector;
				dgMainResult.Columns.Add(cVoiting);
			}

			// Each load creates a new table, and the "ItogList" notification in GetData hands it
			// to the summary grid. Besides the title, the CellTemplate column names a template per
			// row; the address row leaves it empty.
			ItogList = new DataTable("Itog");
			ItogList.Columns.Add("CellTemplate");
			ItogList.Columns.Add("Title");
			foreach (var r in shema.VoitingResults)
			{
				ItogList.Columns.Add("[" + r.CoverId + "]");
			}

			var vurow = ItogList.NewRow();
			vurow["Title"] = "Итоговое решение";
			vurow["CellTemplate"] = "ResultButton";
			foreach (var r in shema.VoitingResults)
			{
				// The final-decision cell is the value of _data's indexer for that result's
				// VoitingId.
				vurow["[" + r.CoverId + "]"] = _data[r.VoitingId];
			}
			ItogList.Rows.Add(vurow);

			var vpRow = ItogList.NewRow();
			vpRow["Title"] = "Место регистрации участника";
			foreach (var r in shema.VoitingResults)
			{
				vpRow["[" + r.CoverId + "]"] = r.CandidateAddressLegal;
			}
			ItogList.Rows.Add(vpRow);

			var vcRow = ItogList.NewRow();
			vcRow["Title"] = "Процентное содержание товаров российского происхождения";
			vcRow["CellTemplate"] = "DecimalCellTemplate";
			foreach (var r in shema.VoitingResults)
			{
				vcRow["[" + r.CoverId + "]"] = r.RussianProduct;
			}
			ItogList.Rows.Add(vcRow);
		}

		#endregion

		#region Save

		/// <summary>
		/// Sends the whole _data object and reloads afterwards, so HasChanges is cleared only after
		/// the server call completes.
		/// </summary>
		private void SaveData()
		{
			IsDataLoading = true;
			_myBackgroundWorker.UseBackgroundWorker((o, args) => ServerProxyCommon.Instance.SaveAllVoitingResultData(_data),
				(o, args) =>
				{
					GetData();
					IsDataLoading = false;
				});
		}

		#endregion

		#region Methods

		/// <summary>
		/// Asks the server to generate results for the session, then reloads so the new columns
		/// appear.
		/// </summary>
		private void CreateVoitingResults()
		{
			IsDataLoading = true;
			_myBackgroundWorker.UseBackgroundWorker((o, args) => ServerProxyCommon.Instance.AutoCreateVoitingResults(_sessionId),
				(o, args) =>
				{
					GetData();
					IsDataLoading = false;
				});
		}

		/// <summary>
		/// Removes the member's results on the server, then reloads the grid from the server.
		/// </summary>
		private void DeleteVoitingResult(VoitingResultData result)
		{
			IsDataLoading = true;
			_myBackgroundWorker.UseBackgroundWorker((o, args) => ServerProxyCommon.Instance.DeleteVoitingResults(result),
				(o, args) =>
				{
					GetData();
					IsDataLoading = false;
				});
		}

		/// <summary>
		/// Mirror of DeleteVoitingResult: restores the member's results on the server, then
		/// reloads.
		/// </summary>
		private void RestoreVoitingResult(VoitingResultData result)
		{
			IsDataLoading = true;
			_myBackgroundWorker.UseBackgroundWorker((o, args) => ServerProxyCommon.Instance.RestoreVoitingResults(result),
				(o, args) =>
				{
					GetData();

					IsDataLoading = false;
				});
		}

		/// <summary>
		/// Checks only members who are present, have a vote and have votings, and skips results in
		/// the Deleted state. Yes equal to No means no decision, whether both are false or both are
		/// true. A rejection needs a comment, and an approval must not have one. Callers save only
		/// when this returns true.
		/// </summary>
		private bool CheckChanges()
		{
			var er = new List<ErrorMessage>();
			var items = Voitings.Where(s => s.CompetitionWorkGroupIsPresent && s.CompetitionWorkGroupVote && s.HasVoitings);
			foreach (var item in items)
			{
				foreach (var result in item.VoitingResults.Where(r => r.State != UnitState.Deleted))
				{
					if (result.No == result.Yes)
						er.Add(new ErrorMessage(
							"По заявке № " + result.RegNumber + " не принято решение членом комиссии "
							+ item.CompetitionWorkGroupName + ".", MessageType.Warning));
					if (result.No && String.IsNullOrWhiteSpace(result.Comment))
						er.Add(new ErrorMessage(
							"Заявка № " + result.RegNumber + " отклонена членом комиссии " + item.CompetitionWorkGroupName +
							". Комментарий необходимо заполнить", MessageType.Warning));
					if (result.Yes && !String.IsNullOrWhiteSpace(result.Comment))
						er.Add(new ErrorMessage(
							"Заявка № " + result.RegNumber + " допущена членом комиссии " + item.CompetitionWorkGroupName +
							". Комментарий необходимо удалить", MessageType.Warning));
				}
			}

			// The dialog shows the collected warnings, and its answer decides whether the caller
			// goes on to save.
			return GeneralMethods.ShowCheckResultsAndAsk(this, er, "Имеются ошибки, данные не сохранены.", "", "", false);
		}

		/// <summary>
		/// Runs before CheckChanges so that auto-filled comments satisfy the rule that a rejection
		/// needs a comment. For each extension with a rejection reason comment, that comment is
		/// copied into every non-deleted rejecting result with the same VoitingId whose comment is
		/// blank. Comments that already exist are kept.
		/// </summary>
		private void PrepareForSaving()
		{
			foreach (var ext in _data.ExtensionList)
			{
				if (ext.Value is CandidateAccessVotingExtension)
				{
					var candidateExtension = ext.Value as CandidateAccessVotingExtension;
					// A candidate counts as refused when it is not allowed or its RG3 is nonzero,
					// and the comment is copied only if one is present.
					if ((!candidateExtension.Allowed || candidateExtension.RG3 != 0) &&
					    !String.IsNullOrWhiteSpace(candidateExtension.RG3Comment))
					{
						foreach (var evd in _data.VoitingResultDataList)
						{
							evd.VoitingResults.Where(v => v.State != UnitState.Deleted
														  && v.VoitingId == ext.Key
														  && v.No
														  && String.IsNullOrWhiteSpace(v.Comment))
								.ToList()
								.ForEach(v => v.Comment = candidateExtension.RG3Comment);
						}
					}
				}
				else if (ext.Value is OfferVotingExtension)
				{
					var offerExtension = ext.Value as OfferVotingExtension;
					// An offer counts as refused when RG3 is nonzero or its status is anything
					// other than "ACCEPTED".
					if (offerExtension.RG3 != 0 || offerExtension.Status != "ACCEPTED")
					{
						if (!String.IsNullOrWhiteSpace(offerExtension.RG3Comment))
						{
							foreach (var evd in _data.VoitingResultDataList)
							{
								evd.VoitingResults.Where(v => v.State != UnitState.Deleted
															  && v.VoitingId == ext.Key
															  && v.No
															  && String.IsNullOrWhiteSpace(v.Comment))
								.ToList()
								.ForEach(v => v.Comment = offerExtension.RG3Comment);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reassigning the same binding paths forces the grid to read the indexer again after
		/// results were added or deleted. Boolean-typed tagged columns get the decision path, and
		/// string-typed ones get the comment path.
		/// </summary>
		private void UpdateBindingProperties()
		{
			foreach (var column in mgrid.Columns.Where(c => c.Tag != null))
			{
				if (column.FieldType == Type.GetType("System.Boolean"))
				{
					column.Binding =
						new System.Windows.Data.Binding(String.Format("[{0}]", Convert.ToInt32(column.Tag)))
						{
							Mode = System.Windows.Data.BindingMode.TwoWay
						};
				}
				if (column.FieldType == Type.GetType("System.String"))
				{
					column.Binding = new System.Windows.Data.Binding(
						String.Format("[{0}, Comment]", Convert.ToInt32(column.Tag)))
					{Mode = System.Windows.Data.BindingMode.TwoWay};
				}
			}
			mgrid.RefreshData();
			HasChanges = true;
			OnPropertyChanged("HasChanges");
		}

		/// <summary>
		/// Narrower than UpdateBindingProperties: it rebinds only the comment columns for one
		/// VoitingId and does not touch HasChanges.
		/// </summary>
		private void UpdateCommentBinding(int voitingId)
		{
			mgrid.Columns.Where(c => Convert.ToInt32(c.Tag) == voitingId
			                         && c.FieldType == Type.GetType("System.String"))
				.ToList()
				.ForEach(column =>
				{
					column.Binding = new System.Windows.Data.Binding(
						String.Format("[{0}, Comment]", voitingId))
					{Mode = System.Windows.Data.BindingMode.TwoWay};
				});

			mgrid.RefreshData();
		}

		#endregion

		#region Handlers

		private void mwindow_Loaded(object sender, RoutedEventArgs e)
		{
			GetData();
		}

		/// <summary>
		/// Cancel keeps the window open. Yes saves, but a failed check also keeps the window open.
		/// No closes without saving. There is no prompt when nothing changed or when a protocol
		/// locks editing.
		/// </summary>
		private void mwindow_Closing(object sender, CancelEventArgs e)
		{
			if (HasChanges && !HasProtocol)
			{
				var res = DXMessageBox.Show(this, "Сохранить изменения перед выходом?", "Сохранение изменений",
					MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
				switch (res)
				{
					case MessageBoxResult.Cancel:
						e.Cancel = true;
						break;
					case MessageBoxResult.Yes:
						PrepareForSaving();

						if (!CheckChanges())
						{
							e.Cancel = true;
							return;
						}

						SaveData();
						break;
				}
			}
		}

		/// <summary>
		/// Here the save is a direct, blocking call instead of SaveData, so it has finished before
		/// the documents dialog opens. Answering No opens the dialog without saving, and the window
		/// reloads once the dialog closes.
		/// </summary>
		private void btnDocumentation_Click(object sender, ItemClickEventArgs e)
		{
			if (_data != null && _data.CompetitionInfo != null)
			{
				if (HasChanges && !HasProtocol)
				{
					var res = DXMessageBox.Show(this, "Сохранить изменения перед прикреплением протокола?",
						"Сохранение изменений",
						MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
					switch (res)
					{
						case MessageBoxResult.Cancel:
							return;
						case MessageBoxResult.Yes:
							PrepareForSaving();

							if (!CheckChanges())
							{
								return;
							}

							ServerProxyCommon.Instance.SaveAllVoitingResultData(_data);
							break;
					}
				}

				var wnd = new Wnd_CompetitionDocuments(_data.CompetitionInfo.CompId,
					_data.CompetitionInfo.CompName, _data.CompetitionInfo.CompCode, _data.CompetitionInfo.CompType,
					false) {OwnerAny = this};
				wnd.ShowDialog();
				GetData();
			}
		}

		/// <summary>
		/// Same save-then-open sequence as the documents button, but it opens the results-summary
		/// window, passing the registry code or placeholder text when the code is blank.
		/// </summary>
		private void btnItogo_Click(object sender, ItemClickEventArgs e)
		{
			if (_data != null && _data.CompetitionInfo != null)
			{
				if (HasChanges && !HasProtocol)
				{
					var res = DXMessageBox.Show(this, "Сохранить изменения перед подведением итогов?",
						"Сохранение изменений",
						MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
					if (res == MessageBoxResult.Cancel)
						return;
					switch (res)
					{
						case MessageBoxResult.Yes:
							PrepareForSaving();

							if (!CheckChanges())
							{
								return;
							}

							ServerProxyCommon.Instance.SaveAllVoitingResultData(_data);
							break;
					}
				}

				var wnd = new Wnd_CompetitionItog(_data.CompetitionInfo.CompId,
					String.IsNullOrWhiteSpace(_data.CompetitionInfo.CompCode)
						? "(реестровый номер ну задан)"
						: _data.CompetitionInfo.CompCode);
				wnd.ShowDialog();
				GetData();
			}
		}

		/// <summary>
		/// Applies only to a current row whose member is present. Pending changes may be saved
		/// first, then a second confirmation is asked before the member's results are deleted.
		/// </summary>
		private void btnDelete_Click(object sender, ItemClickEventArgs e)
		{
			var row = mgrid.CurrentItem as VoitingResultData;
			if (row != null && row.CompetitionWorkGroupIsPresent)
			{
				if (HasChanges && !HasProtocol)
				{
					var res = DXMessageBox.Show(this, "Сохранить изменения перед удалением присутствия?",
						"Сохранение изменений",
						MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
					if (res == MessageBoxResult.Cancel)
						return;
					switch (res)
					{
						case MessageBoxResult.Yes:
							PrepareForSaving();

							if (!CheckChanges())
							{
								return;
							}

							SaveData();
							break;
					}
				}
				var message = "Вы уверены, что хотите удалить присутствие члена комиссии "
				              + row.CompetitionWorkGroupName + "?";
				var resultMessage = DXMessageBox.Show(this, message,
					"Удаление результатов голосования",
					MessageBoxButton.YesNo, MessageBoxImage.Question);
				if (resultMessage == MessageBoxResult.No)
					return;

				DeleteVoitingResult(row);
			}
		}

		/// <summary>
		/// Mirror of the delete handler, for rows whose member is absent, and it ends in
		/// RestoreVoitingResult.
		/// </summary>
		private void btnRestore_Click(object sender, ItemClickEventArgs e)
		{
			var row = mgrid.CurrentItem as VoitingResultData;
			if (row != null && !row.CompetitionWorkGroupIsPresent)
			{
				if (HasChanges && !HasProtocol)
				{
					var res = DXMessageBox.Show(this, "Сохранить изменения перед установкой присутствия?",
						"Сохранение изменений",
						MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
					if (res == MessageBoxResult.Cancel)
						return;
					switch (res)
					{
						case MessageBoxResult.Yes:
							PrepareForSaving();

							if (!CheckChanges())
							{
								return;
							}

							SaveData();
							break;
					}
				}
				var message = "Вы уверены, что хотите установить присутствие члена комиссии "
				              + row.CompetitionWorkGroupName + "?";
				var resultMessage = DXMessageBox.Show(this, message,
					"Восстановление результатов голосования",
					MessageBoxButton.YesNo, MessageBoxImage.Question);
				if (resultMessage == MessageBoxResult.No)
					return;

				RestoreVoitingResult(row);
			}
		}

		/// <summary>
		/// Does nothing when there are no changes or a protocol locks editing. When CheckChanges
		/// fails, nothing is saved and HasChanges stays set.
		/// </summary>
		private void btnSave_Click(object sender, ItemClickEventArgs e)
		{
			if (HasChanges && !HasProtocol)
			{
				PrepareForSaving();

				if (CheckChanges())
				{
					SaveData();
				}
			}
		}

		/// <summary>
		/// Opens the comment editor only for a result with a positive VoitingId that is marked No,
		/// matched through the column Tag. The editor is read-only when HasProtocol holds. On OK,
		/// the comment is written to the result and the binding is reassigned so the cell shows the
		/// new text.
		/// </summary>
		private void CellWithComment_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			var label = sender as System.Windows.Controls.Label;
			if (label != null && label.IsEnabled)
			{
				var vr = (label.DataContext as EditGridCellData)?.RowData.Row as VoitingResultData;
				var column = (label.DataContext as EditGridCellData)?.Column;
				if (vr != null)
				{

					if (column?.Tag != null)
					{
						var result = vr.VoitingResults.FirstOrDefault(r => r.VoitingId == Convert.ToInt32(column.Tag));
						if (result != null)
						{
							if (result.VoitingId > 0 && result.No)
							{
								var wnd = new Wnd_TextEdit
								{
									AllowEdit = !HasProtocol,
									WindowStartupLocation = WindowStartupLocation.CenterScreen,
									Title = $"Комментарий {vr.CompetitionWorkGroupName} - {column.Header}",
									SavedTextValue = result.Comment
								};
								if (wnd.ShowDialog() == true)
								{
									result.Comment = wnd.SavedTextValue;
									column.Binding = new System.Windows.Data.Binding(
										$"[{Convert.ToInt32(column.Tag)}, Comment]")
									{ Mode = System.Windows.Data.BindingMode.TwoWay };

									HasChanges = true;
									OnPropertyChanged("HasChanges");
									OnPropertyChanged("Voitings");
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The button Tag must hold a KeyValuePair&lt;int, VotingExtensionBase&gt;. Candidate
		/// extensions are edited against the candidate reasons and offer extensions against the
		/// offer reasons. A dialog closed without true leaves everything as it was.
		/// </summary>
		private void btnVotingResultEdit_OnClick(object sender, RoutedEventArgs e)
		{
			var btn = sender as System.Windows.Controls.Button;
			if (btn?.Tag != null)
			{
				var incomingExtension = (KeyValuePair<int, VotingExtensionBase>) btn.Tag;
				if (incomingExtension.Value != null)
				{
					var isChange = false;
					if (incomingExtension.Value is CandidateAccessVotingExtension)
					{
						isChange = new Wnd_VotingLotEditor(_data.CandidateReasons, incomingExtension.Value).ShowDialog().GetValueOrDefault();
					}
					else if (incomingExtension.Value is OfferVotingExtension)
					{
						isChange = new Wnd_VotingLotEditor(_data.OffersReasons, incomingExtension.Value).ShowDialog().GetValueOrDefault();
					}

					if (isChange)
					{
						btn.Content = incomingExtension.Value.Text;
						HasChanges = true;
						OnPropertyChanged("HasChanges");
						OnPropertyChanged("ItogList");
					}
				}
			}
		}

		/// <summary>
		/// Flips both flags. For example, Yes=true, No=false becomes Yes=false, No=true. A result
		/// with both false becomes both true, which CheckChanges still reports as undecided. The
		/// button text is then re-read from the row indexer's "Result" entry.
		/// </summary>
		private void btnVotingEdit_OnClick(object sender, RoutedEventArgs e)
		{
			var button = sender as System.Windows.Controls.Button;
			var vr = (button?.DataContext as EditGridCellData)?.RowData.Row as VoitingResultData;
			var column = (button?.DataContext as EditGridCellData)?.Column;
			if (vr != null)
			{
				if (column?.Tag != null)
				{
					var result = vr.VoitingResults.FirstOrDefault(r => r.VoitingId == Convert.ToInt32(column.Tag));
					if (result != null)
					{
						result.Yes = !result.Yes;
						result.No = !result.No;
						button.Content = vr[Convert.ToInt32(column.Tag), "Result"];
						HasChanges = true;
						OnPropertyChanged("HasChanges");
						OnPropertyChanged("Voitings");
					}
				}
			}
		}

		/// <summary>
		/// Ticking presence calls Add on each result of a voting member, and unticking calls
		/// Delete. Both cases rebind all generated columns and set HasChanges. A boolean edit in a
		/// tagged column refreshes that voting's comment binding when it becomes true, and any such
		/// edit sets HasChanges.
		/// </summary>
		private void tableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			var row = e.Row as VoitingResultData;
			if (e.Column != null && row != null)
			{
				if (e.Column.FieldName == "CompetitionWorkGroupIsPresent")
				{
					if ((bool) e.Value)
					{
						if (row.CompetitionWorkGroupVote)
						{
							row.VoitingResults.ForEach(r => r.Add());
						}
						UpdateBindingProperties();
					}
					if (!(bool) e.Value)
					{
						if (row.CompetitionWorkGroupVote)
						{
							row.VoitingResults.ForEach(r => r.Delete());
						}
						UpdateBindingProperties();
					}
				}

				if (e.Column.Tag != null && e.Value is bool)
				{
					if ((bool) e.Value)
					{
						UpdateCommentBinding(Convert.ToInt32(e.Column.Tag));
					}
					HasChanges = true;
					OnPropertyChanged("HasChanges");
				}
			}
		}

		/// <summary>
		/// Generated (tagged) cells cannot be edited unless the member is both present and voting.
		/// Fixed columns stay editable.
		/// </summary>
		private void tableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			var row = e.Row as VoitingResultData;
			if (e.Column != null && row != null)
			{
				if (!(row.CompetitionWorkGroupIsPresent && row.CompetitionWorkGroupVote))
				{
					if (e.Column.Tag != null)
						e.Cancel = true;
				}
			}
		}

		private void btnCreateVoitingResults_Click(object sender, ItemClickEventArgs e)
		{
			CreateVoitingResults();
		}

		/// <summary>
		/// After a save this path also reloads before opening the criteria window. The window
		/// receives only members who are present and voting, converted by GetComissionMember.
		/// </summary>
		private void btnCriterias_Click(object sender, ItemClickEventArgs e)
		{
			if (_data != null && _data.CompetitionInfo != null)
			{
				if (HasChanges && !HasProtocol)
				{
					var res = DXMessageBox.Show(this, "Сохранить изменения перед голосованием по критериям?",
						"Сохранение изменений",
						MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
					if (res == MessageBoxResult.Cancel)
						return;
					switch (res)
					{
						case MessageBoxResult.Yes:
							PrepareForSaving();

							if (!CheckChanges())
							{
								return;
							}

							ServerProxyCommon.Instance.SaveAllVoitingResultData(_data);
							GetData();
							break;
					}
				}

				var wnd = new Wnd_EvalutionCriteria
				{
					ucEvalutionCriteria =
					{
						CompetitionId = this._data.CompetitionInfo.CompId, 
                        SessionId = this._sessionId,
						Members = this.Voitings.Where(v => v.CompetitionWorkGroupVote && v.CompetitionWorkGroupIsPresent)
							.Select(v => v.GetComissionMember()).ToList()
                    }
				};
				wnd.ShowDialog();
			}
		}
		#endregion

	}
}
