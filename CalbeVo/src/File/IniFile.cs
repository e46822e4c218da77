/*
 * Each call reads the whole file again through ReadLines, so nothing is cached and changes made by
 * others are seen, and each write rewrites the whole file. FindSection finds the first header with
 * the given name. The lookups then scan the lines from there up to the next header, and TrySplit
 * turns each line of the form "name=value" into its pair. The instance holds only the path, so
 * reads and writes share no other state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CalbeVo.File
{
    /// <summary>
    /// Reads and writes an ini file as the Windows profile functions do: sections and keys are
    /// matched without regard to case, values are trimmed, a missing file or key gives the
    /// default, and a write creates the file, the section or the key as needed.
    /// </summary>
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// A missing file, section or key gives "", since "" is the default passed on.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            return GetStringValue(section, key, "");
        }

        public string GetStringValue(string section, string key, string defaultValue)
        {
            var lines = ReadLines();
            var start = FindSection(lines, section);
            if (start < 0)
                return defaultValue;
            // The scan stops at the next header, so keys of later sections never match. Only the
            // first section with that name is searched, and the first matching key wins.
            for (var i = start + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                string name, value;
                if (TrySplit(lines[i], out name, out value) && string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                    return value;
            }
            return defaultValue;
        }

        /// <summary>Keys of the section, in file order; empty when the section is missing.</summary>
        public List<string> GetKeys(string section)
        {
            var keys = new List<string>();
            var lines = ReadLines();
            var start = FindSection(lines, section);
            if (start < 0)
                return keys;
            for (var i = start + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                string name, value;
                // Comment lines and lines without a name are skipped. A key that appears twice is
                // listed twice.
                if (TrySplit(lines[i], out name, out value))
                    keys.Add(name);
            }
            return keys;
        }

        public void IniWriteValue(string section, string key, string value)
        {
            var lines = ReadLines();
            // Key and value are written as given, not trimmed, so "a" and " b" give "a= b". A
            // later read trims this to "b".
            var line = key + "=" + value;
            var start = FindSection(lines, section);
            if (start < 0)
            {
                // A missing section is added at the end of the file together with its key.
                // WriteAllLines then creates the file if it does not exist.
                lines.Add("[" + section + "]");
                lines.Add(line);
            }
            else
            {
                // insertAt stays just after the section's last key line. For
                // ["[A]","x=1","","[B]"], writing y into A stops at "[B]" with insertAt 2, which
                // gives ["[A]","x=1","y=2","","[B]"]. Blank and comment lines after the keys stay
                // where they are.
                var insertAt = start + 1;
                var i = start + 1;
                for (; i < lines.Count && !IsSection(lines[i]); i++)
                {
                    string name, old;
                    if (!TrySplit(lines[i], out name, out old))
                        continue;
                    if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                        break;
                    insertAt = i + 1;
                }
                // i stops inside the section only when it broke on a matching key. That line is
                // replaced in place; otherwise the new line is inserted.
                if (i < lines.Count && !IsSection(lines[i]))
                    lines[i] = line;
                else
                    lines.Insert(insertAt, line);
            }
            // This is the same encoding ReadLines uses, so the text read back matches the text
            // written.
            System.IO.File.WriteAllLines(path, lines, Encoding.Default);
        }

        private List<string> ReadLines()
        {
            return System.IO.File.Exists(path) ? System.IO.File.ReadAllLines(path, Encoding.Default).ToList() : new List<string>();
        }

        private static int FindSection(List<string> lines, string section)
        {
            // Brackets and spaces are trimmed from the header, so "[ Main ]" matches "main".
            return lines.FindIndex(l => IsSection(l) && string.Equals(l.Trim().TrimStart('[').TrimEnd(']').Trim(), section, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsSection(string line)
        {
            var trimmed = line.Trim();
            return trimmed.StartsWith("[") && trimmed.EndsWith("]");
        }

        private static bool TrySplit(string line, out string name, out string value)
        {
            name = value = null;
            var trimmed = line.Trim();
            var equal = trimmed.IndexOf('=');
            // The test equal <= 0 rejects lines with no '=' (-1) and lines with an empty name (0).
            // Only the first '=' splits the line, so "a=b=c" gives a and "b=c".
            if (trimmed.StartsWith(";") || equal <= 0)
                return false;
            name = trimmed.Substring(0, equal).Trim();
            value = trimmed.Substring(equal + 1).Trim();
            return true;
        }
    }
}
