/*
 * Holds the state the other parts share and converts data between the host and .NET. Objects cross
 * as handles into the objects list: each handle is its slot number counted from 1, so a null
 * pointer means no object, and freed slots are reused. Values cross as pockets, runs of 64-bit
 * words giving kind, rank, shape and elements, built by ObjectToPock and read by PockToType. Work
 * runs inside Try, which stores any exception in last and returns 0. Arguments, Fit, Choose and
 * Pick match arguments to overloads, while Callback and Apl call the host through the first
 * pointer in its table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Telsalin;

/* The bridge's work: the object table, APL data both ways, and the jobs that the callbacks hand on */
public static unsafe partial class Module1
{
	/// <summary>
	/// Slot i holds handle i + 1; null slots are free for reuse.
	/// </summary>
	static List<object> objects = new List<object>();
	static bool styled;
	public static Exception last;
	/// <summary>
	/// SetPock, Apl and the emit entry points use this pointer because they receive no interface
	/// pointer of their own.
	/// </summary>
	public static sTelsalinInterfaces *_sdyalog;
	/// <summary>
	/// When set, Scalar maps the codes of element kinds outside 0 to 4 through this table.
	/// </summary>
	public static char[] unicode;

	unsafe public delegate Pocket *HostCallback(sTelsalinInterfaces *sdyalog, int inst, int cls, byte *fn, Pocket *arg);

	/* The object table: a handle is the 1-based slot */

	unsafe public static void *SaveObject(object obj)
	{
		if (null == obj)
			return null;
		// The first free slot is reused, otherwise the object is appended; with [a, null, c],
		// saving d fills index 1 and returns handle 2, and with three full slots it returns handle
		// 4.
		int i = objects.IndexOf(null);
		if (i < 0)
			objects.Add(obj);
		else
			objects[i] = obj;
		return (void *)(i < 0 ? objects.Count : i + 1);
	}

	unsafe public static object GetSavedObject(void *handle)
	{
		long i = (long)handle;
		// Handle 0 or any handle past the end gives null.
		return i > 0 && i <= objects.Count ? objects[(int)i - 1] : null;
	}

	unsafe public static Type GetSavedType(object obj, void *type)
	{ return GetSavedObject(type) as Type ?? (null != obj ? obj.GetType() : null); }

	unsafe public static bool IsAllocated(void *handle)
	{ return null != GetSavedObject(handle); }

	unsafe public static void DeleteSavedObject(void *handle)
	{
		if (IsAllocated(handle))
			objects[(int)handle - 1] = null;
	}

	unsafe public static void *DupSavedObject(void *handle)
	{ return SaveObject(GetSavedObject(handle)); }

	/* Every job runs through Try: what .NET throws becomes the last exception and a 0 result */

	public static long Try(Func<long> job)
	{
		try { return job(); }
		catch (Exception e)
		{
			// Reflection wraps exceptions thrown by the invoked code, so the inner exception is
			// kept as the real cause.
			last = e is TargetInvocationException && null != e.InnerException ? e.InnerException : e;
			return 0;
		}
	}

	unsafe static string Str(byte *p)
	{ return new string((sbyte *)p); }

	public static void WinForms_Init()
	{
		// Visual styles are enabled at most once, however often this is called.
		if (!styled)
			Application.EnableVisualStyles();
		styled = true;
	}

	/* Pockets: element type, rank, shape, then the elements, a word each */

	unsafe public static Pocket *pock_value(LOCALP *lp)
	{ return *(Pocket **)lp; }

	unsafe static int SetPock(LOCALP *lp, object value)
	{
		*(Pocket **)lp = ObjectToPock(_sdyalog, value);
		return 1;
	}

	static long Kind(object obj)
	{
		// Kind 1 is char; kind 2 covers Boolean through UInt64; kind 3 covers Single, Double and
		// Decimal; kind 0 is strings and arrays, stored nested; kind 4 is everything else,
		// including null, enums and DateTime.
		TypeCode c = null == obj || obj is Enum ? TypeCode.Object : Convert.GetTypeCode(obj);
		if (TypeCode.Char == c)
			return 1;
		if (c >= TypeCode.Boolean && c <= TypeCode.UInt64)
			return 2;
		if (c >= TypeCode.Single && c <= TypeCode.Decimal)
			return 3;
		return TypeCode.String == c || obj is Array ? 0 : 4;
	}

