/*
 * Stands in for an OLAP connection without holding one. Open, Close and Dispose do nothing, and
 * commands are ClientOlapCommand objects that only carry MDX text. The server version and the cube
 * metadata come from the ServerProxyCommon singleton.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace Velvotra.Common.OlapData {
    public class ClientOlapConnection : DevExpress.PivotGrid.OLAP.IOLAPConnection {
        #region Поля

        /// <summary>
        /// An empty value means the version has not been fetched yet.
        /// </summary>
        private string olapServerVersion = "";
        #endregion

        #region Методы

        private string GetOlapServerVersion() {
            return ServerProxyCommon.Instance.GetOlapServerVersion();
        }

        public Dictionary<Guid, DataTable> GetOlapCubeMetadata(string cubeName) {
            return ServerProxyCommon.Instance.GetOlapCubeMetadata(cubeName);
        }


        #endregion

        #region IOLAPConnection Members
        public void Dispose() {
        }

        public DevExpress.PivotGrid.OLAP.IOLAPCommand CreateCommand(string mdx) {
            return new ClientOlapCommand(mdx);
        }

        public void Open() {
        }

        public void Close(bool endSession) {
        }

        public string Database {
            get { return "***"; }
        }

        /// <summary>
        /// The value is fetched lazily and cached. A null or empty answer from the server is not
        /// cached, so the next read asks again.
        /// </summary>
        public string ServerVersion {
            get {
                if (String.IsNullOrEmpty(olapServerVersion))
                    olapServerVersion = GetOlapServerVersion();
                return olapServerVersion;
            }
        }
        #endregion
    }
}
