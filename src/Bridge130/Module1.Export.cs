/*
 * Builds .NET types at run time from class descriptions with Reflection.Emit. A workspace from
 * _NewWorkspace owns a dynamic assembly and module. Each _NewNamespace call defines a top-level or
 * nested type in it, resolves base and interface names against its own assembly list, and joins
 * the workspace's Types list. _EmitFunction, _EmitField and _EmitEvent add members, each emitted
 * method forwarding its arguments to Apl. _FinalizeNamespace or _FinalizeWorkspace then creates
 * the types, so members have to be emitted first, since a TypeBuilder accepts no new members after
 * CreateType. _FinalizeWorkspace also embeds a resource and saves the assembly when a file was
 * named.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;

/* Exporting APL classes as .NET types */
public static unsafe partial class Module1
{
	/// <summary>
	/// One class serves both roles: a workspace uses Assembly, Module, File and Types, and a
	/// namespace uses Builder, Created, Id and Asms.
	/// </summary>
	class Emit
	{
		public AssemblyBuilder Assembly;
		public ModuleBuilder Module;
		public string File;
		public List<Emit> Types = new List<Emit>();
		public TypeBuilder Builder;
		public Type Created;
		public int Id;
		public Assembly[] Asms;
	}

	/// <summary>
	/// Throws TypeLoadException carrying the name instead of returning null, so the surrounding Try
	/// records which name failed.
	/// </summary>
	static Type Find(Emit e, object name)
	{
		Type t = FindType(e.Asms, (string)name);
		if (null == t)
			throw new TypeLoadException((string)name);
		return t;
	}

