/*
 * Defines the handler signature and the argument object used to report download progress by layer
 * and by tile within the current layer. Every property is a plain get/set over its own field with
 * no checks, so the code raising the event must keep counts, indexes and percentages consistent. A
 * new instance starts with all numbers zero and a null layer name.
 */
using System;

namespace TelbeVo.PocketTerra
{
    public delegate void DownloadProgressEventHandler(object sender, DownloadProgressEventArgs e);

    /// <summary>
    /// Progress of a PocketTerraDownload: the layer being downloaded and its tiles
    /// </summary>
    public class DownloadProgressEventArgs : EventArgs
    {
        private int numberOfLayers;
        public int NumberOfLayers { get { return numberOfLayers; } set { numberOfLayers = value; } }

        private string currentLayerName;
        public string CurrentLayerName { get { return currentLayerName; } set { currentLayerName = value; } }

        private int currentLayerIndex;
        public int CurrentLayerIndex { get { return currentLayerIndex; } set { currentLayerIndex = value; } }

        private int percentOfLayersDone;
        public int PercentOfLayersDone { get { return percentOfLayersDone; } set { percentOfLayersDone = value; } }

        private int numberOfTiles;
        public int NumberOfTiles { get { return numberOfTiles; } set { numberOfTiles = value; } }

        private int currentTile;
        public int CurrentTile { get { return currentTile; } set { currentTile = value; } }

        private int percentOfTilesDone;
        public int PercentOfTilesDone { get { return percentOfTilesDone; } set { percentOfTilesDone = value; } }

        public DownloadProgressEventArgs()
        {
        }
    }
}