	static int[] Shape(Array a)
	{
		int[] shape = new int[a.Rank];
		for (int d = 0; d < shape.Length; d++)
			shape[d] = a.GetLength(d);
		return shape;
	}

	unsafe static Pocket *Pock(long kind, int[] shape, IEnumerable items)
	{
		long n = 1;
		foreach (int d in shape)
			n *= d;
		// Space is 8 bytes per word: 2 header words, one per dimension and one per element, so a
		// 2×3 integer matrix takes 10 words.
		long *p = (long *)Marshal.AllocHGlobal((IntPtr)(8 * (2 + shape.Length + n)));
		p[0] = kind;
		p[1] = shape.Length;
		for (int d = 0; d < shape.Length; d++)
			p[2 + d] = shape[d];
		long *e = p + 2 + shape.Length;
		// Elements follow the enumeration order, row-major for arrays, and each one is written as
		// a nested pocket, a char code, an Int64, a double's bits or an object handle.
		foreach (object x in items)
			*e++ = 0 == kind ? (long)ObjectToPock(_sdyalog, x) : 1 == kind ? (char)x : 2 == kind ? Convert.ToInt64(x)
				: 3 == kind ? BitConverter.DoubleToInt64Bits(Convert.ToDouble(x)) : (long)SaveObject(x);
		return (Pocket *)p;
	}

	unsafe public static Pocket *ObjectToPock(sTelsalinInterfaces *sdyalog, object obj)
	{
		string s = obj as string;
		// A string is treated as a character vector, so "ab" gives kind 1, shape {2}.
		Array a = null != s ? s.ToCharArray() : obj as Array;
		if (null == a)
			return Pock(Kind(obj), new int[0], new object[] { obj });
		// k starts at -1 for a non-string array, takes the first element's kind and drops to 0 at
		// the first disagreement; {1, 2.5} gives 0. Only kinds 1 to 3 stay uniform, so an empty
		// array or one holding only strings or objects is stored nested.
		long k = null != s ? 1 : -1;
		foreach (object x in a)
		{
			long kx = Kind(x);
			k = k < 0 || k == kx ? kx : 0;
		}
		return Pock(k > 0 && k < 4 ? k : 0, Shape(a), a);
	}

	unsafe static object Scalar(sTelsalinInterfaces *sdyalog, long kind, long x)
	{
		switch (kind)
		{
		case 0: return PockToType(sdyalog, (Pocket *)x, -1, null);
		case 1: return (char)x;
		// Integers that fit in int come back as int and larger ones as long; 5 gives int 5 and
		// 2^40 a long.
		case 2: return x == (int)x ? (object)(int)x : x;
		case 3: return BitConverter.Int64BitsToDouble(x);
		case 4: return GetSavedObject((void *)x);
		}
		// Any other kind holds a character code, mapped through unicode when that table is set.
		return null != unicode ? unicode[x] : (char)x;
	}

	unsafe public static object PockToType(sTelsalinInterfaces *sdyalog, Pocket *p, int index, Type t)
	{
		if (null == p)
			return null;
		long *w = (long *)p;
		int r = (int)w[1], n = 1;
		int[] shape = new int[r];
		for (int d = 0; d < r; d++)
			n *= shape[d] = (int)w[2 + d];
		object[] v = new object[n];
		for (int i = 0; i < n; i++)
			v[i] = Scalar(sdyalog, w[0], w[2 + r + i]);
		// A non-negative index converts only that one element.
		if (index >= 0)
			return To(v[index], t);
		bool chars = 1 == w[0] || 5 == w[0];
		// Rank 0 gives the scalar, and a character vector gives a string.
		if (0 == r || chars && 1 == r)
			return To(0 == r ? v[0] : new string(Array.ConvertAll(v, x => (char)x)), t);
		// The element type is char for character kinds, double for kind 3, int when every integer
		// fits in int and long otherwise, and object for the rest; a 2×2 of 1, 2, 3, 4 becomes
		// int[2, 2].
		Type et = chars ? typeof(char) : 3 == w[0] ? typeof(double) : 2 != w[0] ? typeof(object)
			: Array.TrueForAll(v, x => x is int) ? typeof(int) : typeof(long);
		return To(Fill(v, shape, et), t);
	}

