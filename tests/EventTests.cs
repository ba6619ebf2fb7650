/*
 * Tests of the bridge's event, thread and control entry points, driven through Host.Functions.
 * Each test registers lambdas under the names the bridge passes back through the host callback, so
 * a call that reaches the host shows up as a recorded argument or a signalled event. The saved
 * Hashtable given as events is the per-object store the bridge uses while handlers are attached;
 * the click test checks that it ends empty. Waits are capped at five seconds so that a missed
 * callback fails the test rather than hanging it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using TelsalinHost;
using Xunit;

public unsafe class EventTests : BridgeTest
{
	[Fact]
	public void AButtonClickReachesTheHostFunction()
	{
		List<string> calls = new List<string>();
		// The recorded line holds the inst and cls given to SetEventHandler (3 and 4) and the
		// length of the argument vector, which the test expects to be 2 for a Click.
		Host.Functions["OnClick"] = (inst, cls, arg) => { calls.Add("OnClick " + inst + " " + cls + " " + ((object[])arg).Length); return null; };
		Host.Functions["Other"] = (inst, cls, arg) => { calls.Add("Other"); return null; };
		Button b = new Button();
		void *h = Save(b);
		Hashtable held = new Hashtable();
		void *events = Save(held);
		Assert.Equal(1, B.SetEventHandler(S, h, 0, events, 3, 4, Str("Click"), Str("OnClick")));
		b.PerformClick();
		Assert.Equal(new[] { "OnClick 3 4 2" }, calls);
		Assert.Equal(1, B.SetEventHandler(S, h, 0, events, 3, 4, Str("Click"), Str("Other")));
		b.PerformClick();
		// An empty function name detaches the handler, so the third click reaches no host function
		// and the list keeps two entries.
		Assert.Equal(1, B.SetEventHandler(S, h, 0, events, 3, 4, Str("Click"), Str("")));
		b.PerformClick();
		Assert.Equal(new[] { "OnClick 3 4 2", "Other" }, calls);
		Assert.Equal(0, B.SetEventHandler(S, h, 0, events, 3, 4, Str("Nope"), Str("Other")));

		// Two events are attached before RemoveAllEvents to check that every one is dropped: the
		// next click adds no call and the held table ends empty.
		B.SetEventHandler(S, h, 0, events, 3, 4, Str("Click"), Str("Other"));
		B.SetEventHandler(S, h, 0, events, 3, 4, Str("GotFocus"), Str("Other"));
		Assert.Equal(1, B.RemoveAllEvents(S, h, events));
		b.PerformClick();
		Assert.Equal(2, calls.Count);
		Assert.Empty(held);
	}

	[Fact]
	public void EventsAreRaisedAndDescribed()
	{
		Sample s = new Sample();
		void *h = Save(s), events = Save(new Hashtable());
		object seen = null;
		Host.Functions["OnChanged"] = (inst, cls, arg) => seen = arg;
		Host.Functions["OnAsked"] = (inst, cls, arg) => ((object[])arg)[0] + "!";
		// Raising an event that has no handler still returns 1. After OnChanged is attached, the
		// raise delivers the argument vector, and its first element is a handle to the same
		// Sample.
		Assert.Equal(1, B.RaiseEvent(S, h, Str("Changed"), Lp(Host.Args(new IntPtr(h), new IntPtr(Save(EventArgs.Empty))))));
		B.SetEventHandler(S, h, 0, events, 0, 0, Str("Changed"), Str("OnChanged"));
		Assert.Equal(1, B.RaiseEvent(S, h, Str("Changed"), Lp(Host.Args(new IntPtr(h), new IntPtr(Save(EventArgs.Empty))))));
		Assert.Same(s, Saved((void *)(IntPtr)((object[])seen)[0]));
		Assert.Equal(0, B.RaiseEvent(S, h, Str("Nope"), null));
		B.SetEventHandler(S, h, 0, events, 0, 0, Str("Asked"), Str("OnAsked"));
		// Asked returns a string, so the host function's result becomes the delegate's return
		// value: the argument 5 joined with "!" gives "5!".
		Assert.Equal("5!", s.Ask(5));

		void *iargs = null, imethod = null;
		LOCALP *names = Lp((Pocket *)null);
		// GetEventArgs returns the parameter count of the event delegate's Invoke and writes the
		// parameter names into names. It also gives the ParameterInfo array and the Invoke
		// MethodInfo as handles. An unknown event gives -1.
		Assert.Equal(2, B.GetEventArgs(S, h, Str("Changed"), names, &iargs, &imethod));
		Assert.Equal(new object[] { "sender", "e" }, Host.Value(names));
		Assert.Equal(typeof(EventHandler).GetMethod("Invoke"), Saved(imethod));
		Assert.Equal(2, ((System.Reflection.ParameterInfo[])Saved(iargs)).Length);
		Assert.Equal(-1, B.GetEventArgs(S, h, Str("Nope"), names, &iargs, &imethod));
	}

	[Fact]
	public void ThreadsRunTheHostFunctionAndAreAborted()
	{
		// The first long of each 280-byte block reaches the host function as inst. Here 5 marks
		// the thread that returns at once, and 6 marks the ones that sleep until they are aborted.
		long *map = (long *)Marshal.AllocHGlobal(280), other = (long *)Marshal.AllocHGlobal(280), last = (long *)Marshal.AllocHGlobal(280);
		map[0] = 5;
		other[0] = last[0] = 6;
		ManualResetEvent ran = new ManualResetEvent(false), aborted = new ManualResetEvent(false);
		int seen = 0, thread = 0;
		Host.Functions[""] = (inst, cls, arg) =>
		{
			thread = Thread.CurrentThread.ManagedThreadId;
			seen = inst;
			try
			{
				ran.Set();
				// The 20-second sleep keeps the thread alive long enough for AbortNetThread or
				// BridgeStop to interrupt it. The abort is caught only to signal aborted.
				Thread.Sleep(5 == inst ? 0 : 20000);
			}
			catch (ThreadAbortException) { aborted.Set(); }
			return null;
		};
		int id = B.CreateNetThread(S, map);
		Assert.True(ran.WaitOne(5000));
		Assert.Equal(5, seen);
		// The id CreateNetThread returns is the managed thread id of the thread that ran the host
		// function.
		Assert.Equal(id, thread);

		ran.Reset();
		B.CreateNetThread(S, other);
		Assert.True(ran.WaitOne(5000));
		Assert.Equal(1, B.AbortNetThread(other));
		Assert.True(aborted.WaitOne(5000));
		Assert.Equal(0, B.AbortNetThread(other));

		ran.Reset();
		aborted.Reset();
		B.CreateNetThread(S, last);
		Assert.True(ran.WaitOne(5000));
		void *h = Save("kept");
		// BridgeStop aborts the thread that is still sleeping and also releases saved handles, so
		// the handle saved just before is no longer in use afterwards.
		Assert.Equal(1, B.BridgeStop(S));
		Assert.True(aborted.WaitOne(5000));
		Assert.Equal(0, B.InUse(h));
	}

	[Fact]
	public void AControlIsLoadedWithItsWindowHandle()
	{
		void *inner = null;
		// NetControlLoad creates the control from its type name, stores its window handle in inner
		// and returns the saved control. GetControlHandle gives the same handle, and null for a
		// saved string.
		void *h = B.NetControlLoad(S, null, Str("System.Windows.Forms.Button"), Lp((Pocket *)null), &inner);
		Assert.IsType<Button>(Saved(h));
		Assert.Equal(((Button)Saved(h)).Handle, (IntPtr)inner);
		Assert.NotEqual(IntPtr.Zero, (IntPtr)inner);
		Assert.Equal((long)inner, (long)B.GetControlHandle(S, h));
		Assert.True(null == B.GetControlHandle(S, Save("text")));
		IUnknown *unknown = null;
		Assert.Equal(1, B.NetControlGetIUnknown(S, h, &unknown));
		Assert.True(null != unknown);
	}
}
