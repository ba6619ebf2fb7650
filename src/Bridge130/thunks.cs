/*
 * Exposes methods to native code as a table of function pointers, working on objects passed as
 * saved handles. SetThunks must run first: it stores the interface pointer, fills
 * delegates_DotNetFns with delegates bound to this object, and copies that struct to unmanaged
 * memory whose address lands in thunks.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class ToTelsalinDelegates
{
	static string[] operators = { "op_Addition", "op_Subtraction", "op_Multiply", "op_Division", "op_Modulus", "op_Equality",
		"op_Inequality", "op_LessThan", "op_LessThanOrEqual", "op_GreaterThan", "op_GreaterThanOrEqual" };
	static string[] unary = { "op_UnaryNegation", "op_UnaryPlus", "op_LogicalNot", "op_OnesComplement" };

	unsafe public void SetThunks(sTelsalinInterfaces *sdyalog)
	{
		Module1._sdyalog = _sdyalog = sdyalog;
		// Boxing lets SetValue fill one shared copy of the struct; setting fields on Fns directly
		// would change only temporary copies.
		object fns = Fns;
		// Each field name must match a method here and a type named del_ plus that name.
		foreach (FieldInfo f in typeof(delegates_DotNetFns).GetFields())
			f.SetValue(fns, Delegate.CreateDelegate(typeof(ToTelsalinDelegates).Assembly.GetType("del_" + f.Name), this, f.Name));
		Fns = (delegates_DotNetFns)fns;
		thunks = (long)Marshal.AllocHGlobal(Marshal.SizeOf(Fns));
		Marshal.StructureToPtr(Fns, (IntPtr)thunks, false);
	}

	unsafe public void SetThunks(long idyalog)
	{ SetThunks((sTelsalinInterfaces *)idyalog); }

	unsafe public void *GetTypeOf(sTelsalinInterfaces *sdyalog, void *handle, byte *name)
	{
		object obj = Module1.GetSavedObject(handle);
		return Module1.SaveObject(null != obj ? obj.GetType() : Module1._IsType(null, name));
	}

	unsafe public void *delPockToType(sTelsalinInterfaces *sdyalog, Pocket *p, void *type)
	{ return (void *)Module1.Try(() => (long)Module1.SaveObject(Module1.PockToType(sdyalog, p, -1, Module1.GetSavedObject(type) as Type))); }

	unsafe public int RunOperator(sTelsalinInterfaces *sdyalog, LOCALP *args, void *hl, void *hr, LOCALP *res, int fn)
	{
		// A null left handle takes the left operand from the pocket in args instead.
		object left = null != hl ? Module1.GetSavedObject(hl) : Module1.PockToType(sdyalog, Module1.pock_value(args), -1, null);
		return Module1._Operator(res, operators[fn], left, Module1.GetSavedObject(hr));
	}

	unsafe public int RunmOperator(sTelsalinInterfaces *sdyalog, LOCALP *args, void *hr, int fn)
	{ return Module1._Operator(args, unary[fn], Module1.GetSavedObject(hr)); }

	unsafe public int SetUnicodeTable(char *table)
	{
		Module1.unicode = new char[256];
		Marshal.Copy((IntPtr)table, Module1.unicode, 0, 256);
		return 1;
	}
}
