/*
 * Renders an object graph as indented multi-line text and copies objects through a BinaryJSON
 * round trip. Inspect recurses and adds three spaces of indent per level, prefixing each child
 * with "#key: " and the type name. Value types and strings print through Convert.ToString. Arrays,
 * dictionaries and other collections list their elements, and any other object lists its public
 * fields and properties. A per-thread list of the objects currently being expanded lets a cycle
 * print "<recursive>" instead of looping.
 */
using BinaryJSON;
using System;
using System.Collections;
using System.Reflection;

namespace Utilities
{
  public class ObjectUtils
  {
    /// <summary>
    /// Each thread has its own list, which starts as null there and is created on first use.
    /// </summary>
    [ThreadStatic]
    private static ArrayList inspecting;

    public static string Inspect(object value)
    {
      return ObjectUtils.Inspect(value, string.Empty, null);
    }

    private static string Inspect(object obj, string space, string objKey)
    {
      if ((obj == null))
        return objKey == null ? space + "null" : space + "#" + objKey + ": null";
      string header = space;
      Type type;
      // A Type passed in is labelled with its own name rather than with the name of its runtime
      // class.
      if ((obj is Type))
        type = obj as Type;
      else
        type = obj.GetType();
      if (objKey != null)
        header = header + "#" + objKey + ": ";
      string text = header + type.Name + " ";
      // Structs and enums count as value types too, so they print as one line, such as "   #0:
      // Int32 5", instead of being expanded.
      if ((type.IsValueType || obj is string || (obj is bool || obj is int)))
        text += Convert.ToString(obj);
      else if ((obj is Array))
      {
        string lines = text + "\n";
        Array array = obj as Array;
        for (int key = 0; key < array.Length; ++key)
        {
          // Array children are labelled by their index.
          string child = ObjectUtils.Inspect(array.GetValue(key), space + "   ", Convert.ToString(key));
          lines = lines + child + "\n";
        }
        text = lines;
      }
      else if ((obj is IDictionary))
      {
        IDictionary dictionary = obj as IDictionary;
        ICollection keys = dictionary.Keys;
        string lines = text + "\n";
        foreach (object key in keys)
        {
          // Dictionary children are labelled by their key converted to text.
          string child = ObjectUtils.Inspect(dictionary[key], space + "   ", Convert.ToString(key));
          lines = lines + child + "\n";
        }
        text = lines;
      }
      else if ((obj is ICollection))
      {
        ICollection collection = obj as ICollection;
        // Plain collections have no keys, so a running counter supplies index labels.
        int key = 0;
        string lines = text + "\n";
        foreach (object element in collection)
        {
          string child = ObjectUtils.Inspect(element, space + "   ", Convert.ToString(key));
          lines = lines + child + "\n";
          ++key;
        }
        text = lines;
      }
      else
      {
        // Other objects list their public fields first, then their public properties, each one
        // recursed. An object already being listed further up prints as "<recursive>".
        if (inspecting == null)
          inspecting = new ArrayList();
        // ReferenceEquals is used so that distinct but equal objects still expand. Only ancestors
        // are checked, so an object shared by two branches prints twice.
        foreach (object parent in inspecting)
        {
          if (object.ReferenceEquals(parent, obj))
            return text + "<recursive>";
        }
        // The object is pushed before recursing and removed in finally, so the list mirrors the
        // current path even when a getter throws.
        inspecting.Add(obj);
        try
        {
          FieldInfo[] fields = type.GetFields();
          string lines = text + "\n";
          foreach (FieldInfo fieldInfo in fields)
          {
            string child = ObjectUtils.Inspect(fieldInfo.GetValue(obj), space + "   ", Convert.ToString(fieldInfo.Name));
            lines = lines + child + "\n";
          }
          PropertyInfo[] properties = type.GetProperties();
          foreach (PropertyInfo propertyInfo in properties)
          {
            // Reading properties runs their getters.
            string child = ObjectUtils.Inspect(propertyInfo.GetValue(obj, BindingFlags.Default, null, null, null), space + "   ", Convert.ToString(propertyInfo.Name));
            lines = lines + child + "\n";
          }
          text = lines;
        }
        finally
        {
          inspecting.RemoveAt(inspecting.Count - 1);
        }
      }
      return text;
    }

    public static T Copy<T>(T value)
    {
      // Produces a new instance by writing value to bytes and reading them back as T.
      byte[] bytes = BinaryJSON.BinaryJSON.Write(value);
      return BinaryJSON.BinaryJSON.Read<T>(bytes);
    }
  }
}
