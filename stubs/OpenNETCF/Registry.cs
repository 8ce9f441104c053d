// Replacement of OpenNETCF.Win32 (Registry, RegistryKey), written from the project's callers:
// each member hands on to Microsoft.Win32's of the same name.
namespace OpenNETCF.Win32
{
    public static class Registry
    {
        public static readonly RegistryKey LocalMachine = new RegistryKey(Microsoft.Win32.Registry.LocalMachine);
    }

    public class RegistryKey
    {
        private readonly Microsoft.Win32.RegistryKey key;

        internal RegistryKey(Microsoft.Win32.RegistryKey key)
        {
            this.key = key;
        }

        public RegistryKey OpenSubKey(string name)
        {
            return OpenSubKey(name, false);
        }

        // Null for a missing subkey, as Microsoft.Win32 gives.
        public RegistryKey OpenSubKey(string name, bool writable)
        {
            Microsoft.Win32.RegistryKey sub = key.OpenSubKey(name, writable);
            return sub == null ? null : new RegistryKey(sub);
        }

        public string[] GetSubKeyNames()
        {
            return key.GetSubKeyNames();
        }

        public object GetValue(string name)
        {
            return key.GetValue(name);
        }

        public void Close()
        {
            key.Close();
        }
    }
}
