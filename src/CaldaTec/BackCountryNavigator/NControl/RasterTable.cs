/*
 * Holds the settings for one raster table: its name, scale range, metres per tile and
 * availability.
 */
using System;

namespace CaldaTec.BackCountryNavigator.NControl
{
  internal class RasterTable
  {
    public string TableName;
    public double maxScale;
    public double minScale;
    public bool IsAvailable;
    public Int64 metersPerTile;
    /// <summary>
    /// minScale and IsAvailable keep their defaults, zero and false, until they are set directly.
    /// </summary>
    public RasterTable(string name, double max, Int64 mpt)
    {
      TableName = name;
      maxScale = max;
      metersPerTile = mpt;
    }
  }
} 
