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
		static readonly Queue<Waiter> sWaiters = new Queue<Waiter>();
		static readonly HashSet<Form> sHandled = new HashSet<Form>();
		static readonly List<Exception> sErrors = new List<Exception>();
		static Control sInvoker;

		class Waiter
		{
			public Type Type;
			public Action<Form> Act;
			public DateTime Deadline;
		}

		// Runs the action on the UI thread and rethrows what went wrong in it or in the When actions it caused
		public static void Run(Action action)
		{
			lock (sRunLock)
			{
				Start();
				Exception failure = null;
				sInvoker.Invoke(new Action(() =>
				{
					try { action(); }
					catch (Exception ex) { failure = ex; }
					if (sWaiters.Count > 0)
						sErrors.Add(new TimeoutException("Not shown: " + string.Join(", ", sWaiters.Select(w => w.Type.Name))));
					sWaiters.Clear();
					sHandled.Clear();
				}));
				Exception first = sErrors.FirstOrDefault() ?? failure;
				sErrors.Clear();
				if (first != null)
					ExceptionDispatchInfo.Capture(first).Throw();
			}
		}

		// Call inside Run before opening the dialog: runs act on the first visible T not acted on yet. Several
		// When calls are served in order.
		public static void When<T>(Action<T> act) where T : Form
		{
			sWaiters.Enqueue(new Waiter { Type = typeof(T), Act = f => act((T)f), Deadline = DateTime.Now.AddMilliseconds(TimeoutMs) });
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
				sInvoker.CreateControl();
				IntPtr handle = sInvoker.Handle;
				var timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += (s, e) => Poll();
				timer.Start();
				ready.Set();
				System.Windows.Forms.Application.Run();
			});
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			ready.WaitOne();
		}

		static void Poll()
		{
			if (sErrors.Count > 0)
				CloseAll();
			if (sWaiters.Count == 0)
				return;
			Waiter waiter = sWaiters.Peek();
			sHandled.RemoveWhere(f => f.IsDisposed);
			Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => waiter.Type.IsInstanceOfType(f) && f.Visible && !sHandled.Contains(f));
			if (form == null)
			{
				if (DateTime.Now > waiter.Deadline)
					Fail(new TimeoutException(waiter.Type.Name + " was not shown within " + TimeoutMs / 1000 + " s"));
				return;
			}
			sWaiters.Dequeue();
			sHandled.Add(form);
			try { waiter.Act(form); }
			catch (Exception ex) { Fail(ex); }
		}

		// Records the failure and closes every open window (again on each tick, for windows that refuse at first)
		static void Fail(Exception ex)
		{
			sErrors.Add(ex);
			sWaiters.Clear();
			CloseAll();
		}

		static void CloseAll()
		{
			foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.TopLevel).Reverse().ToList())
			{
				if (form.Modal)
					form.DialogResult = DialogResult.Cancel;
				else
					form.Close();
			}
		}
	}
}
