/*
 * Flags enum in which None is zero and Time is the single bit one.
 */
using System;

namespace Pirates.Records
{
    [Flags]
    public enum BuffFormatType
    {
        None = 0,
        Time = 1
    }
}
