using System;

namespace CaldaTec.BackCountryNavigator.Download
{
    /// <summary>
    /// Progress of one kind of tiles, passed from the TileDownloader's worker to the DownloadControl
    /// </summary>
    public class DownloadProgressData
    {
        public MapDownLoadType downloadType;
        public long tilesdone;
        public long totaltiles;
    }
}