	public static object To(object v, Type t)
	{
		// With no target type, a null value or a value already of that type, the value is returned
		// unchanged.
		if (null == t || null == v || t.IsInstanceOfType(v))
			return v;
		if (t.IsArray)
		{
			// A string becomes its characters and a non-array value a one-element array before
			// Fill converts each element, so To(5, typeof(double[])) gives double[] { 5.0 }.
			Array a = v as Array ?? (v is string ? (Array)((string)v).ToCharArray() : new object[] { v });
			return Fill(a, Shape(a), t.GetElementType());
		}
		return t.IsEnum ? Enum.ToObject(t, v) : Convert.ChangeType(v, t);
	}

	static Array Fill(IEnumerable items, int[] shape, Type t)
	{
		Array a = Array.CreateInstance(t, shape);
		int[] ix = new int[shape.Length];
		int i = 0;
		foreach (object x in items)
		{
			// Turns the running count into a row-major index, last dimension fastest; with shape
			// {2, 3}, count 4 gives index {1, 1}.
			for (int d = shape.Length - 1, q = i++; d >= 0; q /= shape[d--])
				ix[d] = q % shape[d];
			a.SetValue(To(x, t), ix);
		}
		return a;
	}

	/* Arguments and overloads */

	unsafe static object[] Arguments(sTelsalinInterfaces *sdyalog, Pocket *p)
	{
		if (null == p)
			return new object[0];
		object v = PockToType(sdyalog, p, -1, null);
		// A nested vector pocket (kind 0, rank 1) gives one argument per element; anything else is
		// a single argument, so a simple numeric vector arrives as one int[].
		return 0 == ((long *)p)[0] && 1 == ((long *)p)[1] ? (object[])v : new object[] { v };
	}

	static object[] Fit(ParameterInfo[] ps, object[] a)
	{
		// Null means no fit: the counts differ, or some conversion throws; a ByRef holder is
		// unwrapped only for a by-ref parameter.
		if (ps.Length != a.Length)
			return null;
		object[] c = new object[a.Length];
		try
		{
			for (int i = 0; i < a.Length; i++)
			{
				Type t = ps[i].ParameterType;
				ByRef b = a[i] as ByRef;
				c[i] = t.IsByRef ? To(null != b ? b.Value : a[i], t.GetElementType()) : To(a[i], t);
			}
		}
		catch (Exception) { return null; }
		return c;
	}

	static int Choose(object list, object[] a, out object[] c)
	{
		MemberInfo[] ms = (MemberInfo[])list;
		// The first member in array order whose parameters fit wins; no ranking is done. c
		// receives the converted arguments.
		for (int i = 0; i < ms.Length; i++)
		{
			PropertyInfo p = ms[i] as PropertyInfo;
			if (null != (c = Fit(null != p ? p.GetIndexParameters() : ((MethodBase)ms[i]).GetParameters(), a)))
				return i;
		}
		c = null;
		return -1;
	}

	static MemberInfo Pick(object list, object[] a, out object[] c)
	{
		int i = Choose(list, a, out c);
		if (i < 0)
			throw new MissingMethodException("no overload takes these arguments");
		return ((MemberInfo[])list)[i];
	}

	static object Run(MethodBase m, object obj, object[] a, object[] c)
	{
		// A constructor with no object creates a new instance; otherwise the member is invoked on
		// obj.
		object r = m is ConstructorInfo && null == obj ? ((ConstructorInfo)m).Invoke(c) : m.Invoke(obj, c);
		ParameterInfo[] ps = m.GetParameters();
		// After the call, the values of by-ref parameters are copied from c back into the caller's
		// ByRef holders.
		for (int i = 0; i < a.Length; i++)
			if (a[i] is ByRef && ps[i].ParameterType.IsByRef)
				((ByRef)a[i]).Value = c[i];
		return r;
	}

	/* Calls into the host: slot 0 of its table runs an APL function */

