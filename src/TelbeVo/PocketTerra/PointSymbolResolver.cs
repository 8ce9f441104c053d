using System;

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// Abstract base class for the classes that hold the symbols of point layers
    /// </summary>
    public abstract class PointSymbolResolver
    {
    }
}
