using BinaryJSON;
using System;
using System.Collections;
using System.Reflection;

namespace Utilities
{
  public class ObjectUtils
  {
    [ThreadStatic]
    private static ArrayList inspecting;

    /// <summary>
    /// Builds a multi-line text dump of value, indenting each nested level by three spaces.
    /// </summary>
    public static string Inspect(object value)
    {
      return ObjectUtils.Inspect(value, string.Empty, (string) null);
    }

    private static string Inspect(object obj, string space, string objKey)
    {
      // Null prints as "null", prefixed with "#key: " when it sits inside a parent.
      if ((obj == null))
        return objKey == null ? space + "null" : space + "#" + objKey + ": null";
      string str1 = space;
      Type type;
      if ((obj is Type))
        type = obj as Type;
      else
        type = obj.GetType();
      if (objKey != null)
        str1 = str1 + "#" + objKey + ": ";
      string str2 = str1 + type.Name + " ";
      // Value types and strings print on the header line via Convert.ToString. Every other kind
      // lists its children on the following lines.
      if ((type.IsValueType || obj is string || (obj is bool || obj is int)))
        str2 += Convert.ToString(obj);
      else if ((obj is Array))
      {
        string str3 = str2 + "\n";
        Array array = obj as Array;
        // Array and plain collection children are labelled by position. Dictionary children are
        // labelled by their key text.
        for (int key = 0; key < array.Length; ++key)
        {
          string str4 = ObjectUtils.Inspect(array.GetValue(key), space + "   ", Convert.ToString((object) key));
          string str5 = str3 + str4;
          str3 = str5 + "\n";
        }
        str2 = str3;
      }
      else if ((obj is IDictionary))
      {
        IDictionary dictionary = obj as IDictionary;
        ICollection keys = dictionary.Keys;
        string str3 = str2 + "\n";
        foreach (object key in (IEnumerable) keys)
        {
          string str4 = ObjectUtils.Inspect(dictionary[key], space + "   ", Convert.ToString(key));
          string str5 = str3 + str4;
          str3 = str5 + "\n";
        }
        str2 = str3;
      }
      else if ((obj is ICollection))
      {
        ICollection collection = obj as ICollection;
        int key = 0;
        string str3 = str2 + "\n";
        foreach (object obj1 in (IEnumerable) collection)
        {
          string str4 = ObjectUtils.Inspect(obj1, space + "   ", Convert.ToString(key));
          string str5 = str3 + str4;
          str3 = str5 + "\n";
          ++key;
        }
        str2 = str3;
      }
      else
      {
        // Other objects list their public fields first, then their public properties, each one
        // recursed. An object already being listed further up prints as "<recursive>".
        if (inspecting == null)
          inspecting = new ArrayList();
        foreach (object parent in inspecting)
        {
          if (object.ReferenceEquals(parent, obj))
            return str2 + "<recursive>";
        }
        inspecting.Add(obj);
        try
        {
          FieldInfo[] fields = type.GetFields();
          string str3 = str2 + "\n";
          foreach (FieldInfo fieldInfo in fields)
          {
            string str4 = ObjectUtils.Inspect(fieldInfo.GetValue(obj), space + "   ", Convert.ToString(fieldInfo.Name));
            string str5 = str3 + str4;
            str3 = str5 + "\n";
          }
          PropertyInfo[] properties = type.GetProperties();
          foreach (PropertyInfo propertyInfo in properties)
          {
            string str4 = ObjectUtils.Inspect(propertyInfo.GetValue(obj, BindingFlags.Default, (Binder) null, (object[]) null, (System.Globalization.CultureInfo) null), space + "   ", Convert.ToString(propertyInfo.Name));
            string str5 = str3 + str4;
            str3 = str5 + "\n";
          }
          str2 = str3;
        }
        finally
        {
          inspecting.RemoveAt(inspecting.Count - 1);
        }
      }
      return str2;
    }

    /// <summary>
    /// Makes a deep copy through a BinaryJSON write-then-read round trip, so the copy holds only
    /// what BinaryJSON writes and reads back.
    /// </summary>
    public static T Copy<T>(T value)
    {
      byte[] _bytes = BinaryJSON.BinaryJSON.Write((object) (T) value);
      T obj = BinaryJSON.BinaryJSON.Read<T>(_bytes);
      return (T) obj;
    }
  }
}
