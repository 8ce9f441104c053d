using System;

namespace CaldaTec.BackCountryNavigator.NControl
{
    /// <summary>
    /// How the SelectionLayer keeps and draws the positions the user selects
    /// </summary>
    public enum SelectionDisplayType
    {
        SinglePoint,
        SingleLineSegment,
        SingleRectangle,
        Rectangles,
        MultiPoints,
        MultiLineSegments
    }
}
