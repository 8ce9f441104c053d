/*
 * Composite raster layer with a caller-given name that registers three raster tables, with 16MDRG
 * as its GIS table.
 */
namespace CaldaTec.BackCountryNavigator.NControl
{
    class TopoLayer : CompositeRasterLayer
    {
        public TopoLayer(string name)
            : base()
        {
            this.Name = name;
            this.GISTable = "RAS_16MDRG";

            AddRasterTable("RAS_4MDRG", 4d, 800);
            AddRasterTable("RAS_16MDRG", 16d, 3200);
            AddRasterTable("RAS_64MDRG", 256d, 12800);
        }
    }
}
