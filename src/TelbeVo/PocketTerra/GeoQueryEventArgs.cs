using System;
using System.Data;

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// Result of a query of the map inside a circle or a polygon
    /// </summary>
    public class GeoQueryEventArgs : EventArgs
    {
        private string layerName;
        public string LayerName { get { return layerName; } set { layerName = value; } }

        private DataTable entityDataTable;
        /// <summary>The rows found in the layer</summary>
        public DataTable EntityDataTable { get { return entityDataTable; } set { entityDataTable = value; } }

        public GeoQueryEventArgs()
        {
        }
    }
}
