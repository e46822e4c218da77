/*
 * Parses command-line tokens into a map from switch name to value. A switch is a token that starts
 * with "-", "--" or "/". Its value either follows the first "=" in the same token or is the next
 * token without a prefix. A switch with no value gets "true". Only the first value seen for a
 * switch is kept.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CalbeVo.Application.ParamParser {
    public class ParamsReaderCommandline : ParamsReader {
        protected override Dictionary<string, string> Parse(string[] inputs) {
            if (inputs == null)
                return null;
            Dictionary<string, string> paramDictionnary = new Dictionary<string, string>();
            // Split with a limit of 3 yields, for example, "-out=a=b" as ["", "out", "a=b"], "-v"
            // as ["", "v"], and a bare "x" as ["x"].
            Regex argSplitter = new Regex("^-{1,2}|^/|=", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            // Removes at most one quote character from each end, so "'C:\dir'" becomes C:\dir.
            Regex argRegex = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            string curSwitch = null;
            string[] parts = null;
            for (int i = 0; i < inputs.Length; i++) {
                parts = argSplitter.Split(inputs[i], 3);
                // A token such as "key=1" splits into ["key","1"], but its first part is not
                // empty, so the whole token is kept as a single value.
                if (parts.Length > 1 && parts[0].Length > 0)
                    parts = new string[] { inputs[i] }; // no leading switch prefix: a value containing '='
                switch (parts.Length) {
                    case 1: //valeur de parametre
                        // A value that follows no pending switch is dropped.
                        if (curSwitch == null)
                            continue; //petit oubli, on saute  
                        if (!paramDictionnary.ContainsKey(curSwitch)) {
                            parts[0] = argRegex.Replace(parts[0], "$1");
                            paramDictionnary.Add(curSwitch, parts[0]);
                        }
                        curSwitch = null;
                        break;
                    case 2: //-param
                        // A pending switch that never received a value, as in "-v -out", is stored
                        // as "true" before the new switch takes its place.
                        if (curSwitch != null)
                            if (!paramDictionnary.ContainsKey(curSwitch))
                                paramDictionnary.Add(curSwitch, "true");
                        curSwitch = parts[1];
                        break;
                    case 3: //-param=valeur
                        if (curSwitch != null)
                            if (!paramDictionnary.ContainsKey(curSwitch))
                                paramDictionnary.Add(curSwitch, "true");
                        curSwitch = parts[1];
                        if (!paramDictionnary.ContainsKey(curSwitch)) {
                            parts[2] = argRegex.Replace(parts[2], "$1");
                            paramDictionnary.Add(curSwitch, parts[2]);
                        }
                        curSwitch = null;
                        break;
                }
            }
            // A switch in the last position has no following value, so it also becomes "true".
            if (curSwitch != null && !paramDictionnary.ContainsKey(curSwitch))
                paramDictionnary.Add(curSwitch, "true");
            return paramDictionnary;
        }
    }
}
