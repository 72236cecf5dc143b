/*
 * Gathers task presets from two folders and caches each list after its first read. Predefined
 * files store a resource key as their preset name, which is translated to the UI culture. Custom
 * files take their preset name from the file name. Removing or renaming a custom preset, or
 * calling ResetCustomPresets, clears the custom cache so the folder is scanned again; the
 * predefined cache is never cleared. Get merges both lists into a new list sorted by preset name.
 */
using CtxLog;
using GS.Logic.IO.FileSystem;
using JalvaRex.Helpers;
using JalvaRex.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JalvaRex.State
{
    public class Presets
    {
        private readonly string predefinedPath;
        private readonly string customPath;
        private List<TaskSettings> predefinedPresets;
        private List<TaskSettings> customPresets;

        public Presets()
        {
            predefinedPath = PathHelper.GetPredefinedPresetsXmlPath();
            customPath = PathHelper.GetCustomPresetsXmlPath();
        }

        public List<TaskSettings> Get()
        {
            var collection = new List<TaskSettings>();

            collection.AddRange(GetPredefinedPresets());
            collection.AddRange(GetCustomPresets());

            return collection.OrderBy(x => x.PresetName).ToList();
        }

        public void ResetCustomPresets()
        {
            customPresets = null;
        }

        private static string LookupPresetName(string name)
        {
            const string unableToLoadName = "?????";

            try
            {
                // A resource missing from the lookup returns null and gets the same placeholder
                // name as a lookup that throws.
                return Properties.Resources.ResourceManager.GetString(name, GS.Logic.OS.Culture.UICulture) ?? unableToLoadName;
            }
            catch (Exception exception)
            {
                Log.WriteLine(Log.Level.Warning, "Unable to lookup: " + (name ?? "null"));
                Log.LogException(exception);
                return unableToLoadName;
            }
        }

        public List<TaskSettings> GetPredefinedPresets()
        {
            if (predefinedPresets == null)
            {
                var collection = new List<TaskSettings>();

                foreach (var file in Directory.GetFiles(predefinedPath, "*.xml"))
                {
                    var taskSettings = TaskSettings.Deserialize(file);
                    // The stored name is a resource key, replaced here by its translated text.
                    taskSettings.PresetName = LookupPresetName(taskSettings.PresetName);
                    collection.Add(taskSettings);
                }

                predefinedPresets = collection.OrderBy(x => x.PresetName).ToList();
            }

            // The cached list itself is returned, not a copy, so changes made by callers persist
            // across calls.
            return predefinedPresets;
        }

        public List<TaskSettings> GetCustomPresets()
        {
            if (customPresets == null)
            {
                var collection = new List<TaskSettings>();
                foreach (var file in Directory.GetFiles(customPath, "*.xml"))
                {
                    // Strips the encoded null character from the file on disk before
                    // TaskSettings.Deserialize reads it.
                    FixCustomPreset(file);

                    var taskSettings = TaskSettings.Deserialize(file);
                    // The file name overrides any name stored inside the XML, so renaming the file
                    // renames the preset.
                    taskSettings.PresetName = Path.GetFileNameWithoutExtension(file);
                    collection.Add(taskSettings);
                }

                customPresets = collection.OrderBy(x => x.PresetName).ToList();
            }

            return customPresets;
        }

        private void FixCustomPreset(string file)
        {
            var xml = File.ReadAllText(file);
            if (xml.Contains("&#x0;"))
            {
                //Fix for the control character, that we remove from the preset names.
                xml = xml.Replace("&#x0;", "");
                File.WriteAllText(file, xml);
            }
        }

        public string GetCustomPath()
        {
            return customPath;
        }

        public string GetCustomPath(string name)
        {
            // A preset name maps directly to a file name plus ".xml", so it has to be valid in a
            // file name.
            return Path.Combine(customPath, name + ".xml");
        }

        public void RemoveCustom(List<string> names)
        {
            if (names == null) return;

            foreach (var item in names)
            {
                FileUtility.DeleteFile(GetCustomPath(item));
            }

            // Clearing the cache makes the next GetCustomPresets rescan the folder without the
            // deleted files.
            customPresets = null;
        }

        public void RenameCustom(string sourceName, string destinationName)
        {
            var source = GetCustomPath(sourceName);
            var destination = GetCustomPath(destinationName);

            FileUtility.MoveFile(source, destination, false);

            // The next GetCustomPresets reads the moved file and lists it under its new name.
            customPresets = null;
        }
    }
}
