namespace Velvotra.Client.Operator {
    using Velvotra;
    using Velvotra.Common;
    using Velvotra.DataSets;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    /// <summary>
    /// Класс для доступа к данным комиссии
    /// </summary>
    public class ComissionClass {
        private ComissionDS _dataSet;
        // Переменные Private
        private int _competitionId;

        private string _competitionCode = string.Empty;   // Код конкурса
        private int _competitionType = -1;          // Тип конкурса
        private string _competitionName = string.Empty;   // Наименование конкурса
        private Nullable<int> _authorizedAgency;    // Уполномоченный орган (для совместных конкурсов)

        // текущие параметры комиссии конкурса
        private Int32 _comissionSession;            // Текущая сессия комиссии
        private bool _comissionSessionSelected;     // bool если сессия была выбрана
        private Int32 _comissionSample;             // Текущая комиссия конкурса
        private bool _comissionSampleSelected;      // bool если комиссия была выбрана

        private DateTime _dateOffer;
        
        /// <summary>
        /// Происходит, когда была выбрана сессия коммиссии.
        /// </summary>
        public event EventHandler SessionSelected;

        /// <summary>
        /// Происходит, когда была выбрана комиссия конкурса
        /// </summary>
        public event EventHandler SampleSelected;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ComissionClass() {
            _dataSet = new ComissionDS();
        }

        /// <summary>
        /// Конструктор с указанием конкурса
        /// </summary>
        ///<param name="competition">идентификатор конкурса</param>
        public ComissionClass(int competition)
            : this() {
            _competitionId = competition;
            Load();
        }


        /// <summary>
        /// Конструктор с указанием конкурса
        /// </summary>
        /// <param name="competition">идентификатор конкурса</param>
        /// <param name="authorizedAgency">Уполномоченный орган</param>
        public ComissionClass(int competition, int? authorizedAgency)
            : this() {
            _competitionId = competition;
            _authorizedAgency = authorizedAgency;
            Load();
        }

        /// <summary>
        /// Идентификатор конкурса
        /// </summary>
        public int CompetitionId {
            get { return _competitionId; }
        }

        /// <summary>
        /// Код конкурса
        /// </summary>
        public string CompetitionCode {
            get { return _competitionCode; }
        }


        /// <summary>
        /// Наименование конкурса
        /// </summary>
        public string CompetitionName {
            get { return _competitionName; }
        }


        /// <summary>
        /// Дата окончания приема заявок на участие в конкурсе
        /// </summary>
        public DateTime DateOffer {
            get { return _dateOffer; }
        }


