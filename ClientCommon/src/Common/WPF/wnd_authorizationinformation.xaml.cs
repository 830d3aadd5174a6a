/*
 * Shows the organization's trade-platform logins in a window, lets the user edit them or copy the
 * EIS login, and saves the edited ones back to the server. When the window first renders,
 * ApplyDataFromBase reads the credential list from the server: the one config entry yields the
 * platform-name table, and the remaining entries, filtered by local permissions, become logins.
 * RefillElements rebuilds one tab per role from logins, with one card per login. The change and
 * copy handlers edit the LoginPass objects in place and set WasChanged, and the OK button sends
 * only the changed entries.
 */
#region

using DevExpress.Xpf.Core;
using Velvotra.Messages;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#endregion

namespace Velvotra.Common.WPF
{
	public partial class Wnd_AuthorizationInformation
	{
		/// <summary>
		/// Guard so the load runs once per window instance, even if content is rendered again.
		/// </summary>
		private bool _onContentRenderedIgnore;

		public object OwnerAny
		{
			// Write-only; the value goes to GlobalOperatorInfo.Owner along with this window.
			set { GlobalOperatorInfo.Owner(this, value); } // Ставим иконку и даныые о владельце
		}

		protected override void OnContentRendered(EventArgs e) // Событие: Окно прогрузилось
		{
			base.OnContentRendered(e);
			// First call: the flag is false, so the assignment sets it to true, !true is false and
			// the load runs. Every later call returns at the first operand.
			if (_onContentRenderedIgnore || !(_onContentRenderedIgnore = true))
				return;
			mwindow_Loaded();
		}

		/// <summary>
		/// Passed to the server as is, null included. Only a non-null value adds the customer name
		/// to the title.
		/// </summary>
		public int? customerId;
		/// <summary>
		/// Filled by ApplyDataFromBase and shared by all handlers. The cards show these same
		/// objects, so edits go straight into the array that is saved.
		/// </summary>
		private LoginPass[] logins;


