using System;

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// Abstract base class for the layers drawn from points and lines (places, waypoints, tracks, paths, the selection)
    /// </summary>
    public abstract class VectorLayer : Layer
    {
        /// <summary>
        /// Where a label is drawn against its point
        /// </summary>
        public enum LabelAlignmentEnum
        {
            /// <summary>Centred under the point's symbol</summary>
            BottomCenter
        }

        /// <summary>
        /// Constructor for VectorLayer
        /// </summary>
        public VectorLayer()
        {
        }
    }
}
