/*
 * Converts an array of input strings into a string-to-string map using the subclass's Parse, then
 * answers typed lookups from that map. Extract runs Parse on a thread-pool task and stores the
 * result in the shared parameters field. It returns true only when Parse produced a map. GetValue
 * reads that field, so it returns null for every key until an Extract has succeeded.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalbeVo.Application.ParamParser {
    public abstract class ParamsReader : ISettingsReaderExternal {
        protected Dictionary<string, string> parameters;
        protected abstract Dictionary<string, string> Parse(string[] inputs);
        public async Task<bool> Extract(string[] inputs) {
            return await Task.Factory.StartNew(() => {
                parameters = Parse(inputs);
                return (parameters != null);
            });
        }
        /// <summary>
        /// Returns null both when the key is absent and when its text fails TryParse for the
        /// requested type. For example, "42" requested as int gives a boxed 42, while "abc" gives
        /// null. The double, float and DateTime parses use the current culture.
        /// </summary>
        public object GetValue(string key, System.Type t) {
            if (parameters == null || !parameters.ContainsKey(key))
                return null;
            if (t == typeof(int)) {
                int i = 0;
                return (int.TryParse(parameters[key], out i)) ? (object)i : null;
            }
            if (t == typeof(double)) {
                double i = 0;
                return (double.TryParse(parameters[key], out i)) ? (object)i : null;
            }
            if (t == typeof(float)) {
                float i = 0;
                return (float.TryParse(parameters[key], out i)) ? (object)i : null;
            }
            if (t == typeof(long)) {
                long i = 0;
                return (long.TryParse(parameters[key], out i)) ? (object)i : null;
            }
            if (t == typeof(bool)) {
                bool i = false;
                return (bool.TryParse(parameters[key], out i)) ? (object)i : null;
            }
            if (t == typeof(System.DateTime)) {
                System.DateTime d;
                return (System.DateTime.TryParse(parameters[key], out d)) ? (object)d : null;
            }
            if (t == typeof(string)) {
                return parameters[key];
            }
            // Any other requested type, such as decimal, throws even when the key exists.
            throw new System.NotImplementedException("Not implemented Type for : " + parameters[key]);
        }
    }
}
