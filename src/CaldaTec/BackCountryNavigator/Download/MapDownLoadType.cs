using System;

namespace CaldaTec.BackCountryNavigator.Download
{
    /// <summary>
    /// The kinds of tiles the TileDownloader fetches (Terraserver themes 1, 2 and 4)
    /// </summary>
    public enum MapDownLoadType
    {
        Aerial,
        Topo,
        Urban
    }
}
