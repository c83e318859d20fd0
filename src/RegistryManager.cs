using System;
using System.Linq;
using Microsoft.Win32;

namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// Every method returns null, false or -1 instead of throwing when keyPath or name is null or
    /// the key is absent.
    /// </summary>
    public class RegistryManager
    {
        /// <summary>
        /// Reads a registry key as object
        /// </summary>
        /// <param name="keyPath">full subkey path</param>
        /// <param name="name">name of key</param>
        /// <returns>value as an object. null if failed, key invalid, object null</returns>
        public object ReadCurrentUserKey(string keyPath, string name)
        {
            RegistryKey key;
            if (keyPath != null)
            {
                key = Registry.CurrentUser.OpenSubKey(keyPath);
            }
            else
                return null;

            if (key != null && name != null)
            {
                var result = key.GetValue(name);
                key.Close();
                key.Dispose();
                return result;
            }
            // A key opened for a null name is closed as well.
            key?.Dispose();
            return null;
        }

        public string ReadCurrentUserStringKeyValue(string keyPath, string name)
        {
            var value = ReadCurrentUserKey(keyPath, name);
            // A value of a non-string registry kind throws InvalidCastException from this cast.
            return value == null ? null : (string)value;
        }

        /// <summary>
        /// Reads a registry key as object
        /// </summary>
        /// <param name="keyPath">full subkey path</param>
        /// <param name="name">name of key</param>
        /// <returns>value as an object. null if failed, key invalid, object null</returns>
        public object ReadLocalMachineKey(string keyPath, string name)
        {
            RegistryKey key;
            if (keyPath != null)
            {
                key = Registry.LocalMachine.OpenSubKey(keyPath);
            }
            else
                return null;

            if (key != null && name != null)
            {
                var result = key.GetValue(name);
                key.Close();
                key.Dispose();
                return result;
            }
            key?.Dispose();
            return null;
        }

        public string ReadLocalMachineStringKeyValue(string keyPath, string name)
        {
            var value = ReadLocalMachineKey(keyPath, name);
            return value == null ? null : (string)value;
        }

        /// <summary>
        /// Reads a registry key as object
        /// </summary>
        /// <param name="keyPath">full subkey path</param>
        /// <param name="name">name of key</param>
        /// <returns>value as an object. null if failed, key invalid, object null</returns>
        public string ReadLocalMachineStringKeyValueWin32RegistryHive(string keyPath, string name)
        {
            // This opens the 32-bit registry view, so on a 64-bit system it reads the WOW6432Node
            // location. Both keys are disposed on every path.
            using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey key = keyPath == null ? null : localMachine.OpenSubKey(keyPath))
            {
                if (key != null && name != null)
                {
                    var namesAll = key.GetValueNames();

                    if (namesAll != null)
                    {
                        // Checking the value names first separates a missing value from one that
                        // exists.
                        if(namesAll.Contains(name))
                            return (string)key.GetValue(name);
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Writes a registry key as object
        /// </summary>
        /// <param name="keyPath">full subkey path, doesn't support key name that has "\" in the middle.</param>
        /// <param name="name">name of key</param>
        /// <param name="value">the String of the value to be written to the key</param>
        /// <returns><c>true</c> if writing succeeded</returns>
        public bool WriteLocalMachineStringKey(string keyPath, string name, string value)
        {
            return WriteLocalMachineKey(keyPath, name, value, RegistryValueKind.String);
        }

        /// <summary>
        /// Writes a registry key as object
        /// </summary>
        /// <param name="keyPath">full subkey path</param>
        /// <param name="name">name of key</param>
        /// <param name="value">the String of the value to be written to the key</param>
        /// <returns><c>true</c> if writing succeeded</returns>
        public bool WriteLocalMachineKey(string keyPath, string name, object value, RegistryValueKind kind)
        {
            RegistryKey key = null;
            Console.WriteLine("WriteLocalMachineKey entry");
            Console.WriteLine("key path:" + keyPath);
            Console.WriteLine("name: " + name);
            Console.WriteLine("value: " + value);
            if (keyPath != null)
            {
                try
                {
                    // Opening for write throws when access is denied; this is caught, and creation
                    // is tried next.
                    key = Registry.LocalMachine.OpenSubKey(keyPath, true);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    Console.WriteLine("Opening failed");
                }
                
                if(key == null)
                {
                    try
                    {
                        // CreateSubKey creates any missing parents in the path. The key it returns
                        // is closed, and the key is then reopened for writing.
                        Registry.LocalMachine.CreateSubKey(keyPath)?.Close();
                    }
                    catch
                    {
                        return false;
                    }
                    key = Registry.LocalMachine.OpenSubKey(keyPath, true);
                }
            }
            else
                return false;

            // The key is disposed on every path, also when SetValue throws.
            using (key)
            {
                if (key != null && name != null)
                {
                    // Unlike the open and create steps, SetValue is not wrapped in a try, so a
                    // type that does not match kind throws to the caller.
                    key.SetValue(name, value, kind);
                    key.Close();
                    key.Dispose();
                    return true;
                }
                else
                    if(key == null)
                    {
                        Console.WriteLine("the key is null!");
                    }
                return false;
            }
        }

        /// <summary>
        /// Reads the sub key names.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <returns>null if unsuccessful</returns>
        public string[] GetLocalMachineSubKeyNames(string keyPath)
        {
            RegistryKey key;
            if (keyPath != null)
            {
                key = Registry.LocalMachine.OpenSubKey(keyPath);
            }
            else
                return null;

            var subKeys = key != null ? key.GetSubKeyNames() : null;
            
            if (key != null)
            {
                key.Close();
                key.Dispose();
            }

            // An existing key with no subkeys also returns null, just like a missing key.
            if(subKeys != null && subKeys.Length > 0)
                return subKeys;
            else
                return null;
        }

        /// <summary>
        /// Reads a registry key as object
        /// </summary>
        /// <param name="keyPath">full subkey path</param>
        /// <param name="name">name of key</param>
        /// <returns>
        /// value as an object. null if failed, key invalid, object null
        /// </returns>
        public int ReadLocalMachineDWORDKeyValue(string keyPath, string name)
        {
            var value = ReadLocalMachineKey(keyPath, name);
            // -1 stands for "absent", so a stored -1 cannot be told apart from a missing value. A
            // non-DWORD value throws on the cast.
            return value == null ? -1 : (int)value;
        }

        /// <summary>
        /// Writes a registry key as object
        /// </summary>
        /// <param name="keyPath">full subkey path</param>
        /// <param name="name">name of key</param>
        /// <param name="value">the String of the value to be written to the key</param>
        /// <returns><c>true</c> if writing succeeded</returns>
        public bool WriteLocalMachineDWORDKey(string keyPath, string name, int value)
        {
            return WriteLocalMachineKey(keyPath, name, value, RegistryValueKind.DWord);
        }

    }
}
