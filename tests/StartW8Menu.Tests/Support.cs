using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using StartMenu.DonateDialog.Helper;
using Xunit;

// The tests share registry keys and the process's current folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StartW8Menu.Tests
{
    /// <summary>
    /// Gives back a registry key as it was: the first missing part of the path is deleted with
    /// its tree; a key that existed gets its own values back.
    /// </summary>
    sealed class RegScope : IDisposable
    {
        readonly RegistryKey _root;
        readonly string _path;
        readonly string _created;
        readonly Dictionary<string, Tuple<object, RegistryValueKind>> _values =
            new Dictionary<string, Tuple<object, RegistryValueKind>>();

        public RegScope(RegistryKey root, string path)
        {
            _root = root;
            _path = path;
            string sofar = null;
            foreach (string part in path.Split('\\'))
            {
                sofar = sofar == null ? part : sofar + "\\" + part;
                using (RegistryKey key = root.OpenSubKey(sofar))
                {
                    if (key == null) { _created = sofar; return; }
                    if (sofar == path)
                        foreach (string name in key.GetValueNames())
                            _values[name] = Tuple.Create(key.GetValue(name), key.GetValueKind(name));
                }
            }
        }

        public void Dispose()
        {
            if (_created != null)
            {
                _root.DeleteSubKeyTree(_created, false);
                return;
            }
            using (RegistryKey key = _root.CreateSubKey(_path))
            {
                foreach (string name in key.GetValueNames())
                    if (!_values.ContainsKey(name)) key.DeleteValue(name);
                foreach (var pair in _values)
                    key.SetValue(pair.Key, pair.Value.Item1, pair.Value.Item2);
            }
        }
    }

    /// <summary>A fresh folder under the system temp folder, deleted with its contents.</summary>
    sealed class TempDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sw8t-" + Guid.NewGuid().ToString("N"));

        public TempDir() { Directory.CreateDirectory(Path); }

        /// <summary>Creates the file (and its folders) and returns its full path.</summary>
        public string File(string relative)
        {
            string full = System.IO.Path.Combine(Path, relative);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full));
            System.IO.File.WriteAllText(full, "x");
            return full;
        }

        public void Dispose()
        {
            if (Directory.Exists(Path)) Directory.Delete(Path, true);
        }
    }

    sealed class FixedClock : ITimeProvider
    {
        public DateTime Now { get; set; }
    }
}
