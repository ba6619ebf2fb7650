/*
 * Carries out member access on saved objects for the host. Each entry point turns the argument
 * pocket into an object array with Arguments. Pick then takes the first overload in a saved member
 * array whose parameters accept those values, the member runs, and its result goes back into the
 * same LOCALP slot through SetPock or ObjectToPock. Run copies by-ref results back into ByRef
 * holders. .NET arrays are indexed directly instead of through a default property, and enumerators
 * and DataTables are copied into pockets in bulk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

/* Creating objects, calling methods, properties and fields, operators, enumerating, DataTables */
public static unsafe partial class Module1
{
	unsafe public static void *_Load(sTelsalinInterfaces *sdyalog, void *ass, byte *name, void *type, LOCALP *Args, int flags)
	{
		return (void *)Try(() =>
		{
			// A saved type handle wins; otherwise the type is looked up by name in ass.
			Type t = GetSavedObject(type) as Type ?? _IsType(ass, name);
			object[] a = Arguments(sdyalog, pock_value(Args)), c;
			// Value types with no arguments use Activator because reflection lists no
			// parameterless constructor for them.
			if (t.IsValueType && 0 == a.Length)
				return (long)SaveObject(Activator.CreateInstance(t));
			return (long)SaveObject(Run((ConstructorInfo)Pick(t.GetConstructors(), a, out c), null, a, c));
		});
	}

	unsafe public static void *_GetConstructors(void *type, int *flags)
	{
		ConstructorInfo[] cs = ((Type)GetSavedObject(type)).GetConstructors();
		*flags = cs.Length;
		return SaveObject(cs);
	}

	unsafe public static int _CallMethod(sTelsalinInterfaces *sdyalog, void *handle, void *methods, LOCALP *args, int baseref, int flags)
	{
		return (int)Try(() =>
		{
			object obj = GetSavedObject(handle);
			object[] a = Arguments(sdyalog, pock_value(args)), c;
			// methods is a saved MemberInfo array, such as the one _IsMember stores.
			MethodInfo m = (MethodInfo)Pick(GetSavedObject(methods), a, out c);
			// With baseref set, CallBase calls exactly m, skipping any override in the object's
			// type; by-ref arguments are not copied back on that path.
			object r = 0 != baseref ? CallBase(m, obj, c) : Run(m, obj, a, c);
			*(Pocket **)args = TelsalinNet.Utils.IsVoid(m.ReturnType) ? null : ObjectToPock(sdyalog, r);
			return 1;
		});
	}

	/// <summary>
	/// Emits a dynamic method that casts obj to m's declaring type, unboxes or casts each array
	/// element to its parameter type, and uses call instead of callvirt so exactly m runs. The
	/// method is owned by the declaring type and skips visibility checks. Void gives null and value
	/// results are boxed, so Base.Name() becomes (object)((Base)obj).Name() without virtual
	/// dispatch.
	/// </summary>
	static object CallBase(MethodInfo m, object obj, object[] c)
	{
		DynamicMethod d = new DynamicMethod("", typeof(object), new Type[] { typeof(object), typeof(object[]) }, m.DeclaringType, true);
		ILGenerator g = d.GetILGenerator();
		g.Emit(OpCodes.Ldarg_0);
		g.Emit(OpCodes.Castclass, m.DeclaringType);
		ParameterInfo[] ps = m.GetParameters();
		for (int i = 0; i < ps.Length; i++)
		{
			g.Emit(OpCodes.Ldarg_1);
			g.Emit(OpCodes.Ldc_I4, i);
			g.Emit(OpCodes.Ldelem_Ref);
			g.Emit(OpCodes.Unbox_Any, ps[i].ParameterType);
		}
		g.Emit(OpCodes.Call, m);
		if (TelsalinNet.Utils.IsVoid(m.ReturnType))
			g.Emit(OpCodes.Ldnull);
		else if (m.ReturnType.IsValueType)
			g.Emit(OpCodes.Box, m.ReturnType);
		g.Emit(OpCodes.Ret);
		return d.Invoke(null, new object[] { obj, c });
	}

