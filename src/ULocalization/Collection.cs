using System.Collections.Generic;
using System.Text;

namespace ULocalization
{
    /// <summary>
    /// One language table of a module: localized values by key. FromCsv is the "csv" decoder: a record
    /// per line, key then value; a quoted field may hold commas, doubled quotes and line breaks.
    /// </summary>
    public class Collection
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public bool TryGetValue(string key, out string value)
        {
            return _values.TryGetValue(key, out value);
        }

        public static Collection FromCsv(string content)
        {
            var collection = new Collection();
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i <= content.Length; i++)
            {
                char c = i < content.Length ? content[i] : '\n';
                if (quoted)
                {
                    if (c != '"' || i == content.Length) field.Append(c);
                    else if (i + 1 < content.Length && content[i + 1] == '"') field.Append(content[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { fields.Add(field.ToString()); field.Length = 0; }
                else if (c == '\n')
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                    if (fields.Count >= 2 && fields[0].Length > 0) collection._values[fields[0]] = fields[1];
                    fields.Clear();
                }
                else if (c != '\r') field.Append(c);
            }
            return collection;
        }
    }
}
