/*
 * Wraps agency data in properties that WPF bindings can watch: setting the table or the extra data
 * set raises PropertyChanged. AreaData builds a view of the data set's "Area" table. Before it
 * returns that view, it makes sure the first row is a placeholder row with Area_Id 0.
 */
using System.Data;
using System.ComponentModel;

namespace Velvotra.Common.WPF.Customer
{
    public class AuthorizedAgencyDataProvider: INotifyPropertyChanged
    {

        /// <summary>
        /// Backing field for AuthorizedAgencyDataTable. Only the property setter raises a change
        /// notification.
        /// </summary>
        private DataTable _authorizedAgencyDataTable;

        private DataSet _authorizedAgencyAdditionalDataSet;

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        public DataTable AuthorizedAgencyDataTable
        {
            get { return _authorizedAgencyDataTable; }
            set
            {
                _authorizedAgencyDataTable = value;
                OnPropertyChanged(new PropertyChangedEventArgs("AuthorizedAgencyDataTable"));
            }
        }

        public DataSet AuthorizedAgencyAdditionalDataSet
        {
            get { return _authorizedAgencyAdditionalDataSet; }
            set
            {
                _authorizedAgencyAdditionalDataSet = value;
                // The notification names AreaData, not this property, so bindings to AreaData
                // re-read the area view when a new data set is assigned.
                OnPropertyChanged(new PropertyChangedEventArgs("AreaData"));
            }
        }

        /// <summary>
        /// Предустановленнные регионы
        /// </summary>
        public DataView AreaData
        {
            get
            {
                // Returns null when no data set is assigned or it has no "Area" table.
                if (AuthorizedAgencyAdditionalDataSet != null && AuthorizedAgencyAdditionalDataSet.Tables.Contains("Area"))
                {
                    var areas = AuthorizedAgencyAdditionalDataSet.Tables["Area"];
                    // Adds the placeholder when the table is empty, or when row 0 differs from it
                    // in either Name_Area or Area_Id (compared as a string with "0"). Repeated
                    // reads therefore add it only once.
                    if (areas.Rows.Count == 0 || !Equals(areas.Rows[0]["Name_Area"], "(пусто)") || !Equals(areas.Rows[0]["Area_Id"].ToString(), "0"))
                    {
                        var employeeNew = areas.NewRow();
                        employeeNew["Area_Id"] = 0;
                        employeeNew["Name_Area"] = "(пусто)";
                        // This inserts into the shared table itself, so every other consumer of
                        // the data set also sees the placeholder at index 0.
                        areas.Rows.InsertAt(employeeNew, 0);
                    }
                    return areas.DefaultView;
                }

                return null;
            }
        }
    }
}
