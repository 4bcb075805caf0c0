using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Cad.CyUtil.Bits;
using Cad.CyUtil.Configuration;

namespace Cad.CyUtil.Update
{
	/// <summary>When updates are searched; the values are those of the settings page's options.</summary>
	public enum UpdateSearchType
	{
		Manual = 0, OnStartup = 10, DayInterval = 20
	}

	public enum CommonInfoType
	{
		Update, Plugin, AddOn, News
	}

	public enum UpdateCategoryType
	{
		NewComponents, AddOns, PlugIns
	}

	public enum UpdateStatusType
	{
		Unknown, SelectedForDownload, Downloading, Downloaded, InstallOnNextStart, Installed
	}

	/// <summary>An entry of the update information: a component, add-on, plug-in or news.</summary>
	public interface ICommonInfo
	{
		string Name { get; }
		string Description { get; }
		CommonInfoType InfoType { get; }
		string ToolTipURL { get; }
		string MoreInfoURL { get; }
	}

	/// <summary>An entry read from the update information file.</summary>
	public abstract class CommonInfo : ICommonInfo
	{
		protected CommonInfo(XmlElement e, CommonInfoType type)
		{
			InfoType = type;
			ID = e.GetAttribute("Id");
			Name = e.GetAttribute("Name");
			Description = e.GetAttribute("Description");
			ToolTipURL = e.GetAttribute("ToolTipURL");
			MoreInfoURL = e.GetAttribute("MoreInfoURL");
		}

		public string ID { get; }
		public string Name { get; }
		public string Description { get; }
		public CommonInfoType InfoType { get; }
		public string ToolTipURL { get; }
		public string MoreInfoURL { get; }
	}

	/// <summary>The local state of an update.</summary>
	public class UpdateStatusInfo
	{
		public UpdateStatusType UpdateStatus { get; set; }
		public double DownloadProgress { get; set; }

		/// <summary>True once the user chose the update for download.</summary>
		public bool UpdateStatusAvailable
		{
			get { return UpdateStatus != UpdateStatusType.Unknown; }
		}

		/// <summary>True if the update was downloaded completely and can be installed.</summary>
		public bool DownloadInstallable { get; set; }
	}

	/// <summary>A downloadable component.</summary>
	public class UpdateInfo : CommonInfo
	{
		public UpdateInfo(XmlElement e, CommonInfoType type) : base(e, type)
		{
			Version = e.GetAttribute("Version");
			// A relative address is taken from where the list itself stands.
			Url = e.GetAttribute("Url");
			if (Url.Length > 0 && !string.IsNullOrEmpty(e.BaseURI))
				Url = new Uri(new Uri(e.BaseURI), Url).AbsoluteUri;
			long size;
			long.TryParse(e.GetAttribute("Size"), out size);
			Size = size;
			ShutDownAppToInstall = e.GetAttribute("ShutDownAppToInstall") == "true";
			IsUpdateOfInstalledComponent = e.GetAttribute("Installed") == "true";
		}

		public string Version { get; }
		public string Url { get; }
		public long Size { get; }
		public bool ShutDownAppToInstall { get; }
		public bool IsUpdateOfInstalledComponent { get; }
		public UpdateStatusInfo Status { get; } = new UpdateStatusInfo();

		/// <summary>The key of the update's local state.</summary>
		public string UniqueStatusID
		{
			get { return ID + "_" + Version; }
		}
	}

	/// <summary>A news entry.</summary>
	public class NewsInfo : CommonInfo
	{
		public NewsInfo(XmlElement e) : base(e, CommonInfoType.News)
		{
			News = e.InnerText;
		}

		/// <summary>The news as HTML.</summary>
		public string News { get; }
		public bool DontShowAgain { get; set; }
		public DateTime LastShown { get; set; }
	}

	/// <summary>Updates of one kind.</summary>
	public class UpdateCategory
	{
		public UpdateCategory(UpdateCategoryType type)
		{
			CategoryType = type;
		}

		public UpdateCategoryType CategoryType { get; }
		public List<UpdateInfo> Infos { get; } = new List<UpdateInfo>();
	}

	/// <summary>The update information read from the update source.</summary>
	public class UpdateInformation
	{
		public List<UpdateCategory> Categories { get; } = new List<UpdateCategory>();
		public List<NewsInfo> News { get; } = new List<NewsInfo>();

		public IEnumerable<UpdateInfo> AllInfos
		{
			get
			{
				foreach (UpdateCategory c in Categories)
					foreach (UpdateInfo i in c.Infos)
						yield return i;
			}
		}
	}