	unsafe public static int _FindMethodMatch(sTelsalinInterfaces *sdyalog, tagNET_FROM_APL *from_apl)
	{
		object[] c;
		// from_apl is read as two 64-bit words, a handle to the member array and a pointer to the
		// argument pocket; the result is the index of the first fitting member, or -1.
		long *w = (long *)from_apl;
		return Choose(GetSavedObject((void *)w[0]), Arguments(sdyalog, (Pocket *)w[1]), out c);
	}

	unsafe public static int _FindPropMatch(sTelsalinInterfaces *sdyalog, tagNET_FROM_APL *from_apl)
	{ return _FindMethodMatch(sdyalog, from_apl); }

	unsafe public static int _GetProperty(sTelsalinInterfaces *sdyalog, void *handle, void *method, LOCALP *args, int flags)
	{
		return (int)Try(() =>
		{
			object[] a = Arguments(sdyalog, pock_value(args)), c;
			// Index arguments arrive in args, and the property value is written back into args.
			return SetPock(args, ((PropertyInfo)Pick(GetSavedObject(method), a, out c)).GetValue(GetSavedObject(handle), c));
		});
	}

	/// <summary>
	/// The last element is the value to assign and the rest are indexes; {2, 3, "x"} gives indexes
	/// {2, 3} and value "x".
	/// </summary>
	static object[] Split(object[] a, out object value)
	{
		value = a[a.Length - 1];
		Array.Resize(ref a, a.Length - 1);
		return a;
	}

	unsafe public static int _SetProperty(sTelsalinInterfaces *sdyalog, void *handle, void *method, LOCALP *args, int flags, int indexable)
	{
		return (int)Try(() =>
		{
			object v;
			// With indexable 0 the whole pocket is one value, so the index list is empty and only
			// a property without parameters can fit; otherwise the pocket is split into indexes
			// and a trailing value.
			object[] c, ix = Split(0 != indexable ? Arguments(sdyalog, pock_value(args)) : new object[] { PockToType(sdyalog, pock_value(args), -1, null) }, out v);
			PropertyInfo p = (PropertyInfo)Pick(GetSavedObject(method), ix, out c);
			p.SetValue(GetSavedObject(handle), To(v, p.PropertyType), c);
			return 1;
		});
	}

	unsafe static FieldInfo Field(void *list)
	{ return (FieldInfo)((MemberInfo[])GetSavedObject(list))[0]; }

	unsafe public static int _GetField(sTelsalinInterfaces *sdyalog, void *handle, void *method, LOCALP *args, int flags)
	{ return (int)Try(() => SetPock(args, Field(method).GetValue(GetSavedObject(handle)))); }

	unsafe public static int _SetField(sTelsalinInterfaces *sdyalog, void *handle, void *method, LOCALP *args, int flags)
	{
		return (int)Try(() =>
		{
			FieldInfo f = Field(method);
			// The value is converted to the field's type before it is set.
			f.SetValue(GetSavedObject(handle), PockToType(sdyalog, pock_value(args), -1, f.FieldType));
			return 1;
		});
	}

	static PropertyInfo[] Defaults(Type t)
	{ return t.GetDefaultMembers().OfType<PropertyInfo>().ToArray(); }

	static int[] Index(object[] a)
	{ return (int[])To(1 == a.Length ? a[0] : a, typeof(int[])); }

	unsafe public static int _GetDefaultProperty(sTelsalinInterfaces *sdyalog, object obj, Type t, LOCALP *lp)
	{
		return (int)Try(() =>
		{
			object[] a = Arguments(sdyalog, pock_value(lp)), c;
			Array arr = obj as Array;
			// For a .NET array the arguments are passed to Array.GetValue as they are, so they
			// count from 0; for other objects a default property is picked by overload.
			return SetPock(lp, null != arr ? arr.GetValue(Index(a)) : ((PropertyInfo)Pick(Defaults(t), a, out c)).GetValue(obj, c));
		});
	}

	unsafe public static int _SetDefaultProperty(sTelsalinInterfaces *sdyalog, object obj, Type t, LOCALP *lp)
	{
		return (int)Try(() =>
		{
			object v;
			object[] c, ix = Split(Arguments(sdyalog, pock_value(lp)), out v);
			Array arr = obj as Array;
			if (null != arr)
				arr.SetValue(To(v, arr.GetType().GetElementType()), Index(ix));
			else
			{
				PropertyInfo p = (PropertyInfo)Pick(Defaults(t), ix, out c);
				p.SetValue(obj, To(v, p.PropertyType), c);
			}
			return 1;
		});
	}

