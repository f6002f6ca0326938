using System;
using Microsoft.Win32;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// A registry value that an installation adds and an uninstallation removes; an entry with no
    /// Name stands for its whole key.
    /// </summary>
    public class RegistryEntry
    {
        public event EventHandler LogGenerated;

        #region Properties
        public RegistryHive Hive { get => _hive; set => _hive = value; }
        public string Key { get => _key; set => _key = value; }
        public string Name { get => _name; set => _name = value; }
        public string Value { get => _value; set => _value = value; }
        public RegistryValueKind Kind { get => _kind; set => _kind = value; }
        #endregion
        #region Fields
        RegistryHive _hive = RegistryHive.LocalMachine;
        string _key;
        string _name;
        string _value;
        RegistryValueKind _kind = RegistryValueKind.String;
        #endregion

        #region Methods
        /// <summary>
        /// Writes the value in the registry view that is64BitSystem selects, and also in the
        /// 32-bit (legacy) view when forceLegacy is set. keepExisting leaves a value that is
        /// already there; data, when given, is written instead of Value.
        /// </summary>
        internal bool Add(bool keepExisting, bool forceLegacy, bool is64BitSystem, string data, out string message)
        {
            message = string.Empty;
            Log log = new Log() { LogText = "Add registry entry " + Hive + @"\" + Key + @"\" + Name, StartTime = DateTime.Now };
            try
            {
                Write(is64BitSystem ? RegistryView.Registry64 : RegistryView.Registry32, keepExisting, data ?? Value);
                if (forceLegacy && is64BitSystem)
                    Write(RegistryView.Registry32, keepExisting, data ?? Value);
                CompleteLog(log, true, string.Empty);
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                CompleteLog(log, false, message);
                return false;
            }
        }

        /// <summary>
        /// Deletes the value (or the key) from every registry view that holds it; false when none
        /// does or the deletion fails.
        /// </summary>
        internal bool Remove(out string message)
        {
            message = string.Empty;
            Log log = new Log() { LogText = "Remove registry entry " + Hive + @"\" + Key + @"\" + Name, StartTime = DateTime.Now };
            bool removed = false;
            try
            {
                foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    using (RegistryKey root = RegistryKey.OpenBaseKey(Hive, view))
                    {
                        if (string.IsNullOrEmpty(Name))
                        {
                            using (RegistryKey key = root.OpenSubKey(Key))
                            {
                                if (key == null)
                                    continue;
                            }
                            root.DeleteSubKeyTree(Key);
                            removed = true;
                        }
                        else
                        {
                            using (RegistryKey key = root.OpenSubKey(Key, true))
                            {
                                if (key == null || key.GetValue(Name) == null)
                                    continue;
                                key.DeleteValue(Name);
                                removed = true;
                            }
                        }
                    }
                }
                if (!removed)
                    message = "The registry entry " + Hive + @"\" + Key + @"\" + Name + " does not exist.";
            }
            catch (Exception ex)
            {
                message = ex.Message;
                removed = false;
            }
            CompleteLog(log, removed, message);
            return removed;
        }

        private void Write(RegistryView view, bool keepExisting, string data)
        {
            using (RegistryKey root = RegistryKey.OpenBaseKey(Hive, view))
            using (RegistryKey key = root.CreateSubKey(Key))
            {
                if (keepExisting && key.GetValue(Name) != null)
                    return;
                if (data != null || !string.IsNullOrEmpty(Name))
                    key.SetValue(Name ?? string.Empty, Kind == RegistryValueKind.DWord ? (object)int.Parse(data) : data ?? string.Empty, Kind);
            }
        }

        private void CompleteLog(Log log, bool result, string error)
        {
            log.Complete(result, error);
            LogGenerated?.Invoke(this, new LogArg() { Log = log });
        }
        #endregion
    }
}