	/// <summary>The user's update options.</summary>
	public class UpdateOptions
	{
		public UpdateOptions()
		{
		}

		public UpdateOptions(UpdateOptions source)
		{
			CopyValuesFrom(source);
		}

		/// <summary>File or URL of the update information; none means updates are unavailable.</summary>
		public string UpdateSource { get; set; }
		public UpdateSearchType SearchType { get; set; } = UpdateSearchType.Manual;
		public int UpdateInterval { get; set; } = 7;
		public bool ShowDownloadedUpdatesOnStartup { get; set; } = true;
		public string DownloadPath { get; set; } = Path.Combine(GlobalConfig.AppDataPath, "Downloads");
		public DateTime LastNewsShownDate { get; set; }
		public DateTime LastSearchDate { get; set; }

		public void CopyValuesFrom(UpdateOptions source)
		{
			UpdateSource = source.UpdateSource;
			SearchType = source.SearchType;
			UpdateInterval = source.UpdateInterval;
			ShowDownloadedUpdatesOnStartup = source.ShowDownloadedUpdatesOnStartup;
			DownloadPath = source.DownloadPath;
			LastNewsShownDate = source.LastNewsShownDate;
			LastSearchDate = source.LastSearchDate;
		}

		public void CopyValuesTo(UpdateOptions destination)
		{
			destination.CopyValuesFrom(this);
		}

		public void RememberLastNewsShownDate()
		{
			LastNewsShownDate = DateTime.Now;
			UpdateManager.WriteDefaults();
		}
	}

	/// <summary>Finds, downloads and installs updates listed by the update source of the options.</summary>
	public static class UpdateManager
	{
		private static readonly Dictionary<string, BitsJob> jobs = new Dictionary<string, BitsJob>();
		private static bool loaded;

		public static UpdateOptions Options { get; } = ReadDefaults();

		/// <summary>The information of the last check.</summary>
		public static UpdateInformation UpdateInformation { get; private set; } = new UpdateInformation();

		/// <summary>True: the update manager runs here; without an update source its list is empty.</summary>
		public static bool IsAvailable
		{
			get { return true; }
		}

		/// <summary>True after an installation that needs the application to close.</summary>
		public static bool ShutDownApp { get; private set; }

		private static IEnumerable<UpdateInfo> Infos(UpdateCategoryType? type)
		{
			foreach (UpdateCategory c in UpdateInformation.Categories)
				if (type == null || c.CategoryType == type)
					foreach (UpdateInfo i in c.Infos)
						yield return i;
		}

		private static bool Any(UpdateCategoryType? type, Func<UpdateInfo, bool> test)
		{
			foreach (UpdateInfo i in Infos(type))
				if (test(i))
					return true;
			return false;
		}

		/// <summary>True if the list holds an update, not yet chosen, of an installed component: what the updates dialog lists.</summary>
		public static bool NewUpdatesAvailable
		{
			get
			{
				SearchOnSchedule();
				return Any(UpdateCategoryType.NewComponents, i => i.IsUpdateOfInstalledComponent && i.Status.UpdateStatus == UpdateStatusType.Unknown);
			}
		}

		public static bool NewPlugInsAvailable
		{
			get { return Any(UpdateCategoryType.PlugIns, i => i.Status.UpdateStatus == UpdateStatusType.Unknown); }
		}

		public static bool NewAddOnsAvailable
		{
			get { return Any(UpdateCategoryType.AddOns, i => i.Status.UpdateStatus == UpdateStatusType.Unknown); }
		}

		public static bool NewDownloadsInstallable
		{
			get { return Any(null, i => i.Status.DownloadInstallable && i.Status.UpdateStatus != UpdateStatusType.Installed); }
		}

		public static bool AnyDownloadsInProgress
		{
			get { return Any(null, i => i.Status.UpdateStatus == UpdateStatusType.Downloading); }
		}

		/// <summary>True if news can be asked for; GetNextNews gives the next one, if any.</summary>
		public static bool NewsAvailable
		{
			get { return IsAvailable; }
		}

		private static string StatusFile
		{
			get { return Path.Combine(GlobalConfig.AppDataPath, "UpdateStatus"); }
		}

