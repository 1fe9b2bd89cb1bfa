/*
 * Generic helpers that list an enum's values, count them and parse text with a fallback.
 */
using System;

namespace DistanceMobileCore.Lib
{
	public class EnumLib
	{
		public static TEnum[] GetValues<TEnum>() => (TEnum[])Enum.GetValues(typeof(TEnum));

		public static int GetCount<TEnum>() => GetValues<TEnum>().Length;

		/// <summary>
		/// An unmatched name returns defaultValue.
		/// </summary>
		public static TEnum Parse<TEnum>(string value, TEnum defaultValue) where TEnum : struct => Enum.TryParse(value, out TEnum status) ? status : defaultValue;
	}
}
