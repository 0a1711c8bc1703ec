/*
 * Gives each test its own working folder. Folder copies Settings and Data from the built program's
 * Debug output into a new temp folder named by a GUID, adds an empty Reports folder, and makes
 * that the current folder; Get reads private instance fields by name. Tests run one at a time
 * because the current folder is shared by the whole process.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KpHorary.Tests
{
    /// <summary>
    /// A fresh copy of the program's working folder (Settings/, Data/, Reports/) made the current folder.
    /// </summary>
    static class TestApp
    {
        public static string Folder()
        {
            string output = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../001_KpHorary/bin/Debug"));
            string dir = Path.Combine(Path.GetTempPath(), "kph-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(output, "*", SearchOption.AllDirectories))
            {
                // rel is the path below output, with the +1 skipping the separator, so
                // output/Settings/rtf/House.rtf gives Settings/rtf/House.rtf.
                string rel = file.Substring(output.Length + 1);
                if (rel.StartsWith("Settings") || rel.StartsWith("Data"))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, rel)));
                    File.Copy(file, Path.Combine(dir, rel));
                }
            }
            Directory.CreateDirectory(Path.Combine(dir, "Reports"));
            Environment.CurrentDirectory = dir;
            return dir;
        }

        public static T Get<T>(object obj, string name)
        {
            return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }
    }
}