		/// <summary>Reads the update information from the update source, with the local state of each entry.</summary>
		public static void CheckForUpdates(bool force)
		{
			if (string.IsNullOrEmpty(Options.UpdateSource) || (loaded && !force))
				return;
			UpdateInformation info = new UpdateInformation();
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(Options.UpdateSource);
				foreach (XmlElement c in doc.DocumentElement.SelectNodes("Category"))
				{
					UpdateCategoryType type = (UpdateCategoryType)Enum.Parse(typeof(UpdateCategoryType), c.GetAttribute("Type"));
					UpdateCategory cat = new UpdateCategory(type);
					CommonInfoType infoType = type == UpdateCategoryType.PlugIns ? CommonInfoType.Plugin : type == UpdateCategoryType.AddOns ? CommonInfoType.AddOn : CommonInfoType.Update;
					foreach (XmlElement e in c.SelectNodes("Info"))
						cat.Infos.Add(new UpdateInfo(e, infoType));
					info.Categories.Add(cat);
				}
				foreach (XmlElement e in doc.DocumentElement.SelectNodes("News"))
					info.News.Add(new NewsInfo(e));
			}
			catch (Exception ex) when (ex is IOException || ex is XmlException || ex is System.Net.WebException || ex is ArgumentException)
			{
				Logging.Log(typeof(UpdateManager), nameof(CheckForUpdates), ex, LoggingType.Warning);
				return;
			}
			UpdateInformation = info;
			loaded = true;
			ReadStatus();
			Options.LastSearchDate = DateTime.Now;
		}

		/// <summary>Searches once as the options say: on every start, or when the interval's days have passed.</summary>
		private static void SearchOnSchedule()
		{
			if (Options.SearchType == UpdateSearchType.OnStartup || (Options.SearchType == UpdateSearchType.DayInterval && (DateTime.Now - Options.LastSearchDate).TotalDays >= Options.UpdateInterval))
				CheckForUpdates(false);
		}

		private static void ReadStatus()
		{
			CyConfig c = new CyConfig(StatusFile);
			foreach (UpdateInfo i in UpdateInformation.AllInfos)
			{
				CyConfigCategory cat = c.Categories[i.UniqueStatusID];
				if (cat == null)
					continue;
				i.Status.UpdateStatus = cat.GetValue("Status", UpdateStatusType.Unknown);
				i.Status.DownloadInstallable = cat.GetValue("Installable", false);
				i.Status.DownloadProgress = cat.GetValue("Progress", 0.0);
			}
			foreach (NewsInfo n in UpdateInformation.News)
			{
				CyConfigCategory cat = c.Categories["News_" + n.ID];
				if (cat == null)
					continue;
				n.DontShowAgain = cat.GetValue("DontShowAgain", false);
				n.LastShown = cat.GetValue("LastShown", DateTime.MinValue);
			}
		}

		/// <summary>Writes the local state of the updates.</summary>
		public static void WriteUpdateStatus()
		{
			CyConfig c = new CyConfig(StatusFile);
			foreach (UpdateInfo i in UpdateInformation.AllInfos)
			{
				CyConfigCategory cat = c.Categories[i.UniqueStatusID, true];
				cat.SetValue("Status", i.Status.UpdateStatus);
				cat.SetValue("Installable", i.Status.DownloadInstallable);
				cat.SetValue("Progress", i.Status.DownloadProgress);
			}
			c.PersistChanges();
		}

		/// <summary>Writes the local state of the news.</summary>
		public static void WriteNewsStatus()
		{
			CyConfig c = new CyConfig(StatusFile);
			foreach (NewsInfo n in UpdateInformation.News)
			{
				CyConfigCategory cat = c.Categories["News_" + n.ID, true];
				cat.SetValue("DontShowAgain", n.DontShowAgain);
				cat.SetValue("LastShown", n.LastShown);
			}
			c.PersistChanges();
		}

		/// <summary>The first news not yet shown and not suppressed, or null.</summary>
		public static NewsInfo GetNextNews()
		{
			CheckForUpdates(false);
			return UpdateInformation.News.Find(n => !n.DontShowAgain && n.LastShown == DateTime.MinValue);
		}

		private static UpdateOptions ReadDefaults()
		{
			UpdateOptions o = new UpdateOptions();
			CyConfigCategory cat = GlobalConfig.Categories["Update"];
			if (cat != null)
			{
				o.UpdateSource = cat.GetValue("Source", o.UpdateSource);
				o.SearchType = cat.GetValue("SearchType", o.SearchType);
				o.UpdateInterval = cat.GetValue("Interval", o.UpdateInterval);
				o.ShowDownloadedUpdatesOnStartup = cat.GetValue("ShowDownloaded", o.ShowDownloadedUpdatesOnStartup);
				o.DownloadPath = cat.GetValue("DownloadPath", o.DownloadPath);
				o.LastNewsShownDate = cat.GetValue("LastNews", o.LastNewsShownDate);
				o.LastSearchDate = cat.GetValue("LastSearch", o.LastSearchDate);
			}
			return o;
		}

