/*
 * Holds one decoded packet: its command key, its value and any error payload. The static helpers
 * treat a value as an error only when it is a string-keyed dictionary containing the "error" key,
 * and then pull out that entry; for anything else they give false or null.
 */
using System.Collections.Generic;

namespace Net
{
    public class JsonPacket
    {
        public const string ErrorKey = "error";
        public string key;
        public object value;
        public object error;

        public static bool IsError(object value)
        {
            var dictionary = value as IDictionary<string, object>;
            if (dictionary != null)
            {
                return dictionary.ContainsKey(ErrorKey);
            }

            return false;
        }

        public static object Error(object value)
        {
            if (IsError(value))
            {
                var dictionary = value as IDictionary<string, object>;
                if (dictionary != null)
                {
                    return dictionary[ErrorKey];
                }
            }

            return null;
        }
    }
}
