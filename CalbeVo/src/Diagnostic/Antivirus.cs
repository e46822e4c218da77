/*
 * Lists the antivirus products that the current machine's Windows Security Center reports, by
 * querying the WMI class AntivirusProduct and copying three of its properties, as strings, into
 * Antivirus objects.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace CalbeVo.Diagnostic
{
    public class Antivirus
    {
        public string DisplayName { get; set; }

        public string PathToSignedProductExe { get; set; }

        public string ProductState { get; set; }

        public static IEnumerable<Antivirus> GetCurrent()
        {
            // The iterator starts the query only when enumeration begins, and disposes the
            // searcher when enumeration finishes or the enumerator is disposed; a null property
            // value makes ToString throw.
            using (var antiVirusSearch = new ManagementObjectSearcher(@"\\" + Environment.MachineName + @"\root\SecurityCenter2", "Select * from AntivirusProduct"))
            {
                var searchResults = antiVirusSearch.Get();

                foreach (var searchResult in searchResults)
                {
                    yield return new Antivirus
                    {
                        DisplayName = searchResult["displayName"].ToString(),
                        PathToSignedProductExe = searchResult["pathToSignedProductExe"].ToString(),
                        ProductState = searchResult["productState"].ToString()
                    };
                }
            }
        }
    }
}
