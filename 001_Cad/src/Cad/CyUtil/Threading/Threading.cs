using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Cad.CyUtil.Threading
{
	/// <summary>State of a background job.</summary>
	public enum ThreadBaseState
	{
		Ready, Running, Stopped
	}

	/// <summary>Reports the state of a background job.</summary>
	public delegate void StatusTickHandler(ThreadBase sender, ThreadBaseState state);

	/// <summary>A job that runs in a background thread.</summary>
	public abstract class ThreadBase
	{
		/// <summary>Raised when the job reports its state.</summary>
		public event StatusTickHandler StatusTick;

		/// <summary>The work of the job; its result is the thread's exit code.</summary>
		public abstract int Run();

		/// <summary>Reports the state to the listeners.</summary>
		protected void FireStatusTick(ThreadBaseState state)
		{
			StatusTick?.Invoke(this, state);
		}
	}

	/// <summary>A job that reports its progress.</summary>
	public interface IProgressDataProvider
	{
		SharedProgressData ProgressData { get; }
	}

	/// <summary>Progress of a job shared with the thread that shows it.</summary>
	public class SharedProgressData
	{
		private readonly object sync = new object();
		private int overallProgress;

		public int OverallMaximum { get; set; }
		public string OverallText { get; set; }
		public int CurrentMaximum { get; set; }
		public int CurrentProgress { get; set; }
		public string CurrentText { get; set; }

		/// <summary>Set when the user asks to abort.</summary>
		public bool Aborted { get; set; }

		public int OverallProgress
		{
			get
			{
				lock (sync)
					return overallProgress;
			}
		}

		/// <summary>Sets the overall progress.</summary>
		public void SetRawProgressOverall(int value)
		{
			lock (sync)
				overallProgress = value;
		}
	}

	/// <summary>Runs a job in its own thread and passes its state ticks to a listener, on the listener's thread if it is a control.</summary>
	public class ThreadSink
	{
		private Thread thread;
		private ISynchronizeInvoke listener;
		private StatusTickHandler handler;

		public ThreadSink(ThreadBase job)
		{
			Job = job;
			Job.StatusTick += OnStatusTick;
		}

		public ThreadBase Job { get; }

		/// <summary>The exit code of the job once it ended.</summary>
		public int ExitCode { get; private set; }

		public bool IsRunning
		{
			get { return thread != null && thread.IsAlive; }
		}

		/// <summary>Sets who receives the state ticks.</summary>
		public void SetListener(object listener, StatusTickHandler handler)
		{
			this.listener = listener as ISynchronizeInvoke;
			this.handler = handler;
		}

		private void OnStatusTick(ThreadBase sender, ThreadBaseState state)
		{
			if (handler == null)
				return;
			if (listener != null && listener.InvokeRequired)
				listener.BeginInvoke(handler, new object[] { sender, state });
			else
				handler(sender, state);
		}

		/// <summary>Starts the job in a background thread.</summary>
		public void Start()
		{
			thread = new Thread(() => ExitCode = Job.Run()) { IsBackground = true, Name = Job.GetType().Name };
			thread.Start();
		}

		/// <summary>Waits for the job; aborts the thread if it does not end in time.</summary>
		public void Terminate(int timeoutMilliseconds)
		{
			IProgressDataProvider p = Job as IProgressDataProvider;
			if (p != null)
				p.ProgressData.Aborted = true;
			if (thread != null && !thread.Join(timeoutMilliseconds))
				thread.Abort();
		}
	}

	/// <summary>Keeps the application's background jobs.</summary>
	public class ThreadController
	{
		private readonly List<ThreadSink> sinks = new List<ThreadSink>();

		/// <summary>Adds a job; ended jobs are dropped.</summary>
		public void AddThreadSink(ThreadSink sink)
		{
			lock (sinks)
			{
				sinks.RemoveAll(s => !s.IsRunning && s != sink);
				sinks.Add(sink);
			}
		}

		/// <summary>True if a job is still running.</summary>
		public bool AnyRunningThreads
		{
			get
			{
				lock (sinks)
					return sinks.Exists(s => s.IsRunning);
			}
		}

		/// <summary>Asks every job to abort and waits for each at most the timeout.</summary>
		public void TerminateAllThreads(int timeoutMilliseconds)
		{
			ThreadSink[] all;
			lock (sinks)
				all = sinks.ToArray();
			foreach (ThreadSink s in all)
				s.Terminate(timeoutMilliseconds);
		}
	}
}
