/*
 * Finds assemblies and types by name and describes them to the host. Assemblies turns a saved
 * handle into the list to search, falling back to every assembly in the current domain; FindType,
 * PublicTypes and InNamespace search that list, and LoadOne brings new assemblies in from a file
 * or by name. The description entry points report member kinds and shapes, class trees and display
 * strings. They write pockets, saved handles or null-terminated text into buffers the caller
 * provides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

/* Assemblies and types, describing them, reading a file */
public static unsafe partial class Module1
{
	const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

	unsafe static Assembly[] Assemblies(void *ass)
	{
		object obj = GetSavedObject(ass);
		// A saved array is used as it is and a single assembly is wrapped; anything else, a null
		// handle included, means every assembly loaded in the current domain.
		return obj as Assembly[] ?? (obj is Assembly ? new Assembly[] { (Assembly)obj } : AppDomain.CurrentDomain.GetAssemblies());
	}

	static List<Type> PublicTypes(Assembly[] list)
	{
		List<Type> types = new List<Type>();
		foreach (Assembly a in list)
			try { types.AddRange(a.GetExportedTypes()); }
			catch (Exception) { }
		return types;
	}

	static Type FindType(Assembly[] list, string name)
	{
		foreach (Assembly a in list)
		{
			Type t = a.GetType(name);
			// The first assembly holding a visible type of that full name wins; non-public types
			// are passed over.
			if (null != t && t.IsVisible)
				return t;
		}
		return null;
	}

	static bool InNamespace(Assembly[] list, string name)
	{ return PublicTypes(list).Exists(t => (t.Namespace + ".").StartsWith(name + ".")); }

	static Assembly LoadOne(AppDomain domain, string name, bool read)
	{
		// An existing file is loaded from disk, from a byte copy when read is set and by path
		// otherwise. Any other string is taken as an assembly name, with a partial-name load tried
		// next; if that also fails, the first exception is rethrown.
		if (File.Exists(name))
			return read ? domain.Load(File.ReadAllBytes(name)) : Assembly.LoadFrom(name);
		try { return domain.Load(name); }
		catch (Exception)
		{
			Assembly a = Assembly.LoadWithPartialName(name);
			if (null == a)
				throw;
			return a;
		}
	}

	unsafe public static int _LoadAssembly(sTelsalinInterfaces *sdyalog, byte *file, int read, char *ebuf, ulong elen)
	{
		if (0 != Try(() => null != LoadOne(AppDomain.CurrentDomain, Str(file), 0 != read) ? 1 : 0))
			return 1;
		// On failure the last exception's message goes into the UTF-16 buffer, cut to elen - 1
		// characters so the terminator fits; elen 10 and a 25-character message copy 9 characters.
		int n = Math.Min(last.Message.Length, (int)elen - 1);
		Marshal.Copy(last.Message.ToCharArray(), 0, (IntPtr)ebuf, n);
		ebuf[n] = '\0';
		return 0;
	}

