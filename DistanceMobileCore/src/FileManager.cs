using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DistanceMobileCore
{
    /// <summary>
    /// The app's files, all under the personal folder (on Android the app's private files; here
    /// $HOME). The folder is read at each call.
    /// </summary>
    public static class FileManager
    {
        /// <summary>Number of save slots offered.</summary>
        public const int SlotCount = 5;

        private const string SlotFolder = "Slots";

        private const string SlotExtension = ".slot";

        private const string EmptySlotName = "EMPTY";

        private static string PersonalFolder => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        public static string GetFilePath(string name)
        {
            return Path.Combine(PersonalFolder, name);
        }

        /// <summary>Files of the app package; on a phone the same private folder as GetFilePath.</summary>
        public static string GetPackageFilePath(string name)
        {
            return Path.Combine(PersonalFolder, name);
        }

        public static string ReadFile(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>Writes the text, creating the folder when needed.</summary>
        public static void WriteFile(string path, string text)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            File.WriteAllText(path, text);
        }

        public static void Delete(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>Deletes every file in the folder; a missing folder is left alone.</summary>
        public static void DeleteFiles(string directory)
        {
            if (!Directory.Exists(directory))
                return;
            foreach (var file in Directory.GetFiles(directory))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The file of slot index saved under title; with a null title, the slot's folder. Each
        /// slot folder holds at most one file, named by its title.
        /// </summary>
        public static string GetSlotPath(int index, string title)
        {
            if (index < 0 || index >= SlotCount)
                throw new ArgumentOutOfRangeException(nameof(index));

            var directory = Path.Combine(PersonalFolder, SlotFolder, index.ToString());
            // The title is escaped, so that every name the menu sheet accepts ("ab/cd" too) is one file.
            return title == null ? directory : Path.Combine(directory, Uri.EscapeDataString(title) + SlotExtension);
        }

        /// <summary>
        /// One label per slot, "1. title", or "1. EMPTY" for an unused slot; the title starts at
        /// the fourth character.
        /// </summary>
        public static List<string> GetSlotFileNames()
        {
            var names = new List<string>();
            for (var i = 0; i < SlotCount; i++)
            {
                var directory = GetSlotPath(i, null);
                var file = Directory.Exists(directory)
                    ? Directory.GetFiles(directory, "*" + SlotExtension).OrderBy(f => f).FirstOrDefault()
                    : null;
                var title = file == null ? EmptySlotName : Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(file));
                names.Add((i + 1) + ". " + title);
            }
            return names;
        }
    }
}
