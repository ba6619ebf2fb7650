/*
 * Tests that build types at run time through the bridge. A workspace becomes an assembly and each
 * namespace becomes a type; EmitFunction, EmitField and EmitEvent add members before
 * FinalizeWorkspace completes the assembly. Emitted methods call back into Host.Functions under
 * their own names, so the tests register lambdas in their place and then call the members through
 * reflection. The second test covers base classes, interfaces, nesting and override lookup, and
 * checks that ClearAppDomain drops the built types.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using TelsalinHost;
using Xunit;

public unsafe class ExportTests : BridgeTest
{
	[Fact]
	public void AnExportedClassCallsTheHostAndIsSaved()
	{
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), file = Path.Combine(dir, "Exported.dll"), notes = Path.Combine(dir, "notes.txt");
		Directory.CreateDirectory(dir);
		File.WriteAllText(notes, "hello");
		// The file path is where the finished assembly is written. At the end its bytes are loaded
		// again to check the emitted method and the embedded notes resource.
		void *ws = B.NewWorkspace(S, Str("Exported"), Str("WS"), Str(file), 0, 0, 0);
		void *ns = B.NewNamespace(S, ws, null, null, 7, Str("Exported.Widget"), Str(""), Str(""), Str(""), null, 0);
		// Each function vector is the name, then the result type, then the parameter types. For
		// example, Twice returns an Int32 and takes one Int32, which matches the 42 returned for
		// 21 below.
		Assert.Equal(1, B.EmitFunction(S, ws, ns, Lp(Host.Args("Twice", "System.Int32", "System.Int32"))));
		Assert.Equal(1, B.EmitFunction(S, ws, ns, Lp(Host.Args("Tell", "", "System.String"))));
		Assert.Equal(1, B.EmitField(S, ws, ns, Lp(Host.Args("Count", "System.Int32")), 0));
		Assert.Equal(1, B.EmitEvent(S, ws, ns, Lp(Host.Args("Changed", "System.EventHandler"))));
		// A type name that cannot be found makes EmitField return 0, and the rest of the build
		// still goes on.
		Assert.Equal(0, B.EmitField(S, ws, ns, Lp(Host.Args("Bad", "No.Such")), 0));
		Assembly made = (Assembly)Saved(B.FinalizeWorkspace(S, ws, Str(""), Str(notes), Str("WS")));
		Type t = (Type)Saved(B.GetTypeBuilder(S, ns));
		Assert.Same(made, t.Assembly);

		object[] seen = null;
		// The lambda records inst, cls and the argument vector. Element 0 of the vector is the
		// instance's handle and element 1 is the first real argument, so 21 arrives as a long and
		// comes back doubled.
		Host.Functions["Twice"] = (inst, cls, arg) => (seen = new object[] { inst, cls, arg }) != null ? (object)((long)((object[])arg)[1] * 2) : null;
		Host.Functions["Tell"] = (inst, cls, arg) => null;
		void *obj = B.Load(S, null, null, Save(t), Lp((Pocket *)null));
		Assert.Equal(42, t.GetMethod("Twice").Invoke(Saved(obj), new object[] { 21 }));
		// For an instance call, inst arrives as 0 and cls as the 7 given to NewNamespace.
		Assert.Equal(0, seen[0]);
		Assert.Equal(7, seen[1]);
		Assert.Same(Saved(obj), Saved((void *)(IntPtr)((object[])seen[2])[0]));
		t.GetMethod("Tell").Invoke(Saved(obj), new object[] { "x" });
		Assert.Equal(typeof(int), t.GetField("Count").FieldType);

		Host.Functions["OnChanged"] = (inst, cls, arg) => seen = (object[])arg;
		B.SetEventHandler(S, obj, 0, Save(new Hashtable()), 0, 0, Str("Changed"), Str("OnChanged"));
		// An emitted event is raised like a compiled one: the handler receives a two-element
		// vector of sender and args.
		Assert.Equal(1, B.RaiseEvent(S, obj, Str("Changed"), Lp(Host.Args(new IntPtr(obj), new IntPtr(Save(EventArgs.Empty))))));
		Assert.Equal(2, seen.Length);

		Assembly saved = Assembly.Load(File.ReadAllBytes(file));
		Assert.NotNull(saved.GetType("Exported.Widget").GetMethod("Twice"));
		// The notes path given to FinalizeWorkspace becomes the assembly's only manifest resource,
		// named by its file name.
		Assert.Equal(new[] { "notes.txt" }, saved.GetManifestResourceNames());
	}

	[Fact]
	public void AnExportedClassOverridesImplementsAndNests()
	{
		void *ws = B.NewWorkspace(S, Str("Derivations"), Str(""), Str(""), 0, 0, 0);
		// Namespace 8 derives from Sample and lists IComparable. Namespace 9, created with ns as
		// its parent, becomes a type nested in it. A base type that cannot be found makes
		// NewNamespace return null.
		void *ns = B.NewNamespace(S, ws, null, null, 8, Str("FromSample"), Str("Sample"), Str("System.IComparable"), Str(""), null, 0);
		void *inner = B.NewNamespace(S, ws, ns, null, 9, Str("Nested"), Str(""), Str(""), Str(""), null, 0);
		Assert.True(null == B.NewNamespace(S, ws, null, null, 10, Str("Bad"), Str("No.Such"), Str(""), Str(""), null, 0));
		B.EmitFunction(S, ws, ns, Lp(Host.Args("V", "System.String")));
		B.EmitFunction(S, ws, ns, Lp(Host.Args("CompareTo", "System.Int32", "System.Object")));
		Assert.Equal(1, B.FinalizeNamespace(S, ns));
		B.FinalizeWorkspace(S, ws, Str(""), Str(""), Str(""));
		Type t = (Type)Saved(B.GetTypeBuilder(S, ns));
		Assert.Same(t, ((Type)Saved(B.GetTypeBuilder(S, inner))).DeclaringType);

		Host.Functions["V"] = (inst, cls, arg) => "apl";
		Host.Functions["CompareTo"] = (inst, cls, arg) => 1L;
		void *h = B.Load(S, null, null, Save(t), Lp((Pocket *)null));
		Sample s = (Sample)Saved(h);
		Assert.Equal("apl", s.V());
		Assert.Equal(1, ((IComparable)s).CompareTo(null));
		Pocket *none = null;
		Assert.Equal(1, B.CallBaseConstructor(S, h, null, &none));

		LOCALP *fn = Lp(Host.Args("V"));
		// FindOverrideTargets returns the number of base members matching the name in fn and
		// replaces fn's content with a handle to a MethodInfo array.
		Assert.Equal(1u, B.FindOverrideTargets(S, Save(typeof(Sample)), null, fn));
		Assert.Equal(typeof(Sample).GetMethod("V"), ((MethodInfo[])Saved((void *)(IntPtr)Host.Value(fn)))[0]);
		Assert.True(B.ClassImplementsMember(S, Save(t), Save(typeof(IComparable)), Str("CompareToX"), 9));
		Assert.False(B.ClassImplementsMember(S, Save(t), Save(typeof(IComparable)), Str("V"), 1));

		Assert.Equal(1, B.ClearAppDomain(S));
		Assert.True(null == B.GetTypeBuilder(S, ns));
	}
}
