/*
 * Tests of member access through the bridge: constructors, overloaded and by-ref method calls,
 * properties, fields, indexers, operators, enumerators and DataTable contents. Arguments go in as
 * a pocket in a LOCALP, and the bridge writes the result back into the same LOCALP for Host.Value
 * to read. A return of 1 means success; 0 means a failure that DisplayException can later show.
 * The last test runs the Host example as a separate process under mono and checks its output and
 * exit code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Telsalin;
using TelsalinHost;
using Xunit;

public unsafe class ObjectTests : BridgeTest
{
	[Fact]
	public void LoadChoosesTheConstructorByTheArguments()
	{
		// Load picks StringBuilder(string) from a one-string argument vector. Given a saved Type
		// instead of a name and no arguments, DateTime yields its default value.
		Assert.Equal("abc", Saved(B.Load(S, null, Str("System.Text.StringBuilder"), null, Lp(Host.Args("abc")))).ToString());
		Assert.Equal(default(DateTime), Saved(B.Load(S, null, null, Save(typeof(DateTime)), Lp((Pocket *)null))));
		// Sample has no constructor that takes a number, so Load returns null and keeps the
		// MissingMethodException in Module1.last.
		Assert.True(null == B.Load(S, null, Str("Sample"), null, Lp(Host.Args(1L))));
		Assert.IsType<MissingMethodException>(Module1.last);
		int n;
		Assert.Equal(typeof(StringBuilder).GetConstructors(), Saved(B.GetConstructors(S, Save(typeof(StringBuilder)), &n)));
		Assert.Equal(typeof(StringBuilder).GetConstructors().Length, n);
	}

	[Fact]
	public void CallMethodChoosesTheOverloadByArgumentType()
	{
		void *sample = Save(new Sample()), f = Member(typeof(Sample), "F");
		LOCALP *args = Lp(Host.Args("ab"));
		// The same member list F resolves to F(string) for a character vector and to F(int) for
		// the number 3, as the result strings show.
		Assert.Equal(1, B.CallMethod(S, sample, f, args, 0));
		Assert.Equal("string", Host.Value(args));
		args = Lp(Host.Args(3L));
		Assert.Equal(1, B.CallMethod(S, sample, f, args, 0));
		Assert.Equal("int", Host.Value(args));
		args = Lp(Host.Args(3L, 7L));
		// A null instance calls a static method: Math.Max(3, 7) comes back as the long 7.
		Assert.Equal(1, B.CallMethod(S, null, Member(typeof(Math), "Max"), args, 0));
		Assert.Equal(7L, Host.Value(args));

		// Only the first two words of the tagNET_FROM_APL are set: the member list and the
		// argument pocket. Two numbers match no overload of F, which gives -1.
		long *from = stackalloc long[25];
		from[0] = (long)f;
		from[1] = (long)Host.Args("ab");
		Assert.Equal(1, B.FindMethodMatch(S, (tagNET_FROM_APL *)from));
		from[1] = (long)Host.Args(1L, 2L);
		Assert.Equal(-1, B.FindMethodMatch(S, (tagNET_FROM_APL *)from));
	}

	[Fact]
	public void CallMethodPassesByRefAndCallsTheBaseImplementation()
	{
		// The ByRef wraps 21. Passing its handle to Twice(ref int) writes 42 back into it, and the
		// void result reads as null.
		void *r = B.Load(S, null, Str("Telsalin.ByRef"), null, Lp(Host.Args(21L)));
		LOCALP *args = Lp(Host.Args(new IntPtr(r)));
		Assert.Equal(1, B.CallMethod(S, Save(new Sample()), Member(typeof(Sample), "Twice"), args, 0));
		Assert.Equal(42, ((ByRef)Saved(r)).Value);
		Assert.Null(Host.Value(args));

		// Member looks V up on what GetBaseImplementation returns for the Derived instance. With
		// baseref 1 the call runs Sample's body; with 0 it runs the override.
		void *d = Save(new Derived()), v = Member(Saved(B.GetBaseImplementation(S, d, null)), "V");
		args = Lp((Pocket *)null);
		Assert.Equal(1, B.CallMethod(S, d, v, args, 1));
		Assert.Equal("base", Host.Value(args));
		Assert.Equal(1, B.CallMethod(S, d, v, args = Lp((Pocket *)null), 0));
		Assert.Equal("derived", Host.Value(args));
	}

	[Fact]
	public void ACallThatThrowsReturnsZeroAndIsShown()
	{
		// int.Parse("x") throws inside the call, so CallMethod returns 0. DisplayException with a
		// null handle then prints that last exception.
		Assert.Equal(0, B.CallMethod(S, null, Member(typeof(int), "Parse"), Lp(Host.Args("x")), 0));
		Assert.StartsWith("System.FormatException", Printed(() => B.DisplayException(S, null, 0)));
	}

	[Fact]
	public void PropertiesFieldsAndIndexers()
	{
		void *sb = Save(new StringBuilder("hi")), length = Member(typeof(StringBuilder), "Length");
		LOCALP *lp = Lp((Pocket *)null);
		Assert.Equal(1, B.GetProperty(S, sb, length, lp));
		Assert.Equal(2L, Host.Value(lp));
		// Setting Length to 1 truncates "hi" to "h".
		Assert.Equal(1, B.SetProperty(S, sb, length, Lp(1L), 0));
		Assert.Equal("h", Saved(sb).ToString());

		Sample s = new Sample();
		void *field = Member(s, "Field");
		Assert.Equal(1, B.SetField(S, Save(s), field, Lp(5L)));
		Assert.Equal(1, B.GetField(S, Save(s), field, lp));
		Assert.Equal(5L, Host.Value(lp));

		List<int> list = new List<int> { 1, 2 };
		void *l = Save(list), item = Member(list, "Item");
		// Item is an indexer. On set, the vector holds the index and then the value. On get, lp
		// holds the index on entry and the value on return.
		Assert.Equal(1, B.SetProperty(S, l, item, Lp(Host.Args(0L, 9L)), 1));
		Assert.Equal(1, B.GetProperty(S, l, item, lp = Lp(0L)));
		Assert.Equal(9L, Host.Value(lp));
		// The default-property calls reach the same indexer without naming it, since
		// FindNetDefaultProp reports Item for a List. For Sample, which has no default property,
		// it gives null.
		B.SetDefaultProperty(S, l, null, Lp(Host.Args(1L, 5L)));
		B.GetDefaultProperty(S, l, null, lp = Lp(1L));
		Assert.Equal(5L, Host.Value(lp));
		uint fnsyn;
		Assert.Equal("Item", ((PropertyInfo[])Saved(B.FindNetDefaultProp(S, l, null, &fnsyn)))[0].Name);
		Assert.Equal(6u, fnsyn);
		Assert.True(null == B.FindNetDefaultProp(S, Save(s), null, &fnsyn));

		int[,] m = new int[2, 3];
		// For a rank-2 array the element acts as the default property. Indices 1 and 2 followed by
		// 7 set m[1,2], and a two-element index vector reads the value back.
		B.SetDefaultProperty(S, Save(m), null, Lp(Host.Args(1L, 2L, 7L)));
		B.GetDefaultProperty(S, Save(m), null, lp = Lp(new long[] { 1, 2 }));
		Assert.Equal(7, m[1, 2]);
		Assert.Equal(7L, Host.Value(lp));
	}

	[Fact]
	public void OperatorsAreFoundOnEitherOperand()
	{
		LOCALP *res = Lp((Pocket *)null);
		// With code 0, 2m and 3m give 5.0, a double. The left operand may also be a plain number
		// in a pocket, as with code 7, which gives 1. RunmOperator with 0 turns 3m into -3.0.
		// Sample defines no operators, so that call gives 0.
		Assert.Equal(1, B.RunOperator(S, null, Save(2m), Save(3m), res, 0));
		Assert.Equal(5.0, Host.Value(res));
		Assert.Equal(1, B.RunOperator(S, Lp(2L), null, Save(3m), res, 7));
		Assert.Equal(1L, Host.Value(res));
		LOCALP *args = Lp((Pocket *)null);
		Assert.Equal(1, B.RunmOperator(S, args, Save(3m), 0));
		Assert.Equal(-3.0, Host.Value(args));
		Assert.Equal(0, B.RunOperator(S, null, Save(new Sample()), Save(new Sample()), res, 0));
	}

	[Fact]
	public void EnumeratesOneByOneAndTheRest()
	{
		void *e = B.EnumeratorCreate(S, Save(new List<int> { 1, 2, 3 }));
		LOCALP *lp = Lp((Pocket *)null);
		Assert.Equal(1, B.EnumeratorGetNext(S, e, lp));
		Assert.Equal(1L, Host.Value(lp));
		// EnumeratorGetAll returns the number of remaining items along with their values. After
		// one GetNext it gives 2 items, and the enumerator is then exhausted.
		Assert.Equal(2, B.EnumeratorGetAll(S, e, lp));
		Assert.Equal(new object[] { 2L, 3L }, Host.Value(lp));
		Assert.Equal(0, B.EnumeratorGetNext(S, e, lp));
		// An object that cannot be enumerated gives a null enumerator.
		Assert.True(null == B.EnumeratorCreate(S, Save(new Sample())));
	}

	[Fact]
	public void DataTableRowsInAndOut()
	{
		DataTable t = new DataTable();
		t.Columns.Add("A", typeof(int));
		t.Columns.Add("B", typeof(string));
		void *h = Save(t);
		// The test expects the table to hold one row after the second call: 3 and "z". The double
		// went into the int column and the char into the string column.
		Assert.Equal(2, B.SetDataTableContents(S, h, Lp(new object[,] { { 1L, "x" }, { 2L, "y" } }), Lp(0L)));
		Assert.Equal(1, B.SetDataTableContents(S, h, Lp(new object[,] { { 3.0, 'z' } }), Lp(1L)));
		LOCALP *data = Lp((Pocket *)null), names = Lp((Pocket *)null);
		Assert.Equal(1, B.GetDataTableContents(S, h, data, names));
		Assert.Equal(new long[] { 1, 2 }, Host.Shape(*(Pocket **)data));
		Assert.Equal(new object[] { 3L, "z" }, Host.Value(data));
		Assert.Equal(new object[] { "A", "B" }, Host.Value(names));
	}

	/// <summary>
	/// Runs TelsalinHost.exe under mono with the given arguments. For an expected exit code of 0 it
	/// returns standard output; otherwise it returns standard error, where the failure is shown.
	/// </summary>
	static string Example(string args, int exit)
	{
		ProcessStartInfo p = new ProcessStartInfo("mono", AppDomain.CurrentDomain.BaseDirectory + "/TelsalinHost.exe " + args);
		p.UseShellExecute = false;
		p.RedirectStandardOutput = p.RedirectStandardError = true;
		using (Process run = Process.Start(p))
		{
			// Both streams are read to the end before WaitForExit, so a full pipe buffer cannot
			// stall the child process.
			string output = run.StandardOutput.ReadToEnd(), error = run.StandardError.ReadToEnd();
			run.WaitForExit();
			Assert.Equal(exit, run.ExitCode);
			return 0 == exit ? output : error;
		}
	}

	[Fact]
	public void TheExampleCallsAMemberAndShowsItsResult()
	{
		// Arguments after the member name are parsed as numbers where possible, so 3 and 7 reach
		// Math.Max as numbers. The member name new calls a constructor instead.
		Assert.Equal("7\n", Example("mscorlib System.Math Max 3 7", 0));
		Assert.Equal("abcd\n", Example("mscorlib System.String Concat ab cd", 0));
		Assert.Equal("xy\n", Example("mscorlib System.Text.StringBuilder new xy", 0));
		Assert.Contains("System.Math.Nope", Example("mscorlib System.Math Nope 1", 1));
	}
}
