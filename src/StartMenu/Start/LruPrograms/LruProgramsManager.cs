/*
 * Keeps the recently used program list in memory and mirrors it to the current user's registry
 * under an LRU subkey. Entries are stored as numbered pairs of values, path-i and counter-i. Load
 * reads up to 12 pairs, skipping missing or mistyped ones, and seeds a fixed set of shortcut paths
 * when none were read. Run records a launch by raising a known entry's counter or promoting it, or
 * by appending an unknown path. Run and Remove both call Save, which rewrites the whole subkey
 * from the first 12 entries. GetLruList hands out the first 10.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using StartMenu.SettingDialog;

namespace StartMenu.Start.LruPrograms
{
    public class LruProgramsManager
    {
        private LruList _lruList = new LruList();

        /// <summary>
        /// Number of entries GetLruList returns for display.
        /// </summary>
        private const int LRU_VISIBLE_ITEMS_COUNT = 10;
        /// <summary>
        /// Number of registry slots Load reads and the most entries Save writes.
        /// </summary>
        private const int LRU_ITEMS_COUNT = 12;
        /// <summary>
        /// Counter value a known entry must reach before a launch moves it up instead of
        /// incrementing.
        /// </summary>
        private const int LRU_PROMOTE_COUNT = 2;

        public void Load()
        {
            using (var rootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
            {
                using (var lruKey = SettingManager.GetOrCreatRegisterKey(rootKey, @"Software\TALDERIA\StartW8\LRU"))
                {
                    for(var i = 0; i < LRU_ITEMS_COUNT; i++)
                    {
                        try
                        {
                            var path = lruKey.GetValue("path-" + i) as string;
                            var counter = lruKey.GetValue("counter-" + i);
                            // The counter must come back as an int (a DWORD value); any other kind
                            // skips the slot. A skipped index leaves no gap in memory, so the next
                            // Save renumbers the entries from 0.
                            if (path != null && counter is int)
                            {
                                var counterValue = (int)counter;
                                this._lruList.Items.Add(new LruListItem(path, counterValue));
                            }
                        }
                        catch
                        {
                        }
                    }                    
                }
            }

            // Defaults are seeded whenever nothing was read. This includes the case where every
            // entry was removed and saved, so an emptied list refills on the next Load.
            if(this._lruList.Items.Count == 0)
            {
                var defaults = new[]
                                                {
                                                    @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\StartW8\StartW8 Setting.lnk",
                                                    @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Accessories\Calculator.lnk",
                                                    @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Accessories\Paint.lnk",
                                                    @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Accessories\Snipping Tool.lnk",
                                                    @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Accessories\Sticky Notes.lnk",
                                                    @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Accessories\Windows Media Player.lnk",
                                                    @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Administrative Tools\Print Management.lnk"
                                                };
                foreach (var def in defaults)
                {
                    this._lruList.Items.Add(new LruListItem(def, 1));
                }
            }
        }

        public void Save()
        {
            using (var rootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
            {
                // Clearing the whole subkey first means slots beyond the new count do not survive.
                // For example, shrinking from 8 to 5 entries leaves no stale path-5 to path-7.
                rootKey.DeleteSubKeyTree(@"Software\TALDERIA\StartW8\LRU");

                using (var lruKey = SettingManager.GetOrCreatRegisterKey(rootKey, @"Software\TALDERIA\StartW8\LRU"))
                {
                    // Entries past the 12th stay in memory but are not written, so they are gone
                    // after the next Load.
                    var count = Math.Min(this._lruList.Items.Count, LRU_ITEMS_COUNT);
                    for (var i = 0; i < count; i++)
                    {
                        var item = this._lruList.Items[i];
                        lruKey.SetValue("path-" + i, item.Path);
                        lruKey.SetValue("counter-" + i, item.CounterToMoveUp);
                    }
                }
            }
        }

        public void Run(string path)
        {
            // This lookup is exact and case-sensitive, while Remove ignores case.
            var item = this._lruList.Items.Find(x => x.Path == path);
            if(item != null)
            {
                // Trace: a new entry starts at 1; the next launch makes it 2; the launch after
                // that moves it up one slot and resets it to 0. From then on it takes two
                // increments and a third launch to move again.
                if(item.CounterToMoveUp < LRU_PROMOTE_COUNT)
                {
                    item.CounterToMoveUp += 1;                    
                }
                else
                {
                    this._lruList.MoveUp(item);                    
                }
            }
            else
            {
                var newItem = new LruListItem(path);
                // The new entry goes to the end. With 10 or more entries ahead of it, it is not
                // shown; with 12 or more, Save does not write it.
                this._lruList.Items.Add(newItem);
            }

            this.Save();
        }

        public List<LruListItem> GetLruList()
        {
            var result = new List<LruListItem>();
            // A new list is returned, so the caller can change it without reordering the stored
            // list; the item objects themselves are shared.
            var visibleItems = this._lruList.Items.Take(LRU_VISIBLE_ITEMS_COUNT);
            result.AddRange(visibleItems);
            return result;
        }

        public bool Remove(string path)
        {
            // The match ignores case and removes only the first matching entry.
            var idx = this._lruList.Items.FindIndex(lru => string.Equals(lru.Path, path, StringComparison.OrdinalIgnoreCase));
            if(idx < 0)
            {
                return false;
            }

            this._lruList.Items.RemoveAt(idx);
            this.Save();
            return true;
        }
    }
}