		/// <summary>
		/// Maps a platform code (ParametrNamePart) to its display name. It is rebuilt from the
		/// config entry on every load.
		/// </summary>
		private Dictionary<string, string> TradePlatforms = new Dictionary<string, string>();
		/// <summary>
		/// Maps role codes to captions for tab headers and dialog titles. A code that is not listed
		/// is shown raw.
		/// </summary>
		private Dictionary<string, string> RoleCodes = new Dictionary<string, string>() {
			{ "CU", "Заказчик" },
			{ "OCU", "Заказчик(для совместных торгов)" },
			{ "RA", "Уполномоченный орган" },
			{ "ORA", "Уполномоченный орган(для совместных торгов)" },
			{ "AI", "Уполномоченное учреждение" },
			{ "OAI", "Уполномоченное учреждение(для совместных торгов)" },
			{ "SO", "Специализированная организация" },
			{ "CO", "Контрольный орган" },
			{ "SP", "Служба Оператора сайта" },
			{ "FO", "Финансовый орган" },
			{ "EO", "Оператор электронной площадки" },
			{ "AA", "Орган аудита" },
			{ "CA", "Орган по регулированию контрактной системы в сфере закупок" },
			{ "NA", "Орган, устанавливающий правила нормирования" },
			{ "DA", "Орган, утверждающий требования к отдельным видам товаров, работ, услуг" },
			{ "BA", "Банк" },
			{ "TA", "Орган, разрабатывающий и утверждающий типовые контракты и типовые условия контрактов" },
			{ "OA", "Организация, осуществляющая полномочия заказчика на осуществление закупок на основании договора(соглашения) в соответствии с частью 6 статьи 15 Закона № 44-ФЗ" },
			{ "CIA", "Орган контроля соответствия информации об объемах финансового обеспечения и идентификационных кодах закупок" },
			{ "ICB", "Орган внутреннего контроля" },
			{ "NP", "Орган, уполномоченный на ведение реестра недобросовестных поставщиков" },
			{ "GR", "Главный распорядитель бюджетных средств" },
			{ "OV", "Орган государственной(исполнительной) власти" },
			{ "CS", "Заказчик, осуществляющий закупки в соответствии с частью 5 статьи 15 Федерального закона № 44-ФЗ" },
			{ "CC", "Заказчик, осуществляющий закупки в соответствии с Федеральным законом № 44-ФЗ, в связи с неразмещением положения о закупке в соответствии с положениями Федерального закона № 223-ФЗ" },
			{ "AU", "Заказчик, осуществляющий закупку на проведение обязательного аудита" },
			{ "IS", "Оператор информационной системы, взаимодействующей с ЕИС" },
			{ "BT", "Орган, уполномоченный на ведение библиотеки типовых контрактов, типовых условий контрактов" },
			{ "MP", "Орган, осуществляющий мониторинг закупок" },
			{ "MC", "Организация, осуществляющая мониторинг соответствия в соответствии с Федеральным законом № 223–ФЗ" },
			{ "AC", "Организация, осуществляющая оценку соответствия в соответствии с Федеральным законом № 223–ФЗ" },
			{ "TRU", "Орган, уполномоченный на формирование и ведение каталога товаров, работ, услуг для обеспечения государственных и муниципальных нужд" },
			{ "OKT", "Оператор каталога товаров, работ, услуг для обеспечения государственных и муниципальных нужд" },
			{ "TC", "Орган местного самоуправления и(или) государственное, муниципальное бюджетное, казенное учреждение в случаях, предусмотренных частью 4 статьи 182 Жилищного кодекса Российской Федерации, осуществляющие функции технического заказчика" },
			{ "RPO", "Орган, уполномоченный на ведение реестра квалифицированных подрядных организаций" },
			{ "RD", "Орган, уполномоченный на ведение реестра договоров об оказании услуг и(или) выполнении работ по капитальному ремонту общего имущества в многоквартирном доме" },
			{ "REP", "Орган исполнительной власти, предоставляющий информацию и документы для включения в реестр единственных поставщиков товара, производство которого создается или модернизируется и(или) осваивается на территории Российской Федерации" },
			{ "PIK", "Производитель товаров в соответствии со специальным инвестиционным контрактом" },
			{ "RO", "Региональный оператор, осуществляющий закупки товаров, работ, услуг в соответствии с частью 1.1 статьи 180 и частью 5 статьи 182 Жилищного кодекса РФ" },
			{ "OTR", "Федеральный орган исполнительной власти, уполномоченный на формирование сведений каталога товаров, работ, услуг" },
			{ "ТКО", "Региональный оператор для обращения с ТБО" },
			{ "CN", "Заказчик, осуществляющий закупки в соответствии с частью 4.1 статьи 15 Федерального закона № 44-ФЗ" },
		};

		public Wnd_AuthorizationInformation(int? customerId = null)
		{
			InitializeComponent();
			this.customerId = customerId;
		}


		private void mwindow_Loaded() // При загрузке окна
		{
			//загрузка данных
			GlobalOperatorInfo.ThrowNewAsyncAction(this, "Загрузка", ApplyDataFromBase);

			//красота
			if (customerId.HasValue)
				Title = Title + " " + ServerProxyCommon.Instance.GetCustomerName(customerId.Value);


			// logins is read right after the load call above. If it is still null or empty, the
			// user is told there is no authority and the window closes without building tabs.
			if (logins == null || logins.Length == 0)
			{
				DXMessageBox.Show(this, "Нет полномочий");
				Close();
				return;
			}

			RefillElements();
		}


		private void ApplyDataFromBase()
		{
			var allLogins = ServerProxyCommon.Instance.GetOrganizationCredentials(customerId);

			// Exactly one config entry is expected; First throws if there is none. Its string is
			// split on ';' into pairs split on '|' and trimmed, e.g. "A | Name1;B|Name2" gives [A,
			// Name1] and [B, Name2]. Empty segments are dropped.
			var cfgCreds = allLogins.First(x => x.IsConfigCredentials).ConfigCredentials.Split(";".ToArray(), StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split("|".ToArray()).Select(y => y.Trim()).ToArray()).ToArray();

			TradePlatforms = new Dictionary<string, string>();
			foreach (var item in cfgCreds)
			{
				// Dictionary.Add throws on a repeated code, and a pair without '|' has no item[1].
				TradePlatforms.Add(item[0], item[1]);
			}

			allLogins = allLogins
				.Where(x => !x.IsConfigCredentials)
				.ToArray();
			// Keeps a login if any of three permissions is set. For ParametrNamePart "X" these are
			// EditLoginX, EditLoginXByCU and EditLoginXByRA in the Integration section.
			allLogins = allLogins
				.Where(x => PermissionSet.LocalPermissions["Integration", "EditLogin" + x.ParametrNamePart]
					|| PermissionSet.LocalPermissions["Integration", "EditLogin" + x.ParametrNamePart + "ByCU"]
					|| PermissionSet.LocalPermissions["Integration", "EditLogin" + x.ParametrNamePart + "ByRA"])
				.ToArray();
			logins = allLogins;
		}


