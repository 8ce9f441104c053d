using System;
using System.Data;
using CaldaTec.BackCountryNavigator.Terraserver;

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// Result of an information query at one point of the map: the entity found there, if any
    /// </summary>
    public class EntityInfoEventArgs : EventArgs
    {
        private int x;
        /// <summary>Pixel position of the query on the map</summary>
        public int X { get { return x; } set { x = value; } }

        private int y;
        public int Y { get { return y; } set { y = value; } }

        private string entityID;
        /// <summary>Unique ID of the entity found, "-1" when none</summary>
        public string EntityID { get { return entityID; } set { entityID = value; } }

        private string layerName;
        public string LayerName { get { return layerName; } set { layerName = value; } }

        private DataTable entityDataTable;
        public DataTable EntityDataTable { get { return entityDataTable; } set { entityDataTable = value; } }

        private UtmPt uTMLocation;
        public UtmPt UTMLocation { get { return uTMLocation; } set { uTMLocation = value; } }

        private LonLatPt lONLATLocation;
        public LonLatPt LONLATLocation { get { return lONLATLocation; } set { lONLATLocation = value; } }

        public EntityInfoEventArgs()
        {
        }
    }
}