        /// <summary>
        /// Выбранная сессии
        /// </summary>
        public Int32 Session {
            get {
                return _comissionSession;
            }
            set {
                _comissionSession = value;
                // The flag reflects whether the id exists in the loaded sessions; any value may
                // still be assigned, and the event fires even when it does not exist.
                _comissionSessionSelected = _dataSet.CompetitiveComissionSession.Rows.Find(_comissionSession) != null;
                if (SessionSelected != null) {
                    SessionSelected(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Текущее заседание
        /// </summary>
        public DataRow SessionRow {
            get {
                return _dataSet.CompetitiveComissionSession.Rows.Find(_comissionSession);
            }

        }

        /// <summary>
        /// Флаг выбраности сессии комиссии
        /// </summary>
        public bool SessionIsSelected {
            get { return _comissionSessionSelected; }
        }


        /// <summary>
        /// Выбранная комиссия
        /// </summary>
        public Int32 Sample {
            get {
                return _comissionSample;
            }
            set {
                _comissionSample = value;
                // Same rule as Session: the flag is true only when the id matches a loaded
                // commission row, and the event fires regardless.
                _comissionSampleSelected = _dataSet.CompetitiveComissionSample.Rows.Find(_comissionSample) != null;
                if (SampleSelected != null) {
                    SampleSelected(this, EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Текущая комиссия конкурса
        /// </summary>
        public DataRow SampleRow {
            get {
                return _dataSet.CompetitiveComissionSample.Rows.Find(_comissionSample);
            }
        }

        /// <summary>
        /// Флаг выбраности комиссии конкурса
        /// </summary>
        public bool SampleIsSelected {
            get { return _comissionSampleSelected; }
        }

        /// <summary>
        /// Список доступных должностей членов комиссии
        /// </summary>
        public String[] AvailableCommissionPosts {
            get {
                List<string> lt = new List<string>();
                // Assumes the data set contains a table named CompetitiveCommissionPost with a
                // PostName column; a null PostName becomes an empty string.
                foreach (DataRow row in _dataSet.Tables["CompetitiveCommissionPost"].Rows)
                    lt.Add(row["PostName"].ToString());
                return lt.ToArray();
            }
        }

        #region Таблицы
        /// <summary>
        /// Члены комиссий
        /// </summary>
        public DataTable ComissionMembers {
            get { return _dataSet.ComissionMembers; }
        }

        /// <summary>
        /// Узкая рабочая группа
        /// </summary>
        public DataTable CompetitionWorkGroup {
            get { return _dataSet.CompetitionWorkGroup; }
        }


        /// <summary>
        /// Комиссии
        /// </summary>
        public DataTable ComissionSample {
            get { return _dataSet.CompetitiveComissionSample; }
        }

        /// <summary>
        /// Состав комиссии конкурса
        ///Фиксируется состав комиссии конкурса
        /// </summary>
        public DataTable ComissionSampleMembers {
            get { return _dataSet.CompetitiveComissionSampleMembers; }
        }

        /// <summary>
        /// Сессии комиссий
        /// </summary>
        public DataTable ComissionSession {
            get { return _dataSet.CompetitiveComissionSession; }
        }

        /// <summary>
        /// Состав рабочих органов/комиссии по сессиям
        /// </summary>
        public DataTable ComissionSessionMembers {
            get { return _dataSet.CompetitiveComissionSessionMembers; }
        }

        /// <summary>
        /// Пояснения к итогам конкурса
        /// </summary>
        public DataTable ComissionSessionExplanation {
            get { return _dataSet.CompetitiveComissionSessionExplanation; }
        }

        /// <summary>
        /// Представители участников конкурса
        /// </summary>
        public DataTable Representative {
            get { return _dataSet.Representative; }
        }

        /// <summary>
        /// Участники конкурса/заказа
        /// </summary>
        public DataTable Candidate {
            get { return _dataSet.Candidate; }
        }
        
        #endregion

        /// <summary>
        /// Тип конкурса
        /// </summary>
        public int CompetitionType {
            get { return _competitionType; }
        }

        /// <summary>
        /// Виды комиссий для текущего типа конкурса
        /// </summary>
        public DataView SessionTypes {
            get {
                DataView dataView = new DataView(_dataSet.SessionTypes);
                // The filter is built from the type loaded with the competition; before a
                // successful load it is -1, and the view is then expected to be empty.
                dataView.RowFilter = String.Format("Competition_Type_Id = {0}", _competitionType);
                return dataView;
            }
        }


        /// <summary>
        /// Получить данные комиссии
        /// </summary>
        public void Load() {
            DataSet ds = ServerProxyCommon.Instance.LoadFullComissionInfo(_competitionId, _authorizedAgency);
            if (ds != null) {
                // Local data is replaced only when the server returns a set; on null the previous
                // contents, including unsaved edits, stay in place.
                _dataSet.Clear();
                _dataSet.Merge(ds);
                // Expression columns are refreshed after every merge, since the merge brings in
                // fresh rows.
                UpdateExpressions();

                DataRow drCompetition = _dataSet.Competition.FindByComp_Id(_competitionId);
                if (drCompetition != null) {
                    // A missing registry number is shown as placeholder text, and a missing offer
                    // date falls back to the current time, so DateOffer never reports an empty
                    // date after a successful load.
                    _competitionCode = drCompetition.IsNull("CompCode") ? @"(реестровый номер не задан)" : (string)drCompetition["CompCode"];
                    _dateOffer = drCompetition.IsNull("DateOffer") ? DateTime.Now : (DateTime)drCompetition["DateOffer"];
                    _competitionType = (int)drCompetition["Type"];
                    _competitionName = (string)drCompetition["Comp_Name"];
                }
            }
            // The current session id is passed to the server through the extended properties; it
            // is reset on every load so stale entries do not accumulate.
            _dataSet.ExtendedProperties.Clear();
            _dataSet.ExtendedProperties.Add("comissionSession", _comissionSession);
        }
        /// <summary>
        /// Сохранить изменения в комиссии
        /// </summary>
        public void Save() {
            if (HasChanges) {
                // Refreshes the session id sent with the changes, since it may have changed since
                // Load.
                _dataSet.ExtendedProperties["comissionSession"] = _comissionSession;
                UpdateData updateData = new UpdateData(_dataSet);
                // Only the changed rows are sent; the server response is merged back so rows get
                // their server-assigned keys.
                DataSet result = ServerProxyCommon.Instance.SaveFullComissionInfo(updateData.Changes, _competitionId, _authorizedAgency);
                if (result != null) {
                    updateData.Merge(result);
                    if (result.ExtendedProperties.Contains("comissionSession")) {
                        // The server returns the session id as a string, which is parsed back and
                        // assigned through the setter so the flag and SessionSelected event
                        // update. A non-numeric value would throw here.
                        Session = int.Parse((string)result.ExtendedProperties["comissionSession"]);
                    }
                }
                // After the merge the selected commission or session may no longer exist, for
                // example if it was deleted and saved, so the flags are cleared. They are never
                // set back to true here.
                if (_dataSet.CompetitiveComissionSample.Rows.Find(_comissionSample) == null) {
                    _comissionSampleSelected = false;
                }
                if (_dataSet.CompetitiveComissionSession.Rows.Find(_comissionSession) == null) {
                    _comissionSessionSelected = false;
                }
            }
        }

        /// <summary>
        /// Загрузить состав комиссии конкурса
        /// </summary>
        public void LoadComissionSampleMember() {
            DataSet ds = ServerProxyCommon.Instance.GetComissionSampleMembers(_comissionSample);
            if (ds != null) {
                // Existing composition rows are cleared before the merge so members of a
                // previously selected commission do not remain. Rows.Clear drops them without
                // marking them deleted, so the removal is not sent on Save.
                _dataSet.CompetitiveComissionSampleMembers.Rows.Clear();
                _dataSet.Merge(ds);
                UpdateExpressions();
            }
        }

        #region Методы для Члены комиссий
        /// <summary>
        /// Добавить член комиссии
        /// </summary>
        public void ComissionMembers_Add(Object[] values) {
            _dataSet.ComissionMembers.Rows.Add(values);    
        }

        /// <summary>
        /// Добавить пустую строку для дальнейшего редактирования
        /// </summary>
        public void ComissionMembers_AddEmpty() {
            // The new row is added with column defaults and is meant to be filled in through
            // binding; it counts as a change at once.
            _dataSet.ComissionMembers.Rows.Add(_dataSet.ComissionMembers.NewRow());
        }

        /// <summary>
        /// Удалить член комиссии (по идентификатору)
        /// </summary>
        public void ComissionMembers_Del(Int32 ComissionMembers_Id) {
            RowDeleteByPrimaryKey(_dataSet.ComissionMembers, ComissionMembers_Id);
        }

        #endregion

        #region Методы для Состав комиссии конкурса 
        /// <summary>
        /// Проверить наличие записи в CompetitiveComissionSampleMembers
        /// </summary>
        public bool CompetitiveComissionSampleMembers_Check(params Object[] values) {
            // A null search result means no such row exists, so true here means "free to add", not
            // "found". A matching row that was marked deleted is restored instead, and false tells
            // the caller not to add a duplicate; the net effect is that re-adding a removed member
            // undoes the removal.
            DataRow dr = FK_Rows_Search(_dataSet.CompetitiveComissionSampleMembers, values);
            if (dr == null) {
                return true;
            }
            if (dr.RowState == DataRowState.Deleted) {
                dr.RejectChanges();
            }
            return false;
        }

        /// <summary>
        /// Добавить участника комиссии в состав заседания
        /// </summary> 
        public void CompetitiveComissionSampleMembers_Add(params Object[] values) {
            if (CompetitiveComissionSampleMembers_Check(values)) {
                _dataSet.CompetitiveComissionSampleMembers.Rows.Add(values);    
            }
        }

        /// <summary>
        /// Удалить участника комиссии из состава комиссии конкурса (по идентификатору)
        /// </summary>
        public void CompetitiveComissionSampleMembers_Del(Int32 CompComsSampleMembers_Id) {
            RowDeleteByPrimaryKey(_dataSet.CompetitiveComissionSampleMembers, CompComsSampleMembers_Id);
        }
        #endregion

        #region Методы для Узкая рабочая группа 
        /// <summary>
        /// Проверить наличие записи в CompetitionWorkGroup
        /// </summary>
        public bool CompetitionWorkGroup_Check(params Object[] values) {
            DataRow dr = FK_Rows_Search(_dataSet.CompetitionWorkGroup, values);
            if (dr == null) {
                return true;
            }
            if (dr.RowState == DataRowState.Deleted) {
                dr.RejectChanges();
            }
            return false;
        }

        /// <summary>
        /// Добавить член узкой рабочей группы
        /// </summary>
        public void CompetitionWorkGroup_Add(params Object[] values) {
            // No duplicate check here, unlike the other member tables; callers are expected to
            // call CompetitionWorkGroup_Check first.
            _dataSet.CompetitionWorkGroup.Rows.Add(values);    
        }

        /// <summary>
        /// Удалить член узкой рабочей группы (по идентификатору)
        /// </summary>
        public void CompetitionWorkGroup_Del(Int32 CompetitionWorkGroup_Id) {
            RowDeleteByPrimaryKey(_dataSet.CompetitionWorkGroup, CompetitionWorkGroup_Id);
        }
        #endregion
        #region Методы для Представители участника конкурса 
         /// <summary>
        /// Добавить представителя участника конкурса
        /// </summary>
        public void Representative_Add(params Object[] values) {
            _dataSet.Representative.Rows.Add(values);    
        }

        /// <summary>
        /// Удалить представителя участника конкурса (по идентификатору)
        /// </summary>
        public void Representative_Del(Int32 Representative_Id) {
            RowDeleteByPrimaryKey(_dataSet.Representative, Representative_Id);
        }
        #endregion
       
        #region Методы для Состав рабочих органов/комиссии по сессиям 
        /// <summary>
        /// Проверить наличие записи в CompetitiveComissionSessionMembers
        /// </summary>
        public bool CompetitiveComissionSessionMembers_Check(params Object[] values) {
            // Unlike the other checks, this looks up by primary key, so values must be the full
            // key: session id first, then member id.
            DataRow dr = _dataSet.CompetitiveComissionSessionMembers.Rows.Find(values);
            if (dr == null) {
                return true;
            }
            if (dr.RowState == DataRowState.Deleted) {
                dr.RejectChanges();
            }
            return false;
        }

        /// <summary>
        /// Добавить участника комиссии в состав заседания
        /// </summary>
        public void CompetitiveComissionSessionMembers_Add(Int32 comissionSession, Int32 memberId) {
            Object[] values = new object[]{ comissionSession, memberId };
            if (CompetitiveComissionSessionMembers_Check(values)) {
                _dataSet.CompetitiveComissionSessionMembers.Rows.Add(values);
            }
        }
         /// <summary>
        /// Добавить участника комиссии в состав заседания
        /// </summary>
        public void CompetitiveComissionSessionMembers_Add(Int32 memberId) {
            // Uses the currently selected session even when SessionIsSelected is false, so the
            // caller must select a session first.
            Object[] values = new object[]{ _comissionSession, memberId };
            if (CompetitiveComissionSessionMembers_Check(values)) {
                _dataSet.CompetitiveComissionSessionMembers.Rows.Add(values);    
            }
        }

        /// <summary>
        /// Удалить участника комиссии из состава заседания комиссии (по идентификатору)
        /// </summary>
        public void CompetitiveComissionSessionMembers_Del(Int32 Session_Id, Int32 CompetitionWorkGroup_Id) {
            RowDeleteByPrimaryKey(_dataSet.CompetitiveComissionSessionMembers, Session_Id, CompetitionWorkGroup_Id);
        }
        #endregion

        #region Методы для Пояснения к итогам конкурса
        /// <summary>
        /// Добавить пояснение к итогам конкурса
        /// </summary>
        public void CompetitiveComissionSessionExplanation_Add(params Object[] values) {
            _dataSet.CompetitiveComissionSessionExplanation.Rows.Add(values);    
        }

        /// <summary>
        /// Удалить пояснение к итогам конкурса (по идентификатору)
        /// </summary>
        public void CompetitiveComissionSessionExplanation_Del(Int32 Explanation_Id) {
            RowDeleteByPrimaryKey(_dataSet.CompetitiveComissionSessionExplanation, Explanation_Id);
        }
      
        #endregion

        #region Вспомогательные методы
        /// <summary>
        /// Поиск записи в таблице dt по значениям столбцов внешних ключей.
        /// </summary>
        /// <param name="dt">DataTable - текущая таблица DataTable в которой содержится строка</param>
        /// <param name="values">значения столбцов строки</param>
        private DataRow FK_Rows_Search(DataTable dt, params Object[] values) {
            // Builds a filter only from columns that take part in parent relations and whose
            // ordinal falls inside values, so values must be given in table column order. Example:
            // with two relation columns at ordinals 1 and 2 and values {0, 5, 7}, the filter is
            // "(col1 = 5) AND (col2 = 7)". If no column qualifies, the filter is empty and Select
            // returns every row, so the first row of a non-empty table is returned.
            StringBuilder sb = new StringBuilder();
            foreach (DataRelation relation in dt.ParentRelations) {
                foreach (DataColumn dc in relation.ChildColumns) {
                    if (dc.Ordinal < values.Length) {
                        if (sb.Length > 0) {
                            sb.Append(" AND ");
                        }
                        // Values are written into the expression with their default string form
                        // and no quoting, so this search suits numeric key columns.
                        sb.AppendFormat("({0} = {1})", dc.ColumnName, values[dc.Ordinal]);
                    }
                }
            }
            // Select by default skips rows in the Deleted state, so those are searched next for the
            // RejectChanges branch in the callers.
            DataRow[] parentRows = dt.Select(sb.ToString());
            if (parentRows.Length == 0) {
                parentRows = dt.Select(sb.ToString(), string.Empty, DataViewRowState.Deleted);
            }
            if (parentRows.Length > 0) {
                return parentRows[0];
            } else {
                return null;
            }
        }

        /// <summary>
        /// Удалить строку по первичному ключу (согласно схеме базы данных в DataSet)
        /// </summary>
        /// <param name="dt">таблица данных</param>
        /// <param name="keys">значения первичных ключей</param>
        private void RowDeleteByPrimaryKey(DataTable dt, params Object[] keys) {
            DataRow dr = dt.Rows.Find(keys);
            if (dr != null) {
                // A row added since the last load or save has no server counterpart, so it is
                // removed outright; Delete would leave it marking nothing to send. Rows that
                // already existed are only marked deleted so the deletion reaches the server on
                // Save.
                if (dr.RowState == DataRowState.Added) {
                    dr.Table.Rows.Remove(dr);
                } else {
                    dr.Delete();
                }
            }
        }          
        #endregion  
        /// <summary>
        /// Вызов UpdateExpressions 
        /// </summary>
        public void UpdateExpressions() {
            Utils.UpdateExpressions(_dataSet);
        }

        /// <summary>
        /// Признак наличия внесенных (неподтвержденных) изменений
        /// </summary>
        public Boolean HasChanges {
            get { return _dataSet.HasChanges(); }
        }
       
        /// <summary>
        /// Отмена внесенных (неподтвержденных) изменений
        /// </summary>
        public void RejectChanges() {
            // Discards all unsaved edits across every table; the selected session and commission
            // ids are not reset.
            _dataSet.RejectChanges();
        }

    }
}
