/*
 * Gives seven tags fixed numbers 1 to 7, so declaration order does not set them; none is 0, so
 * default(JSONBinaryTag) matches no member.
 */
using System;
using System.Runtime.CompilerServices;

namespace UTNotifications
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
