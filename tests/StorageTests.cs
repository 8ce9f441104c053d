/*
 * Checks DBConnect's table queries on a file it has been pointed at, and the caller's defaults
 * that the Settings methods return when no value has been saved.
 */
using System;
using System.IO;
using CaldaTec.BackCountryNavigator;
using CaldaTec.BackCountryNavigator.DB;
using Xunit;

namespace CSPocketTerra.Tests
{
    public class StorageTests
    {
        [Fact]
        public void SchemaQueriesSeeATableOnceItExists()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            DBConnect.CreateDatabase(file);
            // Pointing DBConnect at the new file makes the table queries below look at it.
            DBConnect.Instance.DatabaseFileName = file;
            Assert.Equal(0, DBConnect.Instance.CountTables("RAS_2_14"));
            DBConnect.Instance.ExecuteNonQuery("CREATE TABLE RAS_2_14 (TID TEXT, IMG BLOB)");
            DBConnect.Instance.ExecuteNonQuery("INSERT INTO RAS_2_14 VALUES (?, ?)", "10 1 2", null);
            Assert.Equal(1, DBConnect.Instance.CountTables("RAS_2_14"));
            // The lower-case prefix "ras_" still finds RAS_2_14.
            Assert.Equal(new[] { "RAS_2_14" }, DBConnect.Instance.TablesStartingWith("ras_").ToArray());
        }

        [Fact]
        public void SettingsGiveTheCallersDefaultForAMissingValue()
        {
            // A GUID in the name keeps it from matching any setting saved before.
            string name = "Test." + Guid.NewGuid();
            Assert.Equal("none", Settings.RetrieveSetting(name, "none"));
            Assert.True(Settings.RetrieveSetting(name, true));
            Settings.SaveSetting(name, false);
            Assert.False(Settings.RetrieveSetting(name, true));
            Settings.SaveMapSetting(7, name, "kept");
            Assert.Equal("kept", Settings.RetrieveMapSetting(7, name, "none"));
            // Map settings are kept per number: the value saved under 7 is missing under 8.
            Assert.Equal("none", Settings.RetrieveMapSetting(8, name, "none"));
        }
    }
}