	unsafe public static void *_FindNetDefaultProp(sTelsalinInterfaces *sdyalog, Type t, uint *fnsyn)
	{
		PropertyInfo[] ps = Defaults(t);
		if (0 == ps.Length)
			return null;
		*fnsyn = (uint)Fnsyn(ps[0]);
		return SaveObject(ps);
	}

	unsafe public static int _Operator(LOCALP *res, string name, params object[] a)
	{
		return (int)Try(() =>
		{
			object[] c;
			List<MemberInfo> ms = new List<MemberInfo>();
			foreach (object x in a)
				if (null != x)
					ms.AddRange(x.GetType().GetMember(name, MemberTypes.Method, BindingFlags.Public | BindingFlags.Static));
			return SetPock(res, ((MethodInfo)Pick(ms.ToArray(), a, out c)).Invoke(null, c));
		});
	}

	unsafe public static void *_EnumeratorCreate(void *handle)
	{
		IEnumerable e = GetSavedObject(handle) as IEnumerable;
		// An object that is not IEnumerable gives a null enumerator, and SaveObject turns that
		// into a null handle.
		return (void *)Try(() => (long)SaveObject(null != e ? e.GetEnumerator() : null));
	}

	unsafe public static int _EnumeratorGetNext(sTelsalinInterfaces *sdyalog, void *handle, LOCALP *lp)
	{
		IEnumerator e = GetSavedObject(handle) as IEnumerator;
		// Gives 0 at the end of the sequence and leaves lp untouched; otherwise 1, with the
		// current item in lp.
		return (int)Try(() => e.MoveNext() ? SetPock(lp, e.Current) : 0);
	}

	unsafe public static int _EnumeratorGetAll(sTelsalinInterfaces *sdyalog, void *handle, LOCALP *lp)
	{
		IEnumerator e = GetSavedObject(handle) as IEnumerator;
		return (int)Try(() =>
		{
			ArrayList items = new ArrayList();
			while (e.MoveNext())
				items.Add(e.Current);
			SetPock(lp, items.ToArray());
			// Reads from the enumerator's current position, so items already taken by
			// _EnumeratorGetNext are not repeated; the count of items read is returned.
			return items.Count;
		});
	}

	unsafe public static int _GetDataTableContents(sTelsalinInterfaces *sdyalog, void *handle, LOCALP *data, LOCALP *flags)
	{
		DataTable t = GetSavedObject(handle) as DataTable;
		return (int)Try(() =>
		{
			// A 3-row, 2-column table becomes a 3×2 pocket in data, and flags receives the column
			// names in order.
			object[,] m = new object[t.Rows.Count, t.Columns.Count];
			for (int i = 0; i < t.Rows.Count; i++)
				for (int j = 0; j < t.Columns.Count; j++)
					m[i, j] = t.Rows[i][j];
			SetPock(data, m);
			SetPock(flags, t.Columns.Cast<DataColumn>().Select(col => col.ColumnName).ToArray());
			return t.Rows.Count;
		});
	}

	unsafe public static int _SetDataTableContents(sTelsalinInterfaces *sdyalog, void *handle, LOCALP *data, LOCALP *flags)
	{
		DataTable t = GetSavedObject(handle) as DataTable;
		return (int)Try(() =>
		{
			Array m = (Array)PockToType(sdyalog, pock_value(data), -1, null);
			object clear = PockToType(sdyalog, pock_value(flags), -1, null);
			// A nonzero int in flags clears existing rows first; otherwise the new rows are
			// appended.
			if (clear is int && 0 != (int)clear)
				t.Clear();
			// m is read as rows × columns, each cell converted to its column's DataType; the
			// result is the row count after adding.
			for (int i = 0; i < m.GetLength(0); i++)
			{
				DataRow row = t.NewRow();
				for (int j = 0; j < t.Columns.Count; j++)
					row[j] = To(m.GetValue(i, j), t.Columns[j].DataType);
				t.Rows.Add(row);
			}
			return t.Rows.Count;
		});
	}
}
