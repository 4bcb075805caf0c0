using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace Cad.CyUtil.Bits
{
	/// <summary>State of a background download.</summary>
	public enum JobState
	{
		Queued, Transferring, Suspended, Error, TransientError, Transferred, Acknowledged, Cancelled
	}

	/// <summary>Bytes of a download.</summary>
	public class JobProgress
	{
		public long BytesTransferred { get; internal set; }
		public long BytesTotal { get; internal set; }
	}

	/// <summary>A background download of one file; it can be suspended, resumed and cancelled.</summary>
	public class BitsJob
	{
		private WebClient client;

		public BitsJob(string url, string localFile)
		{
			Url = url;
			LocalFile = localFile;
		}

		public string Url { get; }
		public string LocalFile { get; }
		public JobState State { get; private set; } = JobState.Queued;
		public JobProgress Progress { get; } = new JobProgress();

		/// <summary>Starts or restarts the download.</summary>
		public void Resume()
		{
			if (State == JobState.Transferring || State == JobState.Transferred || State == JobState.Acknowledged)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(LocalFile)));
			client = new WebClient();
			client.DownloadProgressChanged += (s, e) =>
			{
				Progress.BytesTransferred = e.BytesReceived;
				Progress.BytesTotal = e.TotalBytesToReceive;
			};
			client.DownloadFileCompleted += OnCompleted;
			State = JobState.Transferring;
			client.DownloadFileAsync(new Uri(Url), LocalFile);
		}

		private void OnCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Cancelled)
				return;
			if (e.Error != null)
			{
				State = e.Error is WebException ? JobState.TransientError : JobState.Error;
				Logging.Log(this, "Download", e.Error, LoggingType.Warning);
			}
			else
			{
				Progress.BytesTransferred = Progress.BytesTotal = new FileInfo(LocalFile).Length;
				State = JobState.Transferred;
			}
		}

		/// <summary>Stops the download; <see cref="Resume"/> starts it again.</summary>
		public void Suspend()
		{
			if (State != JobState.Transferring)
				return;
			State = JobState.Suspended;
			client.CancelAsync();
		}

		/// <summary>Stops the download and deletes the partial file.</summary>
		public void Cancel()
		{
			client?.CancelAsync();
			State = JobState.Cancelled;
			if (File.Exists(LocalFile))
				File.Delete(LocalFile);
		}

		/// <summary>Marks a finished download as taken over.</summary>
		public void Complete()
		{
			if (State == JobState.Transferred)
				State = JobState.Acknowledged;
		}
	}
}
