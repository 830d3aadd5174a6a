/*
 * Code-behind for a WPF dialog whose DataContext is an ObjectDataProvider. Once the provider
 * delivers a DataSet, it flags the main data as loaded and raises change notifications so bindings
 * refresh. Save sets DialogResult to true and SavedData to an empty array before closing; Cancel
 * only closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;

using Velvotra.DataSets;

namespace Velvotra.Common
{
    public partial class Wnd_DocAttribList : INotifyPropertyChanged
    {
        private bool _isMainDataLoaded = false;
        private DataRow[] _savedData;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying to a local keeps a subscriber removed after the null check from causing a
            // null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public OrderDS InternalDS { get; set; }
        public int OrderID { get; set; }
        public int ParentID { get; set; }

        public System.Windows.Data.ObjectDataProvider InternalDataProvider
        {
            get
            {
                // Yields null when DataContext is unset or is not an ObjectDataProvider.
                return this.DataContext as System.Windows.Data.ObjectDataProvider;
            }
        }

        public bool IsMainDataLoaded
        {
            get
            {
                return this._isMainDataLoaded;
            }
            set
            {
                this._isMainDataLoaded = value;
                OnPropertyChanged("IsMainDataLoaded");
            }
        }

        public DataRow[] SavedData
        {
            get
            {
                return this._savedData;
            }
            set
            {
                this._savedData = value;
            }
        }

        public Wnd_DocAttribList()
        {
            InitializeComponent();
        }

        private void DataSourceProvider_OnDataChanged(object sender, EventArgs e)
        {
            if (this.InternalDataProvider != null)
            {
                // Null or non-DataSet data leaves IsMainDataLoaded unchanged.
                if (this.InternalDataProvider.Data is System.Data.DataSet)
                {
                    this.IsMainDataLoaded = true;
                    OnPropertyChanged("InternalDataProvider");
                }
            }
        }

        private void btnSave_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            // After Save, SavedData is an empty array, not null.
            this.SavedData = new DataRow[] { };
            var dr = tlcMainView.FocusedNode;
            this.Close();
        }

        private void btnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // DialogResult stays unset, so ShowDialog returns false.
            this.Close();
        }
    }
}
