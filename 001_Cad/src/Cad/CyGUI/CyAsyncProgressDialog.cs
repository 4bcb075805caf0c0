using Cad.CyUtil.Threading;

namespace Cad.CyGUI
{
	/// <summary>
	/// A progress window of a background job: shows the job's shared progress at each state tick,
	/// asks the job to abort on Cancel and closes once the job no longer runs.
	/// </summary>
	public class CyAsyncProgressDialog : CyProgressDialog
	{
		private readonly SharedProgressData data;

		public CyAsyncProgressDialog(IProgressDataProvider job)
		{
			data = job.ProgressData;
			ShowBothBars = true;
			CancelClicked += delegate { data.Aborted = true; };
		}

		/// <summary>Shows the job's progress; closes when the job reports another state than Running.</summary>
		public void StatusTick(ThreadBase sender, ThreadBaseState state)
		{
			if (IsDisposed)
			{
				return;
			}
			if (state != ThreadBaseState.Running)
			{
				Close();
				return;
			}
			OverallText = data.OverallText;
			OverallMaximum = data.OverallMaximum;
			OverallValue = data.OverallProgress;
			SubText = data.CurrentText;
			SubMaximum = data.CurrentMaximum;
			SubValue = data.CurrentProgress;
		}
	}
}
