// Stands in for the JSONObject library (global namespace) used by the Arrow SDK scripts; parsing via Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public double n;
    public bool useInt;
    public long i;
    public bool b;

    public JSONObject() { }

    /// <summary>
    /// maxDepth and storeExcessLevels are ignored here, so input of any depth is parsed in full.
    /// The JSONObject library stops parsing past maxDepth levels instead.
    /// </summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrEmpty(str)) return;
        JToken token;
        try
        {
            using var reader = new JsonTextReader(new System.IO.StringReader(str)) { DateParseHandling = DateParseHandling.None };
            token = JToken.ReadFrom(reader);
        }
        catch (JsonException e)
        {
            Debug.LogWarning("improper JSON formatting: " + str + " (" + e.Message + ")");
            return;
        }
        if (strict && token.Type != JTokenType.Object && token.Type != JTokenType.Array)
        {
            Debug.LogWarning("Improper (strict) JSON formatting. First character must be [ or {");
            return;
        }
        From(token);
    }

    static JSONObject Of(JToken t) { var o = new JSONObject(); o.From(t); return o; }

    void From(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT; keys = new List<string>(); list = new List<JSONObject>();
                foreach (var p in ((JObject)t).Properties()) { keys.Add(p.Name); list.Add(Of(p.Value)); }
                break;
            case JTokenType.Array:
                type = Type.ARRAY; list = new List<JSONObject>();
                foreach (var e in (JArray)t) list.Add(Of(e));
                break;
            case JTokenType.Integer:
                type = Type.NUMBER; useInt = true; i = t.Value<long>(); n = i; break;
            case JTokenType.Float:
                type = Type.NUMBER; n = t.Value<double>(); break;
            case JTokenType.Boolean:
                type = Type.BOOL; b = t.Value<bool>(); break;
            case JTokenType.Null: case JTokenType.Undefined:
                break;
            default:
                type = Type.STRING; str = t.ToString(); break;
        }
    }

    public JSONObject this[string index] => GetField(index);

    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT) return null;
        int k = keys.IndexOf(name);
        return k < 0 ? null : list[k];
    }

    public void AddField(string name, string val) => AddField(name, new JSONObject { type = Type.STRING, str = val });
    public void AddField(string name, bool val) => AddField(name, new JSONObject { type = Type.BOOL, b = val });
    public void AddField(string name, int val) => AddField(name, (long)val);
    public void AddField(string name, long val) => AddField(name, new JSONObject { type = Type.NUMBER, useInt = true, i = val, n = val });
    // via the float's shortest text so 0.1f stays 0.1
    public void AddField(string name, float val) =>
        AddField(name, new JSONObject { type = Type.NUMBER, n = double.Parse(val.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) });

    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT; keys = new List<string>(); list ??= new List<JSONObject>();
            for (int k = 0; k < list.Count; k++) keys.Add(k.ToString());
        }
        keys.Add(name);
        list.Add(obj ?? new JSONObject());
    }

    public Dictionary<string, string> ToDictionary()
    {
        if (type != Type.OBJECT)
        {
            Debug.Log("Tried to turn non-Object JSONObject into a dictionary");
            return null;
        }
        var result = new Dictionary<string, string>();
        for (int k = 0; k < list.Count; k++)
        {
            var v = list[k];
            switch (v.type)
            {
                case Type.STRING: result[keys[k]] = v.str; break;
                case Type.NUMBER: result[keys[k]] = v.NumberText(); break;
                case Type.BOOL: result[keys[k]] = v.b + ""; break;
                default: Debug.LogWarning("Omitting object: " + keys[k] + " in dictionary conversion"); break;
            }
        }
        return result;
    }

    string NumberText() => useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture);

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: sb.Append(JsonConvert.ToString(str ?? "")); break;
            case Type.NUMBER: sb.Append(double.IsFinite(n) || useInt ? NumberText() : "null"); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.OBJECT:
                sb.Append('{');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    sb.Append(JsonConvert.ToString(keys[k])).Append(':');
                    list[k].Write(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int k = 0; k < list.Count; k++) { if (k > 0) sb.Append(','); list[k].Write(sb); }
                sb.Append(']');
                break;
            default: sb.Append("null"); break;
        }
    }

    public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
}
