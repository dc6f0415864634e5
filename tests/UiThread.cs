// Test helper: one long-lived UI thread on which every UI test runs, and a way to act on modal dialogs once shown,
// so that no dialog or message box is left hanging. A failure inside an action closes all open windows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
	public static class UiThread
	{
		const int TimeoutMs = 30000;
		static readonly object sRunLock = new object();
		static readonly List<Waiter> sWaiters = new List<Waiter>();
		static readonly HashSet<Form> sHandled = new HashSet<Form>();
		static readonly List<Exception> sErrors = new List<Exception>();
		static Control sInvoker;

		class Waiter { public Type Type; public DateTime Deadline; }

		// Runs the action on the UI thread; rethrows what went wrong in it or in the When actions it caused
		public static void Run(Action action)
		{
			// Serialises tests that call Run from several threads; the shared lists are only
			// touched on the UI thread.
			lock (sRunLock)
			{
				Start();
				Exception failure = null;
				sInvoker.Invoke(new Action(() =>
				{
					try { action(); }
					catch (Exception ex) { failure = ex; }
					// A waiter still listed when the action returns means its dialog never
					// appeared.
					if (sWaiters.Count > 0)
						sErrors.Add(new TimeoutException("Never shown: " + string.Join(", ", sWaiters.Select(w => w.Type.Name))));
					sWaiters.Clear();
					sHandled.Clear();
				}));
				// The first recorded failure wins over the action's own exception, which may only
				// follow from windows CloseAll cancelled.
				Exception first = sErrors.FirstOrDefault() ?? failure;
				sErrors.Clear();
				if (first != null)
					ExceptionDispatchInfo.Capture(first).Throw();
			}
		}

		// Call inside Run (also inside an act) before the dialog opens: runs act on the first visible T not acted on
		// yet. When calls for one type are served in order; act may open dialogs that other When calls handle.
		public static void When<T>(Action<T> act) where T : Form
		{
			var waiter = new Waiter { Type = typeof(T), Deadline = DateTime.Now.AddMilliseconds(TimeoutMs) };
			sWaiters.Add(waiter);
			// One timer per waiter: a timer does not tick again while its own Tick runs
			var timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				// Waiters cleared by Run or Fail stop their timer here; otherwise it would tick
				// for the life of the thread.
				if (!sWaiters.Contains(waiter))
					timer.Dispose();
				// Only the earliest listed waiter of a type looks, so When calls for one type are
				// served in order.
				if (!sWaiters.Contains(waiter) || sWaiters.TakeWhile(w => w != waiter).Any(w => w.Type == waiter.Type))
					return;
				sHandled.RemoveWhere(f => f.IsDisposed);
				T form = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !sHandled.Contains(f));
				if (form == null)
					return;
				// Removed before act, which may block in a modal loop, so the next waiter of this
				// type can act meanwhile.
				sWaiters.Remove(waiter);
				sHandled.Add(form);
				timer.Dispose();
				try { act(form); }
				catch (Exception ex) { Fail(ex); }
			};
			timer.Start();
		}

		static void Start()
		{
			if (sInvoker != null)
				return;
			var ready = new ManualResetEvent(false);
			var thread = new Thread(() =>
			{
				System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				System.Windows.Forms.Application.ThreadException += (s, e) => Fail(e.Exception);
				sInvoker = new Control();
				// The handle is created on this thread, so Invoke marshals onto it.
				sInvoker.CreateControl();
				var watchdog = new System.Windows.Forms.Timer { Interval = 100 };
				watchdog.Tick += (s, e) =>
				{
					if (sErrors.Count > 0)
						CloseAll();
					else if (sWaiters.FirstOrDefault(w => DateTime.Now > w.Deadline) is Waiter late)
						Fail(new TimeoutException(late.Type.Name + " was not shown within " + TimeoutMs / 1000 + " s"));
				};
				watchdog.Start();
				ready.Set();
				System.Windows.Forms.Application.Run();
			});
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			ready.WaitOne();
		}

		// Records the failure and closes every open window (again on each watchdog tick, for windows that refuse)
		static void Fail(Exception ex)
		{
			sErrors.Add(ex);
			sWaiters.Clear();
			CloseAll();
		}

		static void CloseAll()
		{
			// Newest first, so nested modal loops unwind in order; copied because closing changes
			// OpenForms.
			foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.TopLevel).Reverse().ToList())
				if (form.Modal)
					form.DialogResult = DialogResult.Cancel;
				else
					form.Close();
		}
	}
}
