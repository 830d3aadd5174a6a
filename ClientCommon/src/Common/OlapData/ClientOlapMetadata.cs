/*
 * Supplies pivot-grid OLAP metadata from the server rather than from a live provider.
 * CreateConnection returns a ClientOlapConnection, and CreateQueryExecutor wires in
 * ClientOLAPCellSetParser, so both schema and data requests go through the server proxy.
 * GetShemaRowSet maps schema rowset names to Guid keys, and GetSchema serves them from one
 * dictionary per cube that is fetched once and reused while CubeName is unchanged. PopulateColumns
 * clears earlier state, connects if needed, fills the columns, and disconnects only when it made
 * the connection itself.
 */
using System;
using Velvotra.Common;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using DevExpress.PivotGrid.OLAP;
using DevExpress.PivotGrid.QueryMode;
using DevExpress.XtraPivotGrid.Data;



namespace Velvotra.Common.OlapData {
    public class ClientOlapMetadata : OLAPMetadata {
        #region Поля

        /// <summary>
        /// Schema tables keyed by schema Guid; cubeName records which cube they were fetched for.
        /// </summary>
        Dictionary<Guid, DataTable> olapCubeMetadata;
        string cubeName;
        #endregion

        #region Методы

        /// <summary>
        /// Reports that responses contain no member properties.
        /// </summary>
        protected override bool ContainsMemberPropertiesInResponse() {
            return false;
        }

        protected override bool PopulateColumnsCore(IDataSourceHelpersOwner<OLAPCubeColumn> owner) {
            return PopulateColumns(true, (IOLAPHelpersOwner)owner);
        }

        /// <summary>
        /// For example, "MDSCHEMA_LEVELS" maps to 4 and then to the Levels Guid. A null or unlisted
        /// name throws "Incorrect guids". The lookup table is rebuilt on every call.
        /// </summary>
        public override IOLAPRowSet GetShemaRowSet(string name, Dictionary<string, object> restrictions) {
            Dictionary<string, int> dct = new Dictionary<string, int>(8) {
                { "MDSCHEMA_MEMBERS", 0 },
                { "MDSCHEMA_DIMENSIONS", 1 },
                { "MDSCHEMA_HIERARCHIES", 2 },
                { "MDSCHEMA_PROPERTIES", 3 },
                { "MDSCHEMA_LEVELS", 4 },
                { "MDSCHEMA_CUBES", 5 },
                { "MDSCHEMA_MEASURES", 6 },
                { "MDSCHEMA_MEASUREGROUPS", 7 },
                { "MDSCHEMA_KPIS", 8 },
            };
            int index;
            if (name != null && dct.TryGetValue(name, out index)) {
                Guid guid;
                switch (index) {
                    case 0:
                        guid = Constants.OlapSchemaGuid.Members;
                        break;
                    case 1:
                        guid = Constants.OlapSchemaGuid.Dimensions;
                        break;
                    case 2:
                        guid = Constants.OlapSchemaGuid.Hierarchies;
                        break;
                    case 3:
                        guid = Constants.OlapSchemaGuid.Properties;
                        break;
                    case 4:
                        guid = Constants.OlapSchemaGuid.Levels;
                        break;
                    case 5:
                        guid = Constants.OlapSchemaGuid.Cubes;
                        break;
                    case 6:
                        guid = Constants.OlapSchemaGuid.Measures;
                        break;
                    case 7:
                        guid = Constants.OlapSchemaGuid.MeasureGroups;
                        break;
                    case 8:
                        guid = Constants.OlapSchemaGuid.KPIs;
                        break;
                    default:
                        throw new Exception("Incorrect guids");
                }
                return DataReaderWrapper.Wrap(GetSchema(guid));
            }
            throw new Exception("Incorrect guids");
        }

        private IOLAPConnection Connection {
            get { return base.Connection; }
        }

        protected override string ServerVersion {
            get { return Connection.ServerVersion; }
        }

        public override bool DimensionPropertiesSupported {
            get { return false; }
        }

        protected override void ClearState(bool layoutChanged) {
            base.ClearState(layoutChanged);
        }

        /// <summary>
        /// Cache hit: a dictionary is present and was fetched for the current CubeName. A Guid
        /// missing from the dictionary makes its indexer throw KeyNotFoundException. Null is
        /// returned when the connection is not a ClientOlapConnection or CubeName is blank. If the
        /// server returns null, cubeName stays set but the dictionary stays null, so the next call
        /// fetches again.
        /// </summary>
        private DataTable GetSchema(Guid guid) {
            if (olapCubeMetadata != null && cubeName != null && cubeName == CubeName)
                return olapCubeMetadata[guid];
            ClientOlapConnection olapConnection = Connection as ClientOlapConnection;
            if (olapConnection == null)
                return null;
            if (string.IsNullOrWhiteSpace(CubeName))
                return null;
            cubeName = CubeName;
            olapCubeMetadata = olapConnection.GetOlapCubeMetadata(cubeName);
            if (olapCubeMetadata != null)
                return olapCubeMetadata[guid];
            return null;
        }
        protected bool PopulateColumns(bool tryConnect, IOLAPHelpersOwner owner) {
            if (Columns.Count > 0) {
                // Existing columns are cleared first by invoking ClearDataSourceState by name
                // through reflection, with false and the owner.
                System.Reflection.MethodInfo method = typeof(ClientOlapMetadata).GetMethod("ClearDataSourceState", BindingFlags.Instance | BindingFlags.NonPublic);
                method.Invoke(this, new object[] {
                    false,
                    owner
                });
            }
            // The connection state is captured before connecting, so that only a connection opened
            // here is closed at the end.
            var connected = Connected;
            if (tryConnect && !connected)
                Connect(true);
            if (!Connected)
                return false;
            this.ClearState(false);
            try {
                PopulateColumnsCore();
            }
            catch {
                // A populate failure is swallowed: state is cleared with layoutChanged = true, the
                // method returns false, and no disconnect is made on this path.
                this.ClearState(true);
                return false;
            }
            if (tryConnect && !connected)
                Disconnect();
            return true;
        }
        protected override void PopulateColumnsCore() {
            new OLAPMetadataPopulator(this).PopulateColumns(Hierarchies, Columns, KPIs);
        }

        protected override bool Disconnect() {
            if (!base.Disconnect())
                return false;
            return true;
        }
        protected override IQueryExecutor<OLAPCubeColumn> CreateQueryExecutor() {
            return new OLAPDataSourceQueryExecutor(new ClientOLAPCellSetParser(this), this);
        }

        protected override IOLAPConnection CreateConnection(IOLAPConnectionSettings connectionSettings, IOLAPMetadata data) {
            return new ClientOlapConnection();
        }
        #endregion

        #region QueryMetadata<OLAPCubeColumn> Members

        /// <summary>
        /// Connected simply means a connection object exists; OpenConnection does nothing, so there
        /// is nothing further to open.
        /// </summary>
        public override bool Connected {
            get { return Connection != null; }
        }

        protected override void Connect(bool forced) {
            try {
                ConnectCore();
            }
            catch (OLAPConnectionException ex) {
                // Connection errors are rethrown at run time but ignored in design mode.
                if (!IsDesignMode)
                    throw ex;
            }
        }

        protected override void OpenConnection(IOLAPConnection connection) {
        }
        #endregion
    }
}
