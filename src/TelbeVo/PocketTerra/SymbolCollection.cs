using System;
using System.Collections;

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// Collection class of PointSymbols, found by their Name
    /// </summary>
    public class SymbolCollection : CollectionBase
    {
        public SymbolCollection()
            : base()
        {
        }

        public void Add(PointSymbol s)
        {
            List.Add(s);
        }

        /// <summary>
        /// Index of the symbol with the given name
        /// </summary>
        /// <param name="name">Name of the symbol</param>
        /// <returns>The index, or -1 when no symbol has that name</returns>
        public int IndexOf(string name)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (((PointSymbol)List[i]).Name == name)
                {
                    return i;
                }
            }
            return -1;
        }

        public PointSymbol Item(int index)
        {
            return (PointSymbol)List[index];
        }
    }
}