	unsafe public static void *_NewWorkspace(sTelsalinInterfaces *sdyalog, byte *name, byte *wsid, byte *file, int flags, long ptrs, int isolation)
	{
		return (void *)Try(() =>
		{
			Emit w = new Emit();
			string n = Str(name);
			w.File = Str(file);
			// An empty file name gives a run-only assembly. Otherwise it is RunAndSave, with the
			// file's directory as the save directory and the file's name as the module file.
			bool run = "" == w.File;
			w.Assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(n), run ? AssemblyBuilderAccess.Run : AssemblyBuilderAccess.RunAndSave,
				run ? null : Path.GetDirectoryName(Path.GetFullPath(w.File)));
			w.Module = run ? w.Assembly.DefineDynamicModule(n) : w.Assembly.DefineDynamicModule(n, Path.GetFileName(w.File));
			return (long)SaveObject(w);
		});
	}

	unsafe public static void *_NewNamespace(void *hWS, void *hNS, LOCALP *Class, int id, byte *name, byte *@base, byte *ints, byte *file, void *asms, int dbg)
	{
		return (void *)Try(() =>
		{
			// When hNS is not an Emit the type is defined at module level; otherwise it is nested
			// inside the parent's builder.
			Emit w = (Emit)GetSavedObject(hWS), p = GetSavedObject(hNS) as Emit, e = new Emit();
			e.Asms = Assemblies(asms);
			e.Id = id;
			Type b = "" == Str(@base) ? typeof(object) : Find(e, Str(@base));
			// Interface names are comma-separated with empty entries dropped, so "" gives no
			// interfaces and "IA,,IB" gives two.
			Type[] its = Array.ConvertAll(Str(ints).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), i => Find(e, i));
			e.Builder = null != p ? p.Builder.DefineNestedType(Str(name), TypeAttributes.NestedPublic, b, its) : w.Module.DefineType(Str(name), TypeAttributes.Public, b, its);
			// The public parameterless constructor calls the base type's parameterless
			// constructor.
			e.Builder.DefineDefaultConstructor(MethodAttributes.Public);
			// Registering the type with the workspace lets _FinalizeWorkspace create it if
			// _FinalizeNamespace was never called.
			w.Types.Add(e);
			return (long)SaveObject(e);
		});
	}

	unsafe public static int _EmitFunction(void *ws, void *ns, LOCALP *Fn)
	{
		return (int)Try(() =>
		{
			Emit e = (Emit)GetSavedObject(ns);
			// The description holds the method name, the return type name ("" for void), then one
			// type name per parameter; {"Add", "System.Int32", "System.Int32", "System.Int32"}
			// defines int Add(int, int).
			object[] f = Arguments(_sdyalog, pock_value(Fn));
			Type r = "" == (string)f[1] ? typeof(void) : Find(e, f[1]);
			Type[] ps = new Type[f.Length - 2];
			for (int i = 0; i < ps.Length; i++)
				ps[i] = Find(e, f[i + 2]);
			ILGenerator g = e.Builder.DefineMethod((string)f[0], MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig, r, ps).GetILGenerator();
			// Pushes Apl's five arguments in order: instance 0, the namespace Id as class, the
			// method name, the argument array and then the return Type.
			g.Emit(OpCodes.Ldc_I4_0);
			g.Emit(OpCodes.Ldc_I4, e.Id);
			g.Emit(OpCodes.Ldstr, (string)f[0]);
			// The array has a slot for argument 0, the instance itself, plus one per parameter;
			// Add(int, int) gets 3 slots.
			g.Emit(OpCodes.Ldc_I4, ps.Length + 1);
			g.Emit(OpCodes.Newarr, typeof(object));
			for (int i = 0; i <= ps.Length; i++)
			{
				g.Emit(OpCodes.Dup);
				g.Emit(OpCodes.Ldc_I4, i);
				g.Emit(OpCodes.Ldarg, (short)i);
				// Value-type parameters are boxed before being stored in the object array; slot 0,
				// the instance, is a reference and is stored as is.
				if (0 < i && ps[i - 1].IsValueType)
					g.Emit(OpCodes.Box, ps[i - 1]);
				g.Emit(OpCodes.Stelem_Ref);
			}
			// Ldtoken followed by Type.GetTypeFromHandle is the IL form of typeof(r).
			g.Emit(OpCodes.Ldtoken, r);
			g.Emit(OpCodes.Call, typeof(Type).GetMethod("GetTypeFromHandle"));
			g.Emit(OpCodes.Call, typeof(Module1).GetMethod("Apl"));
			// Apl returns object, so the result is dropped for void and otherwise unboxed or cast
			// by Unbox_Any to the declared return type.
			if (TelsalinNet.Utils.IsVoid(r))
				g.Emit(OpCodes.Pop);
			else
				g.Emit(OpCodes.Unbox_Any, r);
			g.Emit(OpCodes.Ret);
			return 1;
		});
	}

	unsafe public static int _EmitField(void *ws, void *ns, LOCALP *fld, ulong flags)
	{
		return (int)Try(() =>
		{
			Emit e = (Emit)GetSavedObject(ns);
			object[] f = Arguments(_sdyalog, pock_value(fld));
			// f[0] is the field name and f[1] its type name; the flags are added to Public.
			e.Builder.DefineField((string)f[0], Find(e, f[1]), FieldAttributes.Public | (FieldAttributes)flags);
			return 1;
		});
	}

	/// <summary>
	/// Emits this.field = (FieldType)Delegate.op(this.field, value), with op being Combine for add
	/// and Remove for remove; the Castclass is needed because both return plain Delegate.
	/// </summary>
	static MethodBuilder Accessor(TypeBuilder tb, string name, FieldBuilder f, string op)
	{
		MethodBuilder m = tb.DefineMethod(name, MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.SpecialName | MethodAttributes.HideBySig,
			null, new Type[] { f.FieldType });
		ILGenerator g = m.GetILGenerator();
		g.Emit(OpCodes.Ldarg_0);
		g.Emit(OpCodes.Ldarg_0);
		g.Emit(OpCodes.Ldfld, f);
		g.Emit(OpCodes.Ldarg_1);
		g.Emit(OpCodes.Call, typeof(Delegate).GetMethod(op, new Type[] { typeof(Delegate), typeof(Delegate) }));
		g.Emit(OpCodes.Castclass, f.FieldType);
		g.Emit(OpCodes.Stfld, f);
		g.Emit(OpCodes.Ret);
		return m;
	}

	unsafe public static int _EmitEvent(void *ws, void *ns, LOCALP *ev)
	{
		return (int)Try(() =>
		{
			Emit e = (Emit)GetSavedObject(ns);
			object[] f = Arguments(_sdyalog, pock_value(ev));
			string n = (string)f[0];
			// The private backing field has the same name as the event, which is the field
			// _RaiseEvent reads to fire it.
			FieldBuilder field = e.Builder.DefineField(n, Find(e, f[1]), FieldAttributes.Private);
			EventBuilder eb = e.Builder.DefineEvent(n, EventAttributes.None, field.FieldType);
			eb.SetAddOnMethod(Accessor(e.Builder, "add_" + n, field, "Combine"));
			eb.SetRemoveOnMethod(Accessor(e.Builder, "remove_" + n, field, "Remove"));
			return 1;
		});
	}

	unsafe public static int _FinalizeNamespace(void *hEmit)
	{
		Emit e = GetSavedObject(hEmit) as Emit;
		return (int)Try(() =>
		{
			// Recording Created makes _FinalizeWorkspace skip this type and makes _GetTypeBuilder
			// return the finished type.
			e.Created = e.Builder.CreateType();
			return 1;
		});
	}

	unsafe public static void *_FinalizeWorkspace(void *hEmit, byte *name, byte *resource, byte *wsid)
	{
		return (void *)Try(() =>
		{
			Emit w = (Emit)GetSavedObject(hEmit);
			foreach (Emit e in w.Types)
				e.Created = e.Created ?? e.Builder.CreateType();
			string r = Str(resource), n = Str(name);
			// A non-empty resource path is embedded as a public manifest resource under its file
			// name.
			if ("" != r)
				w.Module.DefineManifestResource(Path.GetFileName(r), File.OpenRead(r), ResourceAttributes.Public);
			if ("" != w.File)
				w.Assembly.Save("" != n ? n : Path.GetFileName(w.File));
			return (long)SaveObject(w.Assembly);
		});
	}

	unsafe public static object _GetTypeBuilder(void *handle)
	{
		Emit e = GetSavedObject(handle) as Emit;
		// Gives the created Type once finalized, the TypeBuilder before that, and null for a
		// handle that is not an Emit.
		return null != e ? e.Created ?? e.Builder : null;
	}

	public static void _EmitClearAppDomain()
	{
		// Freeing Emit slots lets SaveObject reuse their handles; other objects, including saved
		// assemblies, stay in place.
		for (int i = 0; i < objects.Count; i++)
			if (objects[i] is Emit)
				objects[i] = null;
	}

	unsafe public static uint _FindOverrideTargets(sTelsalinInterfaces *sdyalog, void *type, void *asms, LOCALP *Fn)
	{
		string n = (string)PockToType(sdyalog, pock_value(Fn), 0, typeof(string));
		// Candidates are public methods of that name that can be overridden, virtual and not
		// final. Fn is replaced by a rank-0 pocket of kind 4, whose one element is the handle of
		// the whole array.
		MethodInfo[] ms = Array.FindAll(((Type)GetSavedObject(type)).GetMethods(), m => m.Name == n && m.IsVirtual && !m.IsFinal);
		*(Pocket **)Fn = Pock(4, new int[0], new object[] { ms });
		return (uint)ms.Length;
	}

	unsafe public static uint _ClassImplementsMember(void *cType, void *iType, byte *name, ulong n_len)
	{
		string n = new string((sbyte *)name, 0, (int)n_len);
		// Gives 1 only when both the interface type and the class type have a public member of
		// that name; the name is taken from n_len bytes, not from a terminator.
		return (uint)Try(() => 0 < ((Type)GetSavedObject(iType)).GetMember(n).Length && 0 < ((Type)GetSavedObject(cType)).GetMember(n).Length ? 1 : 0);
	}

	unsafe public static void *_GetBaseImplementation(sTelsalinInterfaces *sdyalog, void *handle, void *type)
	{ return SaveObject(GetSavedType(GetSavedObject(handle), type).BaseType); }

	unsafe public static int _CallBaseConstructor(sTelsalinInterfaces *sdyalog, void *handle, void *type, Pocket **args)
	{
		return (int)Try(() =>
		{
			object obj = GetSavedObject(handle);
			object[] a = Arguments(sdyalog, *args), c;
			// Pick chooses among the base type's public constructors; Run with a non-null object
			// invokes the constructor on that existing instance instead of creating a new one.
			Run((ConstructorInfo)Pick(GetSavedType(obj, type).BaseType.GetConstructors(), a, out c), obj, a, c);
			return 1;
		});
	}
}