	unsafe public static object Callback(sTelsalinInterfaces *sdyalog, int inst, int cls, string fn, Pocket *arg, Type t)
	{
		// The callback is the function pointer stored in the first 64-bit word of the table that
		// sdyalog->telsalin points to.
		HostCallback cb = (HostCallback)Marshal.GetDelegateForFunctionPointer((IntPtr)(**(long **)sdyalog->telsalin), typeof(HostCallback));
		// fn goes as null-terminated UTF-8, or null, pinned only for the call; the returned pocket
		// is converted to t, or left unconverted when t is void.
		fixed (byte *f = null == fn ? null : Encoding.UTF8.GetBytes(fn + "\0"))
			return PockToType(sdyalog, cb(sdyalog, inst, cls, f, arg), -1, TelsalinNet.Utils.IsVoid(t) ? null : t);
	}

	public static object Apl(int inst, int cls, string fn, object[] args, Type t)
	{ return Callback(_sdyalog, inst, cls, fn, Pock(0, new int[] { args.Length }, args), t); }

	/* Converting data */

	unsafe public static void *_Cast(sTelsalinInterfaces *sdyalog, int code, void *type, void *handle, LOCALP *args)
	{
		Type t = GetSavedObject(type) as Type;
		// Code 0 converts the pocket in args to the type; any other code converts the object saved
		// at handle.
		return (void *)Try(() => (long)SaveObject(0 == code ? PockToType(sdyalog, pock_value(args), -1, t) : To(GetSavedObject(handle), t)));
	}

	/* Keeping handles */

	unsafe public static int _Destroy(void *handle, int dispose)
	{
		// The object is fetched before its slot is freed, so the slot is freed even if Dispose
		// then throws.
		IDisposable d = GetSavedObject(handle) as IDisposable;
		if (!IsAllocated(handle))
			return 0;
		DeleteSavedObject(handle);
		return (int)Try(() =>
		{
			if (0 != dispose && null != d)
				d.Dispose();
			return 1;
		});
	}

	public static int _Compact()
	{
		GC.Collect();
		GC.WaitForPendingFinalizers();
		// Returns the number of live handles after collection.
		return objects.FindAll(x => null != x).Count;
	}

	unsafe public static int _Equality(void *id1, void *id2)
	{ return (int)Try(() => Equals(GetSavedObject(id1), GetSavedObject(id2)) ? 1 : 0); }

	unsafe public static int _SortRefArray(sTelsalinInterfaces *sdyalog, void **handles, ulong len, int up)
	{
		long[] h = new long[len];
		Marshal.Copy((IntPtr)handles, h, 0, h.Length);
		object[] keys = Array.ConvertAll(h, x => GetSavedObject((void *)x));
		return (int)Try(() =>
		{
			// Handles are sorted by their objects with Comparer.Default; if a comparison throws,
			// Try returns 0 and the caller's array is left untouched. Descending order is the
			// ascending result reversed.
			Array.Sort(keys, h, Comparer.Default);
			if (0 == up)
				Array.Reverse(h);
			Marshal.Copy(h, 0, (IntPtr)handles, h.Length);
			return 1;
		});
	}

	public static void _BridgeStop()
	{
		// Clearing the table invalidates every handle before the threads are aborted.
		objects.Clear();
		_InSysError();
	}

	/* Exceptions */

	unsafe public static void _DisplayException(sTelsalinInterfaces *sdyalog, Exception ex, int debug)
	{
		ex = ex ?? last;
		if (null != ex)
			Console.Error.WriteLine(ex.GetType().FullName + ": " + ex.Message + (0 != debug ? Environment.NewLine + ex.StackTrace : ""));
	}

	unsafe public static Pocket *_GetNthStackSection(sTelsalinInterfaces *sdyalog, int n)
	{
		// Gives line n of the last exception's full text with its carriage return stripped, or
		// null past the end or when no exception was recorded.
		string[] lines = null != last ? last.ToString().Split('\n') : new string[0];
		return n < lines.Length ? ObjectToPock(sdyalog, lines[n].TrimEnd('\r')) : null;
	}

	unsafe public static void *_CreateException(LOCALP *lp)
	{ return (void *)Try(() => (long)SaveObject(new Exception((string)PockToType(_sdyalog, pock_value(lp), -1, typeof(string))))); }

	unsafe public static void *_CreateTelsalinException(int error, byte *msg, byte *stack, byte *source)
	{ return SaveObject(new TelsalinException(error, Str(msg), Str(stack), Str(source))); }
}
