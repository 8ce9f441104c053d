/*
 * Loads the bitmaps embedded in the executing assembly as named point symbols, and looks them up
 * by name. The private constructor runs once, for the static instance that GetInstance returns. It
 * scans every manifest resource name and keeps those under either of two bitmap prefixes. Each
 * kept bitmap goes into both the symbol collection and a name-keyed dictionary, which back the two
 * lookup methods.
 */
namespace CSPocketTerra
{
	using System;
    using System.IO;
    using System.Reflection;
	using System.Drawing;
    using System.Collections.Generic;
    using TelbeVo.PocketTerra;

    /// <summary>
    /// This implementation of PointSymbolResolver manages a collection of symbols which have a name.
    /// </summary>
    public class NamedSymbolResolver: PointSymbolResolver
	{
        private SymbolCollection symbols = new SymbolCollection();
        Dictionary<string, Bitmap> SymbolDictionary = new Dictionary<string, Bitmap>(new SymbolComparer());

        private NamedSymbolResolver()
		{
			string[] rnames = GetResourceNames();
			
			foreach(string rn in rnames)
			{
				if(rn.StartsWith("CaldaTec.BackCountryNavigator.Bitmaps."))
				{
					Bitmap b = LoadBitmapResource(rn);
					PointSymbol cb = new PointSymbol();
					cb.PointBitmap = b;
					// The name is the segment after the three-part prefix, so
					// "CaldaTec.BackCountryNavigator.Bitmaps.tent.bmp" gives "tent". A name
					// repeated under the dictionary's comparer makes Dictionary.Add throw, which
					// fails static initialization of the class.
					string name = rn.Split('.')[3];
					cb.Name = name;
					cb.SymbolLinkValue = name;
					cb.TransparentColor = Color.FromArgb(192,192,192);
					symbols.Add(cb);
                    SymbolDictionary.Add(name, b);
					
				}
                if (rn.StartsWith("BackCountryNavigatorDE.Bitmaps."))
                {
                    Bitmap b = LoadBitmapResource(rn);
                    PointSymbol cb = new PointSymbol();
                    cb.PointBitmap = b;
                    // This prefix has only two parts, so index 2 holds the name:
                    // "BackCountryNavigatorDE.Bitmaps.tent.bmp" gives "tent".
                    string name = rn.Split('.')[2];
                    cb.Name = name;
                    cb.SymbolLinkValue = name;
                    cb.TransparentColor = Color.FromArgb(192, 192, 192);
                    symbols.Add(cb);
                    SymbolDictionary.Add(name, b);

                }
			}
		}
        static NamedSymbolResolver nsr = new NamedSymbolResolver();
		
		public SymbolCollection SymbolList
		{
			get
			{
				return symbols;
			}
		}

		public void AddSymbol(string filename, string name, string[] aliases)
		{
		}

		public static NamedSymbolResolver GetInstance()
		{

			return nsr;
		}

		/// <summary>
		/// Returns null when the resource stream is missing or cannot be decoded, because the
		/// Bitmap constructor's exception is swallowed; the constructor still registers that null
		/// bitmap.
		/// </summary>
		private Bitmap LoadBitmapResource(string strName)
		{
			Assembly a = Assembly.GetExecutingAssembly();
			Stream s = a.GetManifestResourceStream(strName);
			Bitmap bmp = null;
			try
			{
				bmp = new Bitmap( s );
			}
			catch
			{
			}
			return bmp;
		}

		private string[] GetResourceNames()
		{
			Assembly a = Assembly.GetExecutingAssembly();
			return a.GetManifestResourceNames();
		}

		public Bitmap SymbolForName(string name)
		{
            Bitmap bmp;
            if (SymbolDictionary.TryGetValue(name, out bmp))
            {
                return bmp;
            }
            else
            {
                // Unknown names fall back to the "waypoint" entry; if no resource produced that
                // name, this indexer throws KeyNotFoundException.
                return SymbolDictionary["waypoint"];
            }
		}
        public PointSymbol SymbolFromName(string name)
        {
            int i = symbols.IndexOf(name);
            return symbols.Item(i);
        }
 
	}
}
