/* Stands in for the Telsalin interpreter, the native host that loads bridge130_64.dll. It builds the
   sTelsalinInterfaces, starts the bridge, writes and reads pockets with its own code, and answers the
   bridge's Callback from Functions, C# functions standing for APL functions. Main is the example. */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TelsalinHost
{
	public static unsafe class Host
	{
		delegate void *LoadAssembliesFn(sTelsalinInterfaces *sdyalog, void *domain, void *ass, byte *names);
		delegate int IsTypeFn(sTelsalinInterfaces *sdyalog, void *ass, byte *name, void **handle);
		delegate void *LoadFn(sTelsalinInterfaces *sdyalog, void *ass, byte *name, void *type, LOCALP *args);
		delegate int IsMemberFn(sTelsalinInterfaces *sdyalog, void *handle, void *type, byte *name, int *fnsyn, void **list, int flags);
		delegate int CallFn(sTelsalinInterfaces *sdyalog, void *handle, void *list, LOCALP *args, int baseref);
		delegate int GetFn(sTelsalinInterfaces *sdyalog, void *handle, void *list, LOCALP *args);
		delegate void *CreateExceptionFn(sTelsalinInterfaces *sdyalog, LOCALP *lp);
		delegate int DisplayExceptionFn(sTelsalinInterfaces *sdyalog, void *handle, int debug);

		public static Dictionary<string, Func<int, int, object, object>> Functions = new Dictionary<string, Func<int, int, object, object>>();
		public static sTelsalinInterfaces *Interfaces;
		public static ToTelsalinDelegates Bridge;
		public static IntPtr Thunks;
		static Module1.HostCallback callback = Callback;

		static Host()
		{
			long *table = (long *)Marshal.AllocHGlobal(16);
			table[0] = (long)Marshal.GetFunctionPointerForDelegate(callback);
			table[1] = (long)table;
			Interfaces = (sTelsalinInterfaces *)Marshal.AllocHGlobal(sizeof(sTelsalinInterfaces));
			*Interfaces = new sTelsalinInterfaces();
			Interfaces->telsalin = (ITelsalin *)(table + 1);
			Bridge = new ToTelsalinDelegates(Interfaces);
			Thunks = (IntPtr)Bridge.GetThunksAndStick();
			Bridge.WinForms_InitInDomain();
		}

		public static T Fn<T>(string name) where T : class
		{
			int slot = Array.FindIndex(typeof(ToTelsalinDelegates.delegates_DotNetFns).GetFields(), f => f.Name == name);
			Delegate d = Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(Thunks, 8 * slot), typeof(T));
			return d as T ?? (T)(object)Delegate.CreateDelegate(typeof(T), d.Target, d.Method);
		}

		static Pocket *Callback(sTelsalinInterfaces *sdyalog, int inst, int cls, byte *fn, Pocket *arg)
		{ return Write(Functions[null == fn ? "" : new string((sbyte *)fn)](inst, cls, Read(arg))); }

		public static Pocket *Pock(long type, long[] shape, long[] items)
		{
			long *p = (long *)Marshal.AllocHGlobal(8 * (2 + shape.Length + items.Length));
			p[0] = type;
			p[1] = shape.Length;
			Marshal.Copy(shape, 0, (IntPtr)(p + 2), shape.Length);
			Marshal.Copy(items, 0, (IntPtr)(p + 2 + shape.Length), items.Length);
			return (Pocket *)p;
		}

		public static Pocket *Write(object v)
		{
			if (null == v)
				return null;
			if (v is IntPtr)
				return Pock(4, new long[0], new[] { (long)(IntPtr)v });
			if (v is double)
				return Pock(3, new long[0], new[] { BitConverter.DoubleToInt64Bits((double)v) });
			Array a = v is string ? ((string)v).ToCharArray() : v as Array;
			if (null == a)
				return Pock(v is char ? 1 : 2, new long[0], new[] { Convert.ToInt64(v) });
			long[] shape = Enumerable.Range(0, a.Rank).Select(d => (long)a.GetLength(d)).ToArray();
			object[] items = a.Cast<object>().ToArray();
			if (items.All(x => x is char))
				return Pock(1, shape, items.Select(x => (long)(char)x).ToArray());
			if (items.All(x => x is int || x is long))
				return Pock(2, shape, items.Select(Convert.ToInt64).ToArray());
			return Nest(shape, items);
		}

		static Pocket *Nest(long[] shape, object[] items)
		{ return Pock(0, shape, items.Select(x => (long)Write(x)).ToArray()); }

		public static Pocket *Args(params object[] items)
		{ return 0 == items.Length ? null : Nest(new long[] { items.Length }, items); }

		public static long[] Shape(Pocket *p)
		{
			long[] shape = new long[((long *)p)[1]];
			Marshal.Copy((IntPtr)((long *)p + 2), shape, 0, shape.Length);
			return shape;
		}

		public static object Read(Pocket *p)
		{
			if (null == p)
				return null;
			long *w = (long *)p;
			long[] shape = Shape(p);
			object[] items = new object[shape.Aggregate(1L, (n, d) => n * d)];
			for (int i = 0; i < items.Length; i++)
			{
				long x = w[2 + shape.Length + i];
				items[i] = 0 == w[0] ? Read((Pocket *)x) : 2 == w[0] ? x : 3 == w[0] ? BitConverter.Int64BitsToDouble(x) : 4 == w[0] ? (object)new IntPtr(x) : (char)x;
			}
			if (1 == w[0] && 1 == shape.Length)
				return new string(items.Cast<char>().ToArray());
			return 0 == shape.Length ? items[0] : items;
		}

		public static object Value(LOCALP *lp)
		{ return Read(*(Pocket **)lp); }

		static byte[] Str(string s)
		{ return System.Text.Encoding.UTF8.GetBytes(s + "\0"); }

		public static string Show(object v)
		{
			object[] items = v as object[];
			if (null != items)
				return string.Join(" ", items.Select(Show));
			if (!(v is IntPtr))
				return Convert.ToString(v);
			LOCALP lp = new LOCALP();
			Bridge._ToString(Interfaces, (void *)(IntPtr)v, null, &lp);
			return (string)Value(&lp);
		}

		static object Parse(string s)
		{
			double d;
			return !double.TryParse(s, out d) ? s : d == (long)d ? (object)(long)d : d;
		}

		static int Main(string[] argv)
		{
			LOCALP lp = new LOCALP();
			void *type = null, list = null, ex = null;
			int fnsyn, kind = 0, done = 0;
			*(Pocket **)&lp = Args(argv.Skip(3).Select(Parse).ToArray());
			fixed (byte *file = Str(argv[0]), name = Str(argv[1]), member = Str(argv[2]))
			{
				void *ass = Fn<LoadAssembliesFn>("LoadAssemblies")(Interfaces, null, null, file);
				if (null != ass && 0 != Fn<IsTypeFn>("IsType")(Interfaces, ass, name, &type))
					kind = "new" == argv[2] ? (int)MemberTypes.Constructor : Fn<IsMemberFn>("IsMember")(Interfaces, null, type, member, &fnsyn, &list, 0);
				switch (kind)
				{
				case (int)MemberTypes.Constructor:
					void *obj = Fn<LoadFn>("Load")(Interfaces, ass, name, type, &lp);
					*(Pocket **)&lp = Pock(4, new long[0], new[] { (long)obj });
					done = null != obj ? 1 : 0;
					break;
				case (int)MemberTypes.Method: done = Fn<CallFn>("CallMethod")(Interfaces, null, list, &lp, 0); break;
				case (int)MemberTypes.Property: done = Fn<GetFn>("GetProperty")(Interfaces, null, list, &lp); break;
				case (int)MemberTypes.Field: done = Fn<GetFn>("GetField")(Interfaces, null, list, &lp); break;
				default:
					*(Pocket **)&lp = Write(argv[1] + "." + argv[2] + ": no such type or member");
					ex = Fn<CreateExceptionFn>("CreateException")(Interfaces, &lp);
					break;
				}
			}
			if (0 == done)
				Fn<DisplayExceptionFn>("DisplayException")(Interfaces, ex, 0);
			else
				Console.WriteLine(Show(Value(&lp)));
			return 0 == done ? 1 : 0;
		}
	}
}
