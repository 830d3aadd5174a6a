/*
 * Runs the operator window for an online commission session, where members vote on covers,
 * exchange chat messages and sign a protocol. The constructor loads the current member, the
 * session, the member list and the competition info in one batched server request. It must finish
 * before InitializeComponent, because the bindings read those properties. On Loaded, a member
 * first signs a presence statement. The window then subscribes to server duplex notices and starts
 * a polling worker that feeds missed notices into the same handler. ServerDuplexReplied and the
 * button handlers change the shared ComSession, Users and cover objects, then raise
 * PropertyChanged so bound views re-read derived flags such as VoteEnabled, OpenEnabled and
 * CloseEnabled. An observer gets a placeholder member, and most action handlers return at once for
 * an observer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.Commission;
using Velvotra.CompetitionDocuments;
using Velvotra.Common;
using Velvotra.Controls;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CompetitionCommission;
using Velvotra.Messages.Votings;
using Velvotra.Transport.Client;

namespace Velvotra.Client.Common.WPF
{
	public partial class Wnd_CompetitionCommissionOperator : DXWindow, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Copies the handler into a local before testing it, so an unsubscribe on another thread
		/// between the null test and the call cannot lead to invoking null.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged == null)
			{
				return;
			}
			propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Competition key used for the member list, the competition info, the protocol lookup, the
		/// document type of uploaded protocols and the report parameter.
		/// </summary>
		public int CompId { get; set; }

		/// <summary>
		/// Inserted verbatim into the presence statement and the vote statements that the member
		/// signs, so its text becomes part of the signed bytes.
		/// </summary>
		public string ReestrNumberOS { get; set; }

		/// <summary>
		/// Mutated in place by notices: Connected flags are toggled and entries are replaced by
		/// member id. Users2 has to be raised after each change for views to notice.
		/// </summary>
		public List<CompComUser> Users { get; set; }

		/// <summary>
		/// Each read calls ToReadOnlyObservableCollection on Users again. Raising PropertyChanged
		/// for Users2 is therefore what makes a bound list pick up changes.
		/// </summary>
		public ReadOnlyObservableCollection<CompComUser> Users2
		{
			get
			{
				return this.Users.ToReadOnlyObservableCollection();
			}
		}

		/// <summary>
		/// Session key passed to nearly every server call made by this window.
		/// </summary>
		public int CommissionSessionId { get; set; }

		public CompComUser CurrentUser { get; set; }

		/// <summary>
		/// First throws when no cover matches, for example while CurrentCoverId is -1 after
		/// CloseVoting_OnClick. Callers must therefore know that a cover is under vote before
		/// reading this.
		/// </summary>
		public CompComCover CurrentCover
		{
			get
			{
				return this.ComCovers.First((CompComCover x) => x.CompCoverId == this.CurrentCoverId);
			}
		}

		public CompComSession ComSession { get; set; }

		public bool ComissionCloseInverted
		{
			get
			{
				return !this.ComSession.ComissionClosed;
			}
		}

		public bool ComissionClose
		{
			get
			{
				return this.ComSession.ComissionClosed;
			}
		}

		/// <summary>
		/// Returns the session's own list, so status or vote changes on a cover are changes to
		/// ComSession itself.
		/// </summary>
		public List<CompComCover> ComCovers
		{
			get
			{
				return this.ComSession.Covers;
			}
		}

		/// <summary>
		/// The observer placeholder built in the constructor has IsSecretary set to true, so an
		/// observer sees the secretary-only views and keeps the users list context menu.
		/// </summary>
		public bool IsSecretary
		{
			get
			{
				return this.CurrentUser.ComMember.IsSecretary;
			}
		}

		public List<CompComProtokolSigned> ProtokolSigneds
		{
			get
			{
				return this.ComSession.ProtokolSigneds;
			}
		}

		/// <summary>
		/// Elapsed ticks since LocalStartDateTime, recomputed every 100 ms by TimerStart on a
		/// background thread.
		/// </summary>
		public long LocalDuration { get; set; }

		/// <summary>
		/// Becomes true when a protocol exists at load, when a CompComProtokolAdded notice arrives,
		/// or after this window uploads one. It gates the signature refresh in ServerDuplexReplied,
		/// which needs Protokol.ID.
		/// </summary>
		public bool ProtokolAdded { get; set; }

		/// <summary>
		/// Assumes the competition info table holds at least one row; an empty table makes this
		/// indexer throw.
		/// </summary>
		public DataRow CompetitionInfo
		{
			get
			{
				return this.CompetitionInfoDataTable.Rows[0];
			}
		}

		public Visibility AllCoversView
		{
			get
			{
				if (this.CurrentUser.ComMember.IsSecretary)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
		}

		public Visibility CanVoteView
		{
			get
			{
				if (!this.CurrentUser.ComMember.HasVote)
				{
					return Visibility.Collapsed;
				}
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// Collapsed for session type 12. The same test picks the wording of the vote statement in
		/// Vote_OnClick and the document type in AddProtokol_OnClick.
		/// </summary>
		public Visibility ViewCandidate
		{
			get
			{
				if (this.ComSession.TypeId == 12)
				{
					return Visibility.Collapsed;
				}
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// Matches signatures by WorkGroupId rather than by user id, so any signature from the
		/// current member's work group counts.
		/// </summary>
		public bool HasProtokolSign
		{
			get
			{
				return this.ComSession.ProtokolSigneds.Any((CompComProtokolSigned x) => x.WorkGroupId == this.CurrentUser.WorkGroupId);
			}
		}

		/// <summary>
		/// True when the server protocol has a file name or when CreateProtokol_OnItemClick has
		/// rendered a local copy into ProtokolTempPath.
		/// </summary>
		public bool IsTempProtokolAdd
		{
			get
			{
				return !String.IsNullOrEmpty(this.Protokol?.FileName) || !String.IsNullOrEmpty(this.ProtokolTempPath);
			}
		}

		/// <summary>
		/// The null-conditional lets this return null before ComSession is loaded or when the
		/// constructor left it unset.
		/// </summary>
		private CompetitionDocumentInfo Protokol
		{
			get
			{
				return this.ComSession?.Protokol;
			}
		}

		/// <summary>
		/// Reset to the local clock on each CompComOpen notice. The displayed duration therefore
		/// counts from when this client heard of the opening, not from the server's open date.
		/// </summary>
		public DateTime LocalStartDateTime { get; set; }

		public bool IsObserver { get; set; }

		/// <summary>
		/// Bound to the vote controls. Every handler that changes the session, the selection,
		/// CurrentCoverId or IVoteALittleBit raises it, because this getter is not tracked by
		/// anything else.
		/// </summary>
		public bool VoteEnabled
		{
			get
			{
				if (this.IsObserver)
				{
					return false;
				}
				if (this.IVoteALittleBit)
				{
					return false;
				}
				CompComCover compComCover = this.lbCovers?.SelectedItem as CompComCover;
				// Voting needs all of these: the session is not closed; the selected cover is the
				// one under vote; and none of its recorded votes has the member's WorkGroupId. A
				// secretary additionally needs that cover to be in Work. With CurrentCoverId -1
				// the middle clause short-circuits to true, and the id comparison then fails for
				// any real cover, so CurrentCover is never read and cannot throw.
				return !this.ComissionClose && (this.CurrentCoverId == -1 || this.CurrentCover.CurrentStatus == CompComCover.Status.Work || !this.CurrentUser.ComMember.IsSecretary) && compComCover != null && this.CurrentCoverId == compComCover.CompCoverId && this.CurrentCover.CompComVoted.All((CompComVote x) => x.WorkGroupId != this.CurrentUser.WorkGroupId);
			}
		}

		public bool OpenEnabled
		{
			get
			{
				// Opening is allowed only while no cover is in Work status, which keeps at most
				// one cover under vote at a time from this window's view.
				return !this.IsObserver && this.lbCovers?.SelectedItem as CompComCover != null && !this.ComSession.ComissionClosed && this.ComCovers.All((CompComCover x) => x.CurrentStatus != CompComCover.Status.Work);
			}
		}

		public bool CloseEnabled
		{
			get
			{
				if (this.IsObserver)
				{
					return false;
				}
				if (this.ComSession.ComissionClosed || this.lbCovers == null)
				{
					return false;
				}
				CompComCover compComCover = this.lbCovers.SelectedItem as CompComCover;
				// Only a selected cover that is currently in Work can be closed.
				return compComCover != null && compComCover.CurrentStatus == CompComCover.Status.Work;
			}
		}

		/// <summary>
		/// -1 means no cover is under vote. The setter raises change notification itself, but
		/// dependent flags such as VoteEnabled are raised separately by callers.
		/// </summary>
		public int CurrentCoverId
		{
			get
			{
				return this._currentCoverId;
			}
			set
			{
				this._currentCoverId = value;
				this.OnPropertyChanged("CurrentCoverId");
			}
		}

		/// <summary>
		/// Set when a non-observer has no commission member. The constructor then returns before
		/// InitializeComponent, leaving ComSession, Users and all controls unset.
		/// </summary>
		public bool HasErrors { get; set; }

		/// <summary>
		/// observerUserId is only used when isObserver is true and the server finds no member for
		/// the current user.
		/// </summary>
		public Wnd_CompetitionCommissionOperator(int commissionSessionId, int compid, bool isObserver = false, string observerUserId = "")
		{
			this.IsObserver = isObserver;
			this.CompId = compid;
			this.CommissionSessionId = commissionSessionId;
			// The four requests are answered in the order they were added. The GetRequestNextValue
			// calls below must read them in that same order: user, session, users, competition
			// info.
			ClientMultiRequestFactory clientMultiRequestFactory = new ClientMultiRequestFactory();
			clientMultiRequestFactory.AddRequest("GetCompComUser", new object[]
			{
				this.CommissionSessionId
			});
			clientMultiRequestFactory.AddRequest("GetCompCommissionSession", new object[]
			{
				this.CommissionSessionId
			});
			clientMultiRequestFactory.AddRequest("GetCompComUsers", new object[]
			{
				this.CompId
			});
			clientMultiRequestFactory.AddRequest("GetCompComCompetitionInfo", new object[]
			{
				this.CompId
			});
			// Sends all queued requests in a single round trip and replaces the request object
			// with one carrying the replies.
			clientMultiRequestFactory.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(clientMultiRequestFactory.Request);
			this.CurrentUser = clientMultiRequestFactory.GetRequestNextValue<CompComUser>();
			// A null member is tolerated only for observers, who get a placeholder with member id
			// 0, no vote right and the secretary flag set.
			if (this.CurrentUser == null)
			{
				if (this.IsObserver)
				{
					this.CurrentUser = new CompComUser("Наблюдатель")
					{
						UserId = observerUserId,
						ComMember = new ComissionMember(0)
						{
							IsSecretary = true,
							HasVote = false,
							Name = "",
							Post = "",
							PostGroup = ""
						},
						UserName = ""
					};
				}
				else
				{
					MessageBox.Show("Не найден участник комиссии для текущего пользователя. Убедитесь что текущий пользователь связан с участником комиссии.", "Ошибка", MessageBoxButton.OK);
					this.HasErrors = true;
					return;
				}
			}
			this.ComSession = clientMultiRequestFactory.GetRequestNextValue<CompComSession>();
			this.Users = clientMultiRequestFactory.GetRequestNextValue<List<CompComUser>>();
			this.CompetitionInfoDataTable = clientMultiRequestFactory.GetRequestNextValue<DataTable>();
			// The protocol and its signatures are fetched with separate calls, because they depend
			// on the session's TypeId, which is known only after the batch returns.
			if (this.ComSession != null)
			{
				this.ComSession.Protokol = ServerProxyCommon.Instance.GetCompComProtokol(this.ComSession.TypeId, this.CompId);
				if (this.Protokol != null)
				{
					this.ProtokolAdded = true;
					this.ComSession.ProtokolSigneds = ServerProxyCommon.Instance.GetComComProtokolSigned(this.Protokol.ID, this.CommissionSessionId);
				}
			}
			// Called after the data is loaded so that the first binding pass sees populated
			// properties.
			this.InitializeComponent();
			// Members who are not secretaries lose the context menu of the users list.
			if (!this.IsSecretary)
			{
				((FrameworkElement)this.lbUsers).ContextMenu = null;
			}
		}

		/// <summary>
		/// Polling path for notices. Each reply is a two-element list of notice name and payload,
		/// wrapped into event args and passed through ServerDuplexReplied, which marshals the call
		/// onto the UI thread.
		/// </summary>
		private void GetComissionWaitReply()
		{
			List<List<object>> replies = (List<List<object>>)ServerProxyCommon.Instance.GetComissionWaitReply();
			foreach (List<object> reply in replies)
			{
				this.ServerDuplexReplied(new ServerDuplexReplyEventArgs(new List<object>
				{
					reply[0],
					reply[1]
				}));
			}
		}

		/// <summary>
		/// Runs on the background worker until OnClosed clears the static flag. The flag is tested
		/// only before each sleep, so a window closed mid-sleep still makes one more poll.
		/// </summary>
		private void WorkerWork()
		{
			while (Wnd_CompetitionCommissionOperator.useWorker)
			{
				// The timeout parameter is read and converted on every pass, so a changed value
				// takes effect on the next cycle. A non-numeric value throws on this worker
				// thread.
				Thread.Sleep(TimeSpan.FromSeconds((double)Convert.ToInt32(Velvotra.Common.Parameters.Instance.GetValue("CompetitionComissionRequestTimeout"))));
				if (!this.IsDuplexMode)
				{
					this.GetComissionWaitReply();
				}
			}
		}

		/// <summary>
		/// Refreshes LocalDuration ten times a second until the session reports closed. Each
		/// CompComOpen notice starts another such thread.
		/// </summary>
		private void TimerStart()
		{
			while (!this.ComissionClose)
			{
				Thread.Sleep(TimeSpan.FromMilliseconds(100.0));
				this.LocalDuration = (DateTime.Now - this.LocalStartDateTime).Ticks;
				this.OnPropertyChanged("LocalDuration");
			}
		}

		public void CreateTimeWorker()
		{
			this.timeThread = new Thread(new ThreadStart(this.TimerStart));
			// Marked as a background thread so it does not keep the process alive after the window
			// is gone.
			this.timeThread.IsBackground = true;
			this.timeThread.Priority = ThreadPriority.Lowest;
			this.timeThread.Start();
		}

		/// <summary>
		/// useWorker is static and shared by every instance of this window, so closing any one
		/// window stops the polling loops of all of them.
		/// </summary>
		public void CreateImHereSaysWorker()
		{
			lock (Wnd_CompetitionCommissionOperator.lockWorker)
			{
				Wnd_CompetitionCommissionOperator.useWorker = true;
			}
			this.compComBackgroundWorkerSaysHere.DoWork += delegate(object o, DoWorkEventArgs args)
			{
				this.WorkerWork();
			};
			this.compComBackgroundWorkerSaysHere.WorkerSupportsCancellation = true;
			this.compComBackgroundWorkerSaysHere.RunWorkerAsync();
		}

		/// <summary>
		/// The member confirms a statement built from the user name, session number, session date
		/// and ReestrNumberOS. Its UTF-8 bytes are signed with a detached signature from a chosen
		/// certificate container. The server receives the certificate serial, the signature, the
		/// signed bytes and the raw certificate.
		/// </summary>
		public void SignRegisterUserAccess()
		{
			string message = "Я, " + this.CurrentUser.UserName + ", подтверждаю свое присутствие в комиссии № " + this.ComSession.CommissionSessionId.ToString() + " от " + this.ComSession.Date.Date.ToString() + " по аукциону № " + this.ReestrNumberOS;
			if (new Wnd_CompetitionCommissionText(message, "Следующее сообщение будет подписано ЭЦП").ShowDialog() == true)
			{
				try
				{
					byte[] bytes = Encoding.UTF8.GetBytes(message);
					X509Certificate2 certificateFromContainer = CryptoProProvider.GetCertificateFromContainer(CryptoProProvider.ShowSelectContainerDialog(), true);
					byte[] signature = CryptoProProvider.CreateDetachedMessageSignature(bytes, certificateFromContainer);
					ServerProxyCommon.Instance.SaveCompComUserRegister(this.CommissionSessionId, certificateFromContainer.SerialNumber, signature, bytes, certificateFromContainer.RawData);
					return;
				}
				catch (Exception)
				{
					base.Close();
					return;
				}
			}
			base.Close();
		}

		/// <summary>
		/// Secretaries get a broadcast chat panel with ComMemberId -1. ChatOpenPanel only searches
		/// panels with ids above zero, so this panel is never returned for an incoming message.
		/// </summary>
		public void AddSendToAllPanel()
		{
			if (this.CurrentUser.ComMember.IsSecretary)
			{
				ChatLayoutPanel chatLayoutPanel = new ChatLayoutPanel
				{
					ComMemberId = -1,
					Caption = "Все пользователи",
					Template = (ControlTemplate)base.FindResource("ChatPanelTemplate")
				};
				chatLayoutPanel.GotFocus += delegate(object sender, RoutedEventArgs e)
				{
					// Removes the " *" unread marker that ServerDuplexReplied appends when a
					// message arrives.
					chatLayoutPanel.Caption = chatLayoutPanel.Caption.ToString().Replace(" *", "");
				};
				this.tgUsers.SelectedItemChanged += delegate(object sender, DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs e)
				{
					if (object.Equals(this.tgUsers.SelectedItem, chatLayoutPanel))
					{
						chatLayoutPanel.Caption = chatLayoutPanel.Caption.ToString().Replace(" *", "");
					}
				};
				this.tgUsers.Add(chatLayoutPanel);
				chatLayoutPanel.GotFocus += delegate(object sender, RoutedEventArgs e)
				{
					chatLayoutPanel.Caption = chatLayoutPanel.Caption.ToString().Replace(" *", "");
				};
				this.tgUsers.SelectedItemChanged += delegate(object sender, DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs e)
				{
					if (object.Equals(this.tgUsers.SelectedItem, chatLayoutPanel))
					{
						chatLayoutPanel.Caption = chatLayoutPanel.Caption.ToString().Replace(" *", "");
					}
				};
			}
		}

		/// <summary>
		/// Runs the join sequence in order: presence signing, notice subscription, announcing this
		/// client, marking already connected members, then arranging the layout and starting the
		/// polling worker.
		/// </summary>
		private void Wnd_CompetitionCommissionOperator_OnLoaded(object sender, RoutedEventArgs e)
		{
			if (this.CurrentUser == null)
			{
				MessageBox.Show("Совпадений в списки членов комисии не найдено", "Ошибка доступа", MessageBoxButton.OK);
				base.Close();
				return;
			}
			this.CommissionSessionId = this.CommissionSessionId;
			if (!this.IsObserver)
			{
				this.SignRegisterUserAccess();
				// SignRegisterUserAccess closes the window on cancel or failure. Continuing would
				// subscribe and announce a client that is already gone.
				if (this.windowClosed)
				{
					return;
				}
			}
			((ServerProxyTransport)ServerProxyCommon.Instance).ServerDuplexReplied += this.ServerDuplexReplied;
			ServerProxyCommon.Instance.CompComClientAdded(this.CommissionSessionId);
			// Members whose ComMember.Id is in the server's connected list are flagged as
			// connected. Later joins arrive as CompComClientAdded notices.
			List<int> alreadyConnecterUsers = ServerProxyCommon.Instance.GetCompComConnectedUsers(this.CommissionSessionId);
			this.Users.Where((CompComUser x) => alreadyConnecterUsers.Contains(x.ComMember.Id)).ForEach(delegate(CompComUser y)
			{
				y.Connected = true;
			});
			string role = this.CurrentUser.ComMember.IsSecretary ? "Секретарь" : "Участник";
			if (this.IsObserver)
			{
				role = "Наблюдатель";
			}
			this.wndCompetitionCommissionOperator.Title = "Онлайн заседание (" + role + " " + this.CurrentUser.UserName + ")";
			// A client joining while a cover is in Work selects that cover and makes it current,
			// so the member can vote on it right away.
			if (this.ComCovers.Any((CompComCover x) => x.CurrentStatus == CompComCover.Status.Work))
			{
				CompComCover compComCover = this.ComCovers.First((CompComCover x) => x.CurrentStatus == CompComCover.Status.Work);
				this.lbCovers.SelectedItem = compComCover;
				this.CurrentCoverId = compComCover.CompCoverId;
				this.OnPropertyChanged("VoteEnabled");
			}
			// The list selection is then set to the first item, or to none when the list is empty,
			// replacing the selection made above. CurrentCoverId keeps the working cover.
			this.lbCovers.SelectedIndex = ((this.lbCovers.Items.Count > 0) ? 0 : -1);
			this.OnPropertyChanged("OpenEnabled");
			this.OnPropertyChanged("CloseEnabled");
			this.OnPropertyChanged("Users2");
			this.OnPropertyChanged("ComSession");
			// Sessions whose TypeId is not 13 hide the second row of the main grid by giving it
			// zero height.
			if (this.ComSession.TypeId != 13)
			{
				this.GridInMainContent.RowDefinitions[1].Height = new GridLength(0.0);
			}
			if (!this.IsSecretary)
			{
				// Members who are not secretaries get the user tab items narrowed by 220 units.
				this.tgUsers.ItemWidth = new GridLength(this.tgUsers.ItemWidth.Value - 220.0);
			}
			// The polling worker is started for observers too, so they also receive notices when
			// duplex delivery is absent.
			this.CreateImHereSaysWorker();
			if (!this.IsObserver)
			{
				this.AddSendToAllPanel();
			}
		}

		/// <summary>
		/// Called both from the transport's event and from the polling worker. A call off the UI
		/// thread is re-invoked synchronously through the Dispatcher before any state is touched.
		/// </summary>
		private void ServerDuplexReplied(ServerDuplexReplyEventArgs se)
		{
			if (!base.Dispatcher.CheckAccess())
			{
				base.Dispatcher.Invoke(new Action<ServerDuplexReplyEventArgs>(this.ServerDuplexReplied), new object[]
				{
					se
				});
				return;
			}
			// A reply is a list whose first item is the notice name and whose second is its
			// payload. Anything else is ignored.
			List<object> reply = se.Reply as List<object>;
			if (reply == null)
			{
				return;
			}
			string notice = reply[0] as string;
			object payload = reply[1];
			if (notice == "CompComClientAdded")
			{
				CompComUser compComUser = payload as CompComUser;
				if (compComUser != null)
				{
					// The incoming user replaces the local entry with the same member id.
					// Observers only get the flag set on the incoming object and keep their list
					// unchanged.
					int index = this.Users.FindIndex((CompComUser x) => x.ComMember.Id == compComUser.ComMember.Id);
					compComUser.Connected = true;
					if (!this.IsObserver)
					{
						this.Users[index] = compComUser;
					}
					this.OnPropertyChanged("Users2");
					this.OnPropertyChanged("CurrentUser");
				}
				return;
			}
			// This branch does not return. The notice name can match no later test, so the chain
			// simply ends.
			if (notice == "SaveCompComProtocolSign" && this.ProtokolAdded)
			{
				this.ComSession.ProtokolSigneds = ServerProxyCommon.Instance.GetComComProtokolSigned(this.Protokol.ID, this.CommissionSessionId);
				this.OnPropertyChanged("ProtokolSigneds");
				this.OnPropertyChanged("HasProtokolSign");
			}
			if (notice == "CompComProtokolAdded")
			{
				// Swaps in the "contentTemlate" template on the open-protocol button.
				// OpenProtokol_OnClick clears it again.
				this.bbiOpenProtokol.ContentTemplate = (this.centerBarManager.Resources["contentTemlate"] as DataTemplate);
				this.ProtokolAdded = true;
				this.OnPropertyChanged("ProtokolAdded");
				return;
			}
			if (notice == "CompComClosed")
			{
				// The payload is unboxed as a nullable DateTime. A payload of any other type
				// leaves the session unchanged.
				DateTime? closeDate = payload as DateTime?;
				if (closeDate != null)
				{
					this.ComSession.DateClose = closeDate;
					this.OnPropertyChanged("CurrentUser");
					this.OnPropertyChanged("ComSession");
					this.OnPropertyChanged("ComissionCloseInverted");
				}
				return;
			}
			if (notice == "CompComOpen")
			{
				// Expects the open date followed by the session duration as a boxed long. The
				// local timer starts only when the date is present.
				List<object> items = payload as List<object>;
				if (items != null)
				{
					DateTime? openDate = items[0] as DateTime?;
					this.ComSession.Duration = (long)items[1];
					if (openDate != null)
					{
						this.LocalStartDateTime = DateTime.Now;
						this.ComSession.DateOpen = openDate;
						this.ComSession.DateClose = null;
						this.OnPropertyChanged("CurrentUser");
						this.OnPropertyChanged("ComSession");
						this.OnPropertyChanged("ComissionCloseInverted");
						this.CreateTimeWorker();
					}
				}
				return;
			}
			if (notice == "CompComCoverOpenVote")
			{
				// The payload holds the cover id, the voting id and that cover's current vote
				// list. This cover becomes current and selected, and the comment and choice fields
				// are cleared for a fresh vote.
				List<object> items = payload as List<object>;
				if (items != null && items.Count == 3)
				{
					int coverId = Convert.ToInt32(items[0]);
					CompComCover compComCover = this.ComCovers.FirstOrDefault((CompComCover x) => x.CompCoverId == coverId);
					if (compComCover != null)
					{
						compComCover.CompComVoted = (List<CompComVote>)items[2];
						this.CurrentCoverId = compComCover.CompCoverId;
						compComCover.Voiting = (int)items[1];
						this.OnPropertyChanged("VoteEnabled");
					}
					// Runs even when no cover matched, in which case the selection is cleared.
					this.lbCovers.SelectedItem = compComCover;
					this.meCoverComment.Text = string.Empty;
					this.cbVoteItems.SelectedIndex = -1;
				}
				return;
			}
			if (notice == "CompComCoverTakeEditVote")
			{
				// The payload holds the cover id, an item not used here, and the new vote list
				// after a vote was reset. The list is applied only while the selected cover is the
				// one under vote.
				List<object> items = payload as List<object>;
				if (items != null && items.Count == 3)
				{
					int coverId = Convert.ToInt32(items[0]);
					CompComCover cover = this.ComCovers.FirstOrDefault((CompComCover x) => x.CompCoverId == coverId);
					CompComCover selectedCover = this.lbCovers.SelectedItem as CompComCover;
					if (selectedCover != null && cover != null && selectedCover.CompCoverId == this.CurrentCoverId)
					{
						cover.CompComVoted = (List<CompComVote>)items[2];
						this.OnPropertyChanged("VoteEnabled");
					}
				}
				this.OnPropertyChanged("ComCovers");
				return;
			}
			if (notice == "CompComCoverCloseVote")
			{
				// The payload is a bare boxed int cover id. Receiving clients make the closed
				// cover current and select it, unlike the closing secretary, who sets
				// CurrentCoverId to -1.
				int coverId = (int)payload;
				CompComCover cover = this.ComCovers.FirstOrDefault((CompComCover x) => x.CompCoverId == coverId);
				if (cover != null)
				{
					this.CurrentCoverId = cover.CompCoverId;
					this.OnPropertyChanged("VoteEnabled");
				}
				this.lbCovers.SelectedItem = cover;
				return;
			}
			if (notice == "SendChatMessage")
			{
				List<object> items = payload as List<object>;
				if (items != null && items.Count == 2)
				{
					// The payload holds the sending user and the message text. ChatOpenPanel
					// returns null for oneself or for a member not marked connected, and such a
					// message is dropped.
					CompComUser user = items[0] as CompComUser;
					string message = items[1].ToString();
					ChatLayoutPanel chatLayoutPanel = this.ChatOpenPanel(user);
					if (chatLayoutPanel == null)
					{
						return;
					}
					chatLayoutPanel.Text += message;
					// Appends the unread marker only once, however many messages arrive before the
					// panel is focused.
					if (!chatLayoutPanel.Caption.ToString().Contains(" *"))
					{
						chatLayoutPanel.Caption += " *";
					}
				}
				return;
			}
			if (notice == "SaveVotingRezult")
			{
				List<object> items = payload as List<object>;
				// The payload holds the cover id and its updated vote list. Clearing
				// IVoteALittleBit ends the lock that Vote_OnClick set while its vote was in
				// flight.
				if (items != null && items.Count == 2)
				{
					int compCoverId = Convert.ToInt32(items[0]);
					CompComCover cover = this.ComCovers.FirstOrDefault((CompComCover x) => x.CompCoverId == compCoverId);
					if (cover != null)
					{
						cover.CompComVoted = (List<CompComVote>)items[1];
					}
					this.IVoteALittleBit = false;
					this.OnPropertyChanged("ComCovers");
					this.OnPropertyChanged("VoteEnabled");
					this.OnPropertyChanged("CurrentUser");
					this.OnPropertyChanged("Users2");
				}
				return;
			}
			if (notice == "CompComClientDisconnected")
			{
				// Disconnects are matched on the UserId string, while connects are matched on
				// ComMember.Id.
				string userId = payload.ToString();
				this.Users.Where((CompComUser x) => x.UserId == userId).ForEach(delegate(CompComUser y)
				{
					y.Connected = false;
				});
				this.OnPropertyChanged("Users2");
				this.OnPropertyChanged("CurrentUser");
			}
		}

		/// <summary>
		/// Cover documents are stored under Documents\Temp in the current working directory. A
		/// FilePath that resolves outside that folder is refused before any download.
		/// </summary>
		private void OpenDocument(CompComCoverDoc document)
		{
			FileDownloadStateBar fileDownloadStateBar = new FileDownloadStateBar();
			string folder = Environment.CurrentDirectory + "\\Documents\\Temp\\";
			string path = folder + document.FilePath;
			if (!Wnd_CompetitionCommissionOperator.IsInsideFolder(folder, path))
			{
				fileDownloadStateBar.Message("Ошибка при приёме файла!", "Приём файла");
				fileDownloadStateBar.Close();
				return;
			}
			path = this.DownloadDocument(document, fileDownloadStateBar, path);
			fileDownloadStateBar.Close();
			if (path != string.Empty)
			{
				Process.Start(path);
			}
		}

		/// <summary>
		/// Both paths are made absolute first, so ".." segments are resolved. For example, folder
		/// C:\App\Documents\Temp\ with FilePath ..\a.doc gives C:\App\Documents\a.doc, which lacks
		/// the prefix and returns false. The trailing backslash on the folder keeps a sibling such
		/// as Temp2 from matching, and the length test requires a name after the folder.
		/// </summary>
		private static bool IsInsideFolder(string folder, string path)
		{
			string fullFolder = Path.GetFullPath(folder);
			string fullPath = Path.GetFullPath(path);
			return fullPath.Length > fullFolder.Length && fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Downloads a protocol into a randomly named temp file with the original extension.
		/// TempFilePath is stored on Protokol even when the download failed and the path is empty,
		/// and SignProtokol_OnClick relies on that value.
		/// </summary>
		private void OpenDocument(object parameters, bool open = true)
		{
			CompetitionDocumentInfo competitionDocumentInfo = (CompetitionDocumentInfo)parameters;
			string path = Path.GetTempPath() + Path.GetRandomFileName() + Path.GetExtension(competitionDocumentInfo.FileName);
			path = this.DownloadDocument(competitionDocumentInfo, path);
			this.Protokol.TempFilePath = path;
			// The non-short-circuit & evaluates both operands. Process.Start runs only for a
			// non-empty path when open is true.
			if (path != string.Empty & open)
			{
				Process.Start(path);
			}
		}

		/// <summary>
		/// Parts are requested by index 0..n−1 into a file that is overwritten if it exists. A null
		/// part removes the partial file and returns an empty string.
		/// </summary>
		private string DownloadDocument(CompetitionDocumentInfo document, string path)
		{
			// The file info is used only for its Parts count. Each part is fetched separately by
			// its index.
			DownloadFileInfo competitionDocumentFileInfo = ServerProxyCommon.Instance.GetCompetitionDocumentFileInfo(document.ID, false);
			if (competitionDocumentFileInfo != null)
			{
				if (!Directory.Exists(Path.GetDirectoryName(path)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(path));
				}
				int partIndex = 0;
				using (FileStream fileStream = new FileStream(path, FileMode.Create))
				{
					foreach (DownloadFileInfo downloadFileInfo in competitionDocumentFileInfo.Parts)
					{
						// The post-increment makes the first request use index 0.
						byte[] competitionDocumentFilePart = ServerProxyCommon.Instance.GetCompetitionDocumentFilePart(document.ID, partIndex++, false);
						if (competitionDocumentFilePart == null)
						{
							fileStream.Close();
							File.Delete(path);
							return string.Empty;
						}
						fileStream.Write(competitionDocumentFilePart, 0, competitionDocumentFilePart.Length);
					}
					fileStream.Close();
				}
				return path;
			}
			return string.Empty;
		}

		/// <summary>
		/// Same part-by-part download as the protocol overload, but for cover documents, with
		/// progress shown on the supplied bar. A missing file info or a missing part shows an error
		/// on the bar and returns an empty string.
		/// </summary>
		private string DownloadDocument(CompComCoverDoc document, FileDownloadStateBar progressBar, string path)
		{
			progressBar.DownloadName("Получение информации");
			DownloadFileInfo compComCoverDocumentFileInfo = ServerProxyCommon.Instance.GetCompComCoverDocumentFileInfo(document.DocId);
			if (compComCoverDocumentFileInfo != null)
			{
				// The bar's maximum is the part count, and Percent receives the already
				// incremented index. A three-part file therefore reports 1, 2 and 3.
				progressBar.MaximumValue(compComCoverDocumentFileInfo.Parts.Count);
				if (!Directory.Exists(Path.GetDirectoryName(path)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(path));
				}
				progressBar.DownloadName("Загрузка файла");
				int partIndex = 0;
				using (FileStream fileStream = new FileStream(path, FileMode.Create))
				{
					foreach (DownloadFileInfo downloadFileInfo in compComCoverDocumentFileInfo.Parts)
					{
						byte[] compComCoverDocumentFilePart = ServerProxyCommon.Instance.GetCompComCoverDocumentFilePart(document.DocId, partIndex++);
						progressBar.Percent(partIndex);
						if (compComCoverDocumentFilePart == null)
						{
							fileStream.Close();
							File.Delete(path);
							progressBar.Message("Ошибка при приёме файла!", "Приём файла");
							return string.Empty;
						}
						fileStream.Write(compComCoverDocumentFilePart, 0, compComCoverDocumentFilePart.Length);
					}
					fileStream.Close();
				}
				return path;
			}
			progressBar.Message("Ошибка при приёме файла!", "Приём файла");
			return string.Empty;
		}

		private void Document_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Works only when the clicked element is an Image whose DataContext is a cover
			// document.
			CompComCoverDoc compComCoverDoc = (sender as Image)?.DataContext as CompComCoverDoc;
			if (compComCoverDoc != null)
			{
				this.OpenDocument(compComCoverDoc);
			}
		}

		public void PrintInfo(X509Certificate2 certificate)
		{
			// Copies the comment and the chosen option into the print text blocks.
			ComboBoxEditItem comboBoxEditItem = this.cbVoteItems.SelectedItem as ComboBoxEditItem;
			this.tbPrintComment.Text = this.meCoverComment.Text;
			if (comboBoxEditItem != null)
			{
				this.tbPrintvote.Text = comboBoxEditItem.Content.ToString();
			}
		}

		/// <summary>
		/// Builds the statement for the chosen option, shows it for confirmation, signs its UTF-8
		/// bytes and sends the vote with the signature. Option index 0 is recorded as yes, 2 as
		/// abstention, and 1 as neither, that is no.
		/// </summary>
		private void Vote_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			if (this.cbVoteItems.SelectedIndex == -1)
			{
				MessageBox.Show("Выберите вариант за который хотите проголосовать", "Выберите вариант", MessageBoxButton.OK);
				return;
			}
			string message = string.Empty;
			string comment = string.IsNullOrEmpty(this.meCoverComment.Text) ? string.Empty : ("со следующим комментарием: " + this.meCoverComment.Text);
			ComboBoxEditItem comboBoxEditItem = this.cbVoteItems.SelectedItem as ComboBoxEditItem;
			if (comboBoxEditItem != null)
			{
				// Type 12 sessions cite the cover's registration number and date. Other types cite
				// the candidate's name, INN and KPP taken from the text editors.
				if (this.ComSession.TypeId == 12)
				{
					message = string.Format("Я, {0}, голосую {1} по вопросу допуска заявки: 'Допустить к аукциону № {2} заявку № {3} от {4} {5} {6}", new object[]
					{
						this.CurrentUser.UserName,
						comboBoxEditItem.Content,
						this.ReestrNumberOS,
						this.CurrentCover.RegisterNumber,
						this.CurrentCover.Date,
						Environment.NewLine,
						comment
					});
				}
				else
				{
					message = string.Format("Я, {0}, голосую {1} по вопросу допуска участника: Допустить к аукциону № {2} участника {3}, ИНН/КПП: {4}/{5} {6} {7}", new object[]
					{
						this.CurrentUser.UserName,
						comboBoxEditItem.Content,
						this.ReestrNumberOS,
						this.teNameCandidate.Text,
						this.teINNCandidate.Text,
						this.teKPPCandidate.Text,
						Environment.NewLine,
						comment
					});
				}
			}
			if (new Wnd_CompetitionCommissionText(message, "Следующее сообщение будет подписано ЭЦП").ShowDialog() == true)
			{
				try
				{
					byte[] bytes = Encoding.UTF8.GetBytes(message);
					X509Certificate2 certificateFromContainer = CryptoProProvider.GetCertificateFromContainer(CryptoProProvider.ShowSelectContainerDialog(), true);
					byte[] signature = CryptoProProvider.CreateDetachedMessageSignature(bytes, certificateFromContainer);
					bool yes = this.cbVoteItems.SelectedIndex == 0;
					bool abstention = this.cbVoteItems.SelectedIndex == 2;
					// The signer name stored with the vote is the CN field of the certificate
					// subject, not the user name in the statement.
					ServerProxyCommon.Instance.SaveVotingRezult(this.CommissionSessionId, this.CurrentCover.Voiting, signature, bytes, new CompComVote(this.CurrentUser.WorkGroupId, X509Utils.ParseDistiguishedName(certificateFromContainer.Subject)["cn"], certificateFromContainer.SerialNumber, yes, abstention, this.meCoverComment.Text), certificateFromContainer.RawData);
					// Blocks VoteEnabled until the SaveVotingRezult notice arrives. An exception
					// above skips this line, so voting stays enabled after a failure.
					this.IVoteALittleBit = true;
					this.OnPropertyChanged("VoteEnabled");
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Reuses the cover's voting when it already has a positive Voiting id; otherwise creates
		/// one on the server. The voting id is kept on the cover for later votes and resets.
		/// </summary>
		private void OpenVoting_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			CompComCover compComCover = this.lbCovers.SelectedItem as CompComCover;
			if (compComCover == null)
			{
				return;
			}
			this.CurrentCoverId = compComCover.CompCoverId;
			if (this.CurrentCover.Voiting > 0)
			{
				ServerProxyCommon.Instance.CompComCoverREOpenVote(compComCover.CompCoverId, this.CommissionSessionId, this.CurrentCover.Voiting);
			}
			else
			{
				// Session type 12 passes 4 and other types pass 2 as the first argument. A cover
				// without a candidate sends -1.
				int objOrderPlace = (this.ComSession.TypeId == 12) ? 4 : 2;
				this.CurrentCover.Voiting = ServerProxyCommon.Instance.CompComCoverOpenVote(objOrderPlace, compComCover.CompCoverId, compComCover.CandidateId ?? -1, this.CommissionSessionId);
			}
			compComCover.CurrentStatus = CompComCover.Status.Work;
			this.OnPropertyChanged("ComissionClose");
			this.OnPropertyChanged("ComissionCloseInverted");
			this.OnPropertyChanged("CloseEnabled");
			this.OnPropertyChanged("OpenEnabled");
			this.OnPropertyChanged("VoteEnabled");
			this.OnPropertyChanged("ComCovers");
		}

		/// <summary>
		/// The clicked image sits either in a grid cell, whose row is the user, or directly in a
		/// user's template. Both cases are tried.
		/// </summary>
		private void ChatOpen_OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			Image image = sender as Image;
			EditGridCellData cellData = image?.DataContext as EditGridCellData;
			CompComUser compComUser = cellData?.RowData.Row as CompComUser;
			if (compComUser == null)
			{
				compComUser = image?.DataContext as CompComUser;
				if (compComUser == null)
				{
					return;
				}
			}
			ChatLayoutPanel item = this.ChatOpenPanel(compComUser);
			this.dockLayoutManager.Activate(item);
		}

		/// <summary>
		/// Reuses an open panel for the member when there is one. Otherwise it refuses the current
		/// member and members not marked connected, and creates a panel keyed by ComMember.Id.
		/// </summary>
		private ChatLayoutPanel ChatOpenPanel(CompComUser user)
		{
			IEnumerable<BaseLayoutItem> source = from x in this.tgUsers.Items
			where x as ChatLayoutPanel != null && (x as ChatLayoutPanel).ComMemberId > 0
			select x;
			ChatLayoutPanel existingPanel = source.FirstOrDefault((BaseLayoutItem x) => x as ChatLayoutPanel != null && (x as ChatLayoutPanel).ComMemberId == user.ComMember.Id) as ChatLayoutPanel;
			if (existingPanel != null)
			{
				return existingPanel;
			}
			if (user.ComMember.Id == this.CurrentUser.ComMember.Id || !user.Connected)
			{
				return null;
			}
			ChatLayoutPanel chatLayoutPanel = new ChatLayoutPanel
			{
				ComMemberId = user.ComMember.Id,
				Caption = user.UserName,
				Template = (ControlTemplate)base.FindResource("ChatPanelTemplate")
			};
			this.tgUsers.Add(chatLayoutPanel);
			chatLayoutPanel.GotFocus += delegate(object sender, RoutedEventArgs e)
			{
				chatLayoutPanel.Caption = chatLayoutPanel.Caption.ToString().Replace(" *", "");
			};
			this.tgUsers.SelectedItemChanged += delegate(object sender, DevExpress.Xpf.Docking.Base.SelectedItemChangedEventArgs e)
			{
				if (object.Equals(this.tgUsers.SelectedItem, chatLayoutPanel))
				{
					chatLayoutPanel.Caption = chatLayoutPanel.Caption.ToString().Replace(" *", "");
				}
			};
			return chatLayoutPanel;
		}

		private void SendChat_OnKeyDown(object sender, KeyEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			TextEdit textEdit = sender as TextEdit;
			if (textEdit == null)
			{
				return;
			}
			// Only Shift+Enter sends. The message is marked handled so the editor does not also
			// act on the key.
			if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Return)
			{
				ChatLayoutPanel chatLayoutPanel = ((FrameworkElement)textEdit).TemplatedParent as ChatLayoutPanel;
				if (chatLayoutPanel != null)
				{
					// The server returns the formatted message text. It is appended to this panel
					// as well, since the sender does not get its own message back through the chat
					// notice.
					string chatMessage = ServerProxyCommon.Instance.SendChatMessage(this.CommissionSessionId, chatLayoutPanel.ComMemberId, textEdit.Text);
					chatLayoutPanel.Text += chatMessage;
					textEdit.Text = string.Empty;
				}
				e.Handled = true;
			}
		}

		public CompComCover CoverNowVisible { get; set; }

		/// <summary>
		/// Each selection shows the cover's number and date and resets the answer list to yes, no
		/// and abstain with nothing chosen. It then refreshes the flags that depend on the
		/// selection.
		/// </summary>
		private void ListBoxEdit_OnSelectedIndexChanged(object sender, RoutedEventArgs e)
		{
			CompComCover compComCover = (sender as ListBoxEdit)?.SelectedItem as CompComCover;
			if (compComCover != null)
			{
				this.CoverRegisterNumber.Text = string.Format("Заявка № {0} от {1}", compComCover.RegisterNumber, compComCover.Date);
				this.rblAnswer.ItemsSource = new List<string>
				{
					"Да",
					"Нет",
					"Воздержаться"
				};
				this.rblAnswer.SelectedIndex = -1;
				this.OnPropertyChanged("VoteEnabled");
				this.CoverNowVisible = compComCover;
				this.OnPropertyChanged("CoverNowVisible");
				this.OnPropertyChanged("OpenEnabled");
				this.OnPropertyChanged("CloseEnabled");
			}
		}

		/// <summary>
		/// Compares sorted work group lists of votes and members to choose the closing status. With
		/// members in groups 3, 5 and 7 and votes from 5 and 3, the list 3, 5 differs from 3, 5, 7,
		/// so the cover is closed as Return instead of Close.
		/// </summary>
		private void CloseVoting_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			CompComCover compComCover = this.lbCovers.SelectedItem as CompComCover;
			if (compComCover == null)
			{
				return;
			}
			List<int> votedGroups = (from x in this.CurrentCover.CompComVoted
			select x.WorkGroupId).ToList<int>();
			votedGroups.Sort();
			List<int> userGroups = (from x in this.Users
			select x.WorkGroupId).ToList<int>();
			userGroups.Sort();
			this.CurrentCover.CurrentStatus = (votedGroups.SequenceEqual(userGroups) ? CompComCover.Status.Close : CompComCover.Status.Return);
			ServerProxyCommon.Instance.CompComCoverCloseVote(this.CurrentCoverId, this.CommissionSessionId, (int)this.CurrentCover.CurrentStatus);
			this.OnPropertyChanged("VoteEnabled");
			// Cleared after the server call, so no cover is under vote and CurrentCover must not
			// be read until another vote opens.
			this.CurrentCoverId = -1;
			this.OnPropertyChanged("ComissionClose");
			this.OnPropertyChanged("ComissionCloseInverted");
			this.OnPropertyChanged("CloseEnabled");
			this.OnPropertyChanged("OpenEnabled");
			this.OnPropertyChanged("ComCovers");
		}

		/// <summary>
		/// Clearing the static flag stops the polling loop of every open instance. Disconnect and
		/// unsubscribe run only when a member was set, which excludes the constructor's failure
		/// path.
		/// </summary>
		private void Wnd_CompetitionCommissionOperator_OnClosed(object sender, EventArgs e)
		{
			this.windowClosed = true;
			lock (Wnd_CompetitionCommissionOperator.lockWorker)
			{
				Wnd_CompetitionCommissionOperator.useWorker = false;
			}
			if (this.CurrentUser != null)
			{
				ServerProxyCommon.Instance.CompComClientDisconnected(this.CommissionSessionId);
				((ServerProxyTransport)ServerProxyCommon.Instance).ServerDuplexReplied -= this.ServerDuplexReplied;
			}
		}

		/// <summary>
		/// Asks the server to drop the chosen member's vote, identified by WorkGroupId, on the
		/// cover under vote. The local vote list is updated later by the CompComCoverTakeEditVote
		/// notice.
		/// </summary>
		private void TakeEdit_OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			Image image = sender as Image;
			EditGridCellData cellData = image?.DataContext as EditGridCellData;
			CompComUser compComUser = cellData?.RowData.Row as CompComUser;
			if (compComUser == null)
			{
				compComUser = image?.DataContext as CompComUser;
				if (compComUser == null)
				{
					return;
				}
			}
			if (MessageBox.Show("Сбросить результат голосования для указанного участника?", "Подтверждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				ServerProxyCommon.Instance.CompComCoverTakeEditVote(this.CurrentCoverId, this.CommissionSessionId, this.CurrentCover.Voiting, compComUser.WorkGroupId);
				this.OnPropertyChanged("ComCovers");
			}
		}

		/// <summary>
		/// The chosen file is copied under Documents with a GUID name, so the upload reads a
		/// private copy. The copy is then registered as a new document whose type depends on
		/// whether the session type is 12.
		/// </summary>
		private void AddProtokol_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			if (Wnd_CompetitionCommissionOperator.openFileDialog == null)
			{
				// Created once and kept in a static field, so all windows share one dialog
				// instance.
				Wnd_CompetitionCommissionOperator.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			}
			if (Wnd_CompetitionCommissionOperator.openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "\\Documents\\"))
				{
					Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\Documents\\");
				}
				string fileName = Wnd_CompetitionCommissionOperator.openFileDialog.FileName;
				string copyPath = string.Format("{0}\\Documents\\{1}{2}", System.Windows.Forms.Application.StartupPath, Guid.NewGuid(), Path.GetExtension(fileName));
				File.Copy(fileName, copyPath);
				CompetitionDocumentInfo competitionDocumentInfo = new CompetitionDocumentInfo
				{
					OrderDocId = -1,
					Pattern = -1,
					FileName = Path.GetFileName(copyPath),
					DocumentState = "NEW",
					CompId = this.CompId,
					Type = ((this.ComSession.TypeId == 12) ? ServerProxyCommon.Instance.CompDocTypeOnDocType(18) : ServerProxyCommon.Instance.CompDocTypeOnDocType(19))
				};
				// The document info travels to saveChangedDocument_Thread through the action's
				// input values, where it is read back as item 0.
				GlobalOperatorInfo.ThrowNewAsyncAction(this, "", new Action(this.saveChangedDocument_Thread), new object[]
				{
					competitionDocumentInfo
				});
			}
		}

		/// <summary>
		/// Uploads the copied protocol, saves the document record, deletes the local copy and
		/// notifies the session. The button template is changed through BeginInvoke, which queues
		/// it on the UI dispatcher.
		/// </summary>
		private void saveChangedDocument_Thread()
		{
			CompetitionDocumentInfo competitionDocumentInfo = (CompetitionDocumentInfo)GlobalOperatorInfo.InputedValues[0];
			competitionDocumentInfo.TempFilePath = System.Windows.Forms.Application.StartupPath + "\\Documents\\" + competitionDocumentInfo.FileName;
			if (competitionDocumentInfo.TempFilePath != string.Empty)
			{
				// The error count is taken before the upload. Growth means InvokeFileSending
				// reported a failure, and the method stops before saving, leaving the local copy
				// in place.
				int count = GlobalOperatorInfo.ReturnedException.Count;
				competitionDocumentInfo.TempFileGuid = this.InvokeFileSending(competitionDocumentInfo.TempFilePath, "Competition");
				if (count < GlobalOperatorInfo.ReturnedException.Count)
				{
					return;
				}
				if (competitionDocumentInfo.TempFileGuid != null)
				{
					// Once the server holds the file under a GUID, the local path is cleared
					// before saving the record.
					competitionDocumentInfo.TempFilePath = string.Empty;
				}
				ServerProxyCommon.Instance.SaveCompetitionDocuments(new CompetitionDocumentInfo[]
				{
					competitionDocumentInfo
				}, false);
			}
			competitionDocumentInfo.Locked = false;
			competitionDocumentInfo.BlockingName = (competitionDocumentInfo.Blocking = string.Empty);
			if (File.Exists(System.Windows.Forms.Application.StartupPath + "\\Documents\\" + competitionDocumentInfo.FileName))
			{
				try
				{
					File.Delete(System.Windows.Forms.Application.StartupPath + "\\Documents\\" + competitionDocumentInfo.FileName);
				}
				catch
				{
				}
			}
			ServerProxyCommon.Instance.CompComProtokolAdded(this.CommissionSessionId);
			this.ProtokolAdded = true;
			this.OnPropertyChanged("ProtokolAdded");
			base.Dispatcher.BeginInvoke(new Action(delegate()
			{
				this.bbiOpenProtokol.ContentTemplate = (this.centerBarManager.Resources["contentTemlate"] as DataTemplate);
			}), new object[0]);
		}

		/// <summary>
		/// Sends a file in parts of the configured length. The first part also carries the part
		/// count and returns the transfer GUID. Each later part is retried up to the configured
		/// attempts, and a failed part clears the server's temporary data. Errors are reported
		/// through ReturnedException, and null is returned.
		/// </summary>
		private Guid? InvokeFileSending(string filepath, string belongsTo)
		{
			string fileName = Path.GetFileName(filepath);
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
			}
			catch (Exception ex)
			{
				GlobalOperatorInfo.ReturnedException.Add("Не удалось отрыть файл, возможно, его не существует или он занят другим процессом(уже открыт)" + Environment.NewLine + ex.Message);
				return null;
			}
			int partLength = int.Parse(Velvotra.Common.Parameters.Instance.GetValue("FilePartLength"));
			// Part count is (length - 1) / FilePartLength + 1. With a part length of 1000 and a
			// 2500-byte file this gives 3: 1000 bytes in the first part, then 1000, then 500.
			int partCount = ((int)fileStream.Length - 1) / partLength + 1;
			byte[] buffer = new byte[partLength];
			// A single-part file gets a buffer of its exact length. A zero-length file gives (0 -
			// 1) / 1000 + 1 = 1 part with an empty buffer, since integer division truncates toward
			// zero.
			if (partCount == 1)
			{
				buffer = new byte[fileStream.Length];
			}
			fileStream.Read(buffer, 0, buffer.Length);
			int i = 0;
			int attempts = int.Parse(Velvotra.Common.Parameters.Instance.GetValue("FilePartSendingAttempts"));
			Guid? guid = null;
			// The first part is retried until a GUID is returned or the attempts run out.
			while (guid == null && i < attempts)
			{
				guid = ServerProxyCommon.Instance.SendDocumentFirstPart(belongsTo, fileName + ".tmp", buffer, partCount);
				i++;
			}
			if (guid == null)
			{
				GlobalOperatorInfo.ReturnedException.Add("При пересылке файла возникли проблемы");
				fileStream.Close();
				return null;
			}
			GlobalOperatorInfo.MaxForProgress = partCount;
			// Part j starts at byte partLength * (j - 1). With 1000-byte parts and a 2500-byte
			// file, j = 2 sends bytes 1000 to 1999, j = 3 sends the last 500 bytes, trimmed to
			// their own array, and j = 4 stops because 3000 is not below 2500.
			for (int j = 2; partLength * (j - 1) < fileStream.Length; j++)
			{
				GlobalOperatorInfo.CurForProgress = j;
				buffer = new byte[partLength];
				int bytesRead = fileStream.Read(buffer, 0, partLength);
				if (bytesRead < partLength)
				{
					byte[] lastPart = new byte[bytesRead];
					Array.Copy(buffer, lastPart, bytesRead);
					buffer = lastPart;
				}
				// Starts at 1 because the send just below counts as the first attempt for this
				// part.
				i = 1;
				bool sent = ServerProxyCommon.Instance.SendDocumentPart(guid.Value, buffer);
				while (!sent && i < attempts)
				{
					i++;
					sent = ServerProxyCommon.Instance.SendDocumentPart(guid.Value, buffer);
				}
				if (!sent)
				{
					GlobalOperatorInfo.ReturnedException.Add("При пересылке файла возникли проблемы");
					fileStream.Close();
					ServerProxyCommon.Instance.CleanTempFileData(guid.Value);
					return null;
				}
			}
			fileStream.Close();
			return guid;
		}

		/// <summary>
		/// Clears the new-protocol template, then re-reads the protocol so the newest version is
		/// downloaded and opened.
		/// </summary>
		private void OpenProtokol_OnClick(object sender, RoutedEventArgs e)
		{
			this.bbiOpenProtokol.ContentTemplate = null;
			this.ComSession.Protokol = ServerProxyCommon.Instance.GetCompComProtokol(this.ComSession.TypeId, this.CompId);
			this.OpenDocument(this.Protokol, true);
		}

		/// <summary>
		/// Without a downloaded copy, the protocol is fetched and downloaded without opening. The
		/// file bytes are signed, uploaded again, and the signature is attached by the returned
		/// GUID. The session is then notified so every client refreshes ProtokolSigneds.
		/// </summary>
		private void SignProtokol_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			if (this.Protokol == null)
			{
				return;
			}
			// The signature covers the bytes of the file downloaded earlier, so they match what
			// the member opened only if the protocol has not changed since.
			string tempFilePath = this.Protokol.TempFilePath;
			if (String.IsNullOrEmpty(tempFilePath))
			{
				this.ComSession.Protokol = ServerProxyCommon.Instance.GetCompComProtokol(this.ComSession.TypeId, this.CompId);
				this.OpenDocument(this.Protokol, false);
			}
			if (this.Protokol != null)
			{
				tempFilePath = this.Protokol.TempFilePath;
				if (!String.IsNullOrEmpty(tempFilePath))
				{
					try
					{
						byte[] fileBytes = File.ReadAllBytes(this.Protokol.TempFilePath);
						X509Certificate2 certificateFromContainer = CryptoProProvider.GetCertificateFromContainer(CryptoProProvider.ShowSelectContainerDialog(), true);
						byte[] signature = CryptoProProvider.CreateDetachedMessageSignature(fileBytes, certificateFromContainer);
						Guid? guid = ClientUtils.InvokeBlockFileSending(this.Protokol.DocumentName, fileBytes, "Competition");
						ServerProxyCommon.Instance.AddCompetitionDocSign(this.Protokol.ID, certificateFromContainer.RawData, signature, guid.Value);
						ServerProxyCommon.Instance.SaveCompComProtocolSign(this.CommissionSessionId);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// The server returns the open date. Clearing DateClose locally lets the open state show
		/// before any notice arrives.
		/// </summary>
		private void OpenComission_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			this.ComSession.DateOpen = ServerProxyCommon.Instance.CompComOpen(this.CommissionSessionId);
			this.ComSession.DateClose = null;
			this.OnPropertyChanged("ComissionClose");
			this.OnPropertyChanged("ComissionCloseInverted");
			this.OnPropertyChanged("CloseEnabled");
			this.OnPropertyChanged("OpenEnabled");
			this.OnPropertyChanged("VoteEnabled");
		}

		/// <summary>
		/// Lists, per cover, the members whose work group has no recorded vote. If a cover has
		/// votes from groups 1 and 2 while members belong to 1, 2 and 3, the member of group 3 is
		/// listed under that cover's number.
		/// </summary>
		private void CloseComission_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			string notVotedByCover = string.Empty;
			foreach (CompComCover p in this.ComCovers)
			{
				string notVoted = (from user in this.Users
				where p.CompComVoted.All((CompComVote x) => x.WorkGroupId != user.WorkGroupId)
				select user).Aggregate(string.Empty, (string current, CompComUser user) => string.Concat(new string[]
				{
					current,
					Environment.NewLine,
					user.UserName
				}));
				if (!string.IsNullOrEmpty(notVoted))
				{
					notVotedByCover = string.Concat(new string[]
					{
						notVotedByCover,
						Environment.NewLine,
						"По голосованию для конверта № ",
						p.RegisterNumber,
						" не проголосовали:",
						notVoted
					});
				}
			}
			// With no missing votes the session closes without asking. Otherwise it closes only
			// when the secretary confirms the listing.
			if (string.IsNullOrEmpty(notVotedByCover) || new Wnd_CompetitionCommissionText("Закрыть голосование?" + notVotedByCover, "Результаты заседания").ShowDialog() == true)
			{
				this.ComSession.DateClose = ServerProxyCommon.Instance.CompComClosed(this.CommissionSessionId);
			}
			this.OnPropertyChanged("ComissionClose");
			this.OnPropertyChanged("ComissionCloseInverted");
			this.OnPropertyChanged("CloseEnabled");
			this.OnPropertyChanged("OpenEnabled");
			this.OnPropertyChanged("VoteEnabled");
		}

		/// <summary>
		/// The server picks the report name from the session type and its IsOnceMan flag. A
		/// successful render is saved and shown through ViewReport, and its path is kept for
		/// viewing and sending.
		/// </summary>
		private void CreateProtokol_OnItemClick(object sender, ItemClickEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			string comissionProtokolNameByType = ServerProxyCommon.Instance.GetComissionProtokolNameByType(this.ComSession.TypeId, this.ComSession.IsOnceMan);
			Report report = ClientReport.List[comissionProtokolNameByType];
			if (report != null)
			{
				ClientReport clientReport = new ClientReport(report);
				clientReport.Parameters["Comp_Id"].Value = this.CompId;
				ReportRenderResult reportRenderResult = clientReport.Render("AWDOC");
				if (reportRenderResult.Error == ReportRenderResult.RenderError.Ok)
				{
					this.ProtokolTempPath = ClientUtils.ViewReport(reportRenderResult.ReportBody, "doc", true, null);
				}
				else
				{
					MessageBox.Show(reportRenderResult.Error.ToString(), "Ошибка", MessageBoxButton.OK);
				}
			}
			this.OnPropertyChanged("IsTempProtokolAdd");
		}

		private void ViewProtokol_OnItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				if (!string.IsNullOrEmpty(this.ProtokolTempPath))
				{
					Process.Start(this.ProtokolTempPath);
				}
			}
			catch (Exception)
			{
				MessageBox.Show("Ошибка отрытия файла");
			}
		}

		private void SendProtokol_OnItemClick(object sender, ItemClickEventArgs e)
		{
			if (this.IsObserver)
			{
				return;
			}
			// Sends the rendered protocol through the same copy, register and upload path as
			// AddProtokol_OnClick.
			if (!string.IsNullOrEmpty(this.ProtokolTempPath))
			{
				string protokolTempPath = this.ProtokolTempPath;
				string copyPath = string.Format("{0}\\Documents\\{1}{2}", System.Windows.Forms.Application.StartupPath, Guid.NewGuid(), Path.GetExtension(protokolTempPath));
				File.Copy(protokolTempPath, copyPath);
				CompetitionDocumentInfo competitionDocumentInfo = new CompetitionDocumentInfo
				{
					OrderDocId = -1,
					Pattern = -1,
					FileName = Path.GetFileName(copyPath),
					DocumentState = "NEW",
					CompId = this.CompId,
					Type = ((this.ComSession.TypeId == 12) ? ServerProxyCommon.Instance.CompDocTypeOnDocType(18) : ServerProxyCommon.Instance.CompDocTypeOnDocType(19))
				};
				GlobalOperatorInfo.ThrowNewAsyncAction(this, "", new Action(this.saveChangedDocument_Thread), new object[]
				{
					competitionDocumentInfo
				});
			}
		}

		/// <summary>
		/// Asks the converter for the "Signed" value of the selected cover and the selected user,
		/// and places its text on the clipboard. Any exception is ignored.
		/// </summary>
		public void miCopyCellValue_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				object signInfo = new ComissionVoteSignInfoConverter().Convert(new object[]
				{
					this.lbCovers.SelectedItem,
					this.lbUsers.SelectedItem
				}, typeof(object), "Signed", CultureInfo.CurrentCulture);
				if (signInfo != null)
				{
					Clipboard.SetText(signInfo.ToString());
				}
			}
			catch
			{
			}
		}

		private void DocumentView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			CompComCoverDoc compComCoverDoc = (sender as BaseEdit).EditValue as CompComCoverDoc;
			if (compComCoverDoc != null)
			{
				this.OpenDocument(compComCoverDoc);
			}
		}

		/// <summary>
		/// Both fields are static and guard the polling loop of every window instance at once.
		/// </summary>
		private static object lockWorker = new object();

		private static bool useWorker = false;

		/// <summary>
		/// Starts at -1 so that no cover counts as under vote until one is opened or found in Work.
		/// </summary>
		private int _currentCoverId = -1;

		/// <summary>
		/// Set after this client submits a vote, and cleared by the SaveVotingRezult notice.
		/// </summary>
		private bool IVoteALittleBit;

		private static System.Windows.Forms.OpenFileDialog openFileDialog = null;

		public DataTable CompetitionInfoDataTable;

		/// <summary>
		/// When true, WorkerWork skips polling and relies on duplex notices alone.
		/// </summary>
		public bool IsDuplexMode;

		/// <summary>
		/// Holds the most recently started timer thread. Earlier ones keep running until the
		/// session is closed.
		/// </summary>
		private Thread timeThread;

		/// <summary>
		/// Runs WorkerWork. It is started once per window in CreateImHereSaysWorker.
		/// </summary>
		private BackgroundWorker compComBackgroundWorkerSaysHere = new BackgroundWorker();

		/// <summary>
		/// Path of the protocol rendered by CreateProtokol_OnItemClick, read by view and send.
		/// </summary>
		private string ProtokolTempPath;

		/// <summary>
		/// Set in OnClosed, and read by OnLoaded to stop after presence signing closed the window.
		/// </summary>
		private bool windowClosed;
	}
}
