/*
 * Tests of the bridge's start-up table, value conversion and handle keeping. The thunk table Host
 * reads is checked slot by slot against the fields of delegates_DotNetFns. Module1.PockToType and
 * ObjectToPock are checked against pockets that Host writes and reads itself. The remaining tests
 * cover the character table for classic characters, Cast, ByRef, handle duplication, sorting and
 * freeing, and exceptions built from an error number, message, stack text and source.
 */
using System;
using System.Runtime.InteropServices;
using Telsalin;
using TelsalinHost;
using Xunit;

public unsafe class StartTests : BridgeTest
{
	delegate int InUseFn(void *handle);

	[Fact]
	public void EverySlotOfTheThunkTableCallsItsMethod()
	{
		var fields = typeof(ToTelsalinDelegates.delegates_DotNetFns).GetFields();
		for (int i = 0; i < fields.Length; i++)
		{
			// Slot i must hold a delegate whose method has the name of field i and whose target is
			// the bridge Host started, so the table order follows the field order.
			Type del = typeof(ToTelsalinDelegates).Assembly.GetType("del_" + fields[i].Name);
			Delegate d = Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(Host.Thunks, 8 * i), del);
			Assert.Equal(fields[i].Name, d.Method.Name);
			Assert.Same(B, d.Target);
		}
		void *h = Save("x");
		Assert.Equal(1, Host.Fn<InUseFn>("InUse")(h));
		// InUse gives 1 while the handle is saved and 0 once Destroy has freed it.
		B.Destroy(h, 0);
		Assert.Equal(0, Host.Fn<InUseFn>("InUse")(h));
	}

	[Fact]
	public void ConvertsEachKindBothWays()
	{
		// Code -1 with no target type lets PockToType choose: the long 3 becomes the int 3, the
		// character vector becomes a string and the nested vector an object array.
		object nested = Module1.PockToType(S, Host.Write(new object[] { 3L, "ab", new object[] { 1.5, 'c' } }), -1, null);
		Assert.Equal(new object[] { 3, "ab", new object[] { 1.5, 'c' } }, (object[])nested);
		Assert.Equal(new int[,] { { 1, 2, 3 }, { 4, 5, 6 } }, Module1.PockToType(S, Host.Write(new long[,] { { 1, 2, 3 }, { 4, 5, 6 } }), -1, null));
		Assert.Equal(new char[,] { { 'a', 'b' } }, Module1.PockToType(S, Host.Write(new char[,] { { 'a', 'b' } }), -1, null));
		// A number beyond the int range stays a long.
		Assert.Equal(5000000000L, Module1.PockToType(S, Host.Write(5000000000L), -1, null));
		// With a target type, the same longs become doubles and 1 becomes DayOfWeek.Monday. A
		// non-negative index picks one item, so 1 picks "b" from the vector.
		Assert.Equal(new double[] { 1, 2 }, Module1.PockToType(S, Host.Write(new long[] { 1, 2 }), -1, typeof(double[])));
		Assert.Equal(DayOfWeek.Monday, Module1.PockToType(S, Host.Write(1L), -1, typeof(DayOfWeek)));
		Assert.Equal("b", Module1.PockToType(S, Host.Args(1L, "b"), 1, typeof(string)));

		// ObjectToPock flattens a rank-2 array into row-major items with shape 2 3. A byte becomes
		// a long, a decimal a double and a bool the number 1. A plain object comes back as a
		// handle that PockToType turns into the same instance.
		Pocket *m = Module1.ObjectToPock(S, new int[,] { { 1, 2, 3 }, { 4, 5, 6 } });
		Assert.Equal(new long[] { 2, 3 }, Host.Shape(m));
		Assert.Equal(new object[] { 1L, 2L, 3L, 4L, 5L, 6L }, Host.Read(m));
		Assert.Equal(new object[] { "ab", 1L, 2.5 }, Host.Read(Module1.ObjectToPock(S, new object[] { "ab", (byte)1, 2.5m })));
		Assert.Equal("", Host.Read(Module1.ObjectToPock(S, "")));
		Assert.Equal(1L, Host.Read(Module1.ObjectToPock(S, true)));
		object form = new object();
		Assert.Same(form, Module1.PockToType(S, Module1.ObjectToPock(S, form), -1, null));
		// null comes back as a zero handle, and an enum value as a handle rather than a number.
		Assert.Equal(0L, (long)(IntPtr)Host.Read(Module1.ObjectToPock(S, null)));
		Assert.IsType<IntPtr>(Host.Read(Module1.ObjectToPock(S, DayOfWeek.Monday)));
	}

	[Fact]
	public void ClassicCharsGoThroughTheUnicodeTable()
	{
		// Type 5 holds classic characters, which are mapped through the bridge's 256-entry table.
		// Setting entry 65 to U+0391 therefore changes the first character of "AB".
		Pocket *p = Host.Pock(5, new long[] { 2 }, new long[] { 65, 66 });
		Assert.Equal("AB", APs.ARRAYToObject((IntPtr)S, (IntPtr)p, null));
		char[] table = new char[256];
		for (int i = 0; i < 256; i++)
			table[i] = (char)(65 == i ? 0x391 : i);
		fixed (char *t = table)
			Assert.Equal(1, B.SetUnicodeTable(t));
		Assert.Equal("\u0391B", APs.ARRAYToObject((IntPtr)S, (IntPtr)p, null));
		// The identity table is restored so that later tests see the plain mapping.
		for (int i = 0; i < 256; i++)
			table[i] = (char)i;
		fixed (char *t = table)
			B.SetUnicodeTable(t);
	}

	[Fact]
	public void CastConvertsAValueOrAnObject()
	{
		void *type = Save(typeof(double[]));
		// Mode 0 converts the value in the LOCALP to the saved type. Mode 1 converts a saved
		// object: it gives the same instance where the object already fits, and null where it
		// cannot convert, as for "x" to int.
		Assert.Equal(new double[] { 1, 2 }, Saved(B.Cast(S, 0, type, null, Lp(new long[] { 1, 2 }))));
		Assert.Equal(7L, Saved(B.Cast(S, 1, Save(typeof(long)), Save(7), null)));
		object same = new System.Text.StringBuilder();
		Assert.Same(same, Saved(B.Cast(S, 1, Save(typeof(object)), Save(same), null)));
		Assert.True(null == B.Cast(S, 1, Save(typeof(int)), Save("x"), null));
		Assert.Equal(3, Saved(B.delPockToType(S, Host.Write(3L), null)));
	}

	[Fact]
	public void ByRefRefillsArraysAndConvertsValueTypes()
	{
		int[] original = { 1, 2 };
		ByRef r = new ByRef();
		// After _ByRef with an array, setting Value copies into that original array, while a
		// length other than 2 throws and leaves the array unchanged. Once _ByRef has been given
		// null arrays, any set throws.
		r._ByRef(original, original, 4);
		r.Value = new int[] { 5, 6 };
		Assert.Equal(new[] { 5, 6 }, original);
		Assert.Throws<ByRefException>(() => r.Value = new int[] { 1, 2, 3 });
		Assert.Throws<ByRefException>(() => r.Value = new int[] { 7 });
		Assert.Equal(new[] { 5, 6 }, original);
		r._ByRef(null, null, 4);
		Assert.Throws<ByRefException>(() => r.Value = new int[] { 1 });

		// A ByRef built with a type converts what SetValue reads from the pocket: 9.0 becomes the
		// int 9, while a string throws.
		ByRef n = new ByRef(0, typeof(int));
		n.SetValue(S, Lp(9.0));
		Assert.Equal(9, n.Value);
		Assert.Throws<ByRefException>(() => n.Value = "x");
	}

	[Fact]
	public void HandlesAreKeptDuplicatedSortedAndFreed()
	{
		var d = new System.IO.MemoryStream();
		// DupHandle gives a second, different handle to the same object. Destroy with 1 frees h
		// and returns 0 when tried again, and it closes the stream, which stays reachable through
		// dup.
		void *h = Save(d), dup = B.DupHandle(S, h);
		Assert.NotEqual((long)h, (long)dup);
		Assert.Equal(1, B.Equality(S, h, dup));
		Assert.Equal(1, B.Destroy(h, 1));
		Assert.Equal(0, B.Destroy(h, 1));
		Assert.False(d.CanRead);
		Assert.Same(d, Saved(dup));
		Assert.True(B.Compact(S) > 0);

		long[] hs = { (long)Save(3), (long)Save(1), (long)Save(2) };
		fixed (long *p = hs)
		{
			// SortRefArray sorts the handles in place by their objects, ascending for 1 and
			// descending for 0. When one object cannot be compared with the others, it returns 0
			// and leaves the array as it was.
			Assert.Equal(1, B.SortRefArray(S, (void **)p, 3, 1));
			Assert.Equal(new object[] { 1, 2, 3 }, Array.ConvertAll(hs, x => Saved((void *)x)));
			Assert.Equal(1, B.SortRefArray(S, (void **)p, 3, 0));
			Assert.Equal(new object[] { 3, 2, 1 }, Array.ConvertAll(hs, x => Saved((void *)x)));
			hs[1] = (long)Save(new object());
			long[] before = (long[])hs.Clone();
			Assert.Equal(0, B.SortRefArray(S, (void **)p, 3, 1));
			Assert.Equal(before, hs);
		}
	}

	[Fact]
	public void ExceptionsAreMadeShownAndSplit()
	{
		// The error number, message, stack text and source become ErrorNumber, Message, StackTrace
		// and Source of a TelsalinException. DisplayException prints the type and message, and
		// with debug 1 the test also finds the stack text.
		void *t = B.CreateTelsalinException(S, 11, Str("DOMAIN ERROR"), Str("at F[2]"), Str("ws"));
		TelsalinException e = (TelsalinException)Saved(t);
		Assert.Equal(11, e.ErrorNumber);
		Assert.Equal("at F[2]", e.StackTrace);
		Assert.Equal("ws", e.Source);
		Assert.Contains("Telsalin.TelsalinException: DOMAIN ERROR", Printed(() => B.DisplayException(S, t, 0)));
		Assert.Contains("at F[2]", Printed(() => B.DisplayException(S, t, 1)));
		Assert.Equal("oops", ((Exception)Saved(B.CreateException(S, Lp("oops")))).Message);

		// A failed Cast keeps its FormatException as the last error. GetNthStackSection 0 returns
		// that exception's text as a pocket, and an index past the end gives null.
		Assert.True(null == B.Cast(S, 1, Save(typeof(int)), Save("x"), null));
		Assert.Contains("FormatException", Printed(() => B.DisplayException(S, null, 0)));
		Assert.StartsWith("System.FormatException", (string)Host.Read(B.GetNthStackSection(S, 0)));
		Assert.True(null == B.GetNthStackSection(S, 1000));
	}
}
