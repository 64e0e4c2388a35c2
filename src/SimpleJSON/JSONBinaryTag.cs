/*
 * Tags numbered 1 to 7 naming JSON node kinds; no member has the value 0.
 */
using System;
using UnityEngine;


namespace SimpleJSON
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
