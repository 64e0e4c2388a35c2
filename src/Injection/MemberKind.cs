/*
 * Bit flags choosing which member kinds Parse scans; All sets all four.
 */
using System;

namespace Injection
{
    [Flags]
    public enum MemberKind
    {
        Field = 1,
        Property = 2,
        Method = 4,
        Constructor = 8,
        All = Field | Property | Method | Constructor
    }
}