		/// <summary>Writes the options to the user's configuration; true on success.</summary>
		public static bool WriteDefaults()
		{
			CyConfigCategory cat = GlobalConfig.Categories["Update", true];
			cat.SetValue("Source", Options.UpdateSource ?? string.Empty);
			cat.SetValue("SearchType", Options.SearchType);
			cat.SetValue("Interval", Options.UpdateInterval);
			cat.SetValue("ShowDownloaded", Options.ShowDownloadedUpdatesOnStartup);
			cat.SetValue("DownloadPath", Options.DownloadPath);
			cat.SetValue("LastNews", Options.LastNewsShownDate);
			cat.SetValue("LastSearch", Options.LastSearchDate);
			return GlobalConfig.UserConfig.PersistChanges();
		}

		private static string LocalFile(UpdateInfo i)
		{
			return Path.Combine(Options.DownloadPath, i.UniqueStatusID + Path.GetExtension(new Uri(i.Url).AbsolutePath));
		}

		/// <summary>The download of the update, or null.</summary>
		public static BitsJob GetDownloadJob(string uniqueStatusID)
		{
			BitsJob j;
			return jobs.TryGetValue(uniqueStatusID, out j) ? j : null;
		}

		/// <summary>Stops a download.</summary>
		public static void CancelDownloadJob(BitsJob job)
		{
			job?.Cancel();
		}

		/// <summary>Total size of the updates chosen for download.</summary>
		public static long GetConfirmedDownloadSize()
		{
			long n = 0;
			foreach (UpdateInfo i in Infos(null))
				if (i.Status.UpdateStatus == UpdateStatusType.SelectedForDownload)
					n += i.Size;
			return n;
		}

		/// <summary>Drops the choice of updates for download.</summary>
		public static void ResetConfirmedComponents()
		{
			foreach (UpdateInfo i in Infos(null))
				if (i.Status.UpdateStatus == UpdateStatusType.SelectedForDownload)
					i.Status.UpdateStatus = UpdateStatusType.Unknown;
		}

		/// <summary>Creates the download folder.</summary>
		public static void UpdateConfirmedDownloadPath()
		{
			Directory.CreateDirectory(Options.DownloadPath);
		}

		/// <summary>Starts the downloads of the chosen updates.</summary>
		public static void DownloadConfirmedComponents()
		{
			foreach (UpdateInfo i in Infos(null))
			{
				if (i.Status.UpdateStatus != UpdateStatusType.SelectedForDownload || string.IsNullOrEmpty(i.Url))
					continue;
				BitsJob j = new BitsJob(i.Url, LocalFile(i));
				jobs[i.UniqueStatusID] = j;
				i.Status.UpdateStatus = UpdateStatusType.Downloading;
				j.Resume();
			}
			WriteUpdateStatus();
		}

		/// <summary>Brings the state of the updates in line with their downloads.</summary>
		public static void ValidateInstallation()
		{
			CheckForUpdates(false);
			foreach (UpdateInfo i in Infos(null))
			{
				BitsJob j = GetDownloadJob(i.UniqueStatusID);
				bool done = (j != null && (j.State == JobState.Transferred || j.State == JobState.Acknowledged))
					|| (!string.IsNullOrEmpty(i.Url) && File.Exists(LocalFile(i)) && (j == null || j.State != JobState.Transferring));
				if (i.Status.UpdateStatus == UpdateStatusType.Downloading && done)
				{
					j?.Complete();
					i.Status.UpdateStatus = UpdateStatusType.Downloaded;
					i.Status.DownloadProgress = 1.0;
				}
				i.Status.DownloadInstallable = done && i.Status.UpdateStatus != UpdateStatusType.Installed;
			}
			WriteUpdateStatus();
		}

		/// <summary>Starts the installer of a downloaded update.</summary>
		public static void InstallComponent(string uniqueStatusID)
		{
			foreach (UpdateInfo i in Infos(null))
			{
				if (i.UniqueStatusID != uniqueStatusID || !i.Status.DownloadInstallable)
					continue;
				Process.Start(LocalFile(i));
				i.Status.UpdateStatus = UpdateStatusType.Installed;
				i.Status.DownloadInstallable = false;
				ShutDownApp |= i.ShutDownAppToInstall;
			}
			WriteUpdateStatus();
		}

		/// <summary>Logs the downloads that wait for installation.</summary>
		public static void ShowUpdateTrayIfNecessary()
		{
			if (NewDownloadsInstallable)
				Logging.Log(typeof(UpdateManager), nameof(ShowUpdateTrayIfNecessary), "Downloaded updates are ready to install.", LoggingType.Notice);
		}
	}
}
