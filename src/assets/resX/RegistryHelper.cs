/*
 * Reads, writes and removes single named values under a subkey of either the current-user or the
 * local-machine registry hive, chosen by a short selector. Each method opens the subkey itself,
 * closes it if it was opened, and turns any exception into a false result, so callers see only
 * success or failure.
 */
using System;
using Microsoft.Win32;

namespace spbCmdRun
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Key equal to 1 reads from the current-user hive and any other value reads from local
        /// machine. The result is true only when the value exists; if the subkey is missing,
        /// oNameValue keeps whatever it held before the call.
        /// </summary>
        public static bool ReadRegistryValue(short Key, string sKey, string sKeyName, ref object oNameValue)
        {
            try
            {
                RegistryKey rk;
                switch (Key)
                {
                    case 1:
                        rk = Registry.CurrentUser.OpenSubKey(sKey);
                        if (rk != null) oNameValue = rk.GetValue(sKeyName);
                        else return false;
                        break;
                    default:
                        rk = Registry.LocalMachine.OpenSubKey(sKey);
                        if (rk != null) oNameValue = rk.GetValue(sKeyName);
                        else return false;
                        break;
                }
                rk.Close();

                // GetValue yields null for a missing value name, so a subkey that exists can still
                // report false here.
                if (oNameValue != null)
                    return true;

            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Opens the subkey writable in the hive chosen as in ReadRegistryValue; the subkey is not
        /// created, so a missing one writes nothing and returns false.
        /// </summary>
        public static bool WriteRegistryValue(short Key, string sKey, string sKeyName, ref object KeyValue)
        {
            try
            {
                RegistryKey rk;

                switch (Key)
                {
                    case 1:
                        // SetValue without an explicit kind infers the registry type from the
                        // runtime type of KeyValue, so an int becomes a DWORD.
                        rk = Registry.CurrentUser.OpenSubKey(sKey, true);
                        if (rk != null)
                            rk.SetValue(sKeyName, KeyValue);
                        break;
                    default:
                        rk = Registry.LocalMachine.OpenSubKey(sKey, true);
                        if (rk != null)
                            rk.SetValue(sKeyName, KeyValue);
                        break;
                }

                if (rk != null)
                    rk.Close();

                return rk != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the value named sKeyname, not the subkey itself; the result is true even when
        /// the subkey or the value does not exist, and false only when an exception occurs.
        /// </summary>
        public static bool DeleteRegistryKey(short Key, string sKey, string sKeyname)
        {
            try
            {
                RegistryKey rk;

                switch (Key)
                {
                    case 1:
                        rk = Registry.CurrentUser.OpenSubKey(sKey, true);
                        // Checking the value names first keeps DeleteValue from throwing for a
                        // name that is not there.
                        if (rk != null && Array.IndexOf(rk.GetValueNames(), sKeyname) >= 0)
                            rk.DeleteValue(sKeyname);
                        break;
                    default:
                        rk = Registry.LocalMachine.OpenSubKey(sKey, true);
                        if (rk != null && Array.IndexOf(rk.GetValueNames(), sKeyname) >= 0)
                            rk.DeleteValue(sKeyname);
                        break;
                }

                if (rk != null)
                    rk.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
