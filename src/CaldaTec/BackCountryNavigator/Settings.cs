/*
 * Stores settings as values under one fixed key in the current user's registry, with a child key
 * for each map file named by an integer hash. Each method opens the key, reads or writes one
 * value, and closes the key in a finally block, so no handle is kept between calls and the methods
 * can be called in any order. Writes create any missing key. Reads return the caller's default
 * when the key or value is missing or the read fails.
 */
using System;
using Microsoft.Win32;
using CSPocketTerra;
namespace CaldaTec.BackCountryNavigator
{
    public class Settings
    {
        /// <summary>
        /// This is the root path under the current user hive, and per-map keys are created beneath
        /// it. Changing it leaves every saved global and per-map value behind.
        /// </summary>
        const string KEYNAME = @"SOFTWARE\CaldaTec\BackCountryNavigator\Settings2X";
        /// <summary>
        /// The constructor is private because the class has only static members and is never
        /// instantiated.
        /// </summary>
        private Settings() { }
        /// <summary>
        /// Any object goes to SetValue as it is, and failures are caught and passed to Logger.E
        /// instead of being thrown to the caller.
        /// </summary>
        public static void SaveSetting(string name, object o)
        {
            RegistryKey key = null;
            try
            {    
                // CreateSubKey opens the key or creates it when it is missing, so the first save
                // on a fresh device still succeeds.
                key = Registry.CurrentUser.CreateSubKey(KEYNAME);
                key.SetValue(name, o);
            }
            catch (Exception exc)
            {
                Logger.E(typeof(Settings), "SaveSetting", exc);
            }
            finally
            {
                if (key != null) key.Close();
            }
        }
        public static void SaveSetting(string name, bool b)
        {
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.CreateSubKey(KEYNAME);
                // A bool is stored as DWORD 1 or 0, which is the form the bool RetrieveSetting
                // reads back. A bool boxed as object goes to the other overload.
                key.SetValue(name, b ? 1 : 0, RegistryValueKind.DWord);            
            }
            catch (Exception exc)
            {
                Logger.E(typeof(Settings), "SaveSetting", exc);
            }
            finally
            {
                if (key != null) key.Close();
            }
        }
        /// <summary>
        /// The result is the raw registry value, so the caller must cast it to the type that was
        /// saved.
        /// </summary>
        public static Object RetrieveSetting(String name, Object defaultValue)
        {
            RegistryKey key = null;
            Object result = defaultValue;
            try
            {
                key = Registry.CurrentUser.OpenSubKey(KEYNAME, true);
                if (key != null)
                {
                    result = key.GetValue(name, defaultValue);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (key != null) key.Close();
            }
            return result;
        }
        public static bool RetrieveSetting(String name, bool defaultValue)
        {
            RegistryKey key = null;
            bool result = defaultValue;
            try
            {
                key = Registry.CurrentUser.OpenSubKey(KEYNAME, true);
                if (key != null)
                {
                    // A missing value returns null and a non-int value fails the cast. Either way
                    // the exception lands in the empty catch and the default is kept. For example,
                    // a stored 5 reads as true and a stored 0 as false.
                    result = (int)key.GetValue(name) != 0;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (key != null) key.Close();
            }
            return result;
        }
        /// <summary>
        /// Each map's settings go under a child key named by filehash, so two files with the same
        /// hash share one set of values.
        /// </summary>
        public static void SaveMapSetting(int filehash, string name, object o)
        {
            RegistryKey key = null;
            try
            {
                // The int is appended as text, so 42 gives Settings2X\42 and -7 gives
                // Settings2X\-7.
                key = Registry.CurrentUser.CreateSubKey(KEYNAME + @"\" + filehash);
                key.SetValue(name, o);
            }
            catch (Exception exc)
            {
                Logger.E(typeof(Settings), "SaveSetting", exc);
            }
            finally
            {
                if (key != null) key.Close();
            }
        }
        public static Object RetrieveMapSetting(int filehash, String name, Object defaultValue)
        {
            RegistryKey key = null;
            Object result = defaultValue;
            try
            {
                key = Registry.CurrentUser.OpenSubKey(KEYNAME + @"\" + filehash, true);
                if (key != null)
                {
                    result = key.GetValue(name, defaultValue);
                }
            }
            catch (Exception exc)
            {
                // Unlike the global reads, a failure here is passed to Logger.E before the default
                // is returned.
                Logger.E(typeof(Settings), "RetrieveSetting", exc);
            }
            finally
            {
                if (key != null) key.Close();
            }
            return result;
        }
    }
}
