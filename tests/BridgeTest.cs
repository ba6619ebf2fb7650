/*
 * Shared fixtures for the bridge tests. Sample and Derived give members of known shape to look up
 * and call. BridgeTest hands its subclasses the bridge and interface table that Host builds in its
 * static constructor, plus helpers that save objects as handles, marshal strings and pockets, look
 * up member lists and capture console output. Test parallelization is turned off for the whole
 * assembly because all tests share Host.Functions, the console and the bridge's saved handles.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using TelsalinHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Sample
{
	public int Field;
	public event EventHandler Changed;
	public event Func<int, string> Asked;
	public string Ask(int x) { return Asked(x); }
	public string F(int x) { return "int"; }
	public string F(string x) { return "string"; }
	public virtual string V() { return "base"; }
	public void Twice(ref int x) { x *= 2; }
	public class Inner { }
}

public class Derived : Sample
{
	public override string V() { return "derived"; }
}

public unsafe class BridgeTest
{
	protected static ToTelsalinDelegates B = Host.Bridge;
	protected static sTelsalinInterfaces *S = Host.Interfaces;

	protected static void *Save(object obj) { return Module1.SaveObject(obj); }
	protected static object Saved(void *handle) { return Module1.GetSavedObject(handle); }
	/// <summary>
	/// Gives a NUL-terminated ANSI copy in unmanaged memory, the form the bridge's byte* name
	/// parameters take.
	/// </summary>
	protected static byte *Str(string s) { return (byte *)Marshal.StringToHGlobalAnsi(s); }

	/// <summary>
	/// Puts the pocket pointer in the first pointer-sized field of a new LOCALP. Host.Value reads
	/// that same field, so it can read back whatever result the bridge writes into the LOCALP.
	/// </summary>
	protected static LOCALP *Lp(Pocket *p)
	{
		LOCALP *lp = (LOCALP *)Marshal.AllocHGlobal(sizeof(LOCALP));
		*(Pocket **)lp = p;
		return lp;
	}

	protected static LOCALP *Lp(object value) { return Lp(Host.Write(value)); }

	/// <summary>
	/// Asks IsMember for the member list of name. A Type argument is searched as it is; any other
	/// object stands for its runtime type. The result code is ignored, so the list stays null if
	/// IsMember leaves it unset.
	/// </summary>
	protected static void *Member(object obj, string name)
	{
		int fnsyn;
		void *list = null;
		B.IsMember(S, null, Save(obj as Type ?? obj.GetType()), Str(name), &fnsyn, &list, 0);
		return list;
	}

	/// <summary>
	/// Error and standard output both go to one writer and are restored in finally, even if run
	/// throws, so later tests print to the real console.
	/// </summary>
	protected static string Printed(Action run)
	{
		StringWriter w = new StringWriter();
		TextWriter err = Console.Error, out_ = Console.Out;
		Console.SetError(w);
		Console.SetOut(w);
		try { run(); }
		finally { Console.SetError(err); Console.SetOut(out_); }
		return w.ToString();
	}
}