		private void RefillElements()
		{
			// The selected tab's Tag is remembered before Clear so the rebuilt set can reselect
			// the same role after an edit.
			var selectedtag = (mainTabControl.SelectedItem as TabItem)?.Tag;
			mainTabControl.Items.Clear();

			//доступы в интеграцию с ЕИС
			foreach (var group in logins.GroupBy(x => x.Role).OrderBy(x => x.Key)
			)
			{
				var CaptionLabelText = group.Key;
				if (RoleCodes.ContainsKey(CaptionLabelText))
					CaptionLabelText = RoleCodes[CaptionLabelText];

				var tabItem = new TabItem { Tag = group.Key };
				// The header shows the caption cut by Truncate; the tooltip holds the full
				// caption.
				tabItem.Header = new TextBlock { Text = CaptionLabelText.Truncate(20, true), ToolTip = CaptionLabelText, Tag = group.Key };
				var scrollViewer = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
				tabItem.Content = scrollViewer;
				var controlStack = new StackPanel { Orientation = Orientation.Vertical };
				scrollViewer.Content = controlStack;
				foreach (var item in group)
				{
					CreateTemplatedGroupBox(item, controlStack);
				}

				mainTabControl.Items.Add(tabItem);
			}

			// Falls back to the first tab, or to no selection when logins produced no groups.
			TabItem beSelected = mainTabControl.Items.OfType<TabItem>().FirstOrDefault(x => x.Tag == selectedtag);
			if (beSelected != null)
				mainTabControl.SelectedItem = beSelected;
			else
				mainTabControl.SelectedItem = mainTabControl.Items.OfType<TabItem>().FirstOrDefault();
		}

		string GetCheckResultName(bool? input)
		{
			// Three states: null means the check is pending, true means it passed, false means the
			// data is invalid.
			if (!input.HasValue)
				return ("(проверка не производилась, ожидайте)");
			else if (input == true)
				return ("(проверка прошла успешно)");
			else return ("(данные не корректны)");
		}



		void CreateTemplatedGroupBox(LoginPass lp, StackPanel parentStackPanel)
		{
			Grid ParentGrid = new Grid { Margin = new System.Windows.Thickness(2) };

			// The button panel and the bordered info panel go in the same grid cell. The right/top
			// alignment lays the buttons over the card's upper-right corner.
			var rightStackPanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, };
			Button changeButton = new Button { Margin = new Thickness(2), };
			changeButton.HorizontalAlignment = HorizontalAlignment.Right;
			changeButton.VerticalAlignment = VerticalAlignment.Top;
			changeButton.Content = "Изменить";
			changeButton.Click += ChangeButton_Click;
			rightStackPanel.Children.Add(changeButton);

			// The copy action fills this login from the EIS one, so it is not offered on the OOS
			// entry itself.
			if (lp.ParametrNamePart != LoginPass.OOS)
			{
				Button copyButton = new Button { Margin = new Thickness(2), };
				copyButton.HorizontalAlignment = HorizontalAlignment.Right;
				copyButton.VerticalAlignment = VerticalAlignment.Top;
				copyButton.Content = "Как на ЕИС";
				copyButton.Click += copyButton_Click;
				rightStackPanel.Children.Add(copyButton);
			}

