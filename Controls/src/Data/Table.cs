/*
 * Pairs a DataTable with an array of Column descriptions; a DataView is first copied into a new
 * standalone table through ToTable.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Velvotra.Data
{
    public class Table
    {
        #region Properties

        public DataTable DataTable
        {
            get { return dataTable; }
        }

        public Column[] Columns
        {
            get { return columns; }
        }

        #endregion

        #region Fields

        DataTable dataTable;
        Column[] columns;

        #endregion

        #region Methods

        /// <summary>
        /// Builds a new array one longer each call and puts col last, so three columns become four
        /// with col at index 3. It fails if the array is null and does not set col.Index.
        /// </summary>
        public void AddColumn(Column col)
        {
            Column[] c = new Column[columns.Length + 1];
            columns.CopyTo(c, 0);
            c[columns.Length] = col;
            columns = c;
        }

        #endregion

        #region Constructors

        public Table(DataTable dataTable, Column[] columns)
        {
            this.dataTable = dataTable;
            this.columns = columns;
        }

        public Table(DataView dataView, Column[] columns)
        {
            dataTable = dataView.ToTable();
            this.columns = columns;
        }

        #endregion
    }
}
