/*
 * Holds one commission-sample data set on the client: it loads tables from the server proxy,
 * exposes them to the UI, tracks the current sample id and sends pending changes back. Load and
 * Save split each member's Name on spaces into LastName, FirstName and Patronymic columns, and
 * Save first rebuilds Name from those parts so edits to them reach the server. The current id
 * travels in the set's ExtendedProperties under "comissionSample", and the server can send back a
 * different id the same way. The delete helper removes rows added since the last accept outright
 * and marks the rest deleted.
 */
using System;
using System.Data;
using System.Text;
using Velvotra.DataSets;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
public class ComissionSamplesClass
    {
        #region Fields

		/// <summary>
		/// Single store that every property and helper reads and writes; Load clears it and refills
		/// it by merging.
		/// </summary>
		ComissionDS _dataSet;
		/// <summary>
		/// Passed to every server call; stays null when the parameterless constructor is used.
		/// </summary>
		System.Nullable<Int32> _authorizedAgency;
        int _comissionSampleId;
		/// <summary>
		/// True only if the id last set through Sample matched a CompetitiveComissionSample row at
		/// that moment; Load does not recompute it, and Save can only reset it to false.
		/// </summary>
		private bool _comissionSampleSelected;
        
        #endregion

        #region Constructors

        public ComissionSamplesClass()
		{
			_dataSet = new ComissionDS();
        }
        public ComissionSamplesClass(System.Nullable<Int32> authorizedAgency)
        {
            _dataSet = new ComissionDS();
            _authorizedAgency = authorizedAgency;
        }
		#endregion
		
        #region Get/Set Properties

		public int Sample
        {
            get { return _comissionSampleId; }
            set
            {
                _comissionSampleId = value;
                // Find looks the id up by primary key, so setting Sample while the table is still
                // empty leaves the flag false even if a later Load brings that row.
                _comissionSampleSelected = _dataSet.CompetitiveComissionSample.Rows.Find(_comissionSampleId) != null;
            }
        }

		public DataRow SampleRow
		{
			// Returns null when no sample row has the current id.
			get { return _dataSet.CompetitiveComissionSample.Rows.Find(_comissionSampleId); }
		}

		public bool SampleIsSelected
		{
			get { return _comissionSampleSelected; }
		}


        public void UpdateExpressions()
        {
            Velvotra.Common.Utils.UpdateExpressions(_dataSet);
        }

		public bool HasChanges { get { return _dataSet.HasChanges(); } }

        #endregion
		
        public DataTable ComissionMembers
        {
            get { return _dataSet.ComissionMembers; }
        }

        public DataTable Customers
        {
            get 
            {
                // Customers is not a typed table; it exists only if merged server data brought it
                // in, since Merge adds unknown tables to the schema.
                if (_dataSet.Tables.Contains("Customers"))
                    return _dataSet.Tables["Customers"];
                else
                    return null;
            }
        }

        public DataTable CompetitiveComissionSample
        {
            get { return _dataSet.CompetitiveComissionSample; }
        }

        public DataTable CompetitiveComissionSampleMembers
        {
            get { return _dataSet.CompetitiveComissionSampleMembers; }
        }

		public DataTable AvailibleUsers
		{
			get
			{
                if (_dataSet.Tables.Contains("AvailibleUsers"))
                    return _dataSet.Tables["AvailibleUsers"];
                else
                    return null;
			}
			// Only a table named exactly "AvailibleUsers" is added; any other table is ignored
			// without error.
			set
			{
                if (value.TableName == "AvailibleUsers")
                    _dataSet.Tables.Add(value);
			}
		}

		

        #region Data Retrieval Methods

        public void Load()
        {
            // Clearing first keeps rows of a previously loaded sample from surviving the merge.
            _dataSet.Clear();
            DataSet tmpDataSet = ServerProxyCommon.Instance.GetComissionSamplesData(_comissionSampleId, _authorizedAgency);
            
            if (tmpDataSet != null)
            {
                if (tmpDataSet.Tables.Contains("ComissionMembers"))
                {
                    // Name parts are added as plain string columns so the split below can write
                    // into them.
                    if (!tmpDataSet.Tables["ComissionMembers"].Columns.Contains("LastName"))
                    {
                        tmpDataSet.Tables["ComissionMembers"].Columns.Add("LastName");
                    }
                    if (!tmpDataSet.Tables["ComissionMembers"].Columns.Contains("FirstName"))
                    {
                        tmpDataSet.Tables["ComissionMembers"].Columns.Add("FirstName");
                    }
                    if (!tmpDataSet.Tables["ComissionMembers"].Columns.Contains("Patronymic"))
                    {
                        tmpDataSet.Tables["ComissionMembers"].Columns.Add("Patronymic");
                    }
                    foreach (DataRow row in tmpDataSet.Tables["ComissionMembers"].Rows)
                    {
                        if (row["Name"] != null)
                        {
                            // "A B C" gives LastName "A", FirstName "B", Patronymic "C"; "A B"
                            // leaves Patronymic empty; words after the third are dropped. A DBNull
                            // Name is not null, so it yields one empty part and empty columns.
                            string[] splitedName = row["Name"].ToString().Split(' ');
                            row["LastName"] = (splitedName.Length > 0)? splitedName[0] : string.Empty;
                            row["FirstName"] = (splitedName.Length > 1) ? splitedName[1] : string.Empty;
                            row["Patronymic"] = (splitedName.Length > 2) ? splitedName[2] : string.Empty;
                        }
                    }
                    // Accepting here makes the filled-in name columns count as loaded data, not as
                    // user edits, so HasChanges stays false after Load.
                    tmpDataSet.AcceptChanges();
                }
                _dataSet.Merge(tmpDataSet);
                Velvotra.Common.Utils.UpdateExpressions(_dataSet);
            }
            // Set even when the server returned nothing, so the set always carries the id it was
            // loaded for.
            _dataSet.ExtendedProperties.Clear();
            _dataSet.ExtendedProperties.Add("comissionSample", _comissionSampleId);
        }

		public void LoadComissionSampleMember()
		{
			// Only the members table is emptied; other tables keep their rows.
			_dataSet.CompetitiveComissionSampleMembers.Rows.Clear();
			DataSet tmpDataSet = ServerProxyCommon.Instance.GetComissionSampleMembers(_comissionSampleId);
            _dataSet.Merge(tmpDataSet);
            Velvotra.Common.Utils.UpdateExpressions(_dataSet);
		}

		public void Save()
        {
            // Without pending changes nothing is sent and the selection flag is left alone.
            if (_dataSet.HasChanges())
			{
                foreach (DataRow row in _dataSet.ComissionMembers.Rows)
                {
                    // Deleted rows are skipped because reading their current values throws. Name
                    // is rewritten only when it differs, after trimming, from the joined parts,
                    // e.g. parts "A", "B", "C" under Name "A X C" become "A B C".
                    if (row.RowState != DataRowState.Deleted && row["LastName"] != null && row["FirstName"] != null && row["Patronymic"] != null && row["Name"].ToString().Trim() != (row["LastName"].ToString().Trim() + " " + row["FirstName"].ToString().Trim() + " " + row["Patronymic"].ToString().Trim()))
                        row["Name"] = row["LastName"].ToString().Trim() + " " + row["FirstName"].ToString().Trim() + " " + row["Patronymic"].ToString().Trim();
                }
                
                // Refreshed in case Sample changed after Load.
                _dataSet.ExtendedProperties["comissionSample"] = _comissionSampleId;
                
                UpdateData updateData = new UpdateData(_dataSet);
                DataSet tmpDataSet = ServerProxyCommon.Instance.UpdateComissionSamplesData(updateData.Changes, _comissionSampleId, _authorizedAgency);
				if (tmpDataSet != null)
				{

                    // Returned member rows get the same split as in Load, so merged rows carry
                    // filled name columns.
                    if (tmpDataSet.Tables.Contains("ComissionMembers"))
                    {
                        if (!tmpDataSet.Tables["ComissionMembers"].Columns.Contains("LastName"))
                        {
                            tmpDataSet.Tables["ComissionMembers"].Columns.Add("LastName");
                        }
                        if (!tmpDataSet.Tables["ComissionMembers"].Columns.Contains("FirstName"))
                        {
                            tmpDataSet.Tables["ComissionMembers"].Columns.Add("FirstName");
                        }
                        if (!tmpDataSet.Tables["ComissionMembers"].Columns.Contains("Patronymic"))
                        {
                            tmpDataSet.Tables["ComissionMembers"].Columns.Add("Patronymic");
                        }
                        foreach (DataRow row in tmpDataSet.Tables["ComissionMembers"].Rows)
                        {
                            if (row["Name"] != null)
                            {
                                string[] splitedName = row["Name"].ToString().Split(' ');
                                row["LastName"] = (splitedName.Length > 0) ? splitedName[0] : string.Empty;
                                row["FirstName"] = (splitedName.Length > 1) ? splitedName[1] : string.Empty;
                                row["Patronymic"] = (splitedName.Length > 2) ? splitedName[2] : string.Empty;
                            }
                        }
                        tmpDataSet.AcceptChanges();
                    }


					if (tmpDataSet.ExtendedProperties.Contains("comissionSample"))
					{
						// The server sends the id as a string; it replaces the current id, e.g.
						// after a new sample is stored. The property is cleared before the reply
						// is merged.
						_comissionSampleId = Int32.Parse((string)tmpDataSet.ExtendedProperties["comissionSample"]);
						tmpDataSet.ExtendedProperties.Clear();
					}
					updateData.Merge(tmpDataSet);
				}
				// Only clears the flag; it is never set true here, so the caller must set Sample
				// again to mark a newly found sample as selected.
				if (_dataSet.CompetitiveComissionSample.Rows.Find(_comissionSampleId) == null)
					_comissionSampleSelected = false;
             }
        }

        #endregion

        #region ComissionMembers Helper Methods

        public void ComissionMembers_Add(object[] values)
        {
            // Values must follow the table's column order; constraint violations surface as
            // exceptions from Rows.Add.
            _dataSet.ComissionMembers.Rows.Add(values);
        }

        public void ComissionMembers_AddEmpty()
        {
            _dataSet.ComissionMembers.Rows.Add(_dataSet.ComissionMembers.NewRow());
        }

        public void ComissionMembers_Del(int ComissionMembers_Id)
        {
            RowDeleteByPrimaryKey(_dataSet.ComissionMembers,
                ComissionMembers_Id);
        }
        
        #endregion

		#region CompetitiveComissionSampleMembers Helper Methods

        /// <summary>
        /// Returns true when no row with the same foreign-key values exists. If the match is a
        /// deleted row, RejectChanges restores it and false is returned, so re-adding a removed
        /// member revives its original row instead of creating a duplicate.
        /// </summary>
        public bool CompetitiveComissionSampleMembers_Check(params object[] values)
        {
			DataRow duplicateRow = ForeightKeyRowsSearch(_dataSet.CompetitiveComissionSampleMembers, values);
			if (duplicateRow == null)
			{
				return true;
			}
			else
			{
				if (duplicateRow.RowState == DataRowState.Deleted)
				{
					duplicateRow.RejectChanges();
				}
				return false;
			}
        }

        public void CompetitiveComissionSampleMembers_Add(params object[] values)
        {
			// When the check fails nothing is added; a deleted duplicate has already been restored
			// by the check.
			if (CompetitiveComissionSampleMembers_Check(values))
			{
				this._dataSet.CompetitiveComissionSampleMembers.Rows.Add(values);
			}
        }

		public void CompetitiveComissionSampleMembers_Del(int CompComsSampleMembers_Id)
        {
			RowDeleteByPrimaryKey(_dataSet.CompetitiveComissionSampleMembers, 
				CompComsSampleMembers_Id);
        }

        #endregion

        #region Help Methods

        /// <summary>
        /// An Added row has no server copy, so it is dropped entirely; other rows are marked
        /// Deleted so the change set carries the deletion. A key with no row does nothing.
        /// </summary>
        private void RowDeleteByPrimaryKey(DataTable dt, params object[] keys)
        {
            DataRow foundRow = dt.Rows.Find(keys);
            if (foundRow != null)
            {
                if (foundRow.RowState == DataRowState.Added)
                {
                    foundRow.Table.Rows.Remove(foundRow);
                }
                else
                {
                    foundRow.Delete();
                }
            }
        }


        /// <summary>
        /// Builds a filter from the child columns of every parent relation, taking each value by
        /// the column's ordinal: child columns at ordinals 1 and 2 with values {x, 5, 7} give
        /// "(ColA = 5) AND (ColB = 7)". Columns past the end of values are skipped, and an empty
        /// filter matches every current row.
        /// </summary>
        private DataRow ForeightKeyRowsSearch(DataTable dt, params object[] values)
        {
            StringBuilder FilterExpression = new StringBuilder();

            foreach (DataRelation rel in dt.ParentRelations)
            {
                foreach (DataColumn col in rel.ChildColumns)
                {
                    if (col.Ordinal < values.Length)
                    {
                        if (FilterExpression.Length > 0)
                        {
                            FilterExpression.Append(" AND ");
                        }
                        FilterExpression.AppendFormat("({0} = {1})", col.ColumnName, values[col.Ordinal]);
                    }
                }
            }

            DataRow[] rows = dt.Select(FilterExpression.ToString());
            if (rows.Length == 0)
            {
                // Deleted rows are searched only when no live row matches, so a live match always
                // wins.
                rows = dt.Select(FilterExpression.ToString(), string.Empty, DataViewRowState.Deleted);
            }

            return (rows.Length == 0) ? null : rows[0];
        }

        #endregion

    }
}
