/*
 * Loads parameters from a file. inputs[0] is the file path and inputs[1] names the XML element or
 * INI section. The file extension, compared case-insensitively, selects XML or INI reading. Any
 * other extension returns an empty map, which Extract still reports as success.
 */
using CalbeVo.File;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CalbeVo.Application.ParamParser {
    public class ParamsReaderFile : ParamsReader {
        private const string xmlFileExt = "xml";
        private const string iniFileExt = "ini";
        protected override Dictionary<string, string> Parse(string[] inputs) {
            // Fewer than two inputs returns null, so Extract reports failure.
            if (inputs == null || inputs.Count() < 2)
                return null;
            Dictionary<string, string> paramDictionnary = new Dictionary<string, string>();
            FileInfo finfo = new FileInfo(inputs[0]); //inputs[0] : path + filename
            string extension = finfo.Extension.ToLower().TrimStart('.');
            if (string.Compare(extension, xmlFileExt) == 0) {
                try {
                    using (FileStream fstream = new FileStream(inputs[0], FileMode.Open, FileAccess.Read, FileShare.Read)) {
                        // Only direct children of the root are searched, and each attribute of the
                        // first matching child becomes an entry. A missing element raises an
                        // exception inside the try block.
                        var attrbs = XElement.Load(fstream).Element(inputs[1]).Attributes();
                        if (attrbs == null)
                            return null;
                        foreach (XAttribute attribute in attrbs)
                            paramDictionnary.Add(attribute.Name.ToString(), attribute.Value.ToString());
                    }
                }
                catch {
                    // Any failure, including a missing file or element, is rethrown as
                    // FieldAccessException and the original exception is not kept.
                    throw new System.FieldAccessException("unable to read xml");
                }
            }
            else if (string.Compare(extension, iniFileExt) == 0) {
                var iniFile = new CalbeVo.File.IniFile(inputs[0]); //inputs[0] : path + filename
                var section = inputs[1];
                try {
                    var keys = iniFile.GetKeys(section);
                    // Each key in the section is read through GetStringValue, with "NA" passed as
                    // its third argument.
                    foreach (var key in keys)
                        paramDictionnary.Add(key, iniFile.GetStringValue(section, key, "NA"));
                }
                catch {
                    throw new System.FieldAccessException("unable to read ini");
                }
            }
            return paramDictionnary;
        }
    }
}
