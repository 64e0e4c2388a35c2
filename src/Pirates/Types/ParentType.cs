/*
 * Base for enum-like classes whose instances live in public static fields and carry a name, an
 * integer value and an optional parent. Lookup by value goes through a per-type cache, which
 * reflection builds the first time GetEnum or GetEnums sees that type. Equality is hierarchical:
 * an instance equals itself, its ancestors and its descendants. The == and != operators, Any and
 * the int comparisons all route through that rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pirates.Types
{
    [Serializable]
    public class ParentType
    {
        private readonly ParentType _parent;
        private readonly string _name;
        private readonly int _value;

        public ParentType(string name, int value, ParentType parent = null)
        {
            _name = name;
            _value = value;
            _parent = parent;
        }

        /// <summary>
        /// Holds one value-to-instance map per concrete type. Each map is filled once and never
        /// refreshed, so an instance created after a type's first lookup is not found.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<int, ParentType>> Collection = new Dictionary<Type, Dictionary<int, ParentType>>();

        public static T GetEnum<T>(int value) where T : ParentType
        {
            return GetEnum(typeof(T), value) as T;
        }

        public static ParentType GetEnum(Type type, int value)
        {
            Dictionary<int, ParentType> list;
            // On first use, this reads the type's own public static fields and keeps those holding
            // a ParentType; inherited statics are skipped, since FlattenHierarchy is not passed.
            // If two fields share a value, Dictionary.Add throws.
            if (!Collection.TryGetValue(type, out list))
            {
                list = new Dictionary<int, ParentType>();
                var fields = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField);
                foreach (var field in fields)
                {
                    var item = field.GetValue(type) as ParentType;
                    if (item != null)
                        list.Add(item._value, item);
                }
                Collection.Add(type, list);
            }

            ParentType result;
            // An unknown value leaves result null, so the caller gets null rather than an
            // exception.
            list.TryGetValue(value, out result);
            return result;
        }

        /// <summary>
        /// Builds the same cache as GetEnum, then casts each stored instance to T. The results come
        /// in the dictionary's enumeration order.
        /// </summary>
        public static IEnumerable<T> GetEnums<T>() where T : ParentType
        {
            var type = typeof (T);
            Dictionary<int, ParentType> list;
            if (!Collection.TryGetValue(type, out list))
            {
                list = new Dictionary<int, ParentType>();
                var fields = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField);
                foreach (var field in fields)
                {
                    var item = field.GetValue(type) as ParentType;
                    if (item != null)
                        list.Add(item._value, item);
                }
                Collection.Add(type, list);
            }

            return list.Values.Cast<T>();
        }

        /// <summary>
        /// Uses the overloaded ==, so a match is hierarchical: if X is Y's parent, X.Any(Y) is true
        /// even though they are different objects.
        /// </summary>
        public bool Any(params ParentType[] types)
        {
            foreach (var t in types)
            {
                if (this == t)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Walks from type up its parent chain and returns true once the chain reaches this
        /// instance. Equal values between this and type also succeed, at the first step. For
        /// example, if P is Q's parent, P.Contains(Q) succeeds at the second step, while
        /// Q.Contains(P) passes only if their values match. A null type ends the walk at once and
        /// gives false.
        /// </summary>
        public bool Contains(ParentType type)
        {
            for (var item = type; !ReferenceEquals(null, item); item = item._parent)
            {
                if (ReferenceEquals(this, item) || _value == type._value)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checking both directions makes ancestors and descendants equal to each other. Two
        /// siblings under one parent stay unequal unless their values match.
        /// </summary>
        protected bool Equals(ParentType type)
        {
            if (ReferenceEquals(null, type))
                return false;

            if (ReferenceEquals(this, type))
                return true;

            return Contains(type) || type.Contains(this);
        }

        /// <summary>
        /// Resolves value to an instance of this runtime type through the cache. A value with no
        /// instance yields null, and therefore false.
        /// </summary>
        public bool Equals(int value)
        {
            return Equals(GetEnum(GetType(), value));
        }

        public ParentType Parent
        {
            get { return _parent; }
        }

        public string Name
        {
            get { return _name; }
        }

        public int Value
        {
            get { return _value; }
        }

        public override string ToString()
        {
            return _name;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // This requires the exact same runtime type, a check that == skips because it calls
            // the ParentType overload directly.
            if (obj.GetType() != GetType())
                return false;

            return Equals((ParentType)obj);
        }

        /// <summary>
        /// Combines name and value; with a null name, for example, the result is 0 * 397 XOR value,
        /// which is just the value.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (_name != null ? _name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ _value;
                return hashCode;
            }
        }

        /// <summary>
        /// A null on the left equals only null; otherwise the hierarchical Equals decides.
        /// </summary>
        public static bool operator ==(ParentType s1, ParentType s2)
        {
            if (ReferenceEquals(null, s1))
                return ReferenceEquals(null, s2);

            return s1.Equals(s2);
        }

        public static bool operator !=(ParentType s1, ParentType s2)
        {
            if (ReferenceEquals(null, s1))
                return !ReferenceEquals(null, s2);

            return !s1.Equals(s2);
        }

        /// <summary>
        /// Against an int, a null instance never matches; otherwise the int is first resolved
        /// within the instance's runtime type.
        /// </summary>
        public static bool operator ==(ParentType s1, int s2)
        {
            if (ReferenceEquals(null, s1))
                return false;

            return s1.Equals(s2);
        }

        public static bool operator !=(ParentType s1, int s2)
        {
            if (ReferenceEquals(null, s1))
                return true;

            return !s1.Equals(s2);
        }

        public static bool operator ==(int s1, ParentType s2)
        {
            if (ReferenceEquals(null, s2))
                return false;

            return s2.Equals(s1);
        }

        public static bool operator !=(int s1, ParentType s2)
        {
            if (ReferenceEquals(null, s2))
                return true;

            return !s2.Equals(s1);
        }

        /// <summary>
        /// Reads the raw value with no hierarchy involved; a null instance throws
        /// NullReferenceException.
        /// </summary>
        public static explicit operator int(ParentType type)
        {
            return type._value;
        }
    }
}
