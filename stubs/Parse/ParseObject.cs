// Stands in for the Parse SDK's ParseObject: a row of named columns read back with number conversion.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Parse {
    public class ParseObject {
        internal Dictionary<string, object> columns = new Dictionary<string, object>();

        public object this[string key] { set { columns[key] = value; } }

        /// <summary>Numbers come from the server as long or double and are converted to T.</summary>
        public T Get<T>(string key) {
            var value = columns[key];
            return value is T t ? t : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
