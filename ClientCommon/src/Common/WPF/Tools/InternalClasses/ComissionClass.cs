/*
 * Keeps one competition's data in an in-memory typed DataSet, loads and saves it through
 * ServerProxyCommon, and exposes its tables for binding. The constructors that take a competition
 * id call Load, which replaces the rows and reads the competition's code, name, offer date and
 * type. Callers then change rows through the _Add, _Check and _Del methods and call Save, which
 * sends only the pending changes and merges the server's answer back. The chosen session and
 * sample are held as ids, with flags telling whether matching rows exist, and setting either one
 * raises an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velvotra.DataSets;
using System.Data;

namespace Velvotra.Common.WPF.Tools.InternalClasses
{
    public class ComissionClass
    {
        /// <summary>
        /// Load and LoadComissionSampleMember clear rows and merge into this one instance rather
        /// than replacing it, so the DataTables returned by the properties stay the same objects.
        /// </summary>
        private ComissionDS _dataSet;

        int _competitionId;
        string _competitionCode = string.Empty;
        string _competitionName = string.Empty;
        int _comissionSession;
        bool _comissionSessionSelected;
        int _comissionSample;
        bool _comissionSampleSelected;
        /// <summary>
        /// Nullable; Load and Save pass it to the server unchanged.
        /// </summary>
        int? _authorizedAgency;
        DateTime _dateOffer;
        /// <summary>
        /// Stays -1 until Load finds the competition row, so before that SessionTypes filters on
        /// -1.
        /// </summary>
        int _competitionType = -1;

        public event EventHandler SessionSelected;
        public event EventHandler SampleSelected;

        public ComissionClass()
        {
            _dataSet = new ComissionDS();
        }

        public ComissionClass(int competition)
            : this()
        {
            _competitionId = competition;
            // Constructing the object therefore already calls the server.
            Load();
        }

        public ComissionClass(int competition, int? authorizedAgency)
            : this()
        {
            _competitionId = competition;
            _authorizedAgency = authorizedAgency;
            Load();
        }

        #region Properties

        public int CompetitionId
        {
            get { return _competitionId; }
        }

        public string CompetitionCode
        {
            get { return _competitionCode; }
        }

        public string CompetitionName
        {
            get { return _competitionName; }
        }

        public DateTime DateOffer
        {
            get { return _dateOffer; }
        }

        public int Session
        {
            get { return _comissionSession; }
            set
            {
                _comissionSession = value;
                // The flag records whether a session row with this primary key exists. The event
                // fires either way, even for an id that is not in the table or is unchanged.
                _comissionSessionSelected = (_dataSet.CompetitiveComissionSession.Rows.Find(_comissionSession) != null) ? true : false;
                if (SessionSelected != null)
                {
                    SessionSelected(this, new EventArgs());
                }
            }
        }

        public DataRow SessionRow
        {
            get
            {
                // Looked up on every read, so it returns null once the row is gone or when the id
                // matches no row.
                return _dataSet.CompetitiveComissionSession.Rows.Find(_comissionSession);
            }
        }

        public Boolean SessionIsSelected
        {
            get { return _comissionSessionSelected; }
        }

        public int Sample
        {
            get { return _comissionSample; }
            set
            {
                _comissionSample = value;
                // Works like Session: the flag comes from a primary-key lookup, and SampleSelected
                // is raised regardless of the result.
                _comissionSampleSelected = (_dataSet.CompetitiveComissionSample.Rows.Find(_comissionSample) != null) ? true : false;
                if (SampleSelected != null)
                {
                    SampleSelected(this, new EventArgs());
                }
            }
        }

        public DataRow SampleRow
        {
            get
            {
                return _dataSet.CompetitiveComissionSample.Rows.Find(_comissionSample);
            }
        }

        public Boolean SampleIsSelected
        {
            get { return _comissionSampleSelected; }
        }

        public String[] AvailableCommissionPosts
        {
            get
            {
                List<string> posts = new List<string>();

                // Reads the table by name and takes PostName from every row in table order; an
                // empty table gives an empty array.
                foreach (DataRow row in _dataSet.Tables["CompetitiveCommissionPost"].Rows)
                {
                    posts.Add(row["PostName"].ToString());
                }

                return posts.ToArray();
            }
        }

        public DataTable ComissionMembers
        {
            get
            {
                return _dataSet.ComissionMembers;
            }
        }

        public DataTable CompetitionWorkGroup
        {
            get
            {
                return _dataSet.CompetitionWorkGroup;
            }
        }

        public DataTable ComissionSample
        {
            get
            {
                return _dataSet.CompetitiveComissionSample;
            }
        }

        public DataTable ComissionSampleMembers
        {
            get
            {
                return _dataSet.CompetitiveComissionSampleMembers;
            }
        }

        public DataTable ComissionSession
        {
            get
            {
                return _dataSet.CompetitiveComissionSession;
            }
        }

        public DataTable ComissionSessionMembers
        {
            get
            {
                return _dataSet.CompetitiveComissionSessionMembers;
            }
        }

        public DataTable ComissionSessionExplanation
        {
            get
            {
                return _dataSet.CompetitiveComissionSessionExplanation;
            }
        }

        public DataTable Representative
        {
            get
            {
                return _dataSet.Representative;
            }
        }

        public DataTable Candidate
        {
            get
            {
                return _dataSet.Candidate;
            }
        }

        public int CompetitionType
        {
            get
            {
                return _competitionType;
            }
        }

        public DataView SessionTypes
        {
            // Builds a new view on each read. With _competitionType equal to 3, the filter is
            // "Competition_Type_Id = 3".
            get { return new DataView(_dataSet.SessionTypes) { RowFilter = string.Format("Competition_Type_Id = {0}", _competitionType) }; }
        }

        #endregion

        #region Public

        public void Load()
        {
            DataSet tempData = ServerProxyCommon.Instance.LoadFullComissionInfo(_competitionId, _authorizedAgency);
            if (tempData != null)
            {
                // Rows are cleared only when the server returned data, so a null result keeps the
                // previous rows.
                _dataSet.Clear();
                _dataSet.Merge(tempData);

                UpdateExpressions();
                DataRow compRow = _dataSet.Competition.FindByComp_Id(_competitionId);
                if (compRow != null)
                {
                    // A null code becomes a fixed placeholder text and a null offer date becomes
                    // the current time. Type and Comp_Name are cast directly, so they must not be
                    // null.
                    _competitionCode = (compRow.IsNull("CompCode")) ? "(реестровый номер не задан)" : (string)compRow["CompCode"];
                    _dateOffer = (compRow.IsNull("DateOffer")) ? DateTime.Now : (DateTime)compRow["DateOffer"];
                    _competitionType = (int)compRow["Type"];
                    _competitionName = (string)compRow["Comp_Name"];
                }
            }
            // Runs even when the load returned null, so afterwards the set carries exactly one
            // comissionSession property holding the current session id.
            _dataSet.ExtendedProperties.Clear();
            _dataSet.ExtendedProperties.Add("comissionSession", _comissionSession);
        }


        public void Save()
        {
            // With no pending changes, nothing is sent to the server.
            if (HasChanges)
            {
                // Refreshes the comissionSession property with the current session before the
                // changes are taken.
                _dataSet.ExtendedProperties["comissionSession"] = _comissionSession;
                UpdateData updateData = new UpdateData(_dataSet);
                DataSet tempData = ServerProxyCommon.Instance.SaveFullComissionInfo(updateData.Changes, _competitionId, _authorizedAgency);
                if (tempData != null)
                {
                    updateData.Merge(tempData);
                    if (tempData.ExtendedProperties.Contains("comissionSession"))
                    {
                        // The returned property is read as a string and parsed. Assigning through
                        // Session re-evaluates the flag and raises SessionSelected.
                        this.Session = int.Parse((string)tempData.ExtendedProperties["comissionSession"]);
                    }
                }
                // After the merge, the chosen sample or session may no longer exist, so its flag
                // is cleared. The flags are never set back to true here.
                if (_dataSet.CompetitiveComissionSample.Rows.Find(_comissionSample) == null)
                {
                    _comissionSampleSelected = false;
                }
                if (_dataSet.CompetitiveComissionSession.Rows.Find(_comissionSession) == null)
                {
                    _comissionSessionSelected = false;
                }
            }
        }


        public void LoadComissionSampleMember()
        {

            DataSet tempData = ServerProxyCommon.Instance.GetComissionSampleMembers(_comissionSample);
            if (tempData != null)
            {
                // Rows.Clear drops the old member rows without marking them Deleted, so the reload
                // produces no deletion changes for them.
                _dataSet.CompetitiveComissionSampleMembers.Rows.Clear();
                _dataSet.Merge(tempData);
                UpdateExpressions();
            }
        }


        public void ComissionMembers_Add(object[] values)
        {
            // values must follow the table's column order; a key or constraint clash throws from
            // Rows.Add.
            _dataSet.ComissionMembers.Rows.Add(values);
        }


        public void ComissionMembers_AddEmpty()
        {
            // NewRow fills in the column defaults, and the row is added with the Added state.
            _dataSet.ComissionMembers.Rows.Add(_dataSet.ComissionMembers.NewRow());
        }


        public void ComissionMembers_Del(int ComissionMembers_Id)
        {
            RowDeleteByPrimaryKey(
                _dataSet.ComissionMembers
                , ComissionMembers_Id
                );
        }


        public Boolean CompetitiveComissionSampleMembers_Check(params object[] values)
        {
            // Matches on the foreign-key columns only, not on the primary key.
            DataRow FK_Row = FK_Rows_Search(_dataSet.CompetitiveComissionSampleMembers, values);
            if (FK_Row == null)
            {
                return true;
            }
            else
            {
                // A match that is already Deleted means the same link is being added again. The
                // deletion is undone and false is returned, so the caller adds nothing and the
                // original row comes back instead of a duplicate.
                if (FK_Row.RowState == DataRowState.Deleted)
                {
                    FK_Row.RejectChanges();
                }
                return false;
            }
        }


        public void CompetitiveComissionSampleMembers_Add(params object[] values)
        {
            if (CompetitiveComissionSampleMembers_Check(values))
            {
                _dataSet.CompetitiveComissionSampleMembers.Rows.Add(values);
            }
        }


        public void CompetitiveComissionSampleMembers_Del(int CompComsSampleMembers_Id)
        {
            RowDeleteByPrimaryKey(
                _dataSet.CompetitiveComissionSampleMembers
                , CompComsSampleMembers_Id
                );
        }


        public Boolean CompetitionWorkGroup_Check(params object[] values)
        {
            DataRow FK_Row = FK_Rows_Search(_dataSet.CompetitionWorkGroup, values);
            if (FK_Row == null)
            {
                return true;
            }
            else
            {
                if (FK_Row.RowState == DataRowState.Deleted)
                {
                    FK_Row.RejectChanges();
                }
                return false;
            }
        }


        public void CompetitionWorkGroup_Add(params object[] values)
        {
            _dataSet.CompetitionWorkGroup.Rows.Add(values);
        }


        public void CompetitionWorkGroup_Del(int CompetitionWorkGroup_Id)
        {
            RowDeleteByPrimaryKey(
                _dataSet.CompetitionWorkGroup
                , CompetitionWorkGroup_Id
                );
        }


        public void Representative_Add(params object[] values)
        {
            _dataSet.Representative.Rows.Add(values);
        }


        public void Representative_Del(int Representative_Id)
        {
            RowDeleteByPrimaryKey(
                _dataSet.Representative
                , Representative_Id
                );
        }


        public Boolean CompetitiveComissionSessionMembers_Check(params object[] values)
        {
            // Unlike the other checks, this one searches by primary key, so values must be the
            // full key in key order.
            DataRow FK_Row = _dataSet.CompetitiveComissionSessionMembers.Rows.Find(values);
            if (FK_Row == null)
            {
                return true;
            }
            else
            {
                if (FK_Row.RowState == DataRowState.Deleted)
                {
                    FK_Row.RejectChanges();
                }
                return false;
            }
        }


        public void CompetitiveComissionSessionMembers_Add(int memberId)
        {
            // Uses the currently selected session, so Session has to be set first.
            object[] values = new object[] { _comissionSession, memberId };
            if (CompetitiveComissionSessionMembers_Check(values))
            {
                _dataSet.CompetitiveComissionSessionMembers.Rows.Add(values);
            }
        }


        public void CompetitiveComissionSessionMembers_Add(int comissionSession, int memberId)
        {
            object[] values = new object[] { comissionSession, memberId };
            if (CompetitiveComissionSessionMembers_Check(values))
            {
                _dataSet.CompetitiveComissionSessionMembers.Rows.Add(values);
            }
        }


        public void CompetitiveComissionSessionMembers_Del(int Session_Id, int CompetitionWorkGroup_Id)
        {
            RowDeleteByPrimaryKey(
                _dataSet.CompetitiveComissionSessionMembers
                , Session_Id, CompetitionWorkGroup_Id
                );
        }


        public void CompetitiveComissionSessionExplanation_Add(params object[] values)
        {
            _dataSet.CompetitiveComissionSessionExplanation.Rows.Add(values);
        }


        public void CompetitiveComissionSessionExplanation_Del(int Explanation_Id)
        {
            RowDeleteByPrimaryKey(
                _dataSet.CompetitiveComissionSessionExplanation
                , Explanation_Id
                );
        }

        #endregion Public

        #region Private

        private DataRow FK_Rows_Search(DataTable dt, params Object[] values)
        {
            StringBuilder FK_Filter = new StringBuilder();

            // Builds an AND filter over every child column of every parent relation, taking the
            // value at that column's ordinal in values. For example, values {0, 7, 12} with child
            // columns A and B at ordinals 1 and 2 give "(A = 7) AND (B = 12)". Columns whose
            // ordinal is past the end of values are skipped.
            foreach (DataRelation FK in dt.ParentRelations)
            {
                foreach (DataColumn FK_Col in FK.ChildColumns)
                {
                    if (FK_Col.Ordinal < values.Length)
                    {
                        if (FK_Filter.Length > 0)
                        {
                            FK_Filter.Append(" AND ");
                        }
                        FK_Filter.AppendFormat("({0} = {1})", FK_Col.ColumnName, values[FK_Col.Ordinal]);
                    }
                }
            }
            DataRow[] rows = dt.Select(FK_Filter.ToString());
            if (rows.Length == 0)
            {
                // When no current row matches, the deleted rows are searched too, so that a
                // removed link can be found and restored.
                rows = dt.Select(FK_Filter.ToString(), string.Empty, DataViewRowState.Deleted);
            }
            if (rows.Length == 0)
            {
                return null;
            }
            else
            {
                return rows[0];
            }
        }


        private void RowDeleteByPrimaryKey(DataTable dt, params Object[] keys)
        {
            DataRow row = dt.Rows.Find(keys);
            if (row != null)
            {
                // A row added since the last load or save is removed outright, because it has
                // nothing to delete on the server. A stored row is marked Deleted so that Save
                // sends its removal. A key that matches no row is ignored.
                if (row.RowState == DataRowState.Added)
                {
                    row.Table.Rows.Remove(row);
                }
                else
                {
                    row.Delete();
                }
            }
        }

        #endregion Private

        #region Хэлперы

        public void UpdateExpressions() { Velvotra.Common.Utils.UpdateExpressions(_dataSet); }
        /// <summary>
        /// True while any table has added, modified or deleted rows; Save uses it to decide whether
        /// to call the server at all.
        /// </summary>
        public Boolean HasChanges { get { return _dataSet.HasChanges(); } }
        public void RejectChanges() { _dataSet.RejectChanges(); }

        #endregion

    }
}
