using System.Reflection;

namespace Injection
{
    /// <summary>
    /// A member of a type that carries one of the attributes mapped on the DescriptionProvider.
    /// </summary>
    public class MemberDescription
    {
        public MemberDescription(MemberKind kind, MemberInfo memberInfo)
        {
            Kind = kind;
            MemberInfo = memberInfo;
        }

        public MemberKind Kind { get; private set; }
        public MemberInfo MemberInfo { get; private set; }
    }
}
