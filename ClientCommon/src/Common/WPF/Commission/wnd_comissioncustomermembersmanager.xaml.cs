/*
 * A WPF dialog for editing one commission member row that a caller supplies through
 * ComissionMember, together with the customers linked to that member and an optional signing
 * certificate. When the "ViewComissionCustomerMembers" parameter is on and saveOnClose is true,
 * the customer links are loaded in the background into a private DataSet and shown in the grid. On
 * save, the member row is sent to the server first, so that a new member gets a real id. Only then
 * are the pending customer-link changes saved, and the window closes from that save's callback.
 * The certificate handlers read a certificate from a file or a picker, check it against the
 * member's full name, register it on the server and copy its serial number, expiry and issuer CN
 * into the member row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using Velvotra.Common.WPF.Certificates;
using Velvotra.Common.WPF.Tools;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;
using Velvotra.Messages.Certificates;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Common.WPF.Commission
{
	public partial class Wnd_ComissionCustomerMembersManager : DXWindow, INotifyPropertyChanged
	{
		/// <summary>
		/// With the default id of -1 the member counts as new, and customer links get their real
		/// member id only after the first save. With saveOnClose false nothing is loaded and the
		/// save button only validates the names and closes.
		/// </summary>
		public Wnd_ComissionCustomerMembersManager(bool saveOnClose = true, int comissionMembersId = -1)
		{
			_saveOnClose = saveOnClose;
			_myBackgroundWorker = new MyBackgroundWorker();
			InitializeComponent();
			_comissionMembersId = comissionMembersId;

			if (Parameters.Instance["ViewComissionCustomerMembers"] && _saveOnClose)
				LoadData();
			OnPropertyChanged("ComissionMember");
		}

		/// <summary>
		/// Same setup as the other constructor, except that the member id comes from the order's
		/// commission info.
		/// </summary>
		public Wnd_ComissionCustomerMembersManager(OrderComissionInfo orderComissionInfo, bool saveOnClose = true)
		{
			_saveOnClose = saveOnClose;
			_myBackgroundWorker = new MyBackgroundWorker();
			InitializeComponent();
			_comissionMembersId = orderComissionInfo.ComissionMemberId;

			if (Parameters.Instance["ViewComissionCustomerMembers"] && _saveOnClose)
				LoadData();
			OnPropertyChanged("ComissionMember");
		}

		public static readonly DependencyProperty CustomersProperty = DependencyProperty.Register(
			"Customers",
			typeof (System.Data.DataTable),
			typeof (Wnd_ComissionCustomerMembersManager), new PropertyMetadata(null));

		public System.Data.DataTable Customers
		{
			get { return (System.Data.DataTable) GetValue(CustomersProperty); }
			set { SetValue(CustomersProperty, value); }
		}

		public string MemberName
		{
			// Write-only: it sets the header of the first grid column to "Заказчик для " followed
			// by the given name.
			set { ((GridColumn) dgCustomers.Columns[0]).Header = "Заказчик для " + value; }
		}

		/// <summary>
		/// Set to true once the member has been saved to the server, so the caller knows
		/// ComissionInfoDS was replaced.
		/// </summary>
		public bool DSChanged;

		/// <summary>
		/// Информация о комиссии
		/// </summary>
		public DataSet ComissionInfoDS;

		/// <summary>
		/// параметры фильтра на клиенте для обновления дата сета
		/// </summary>
		public object[] FilterArgs;

		/// <summary>
		/// Авторизованное агентство
		/// </summary>
		public int? AuthorizedAgency;

		private DataRow _comissionMember;
	    private bool _saveOnClose = true;

		/// <summary>
		/// Callers must set this before the user saves, cancels or attaches a certificate, because
		/// those handlers read and write its columns directly.
		/// </summary>
		public DataRow ComissionMember
		{
			get { return _comissionMember; }
			set
			{
				_comissionMember = value;
				OnPropertyChanged("ComissionMember");
			}
		}

		public static readonly DependencyProperty IsDataLoadingProperty = DependencyProperty.Register(
			"IsDataLoading",
			typeof(bool),
			typeof (Wnd_ComissionCustomerMembersManager), new PropertyMetadata(false));

		public bool IsDataLoading
		{
			get { return (bool)GetValue(IsDataLoadingProperty); }
			set { SetValue(IsDataLoadingProperty, value); }
		}

		/// <summary>
		/// Промежеточный набор данных для участников коммиссии
		/// </summary>
		private DataSet _comissionCustomerMembersInfo;
		private int _comissionMembersId;
		private readonly MyBackgroundWorker _myBackgroundWorker;

		public DataTable ComissionCustomerMembers
		{
			get
			{
				// Returns null until a load returns a set that has this table, and the add handler
				// relies on that null to refuse adding rows.
				if (_comissionCustomerMembersInfo != null && _comissionCustomerMembersInfo.Tables.Contains("ComissionCustomerMembers"))
					return _comissionCustomerMembersInfo.Tables["ComissionCustomerMembers"];
				return null;
			}
		}

		public DataTable CompetitiveCommissionPost
		{
			get { return ComissionInfoDS?.Tables["CompetitiveCommissionPost"]; }
		}

	    public Visibility CustomerMembersVisibility
	    {
	        get
	        {
                // Uses the same test as the constructors' load, so the customer section is visible
                // only when its data was loaded.
                if (Parameters.Instance["ViewComissionCustomerMembers"] && _saveOnClose)
	                return Visibility.Visible;
                return Visibility.Collapsed;
	        }
	    }

	    public double WndMaxHeight
	    {
	        get
	        {
                if (Parameters.Instance["ViewComissionCustomerMembers"] && _saveOnClose)
	                return double.PositiveInfinity;
                // When the customer section is hidden, the window cannot grow beyond its minimum
                // height.
                return wndComissionCustomerMembersManager.MinHeight;
	        }
	    }

		/// <summary>
		/// Загрузка данных о заказчиках члена комиссии
		/// </summary>
		private void LoadData()
		{
			IsDataLoading = true;
			// The server call runs on the worker thread, and the completion lambda updates the
			// bound data. A null result keeps the previous set, but the change notifications still
			// fire and the loading flag is always cleared.
			_myBackgroundWorker.UseBackgroundWorker(
				(o, args) => { args.Result = ServerProxyCommon.Instance.LoadComissionCustomerMembersInfo(_comissionMembersId); },
				(o, args) =>
				{
					var result = args.Result as DataSet;
					if (result != null)
						_comissionCustomerMembersInfo = result;
					OnPropertyChanged("ComissionCustomerMembers");
					OnPropertyChanged("CompetitiveCommissionPost");
					IsDataLoading = false;
				});
		}

		private void bbiDeleteLink_OnItemClick(object sender, ItemClickEventArgs e)
		{
			RemoveComissionCustomerMembers();
		}

		private void RemoveComissionCustomerMembers()
		{
			// The focus is saved before deletion so it can be moved back to a nearby row
			// afterwards.
			var focusedRowHandle = dgCustomersView.FocusedRowHandle;
			var items = dgCustomers.SelectedItems as IList<object>;
			if (items != null)
			{
				while (items.Count > 0)
				{
					var customer = items[0] as DataRowView;
					if (customer != null)
						if (customer.Row.RowState == DataRowState.Added)
						{
							ComissionCustomerMembers.Rows.Remove(customer.Row);
							RemoveComissionCustomerMembers();
						}
						else
						{
							customer.Row.Delete();
						}
				}

				OnPropertyChanged("ComissionCustomerMembers");
			}

			if (dgCustomers.VisibleRowCount == 0)
				dgCustomersView.FocusedRowHandle = 0;
			else
			{
				// For example, with 5 visible rows left and a saved handle of 2, the first branch
				// runs and focus moves to row 4. A saved handle of 5 or more moves focus to the
				// saved handle minus one.
				if (focusedRowHandle < dgCustomers.VisibleRowCount)
					dgCustomersView.FocusedRowHandle = dgCustomers.VisibleRowCount - 1;
				else dgCustomersView.FocusedRowHandle = focusedRowHandle - 1;
			}
		}

		private void btnSaveChanges_OnClick(object sender, RoutedEventArgs e)
		{
			/*попробуем сохранить клиента*/
			if (string.IsNullOrEmpty(teLastName.Text) ||
			    string.IsNullOrEmpty(teFirstName.Text) ||
			    string.IsNullOrEmpty(tePatronymic.Text))
			{
				DXMessageBox.Show("Поля Фамилия, Имя и Отчество являются обязательными", "Ошибка", MessageBoxButton.OK,
					MessageBoxImage.Error);
				return;
			}

			// With saveOnClose false, saving is left to the caller, and the dialog just closes
			// with DialogResult true.
			if (_saveOnClose)
			{
                //Сохраним члена коммиссии, если что-то поменялось
				if (ComissionMember.RowState != DataRowState.Unchanged && ComissionInfoDS != null)
				{
					IsDataLoading = true;
					// Builds the short display name from the surname and the two initials. For
					// example, "Last", "First" and "Middle" become "Last F. M.". The earlier
					// empty-string check is what makes indexing [0] valid here.
					ComissionMember["Name"] = teLastName.Text + " " + teFirstName.Text[0] + ". " + tePatronymic.Text[0] + ".";
					// A new member row is attached to the caller's ComissionMembers table only at
					// this point, right before the whole set is sent.
					if (_comissionMembersId == -1)
						ComissionInfoDS.Tables["ComissionMembers"].Rows.Add(ComissionMember);
					// The server returns a new set that replaces ComissionInfoDS. Later reads,
					// including ComissionMemberAddedId, therefore see the server's version.
					ComissionInfoDS = ServerProxyCommon.Instance.SaveComissionMembersDataWPF(FilterArgs, ComissionInfoDS, AuthorizedAgency);
					DSChanged = true;
					//Если это новый член коммиссии - обновим id
					if (Parameters.Instance["ViewComissionCustomerMembers"] && ComissionCustomerMembers != null && _comissionMembersId == -1)
					{
						// The last row of ComissionMemberAddedId holds the id given to the new
						// member. That id is copied into every customer-link row, so the links
						// saved next point at the real member instead of -1.
						if ((ComissionInfoDS.Tables["ComissionMemberAddedId"]?.Rows?.Count ?? 0) > 0)
						{
							_comissionMembersId = (int)ComissionInfoDS.Tables["ComissionMemberAddedId"].Rows[ComissionInfoDS.Tables["ComissionMemberAddedId"].Rows.Count - 1]["Id"];
							foreach (var row in ComissionCustomerMembers.Rows)
								((DataRow)row)["ComissionMembers_Id"] = _comissionMembersId;
						}
					}
				}

				if (Parameters.Instance["ViewComissionCustomerMembers"])
				{
					IsDataLoading = true;
					// Only changed, added or deleted link rows are sent. A null result means there
					// is nothing to save for the customers.
					var changes = _comissionCustomerMembersInfo?.GetChanges();
					//если уже был введн член комиссии или только что был добавлен
					if (_comissionMembersId > 0 && changes != null)
					{
						// The window closes from the completion callback, after the links are
						// saved. The return below stops the synchronous close at the end of the
						// method from closing it first.
						_myBackgroundWorker.UseBackgroundWorker(
							(o, args) => { args.Result = ServerProxyCommon.Instance.SaveComissionCustomerMembersInfo(changes, _comissionMembersId); },
							(o, args) =>
							{
								var result = args.Result as DataSet;
								if (result != null)
									_comissionCustomerMembersInfo = result;
								OnPropertyChanged("ComissionCustomerMembers");
								IsDataLoading = false;
								if (DialogResult == null)
									DialogResult = true;
								Close();

							});
						return;
					}
					//иначе если есть изменения, но член не сохранен - предупредим
					else if (changes != null)
					{
						IsDataLoading = false;
						DXMessageBox.Show(this, "Заказчики не были назначены. Необходимо сохранить данные!",
							"Сохранение изменений", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}
				}
			}

			DialogResult = true;
			Close();
		}

		private void btnCancel_OnClick(object sender, RoutedEventArgs e)
		{
			// Undoes edits made to the member row since its last AcceptChanges. Customer-link
			// changes are left as they are.
			ComissionMember.RejectChanges();
			Close();
		}

		private void bbiAddLink_OnItemClick(object sender, ItemClickEventArgs e)
		{
			if (ComissionCustomerMembers == null)
			{
				DXMessageBox.Show(this, "Список заказчиков пуст!", "Добавление", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			// Commits the cell being edited first, so a customer just picked in the grid counts in
			// the blank-row check below.
			dgCustomersView.CommitEditing();
			//если нет пустых строк - добавим новую
			if (ComissionCustomerMembers.Select("Customer_Id is null").Length == 0)
			{
				dgCustomersView.AddNewRow();
				var newRow = dgCustomers.CurrentItem as DataRowView;
				if (newRow != null)
					newRow.Row["ComissionMembers_Id"] = _comissionMembersId;
			}
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}
		#endregion

		private void biRefresh_OnItemClick(object sender, ItemClickEventArgs e)
		{
			LoadData();
		}

	    #region сертификаты

        /// <summary>
        /// Добавляем сертифат
        /// </summary>
        private void btnEdit_CertificateAdd_Click(object sender, RoutedEventArgs e)
        {
            // Users with this permission pick a certificate from a file or from a list in a
            // separate dialog. Everyone else gets the plain file dialog further down.
            if (PermissionSet.LocalPermissions["Commission", "AllowAddCertificateFromExistingInStore"])
            {
                string name = teLastName.Text + " " + teFirstName.Text + " " + tePatronymic.Text;
                var w = new Wnd_AddCertificateToUser
                {
                    Owner = this,
                    AllowViewAllCertificates = false,
                    UserName = name
                };


                if (w.ShowDialog() == true)
                {
                    X509Certificate2 cert;
                    //если делаем из файла
                    if (w.FromFile)
                    {
                        cert = AddCertificateToDBFromFile(w.CertFilePath);
                        if (cert != null)
                        {
                            // Although named as subject fields, these values come from the
                            // issuer's name, so the CN stored is the issuer's common name.
                            var certSubjectFields = X509Utils.ParseDistiguishedName(cert.Issuer);

                            var certInfo = new CertificateInfoForCompetitiveCommisionMember(cert.SerialNumber, cert.NotAfter, certSubjectFields["CN"]);
                            WriteCertificateInfoToCommisionMember(certInfo);
                        }
                        else
                        {
                            DXMessageBox.Show(this, "Ошибка записи сертификата", "Добавление сертификата", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                    //Если создаем из списка
                    if (w.FromList)
                    {
                        var certInfoCI = w.Certificate as CertificateItem;
                        if (certInfoCI != null)
                        {
                            // A missing ValidTo becomes DateTime.MinValue, and the expiry check in
                            // WriteCertificateInfoToCommisionMember then rejects the certificate.
                            var certInfo = new CertificateInfoForCompetitiveCommisionMember(certInfoCI.SerialNumber, certInfoCI.ValidTo.GetValueOrDefault(), certInfoCI.IssuerCN);
                            WriteCertificateInfoToCommisionMember(certInfo);
                        }
                        else
                            DXMessageBox.Show(this, "Ошибка чтения сертификата из таблицы сертификатов", "Добавление сертификата", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                return;

            }
            


            using (var openFile = new System.Windows.Forms.OpenFileDialog())
	        {
	            var iso27001CertificateFilter = "Security Certificate (*.cer;*.crt)|*.cer;*.crt";

	            openFile.Filter = iso27001CertificateFilter;
	            if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
	            {
	                var certPath = openFile.FileName;

	                // This exception is thrown outside the try block below, so it is not turned
	                // into a message box.
	                if (!File.Exists(certPath))
	                    throw new FileNotFoundException("Файл не найден", certPath);

	                try
	                {
	                    X509Certificate2 cert = AddCertificateToDBFromFile(certPath);
	                    if (cert != null)
	                    {
	                        var certSubjectFields = X509Utils.ParseDistiguishedName(cert.Issuer);

                            var certInfo = new CertificateInfoForCompetitiveCommisionMember(cert.SerialNumber, cert.NotAfter, certSubjectFields["CN"]);
	                        WriteCertificateInfoToCommisionMember(certInfo);
	                    }
	                    else
	                        DXMessageBox.Show(this, "Ошибка записи сертификата", "Добавление сертификата", MessageBoxButton.OK, MessageBoxImage.Error);
	                }
	                catch (Exception ex)
	                {
	                    DXMessageBox.Show(this, "Ошибка открытия файла сертификата:\r\n" + ex.Message + "\r\n" + "Файл: " + certPath,
	                        "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
	                }
	            }
	        }
        }

        /// <summary>
        /// Runs the checks in this order: non-empty data, not expired, name match, then server
        /// registration. Each failed check shows a message and returns null. A certificate that the
        /// server already has is still returned, so it can be linked to this member.
        /// </summary>
        private X509Certificate2 AddCertificateToDBFromFile(string certPath)
        {
            if (!File.Exists(certPath))
                throw new FileNotFoundException("Файл не найден", certPath);
            try
            {
                var byteData = File.ReadAllBytes(certPath);
                var cert = new X509Certificate2(byteData);
                if (cert.RawData.Length != 0)
                {
                    if (cert.NotAfter > DateTime.Now)
                    {
                        // A null result means the names could not be compared, which is reported
                        // differently from a definite mismatch.
                        if (CompareFullNameWithCert(cert.Subject) != null)
                        {
                            if (CompareFullNameWithCert(cert.Subject) == true)
                            {
                                if (!ServerProxyCommon.Instance.IsExistsCertificate(cert.SerialNumber))
                                {
                                    ServerProxyCommon.Instance.AddCertificate(cert.RawData);
                                    return cert;
                                }
                                else
                                {
                                    DXMessageBox.Show(this, "Данный сертификат уже добавлен в систему", "Сертификат", MessageBoxButton.OK, MessageBoxImage.Information);
                                    return cert;
                                }
                            }
                            else
                            {
                                DXMessageBox.Show(this, "ФИО члена коммиссии не совпадает тем, на кого выдан сертификат", "Сертификат", MessageBoxButton.OK, MessageBoxImage.Error);
                                return null;
                            }
                        }
                        else
                        {
                            DXMessageBox.Show(this, "Не удалось произвести сравнение ФИО члена комиссии с ФИО в сертификате, возможно в сертификате не указано ФИО", "Сертификат", MessageBoxButton.OK, MessageBoxImage.Error);
                            return null;
                        }
                    }
                    else
                    {
                        DXMessageBox.Show(this, "У выбранного сертификата истек срок действия.", "Сертификат", MessageBoxButton.OK, MessageBoxImage.Error);
                        return null;
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Ошибка файла сертификата - нет данных", "Сертификат", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
            }
	        catch (Exception ex)
	        {
	            DXMessageBox.Show(this, "Ошибка открытия файла сертификата:\r\n" + ex.Message + "\r\n" + "Файл: " + certPath,
	                "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
	            return null;
	        }
	    }

	    /// <summary>
	    /// Returns true if the certificate's CN matches the member's "Last First Middle" name,
	    /// ignoring case. Otherwise it compares SN with the surname and the first two words of G
	    /// with the first name and patronymic. It returns false if that comparison can be made and
	    /// fails, and null if the fields needed for it are missing.
	    /// </summary>
	    private bool? CompareFullNameWithCert(string subject)
	    {
	        var lastName = Convert.ToString(ComissionMember["LastName"]);
	        var firstName = Convert.ToString(ComissionMember["FirstName"]);
	        var patronymic = Convert.ToString(ComissionMember["Patronymic"]);
	        var fullNameFromCommission = lastName + " " + firstName + " " + patronymic;
	        if (fullNameFromCommission == null || fullNameFromCommission == string.Empty)
	        {
	            DXMessageBox.Show(this, "У члена коммиссии не заполнено ФИО, невозможно проверить правильность прикрепления сертификата", "Сертификат", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
	        }
	        var dict = X509Utils.ParseDistiguishedName(subject);
	        // Any exception from the CN lookup is ignored, and the SN/G comparison still runs.
	        try
	        {
	            if (!string.IsNullOrWhiteSpace(dict["CN"]))
	                if (fullNameFromCommission.ToLower() == dict["CN"].ToLower())
	                    return true;
	        }
	        catch (Exception)
	        {}
            if (!string.IsNullOrWhiteSpace(dict["SN"]) && !string.IsNullOrWhiteSpace(dict["G"]))
            {
                // For example, G = "First Middle" splits into a first name and a patronymic. A
                // single word leaves the result null.
                var namesOfCert = dict["G"].Split(' ');
                if (namesOfCert.Length > 1 && !string.IsNullOrWhiteSpace(namesOfCert[0]) && !string.IsNullOrWhiteSpace(namesOfCert[1]))
                {
                    if (lastName.ToLower() == dict["SN"].ToLower() && firstName.ToLower() == namesOfCert[0].ToLower() &&
                        patronymic.ToLower() == namesOfCert[1].ToLower())
                        return true;
                    return false;
                }
            }
            return null;
        }

        /// <summary>
        /// Заполняем таблицу с сертификатами участника коммиссии
        /// </summary>
        private bool WriteCertificateInfoToCommisionMember(CertificateInfoForCompetitiveCommisionMember certInfo)
        {
            if (certInfo != null)
            {
                if (certInfo.NotAfter > DateTime.Now)
                {
                    ComissionMember["CertificateSerialNumber"] = certInfo.SerialNumber;
                    if (ComissionMember.Table.Columns.Contains("ValidTo"))
                        ComissionMember["ValidTo"] = certInfo.NotAfter;
                    if (ComissionMember.Table.Columns.Contains("IssuerCN"))
                        ComissionMember["IssuerCN"] = certInfo.IssuerCN;
                    // Raises the notification again so the bindings on the member's fields reread
                    // the updated row.
                    OnPropertyChanged("ComissionMember");
                    return true;
                }
                else
                {
                    DXMessageBox.Show(this, "У выбранного сертификата истек срок действия.", "Сертификат", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Объект сертификата пуст.", "Сертификат", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

	    #endregion
	}
}
