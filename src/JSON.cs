/*
 * Wraps Newtonsoft.Json for typed serializing and parsing. ToDictionary turns a JSON object into
 * nested Dictionary and List values holding plain bool, float, int and string values. It does this
 * by recursing through ProcessJsonObject, ProcessJsonArray and ProcessJsonValue.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class JSON {
  public static string ToJson(this Dictionary<string, object> value, bool indent = false) {
    return(JsonConvert.SerializeObject(value, indent ? Formatting.Indented : Formatting.None));
  }

  public static string ToJson(this object obj) {
    return(JsonConvert.SerializeObject(obj));
  }

  public static T Parse<T>(this string strJson) {
    return(JsonConvert.DeserializeObject<T>(strJson));
  }

  public static Dictionary<string, object> ToDictionary(this string strJson) {
    object rawJson = JsonConvert.DeserializeObject(strJson);
    // A top-level array or scalar becomes null under this as-cast, so only JSON whose root is an
    // object converts.
    return(ProcessJsonObject(rawJson as JObject));
  }

  static object ProcessJsonValue(JToken entry) {
    switch (entry.Type) {
      case JTokenType.Boolean:  return((bool)entry);
      // Numbers are narrowed here: every float becomes float, and every integer becomes int, so an
      // integer outside int range throws OverflowException.
      case JTokenType.Float:    return((float)entry);
      case JTokenType.Integer:  return((int)entry);
      case JTokenType.String:   return((string)entry);
      case JTokenType.Array:    return(ProcessJsonArray(entry as JArray));
      case JTokenType.Object:   return(ProcessJsonObject(entry as JObject));
    }

    // Null, date and any other token types come back as null, so the key is kept with a null
    // value.
    return(null);
  }

  static Dictionary<string, object> ProcessJsonObject(JObject rawJson) {
    Dictionary<string, object> ret = new Dictionary<string, object>();

    IEnumerator<KeyValuePair<string, JToken>> iter = rawJson.GetEnumerator();
    while (iter.MoveNext())
      ret[iter.Current.Key] = ProcessJsonValue(iter.Current.Value);
    
    return(ret);
  }

  static List<object> ProcessJsonArray(JArray rawJson) {
    List<object> ret = new List<object>();

    for (int i = 0; i < rawJson.Count; i++)
      ret.Add(ProcessJsonValue(rawJson[i]));
    
    return(ret);
  }
}
