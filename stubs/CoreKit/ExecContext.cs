// Stand-in for TELTATRO.CoreKit's execution context (the type of every ExecContext property): the log,
// progress and abort state of one running job. Writes to the console; a dialog's context overrides Write
// and OnProgressChanged to show them in its Output tab and progress bars.
using System;

namespace TELTATRO.CoreKit
{
	public interface IConsole
	{
		void IncProgress(int delta);
	}

	public class LogEntry
	{
		public string Message { get; set; }
		public string Subsystem { get; set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(Subsystem) ? Message : Subsystem + ": " + Message;
		}
	}

	public class LogEntryException : Exception
	{
		public LogEntryException(LogEntry entry) : base(entry.Message)
		{
			LogEntry = entry;
		}

		public LogEntry LogEntry { get; }
	}

	public class ExecContext : IConsole
	{
		public Exception LastException { get; set; }
		public bool Aborted { get; set; }
		public int Progress { get; private set; }
		public int ProgressMax { get; private set; }
		public int Progress2 { get; private set; }
		public int Progress2Max { get; private set; }

		public void ThrowOnAborted()
		{
			if (Aborted)
				throw new OperationCanceledException("Aborted.");
		}

		// Logging never throws: abort is checked by the progress calls and ThrowOnAborted
		public void LogStandard(string format, params object[] args)
		{
			Write(args == null || args.Length == 0 ? format : string.Format(format, args));
		}

		public void LogException(LogEntry entry)
		{
			Write(entry.ToString());
		}

		public void SetProgress(int value, int max)
		{
			ThrowOnAborted();
			Progress = value;
			ProgressMax = max;
			OnProgressChanged();
		}

		public void SetProgress2(int value, int max)
		{
			ThrowOnAborted();
			Progress2 = value;
			Progress2Max = max;
			OnProgressChanged();
		}

		public void IncProgress(int delta)
		{
			SetProgress(Progress + delta, ProgressMax);
		}

		public void IncProgress2(int delta)
		{
			SetProgress2(Progress2 + delta, Progress2Max);
		}

		protected virtual void Write(string line)
		{
			Console.WriteLine(line);
		}

		protected virtual void OnProgressChanged()
		{
		}
	}
}