			var leftStackPanel = new StackPanel { Orientation = Orientation.Vertical, Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Left };
			// Every login's ParametrNamePart must be a key from the config string, or this indexer
			// throws.
			leftStackPanel.Children.Add(new TextBlock { Text = TradePlatforms[lp.ParametrNamePart], FontStyle = FontStyles.Italic });
			leftStackPanel.Children.Add(new TextBlock { Text = (string.IsNullOrWhiteSpace(lp.Login) ? "<не указано>" : lp.Login), FontWeight = FontWeights.Bold });
			// Colour follows GetCheckResultName: green if passed, dark red if failed, black if not
			// yet checked.
			leftStackPanel
				.Children.Add(new TextBlock { Text = GetCheckResultName(lp.LoginCheckResult), Foreground = lp.LoginCheckResult.HasValue ? ((bool)lp.LoginCheckResult ? Brushes.Green : Brushes.DarkRed) : Brushes.Black });
			leftStackPanel.Children.Add(new TextBlock { Text = "Дата изменения логина/пароля:\r\n\t" + (lp.LoginChangeDate?.ToString() ?? "<отсутствует>") });
			leftStackPanel.Children.Add(new TextBlock { Text = "Дата последней проверки пароля:\r\n\t" + (lp.LoginCheckResultDate?.ToString() ?? "<отсутствует>") });
			leftStackPanel.ToolTip = "Для площадок, использующих логин и пароль из альтернативной интеграции с ЕИС, необходимо некоторое время для синхронизации после изменения логина и пароля";
			ToolTipService.SetInitialShowDelay(leftStackPanel, 150);
			var borderMyGrid = new Border() { BorderBrush = Brushes.Silver, BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(2), Margin = new Thickness(2) };
			borderMyGrid.Child = leftStackPanel;

			ParentGrid.Children.Add(borderMyGrid);
			ParentGrid.Children.Add(rightStackPanel);
			// The buttons inherit this DataContext, which is how the click handlers get back to
			// their LoginPass.
			ParentGrid.DataContext = lp;

			parentStackPanel.Children.Add(ParentGrid);
		}


		private void copyButton_Click(object sender, RoutedEventArgs e)
		{
			var pressedButton = sender as Button;
			// The sender's inherited DataContext is the card's LoginPass.
			var pressedLoginPass = pressedButton.DataContext as LoginPass;

			// The EIS login is the entry in the same role whose platform code is the first key
			// TradePlatforms enumerates.
			var eisLogin = logins.FirstOrDefault(x => x.Role == pressedLoginPass.Role && x.ParametrNamePart == TradePlatforms.Keys.FirstOrDefault());
			if (eisLogin == null)
			{
				DXMessageBox.Show(this, "Не найдены, введённые данные ЕИС");
				return;
			}
			string checkInfo = null;
			// A failed or unchecked EIS login needs a Yes/No confirmation. A passed one is copied
			// without asking.
			if (eisLogin.LoginCheckResult == false) checkInfo = "ошибочны";
			if (!eisLogin.LoginCheckResult.HasValue) checkInfo = "не проверены";

			if (checkInfo != null && DXMessageBox.Show(this, "данные, введённые ЕИС " + checkInfo + ", скопировать?", "", MessageBoxButton.YesNo) == MessageBoxResult.No)
				return;

			pressedLoginPass.Login = eisLogin.Login;
			// The password is replaced by the LoginPass.likeOOS marker, not the EIS password. The
			// check fields are reset and the entry is marked for saving.
			pressedLoginPass.Password = LoginPass.likeOOS;
			pressedLoginPass.LoginChangeDate = null;
			pressedLoginPass.LoginCheckResultDate = null;
			pressedLoginPass.LoginCheckResult = null;
			pressedLoginPass.WasChanged = true;

			DXMessageBox.Show(this, "Скопировано");
			// Rebuilding the tabs shows the new login and the pending-check state.
			RefillElements();
		}


