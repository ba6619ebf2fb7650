/*
 * Small type checks: whether an object is an array and whether a type is void.
 */
using System;

namespace TelsalinNet
{
	public static class Utils
	{
		public static bool ObjectIsArray(object obj) { return obj is Array; }
		public static bool IsVoid(Type t) { return typeof(void) == t; }
	}
}
