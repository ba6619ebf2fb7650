/*
 * Connects .NET events, background threads and Windows Forms controls to the host. Handler
 * compiles a delegate with an event's exact signature whose body packs the arguments and calls
 * Apl, so a firing event becomes a host callback. _SetEventHandler attaches such delegates and
 * records each one by event name in a caller-supplied Hashtable, which _RemoveAllEvents later
 * walks to detach them. Threads started by _CreateNetThread stay in the shared threads list,
 * matched by their map pointer, until _AbortNetThread or _InSysError aborts them. Control loading
 * reuses _Load and then reads the control's window handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

/* Events, threads and Windows Forms controls */
public static unsafe partial class Module1
{
	/// <summary>
	/// Each entry pairs a started thread with the map pointer it was created for; _AbortNetThread
	/// finds entries by that pointer, and _InSysError aborts every entry and empties the list.
	/// </summary>
	static List<ThreadSync> threads = new List<ThreadSync>();

	/// <summary>
	/// Builds one lambda parameter per parameter of the delegate type's Invoke, converts each to
	/// object in a new array, and calls Apl(inst, cls, fn, array, returnType); a non-void result is
	/// cast back to the return type. For EventHandler(object sender, EventArgs e) the compiled body
	/// is Apl(inst, cls, fn, new object[] { sender, e }, typeof(void)).
	/// </summary>
	static Delegate Handler(Type type, int inst, int cls, string fn)
	{
		MethodInfo m = type.GetMethod("Invoke");
		ParameterExpression[] ps = Array.ConvertAll(m.GetParameters(), p => Expression.Parameter(p.ParameterType, p.Name));
		Expression call = Expression.Call(typeof(Module1).GetMethod("Apl"), Expression.Constant(inst), Expression.Constant(cls), Expression.Constant(fn),
			Expression.NewArrayInit(typeof(object), Array.ConvertAll(ps, p => (Expression)Expression.Convert(p, typeof(object)))), Expression.Constant(m.ReturnType));
		return Expression.Lambda(type, TelsalinNet.Utils.IsVoid(m.ReturnType) ? call : Expression.Convert(call, m.ReturnType), ps).Compile();
	}

	unsafe public static int _SetEventHandler(sTelsalinInterfaces *sdyalog, Type t, object obj, int idx, Hashtable handlers, int inst, int cls, byte *name, byte *fn)
	{
		string n = Str(name), f = Str(fn);
		EventInfo ev = t.GetEvent(n);
		// An unknown event name gives 0 before the handler table is touched; otherwise the result
		// is Try's, which is 0 if anything throws.
		return null == ev ? 0 : (int)Try(() =>
		{
			// A delegate recorded earlier for this event is detached first, so setting a handler
			// twice replaces it instead of adding a second one.
			if (null != handlers[n])
				ev.RemoveEventHandler(obj, (Delegate)handlers[n]);
			handlers.Remove(n);
			// An empty function name only removes: the old handler is gone and nothing new is
			// attached.
			if (0 == f.Length)
				return 1;
			Delegate d = Handler(ev.EventHandlerType, inst, cls, f);
			ev.AddEventHandler(obj, d);
			// The exact delegate instance is kept, because detaching later needs that same
			// instance.
			handlers[n] = d;
			return 1;
		});
	}

	public static void _RemoveAllEvents(object obj, Hashtable ev)
	{
		Try(() =>
		{
			// Each key is an event name and each value the delegate attached for it; the event is
			// looked up on the object's runtime type.
			foreach (DictionaryEntry e in ev)
				obj.GetType().GetEvent((string)e.Key).RemoveEventHandler(obj, (Delegate)e.Value);
			// If a detach throws, Try ends the loop before this line and the table keeps all its
			// entries.
			ev.Clear();
			return 1;
		});
	}

	unsafe public static int _RaiseEvent(sTelsalinInterfaces *sdyalog, void *handle, byte *name, LOCALP *args)
	{
		object obj = GetSavedObject(handle);
		string n = Str(name);
		return (int)Try(() =>
		{
			if (null == obj.GetType().GetEvent(n))
				return 0;
			// Fires the event by reading a field with the event's own name, the storage that
			// _EmitEvent gives its events; a null field means no subscribers, and the call still
			// returns 1.
			Delegate d = (Delegate)obj.GetType().GetField(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(obj);
			if (null != d)
				d.DynamicInvoke(Fit(d.GetType().GetMethod("Invoke").GetParameters(), Arguments(sdyalog, pock_value(args))));
			return 1;
		});
	}

	unsafe public static int _GetEventArgs(sTelsalinInterfaces *sdyalog, void *handle, byte *name, LOCALP *args, void **iargs, void **imethod)
	{
		// Returns -1 for an unknown event, otherwise the parameter count. It saves the Invoke
		// method and its parameter array as handles and writes the parameter names into args.
		EventInfo ev = GetSavedObject(handle).GetType().GetEvent(Str(name));
		if (null == ev)
			return -1;
		MethodInfo m = ev.EventHandlerType.GetMethod("Invoke");
		ParameterInfo[] ps = m.GetParameters();
		*imethod = SaveObject(m);
		*iargs = SaveObject(ps);
		SetPock(args, Array.ConvertAll(ps, p => p.Name));
		return ps.Length;
	}

	unsafe public static int _CreateNetThread(sTelsalinInterfaces *sdyalog, void *map)
	{
		ThreadSync s = new ThreadSync();
		s._sdyalog = sdyalog;
		s._map = (ThreadMap *)map;
		s._delegates = new ToTelsalinDelegates(sdyalog);
		// The thread body calls the host with the first 64-bit word at map as the instance (cast
		// to int), class 0 and no function name; Try keeps an exception on that thread from
		// escaping it.
		s._thread = new Thread(() => Try(() => { Callback(s._sdyalog, (int)*(long *)s._map, 0, null, null, null); return 1; }));
		// As a background thread it does not keep the process alive at exit.
		s._thread.IsBackground = true;
		threads.Add(s);
		s._thread.Start();
		return s._thread.ManagedThreadId;
	}

	unsafe public static int _AbortNetThread(void *map)
	{
		// Matching is by pointer equality with the map given at creation; 0 means no thread was
		// created for it.
		ThreadSync s = threads.Find(x => x._map == map);
		if (null == s)
			return 0;
		s._thread.Abort();
		threads.Remove(s);
		return 1;
	}

	public static void _InSysError()
	{
		foreach (ThreadSync s in threads)
			s._thread.Abort();
		threads.Clear();
	}

	public static long WinFormsGetControlHandle(object obj)
	{
		Control c = obj as Control;
		// Anything that is not a Control gives 0; reading Control.Handle creates the window if it
		// does not yet exist.
		return null != c ? (long)c.Handle : 0;
	}

	unsafe public static void *_NetControlLoad(sTelsalinInterfaces *sdyalog, void *ass, byte *name, LOCALP *args, void **Inner)
	{
		// The control is created by type name from ass with the given constructor arguments; the
		// returned value is its object-table handle, and *Inner receives the window handle.
		void *handle = _Load(sdyalog, ass, name, null, args, 0);
		*Inner = (void *)WinFormsGetControlHandle(GetSavedObject(handle));
		return handle;
	}

	unsafe public static int _NetControlGetIUnknown(sTelsalinInterfaces *sdyalog, void *handle, IUnknown **ptr)
	{
		return (int)Try(() =>
		{
			*ptr = (IUnknown *)Marshal.GetIUnknownForObject(GetSavedObject(handle));
			return 1;
		});
	}
}