		private void ChangeButton_Click(object sender, RoutedEventArgs e)
		{
			var pressedButton = sender as Button;
			var pressedLoginPass = pressedButton.DataContext as LoginPass;
			var roleCaption = pressedLoginPass.Role;
			if (RoleCodes.ContainsKey(roleCaption))
				roleCaption = RoleCodes[roleCaption];
			var wnd_dialog = new DXWindow
			{
				Title = TradePlatforms[pressedLoginPass.ParametrNamePart] + " (" + roleCaption + ")",
				Owner = this,
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				SizeToContent = SizeToContent.Height,
				Width = 350
			};

			var controlStack = new StackPanel { Orientation = Orientation.Vertical, };

			var loginDockPanel = new DockPanel();
			loginDockPanel.Children.Add(new TextBlock { Text = "Логин:", Width = 100, VerticalAlignment = VerticalAlignment.Center });
			var loginTextBox = new TextBox { Text = pressedLoginPass.Login, };
			loginDockPanel.Children.Add(loginTextBox);
			controlStack.Children.Add(loginDockPanel);

			var passwordDockPanel = new DockPanel();
			passwordDockPanel.Children.Add(new TextBlock { Text = "Пароль:", Width = 100, VerticalAlignment = VerticalAlignment.Center });
			// The first box starts with placeholder text and the confirmation box starts empty, so
			// Apply needs the password typed into the confirmation box.
			var loginPass1TextBox = new PasswordBox { Password = "<emptypassword>" };
			passwordDockPanel.Children.Add(loginPass1TextBox);
			controlStack.Children.Add(passwordDockPanel);

			var confirmDockPanel = new DockPanel();
			confirmDockPanel.Children.Add(new TextBlock { Text = "Подтверждение:", Width = 100, VerticalAlignment = VerticalAlignment.Center });
			var loginPass2TextBox = new PasswordBox();
			confirmDockPanel.Children.Add(loginPass2TextBox);
			controlStack.Children.Add(confirmDockPanel);

			{
				var tempStackPanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Right, };
				var okButton = new Button { Width = 100, Content = "Применить" };
				okButton.Click += (oo, ee) =>
				{
					if (string.IsNullOrWhiteSpace(loginPass2TextBox.Password))
					{
						DXMessageBox.Show(wnd_dialog, "Не указано подтверждение");
						return;
					}
					// Both entries are trimmed before comparison, so surrounding spaces do not
					// cause a mismatch.
					if (loginPass2TextBox.Password?.Trim() != loginPass1TextBox.Password?.Trim())
					{
						DXMessageBox.Show(wnd_dialog, "Не совпадают");
						return;
					}

					// The object is changed only after both checks pass, so Cancel or a failed
					// check leaves it unchanged.
					pressedLoginPass.Login = loginTextBox.Text.Trim();
					pressedLoginPass.Password = loginPass1TextBox.Password.Trim();
					pressedLoginPass.LoginCheckResult = null;
					pressedLoginPass.LoginChangeDate = null;
					pressedLoginPass.LoginCheckResultDate = null;
					pressedLoginPass.WasChanged = true;
					// The list is refreshed before the dialog closes, so the card shows the new
					// login and a reset check state.
					RefillElements();

					wnd_dialog.Close();
				};
				tempStackPanel.Children.Add(okButton);
				var cancelButton = new Button { Width = 100, Content = "Отмена" };
				cancelButton.Click += (oo, ee) => { wnd_dialog.Close(); };
				tempStackPanel.Children.Add(cancelButton);
				controlStack.Children.Add(tempStackPanel);
			}
			wnd_dialog.Content = controlStack;
			wnd_dialog.ShowDialog();
		}



		private void SetOrganizationCredentials_Thread()
		{
			// Only entries marked WasChanged are sent, together with customerId.
			ServerProxyCommon.Instance.SetOrganizationCredentials(logins.Where(x => x.WasChanged).ToArray(), customerId);
		}


		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			// With nothing changed the window stays open, so the user can still edit or cancel.
			if (logins.Length == 0 || logins.All(x => !x.WasChanged))
			{
				DXMessageBox.Show(this, "Нет изменений.");
				return;
			}

			// The window closes right after the save action is handed to ThrowNewAsyncAction.
			GlobalOperatorInfo.ThrowNewAsyncAction(this, "Сохранение", SetOrganizationCredentials_Thread);
			Close();
		}


		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			// Asks before closing only when some login has unsaved changes. Otherwise it closes at
			// once.
			if (logins.Length > 0)
				if (logins.Any(x => x.WasChanged))
				{
					if (DXMessageBox.Show(this, "Имеются не сохранённые данные, закрыть?", "", MessageBoxButton.YesNo) == MessageBoxResult.No)
						return;
				}
			Close();
		}
	}
}