	unsafe public static void *_LoadAssemblies(sTelsalinInterfaces *sdyalog, void *domain, void *ass, byte *names)
	{
		List<Assembly> list = new List<Assembly>(null != ass ? Assemblies(ass) : new Assembly[0]);
		// Names are semicolon-separated and loaded into the given domain, or the current one, and
		// appended after any assemblies already in ass.
		foreach (string name in Str(names).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			list.Add(LoadOne(GetSavedObject(domain) as AppDomain ?? AppDomain.CurrentDomain, name, false));
		return SaveObject(list.ToArray());
	}

	unsafe public static Type _IsType(void *ass, byte *name)
	{ return FindType(Assemblies(ass), Str(name)); }

	unsafe public static bool _IsNamespace(sTelsalinInterfaces *sdyalog, void *ass, byte *name)
	{ return InNamespace(Assemblies(ass), Str(name)); }

	public static int _IsTypeOrNamespace(string name)
	{
		Assembly[] all = Assemblies(null);
		// Gives 1 for a type, 2 for a namespace and 0 for neither; a type name is checked first.
		return null != FindType(all, name) ? 1 : InNamespace(all, name) ? 2 : 0;
	}

	unsafe public static void *_GetMyType(sTelsalinInterfaces *sdyalog, void *ptype, void *ass, byte *name)
	{
		Type p = GetSavedObject(ptype) as Type;
		// A nested type of the parent type is tried first, then a type of that name in ass.
		return SaveObject((null != p ? p.GetNestedType(Str(name)) : null) ?? _IsType(ass, name));
	}

	/// <summary>
	/// Bit 1 marks a method, 2 parameters or index parameters, and 4 a result, which every
	/// non-method counts as having; void M(int) gives 3, a plain property 4, and string F() 5.
	/// </summary>
	static int Fnsyn(MemberInfo m)
	{
		MethodInfo f = m as MethodInfo;
		PropertyInfo p = m as PropertyInfo;
		ParameterInfo[] ps = null != f ? f.GetParameters() : null != p ? p.GetIndexParameters() : new ParameterInfo[0];
		return (null != f ? 1 : 0) | (0 == ps.Length ? 0 : 2) | (null != f && TelsalinNet.Utils.IsVoid(f.ReturnType) ? 0 : 4);
	}

	unsafe public static int _IsMember(Type t, object obj, byte *name, int *fnsyn, void **list, int flags)
	{
		// A nonzero flags adds non-public members; the result is the first match's MemberType as
		// an int, or 0 when nothing matches.
		MemberInfo[] ms = t.GetMember(Str(name), Members | (0 != flags ? BindingFlags.NonPublic : 0));
		if (0 == ms.Length)
			return 0;
		*list = SaveObject(ms);
		*fnsyn = Fnsyn(ms[0]);
		return (int)ms[0].MemberType;
	}

	unsafe public static int _IsEvent(Type t, byte *name)
	{ return null != t.GetEvent(Str(name)) ? 1 : 0; }

	unsafe public static Pocket *_GetMembers(sTelsalinInterfaces *sdyalog, Type t, int classes, BindingFlags flags)
	{
		List<string> names = new List<string>();
		foreach (MemberInfo m in t.GetMembers(flags))
			if (0 != ((int)m.MemberType & classes) && !names.Contains(m.Name))
				names.Add(m.Name);
		names.Sort(StringComparer.Ordinal);
		return ObjectToPock(sdyalog, names.ToArray());
	}

	unsafe public static uint _GetMemberFlags(void *handle, byte *name, ulong len)
	{
		uint flags = 0;
		// The type comes from the object's runtime type unless handle itself saves a Type; the
		// result ORs the MemberTypes of every match.
		foreach (MemberInfo m in GetSavedType(GetSavedObject(handle), handle).GetMember(new string((sbyte *)name, 0, (int)len), Members))
			flags |= (uint)m.MemberType;
		return flags;
	}

	unsafe public static int _GetClassTree(sTelsalinInterfaces *sdyalog, void *handle, void *type, LOCALP *rslt)
	{
		Type t = GetSavedType(GetSavedObject(handle), type);
		List<object> tree = new List<object>();
		// Lists the base chain from the type itself up to Object, followed by every interface the
		// type implements.
		for (Type b = t; null != b; b = b.BaseType)
			tree.Add(b);
		tree.AddRange(t.GetInterfaces());
		SetPock(rslt, tree.ToArray());
		return tree.Count;
	}

	unsafe public static int __ToString(sTelsalinInterfaces *sdyalog, void *handle, void *type, LOCALP *lp)
	{
		object obj = GetSavedObject(handle);
		// An instance gives its ToString; without an instance, the type handle's full name is
		// used.
		return (int)Try(() => SetPock(lp, null != obj ? obj.ToString() : GetSavedType(obj, type).FullName));
	}

	unsafe public static int _GetDesc(void *handle, void *type, byte *cp, int len, int full)
	{
		object obj = GetSavedObject(handle);
		return (int)Try(() =>
		{
			// full requests ToString of an instance. The UTF-8 bytes are cut to len - 1, which can
			// split a multibyte character, and then terminated; the byte count is returned.
			byte[] b = Encoding.UTF8.GetBytes(0 != full && null != obj ? obj.ToString() : GetSavedType(obj, type).FullName);
			int n = Math.Min(b.Length, len - 1);
			Marshal.Copy(b, 0, (IntPtr)cp, n);
			cp[n] = 0;
			return n;
		});
	}

	unsafe public static int _ListAllMetaData(sTelsalinInterfaces *sdyalog)
	{
		List<Type> types = PublicTypes(Assemblies(null));
		foreach (Type t in types)
			Console.WriteLine(t.FullName);
		return types.Count;
	}

	unsafe public static int _InstallMetaDataForType(sTelsalinInterfaces *sdyalog, string name)
	{
		Type t = FindType(Assemblies(null), name);
		MemberInfo[] ms = null != t ? t.GetMembers() : new MemberInfo[0];
		foreach (MemberInfo m in ms)
			Console.WriteLine(m);
		return ms.Length;
	}

	unsafe public static Pocket *_ReadUnicodeFile(sTelsalinInterfaces *sdyalog, string name, int bytes)
	{
		return (Pocket *)Try(() =>
		{
			byte[] b = File.ReadAllBytes(name);
			// A positive bytes limit reads only that many leading bytes; otherwise the whole file
			// is decoded, with a byte order mark overriding the UTF-8 default.
			Array.Resize(ref b, bytes > 0 ? Math.Min(bytes, b.Length) : b.Length);
			return (long)ObjectToPock(sdyalog, new StreamReader(new MemoryStream(b), Encoding.UTF8, true).ReadToEnd());
		});
	}
}
