/*
 * DescriptionProvider creates one of these per type and calls Parse, which scans the type's own
 * fields, properties, methods and constructors and files each under every mapped attribute it
 * carries. MapAttribute runs Parse again, so the lists follow the attributes mapped so far.
 * GetByAttribute yields the type's own members and, with inherit, walks the Parent chain. That
 * chain is resolved lazily through the same DescriptionProvider, so each base class's cached
 * description is reused.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Injection
{
    /// <summary>
    /// Describes the members a type declares itself that carry a mapped attribute; the members of
    /// its base classes are in Parent.
    /// </summary>
    public class TypeProvider
    {
        /// <summary>
        /// DeclaredOnly keeps inherited members out, so each member is described once, by its
        /// declaring type's provider; the other flags take every visibility, instance and static.
        /// </summary>
        private const BindingFlags DeclaredFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly MemberDescription[] Empty = new MemberDescription[0];
        private readonly Dictionary<Type, List<MemberDescription>> _members = new Dictionary<Type, List<MemberDescription>>();
        /// <summary>
        /// A separate flag, so a null parent is also worked out only once.
        /// </summary>
        private bool _parentRequested;
        private TypeProvider _parent;

        public TypeProvider(DescriptionProvider provider, Type type)
        {
            DescriptionProvider = provider;
            Type = type;
        }

        protected static Type ObjectType
        {
            get { return typeof(object); }
        }

        public DescriptionProvider DescriptionProvider { get; private set; }
        public Type Type { get; private set; }

        /// <summary>
        /// A base type whose members Parse took into this provider too; null when it describes only
        /// the type's own members.
        /// </summary>
        public Type BaseType { get; protected set; }

        public virtual TypeProvider Parent
        {
            get
            {
                if (!_parentRequested)
                {
                    _parentRequested = true;
                    var baseType = Type.BaseType;
                    // Stops at object and skips the base type Parse already took in as BaseType,
                    // so those members are not yielded twice.
                    if (baseType != null && baseType != ObjectType && baseType != BaseType)
                        _parent = DescriptionProvider.GetProvider(baseType);
                }
                return _parent;
            }
        }

        /// <summary>
        /// A narrower kind leaves the other member kinds out, since Clear has already dropped them.
        /// </summary>
        public virtual void Parse(MemberKind kind = MemberKind.All)
        {
            // Clearing lets a repeated Parse rebuild the lists instead of adding duplicates.
            _members.Clear();
            var provider = DescriptionProvider;
            ParseFields(Type, kind, provider);
            ParseProperties(Type, kind, provider);
            ParseMethods(Type, kind, provider);
            ParseConstructors(Type, kind, provider);
        }

        /// <summary>
        /// The members that carry TAttr; with inherit, those of the base classes follow.
        /// </summary>
        public IEnumerable<MemberDescription> GetByAttribute<TAttr>(bool inherit) where TAttr : Attribute
        {
            List<MemberDescription> members;
            // Copied when enumeration starts, so the yielded members are those present at that
            // moment.
            foreach (var member in _members.TryGetValue(typeof(TAttr), out members) ? members.ToArray() : Empty)
            {
                yield return member;
            }
            // Own members come first, so Injector fills a derived class's fields before its base's
            // and calls its PostInject methods first.
            if (inherit && Parent != null)
            {
                foreach (var member in Parent.GetByAttribute<TAttr>(true)) yield return member;
            }
        }

        protected virtual void ParseFields(Type type, MemberKind kind, DescriptionProvider provider)
        {
            if ((kind & MemberKind.Field) != 0)
                foreach (var member in type.GetFields(DeclaredFlags)) Add(MemberKind.Field, member, provider);
        }

        protected virtual void ParseProperties(Type type, MemberKind kind, DescriptionProvider provider)
        {
            if ((kind & MemberKind.Property) != 0)
                foreach (var member in type.GetProperties(DeclaredFlags)) Add(MemberKind.Property, member, provider);
        }

        protected virtual void ParseMethods(Type type, MemberKind kind, DescriptionProvider provider)
        {
            if ((kind & MemberKind.Method) != 0)
                foreach (var member in type.GetMethods(DeclaredFlags)) Add(MemberKind.Method, member, provider);
        }

        protected virtual void ParseConstructors(Type type, MemberKind kind, DescriptionProvider provider)
        {
            if ((kind & MemberKind.Constructor) != 0)
                foreach (var member in type.GetConstructors(DeclaredFlags)) Add(MemberKind.Constructor, member, provider);
        }

        protected void Add(MemberKind kind, MemberInfo member, DescriptionProvider provider)
        {
            foreach (var attribute in provider.Attributes)
            {
                // Only attributes on this declaration count; a member with two mapped attributes
                // goes into both lists.
                if (member.IsDefined(attribute, false))
                {
                    List<MemberDescription> members;
                    if (!_members.TryGetValue(attribute, out members)) _members.Add(attribute, members = new List<MemberDescription>());
                    members.Add(new MemberDescription(kind, member));
                }
            }
        }
    }
}
