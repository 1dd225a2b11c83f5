/*
 * Loads a list of AX table descriptions from a tab-separated text file in an OfflineData folder
 * next to the executing assembly. GetTables locates the file, GetFileContents reads every line,
 * and ParseTableInfo maps each line to an AxTableInfo. Lines that cannot be parsed are skipped.
 * Any failure to locate or read the file yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.AX7.Core.Readers;

namespace MELMETIX.AX7.Core.Data.Offline
{
    internal class AxOfflineDataProvider
    {
        internal List<AxTableInfo> GetTables()
        {
            try
            {
                var fileLocation = GetOfflineTableLocation();

                // A missing or unreadable file gives the same empty list as an empty file, so
                // callers cannot tell the two apart.
                return GetFileContents(fileLocation);
            }
            catch (Exception ex)
            {
                return new List<AxTableInfo>();
            }
        }

        private string GetOfflineTableLocation()
        {
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // If the assembly directory is null, the relative path is resolved against the current
            // working directory.
            var fileLocation = Path.Combine(path ?? "", @"OfflineData\MS Dynamics AX Tables.txt");
            return fileLocation;
        }

        private List<AxTableInfo> GetFileContents(string fileLocation)
        {
            var tables = new List<AxTableInfo>();
            // The whole file is read into memory at once.
            var tableContent = File.ReadAllLines(fileLocation);
            foreach (string fileContent in tableContent)
            {
                var tableInfo = ParseTableInfo(fileContent);
                if (tableInfo != null)
                {
                    tables.Add(tableInfo);
                }
            }
            return tables;
        }

        private AxTableInfo ParseTableInfo(string fileContent)
        {
            try
            {
                // A line needs at least seven tab-separated fields: name, group, type, three
                // Yes/No flags and release; extra fields are ignored. A flag is true only for
                // "Yes" in any letter case, so "yes" is true and "No" or "1" is false.
                var split = fileContent.Split('\t');
                var tableInfo = new AxTableInfo()
                {
                    Name = split[0],
                    Group = split[1],
                    Type = split[2],
                    SystemTable = split[3].Equals("Yes", StringComparison.InvariantCultureIgnoreCase),
                    Visible = split[4].Equals("Yes", StringComparison.InvariantCultureIgnoreCase),
                    CrossCompany = split[5].Equals("Yes", StringComparison.InvariantCultureIgnoreCase),
                    Release = split[6],
                };
                return tableInfo;
            }
            catch (Exception ex)
            {
                // A short line fails at the index access and is dropped here instead of aborting
                // the whole file.
                return null;
            }
        }
    }
}
