using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Media;
using System.Runtime.InteropServices;
using System.Text;

namespace Cad.CyUtil.Win32
{
	/// <summary>The kinds of message beeps.</summary>
	public enum BeepType
	{
		SimpleBeep = -1, Ok = 0, Hand = 0x10, Question = 0x20, Exclamation = 0x30, Asterisk = 0x40
	}

	/// <summary>User interface helpers of the system.</summary>
	public static class User32Api
	{
		public const int MB_ICONEXCLAMATION = 0x30;

		/// <summary>Plays the system sound of the beep type.</summary>
		public static void MessageBeep(BeepType type)
		{
			MessageBeep((int)type);
		}

		/// <summary>Plays the system sound of a MessageBox icon value.</summary>
		public static void MessageBeep(int type)
		{
			switch ((BeepType)type)
			{
				case BeepType.Hand:
					SystemSounds.Hand.Play();
					break;
				case BeepType.Question:
					SystemSounds.Question.Play();
					break;
				case BeepType.Exclamation:
					SystemSounds.Exclamation.Play();
					break;
				case BeepType.Asterisk:
					SystemSounds.Asterisk.Play();
					break;
				default:
					SystemSounds.Beep.Play();
					break;
			}
		}
	}

	/// <summary>GDI text functions.</summary>
	public static class Gdi32Api
	{
		/// <summary>A logical font.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct LOGFONT
		{
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName;
		}

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr CreateFontIndirect(ref LOGFONT lplf);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		public static extern bool TextOut(IntPtr hdc, int x, int y, string text, int length);

		[DllImport("gdi32.dll")]
		public static extern int SetTextAlign(IntPtr hdc, int flags);
	}

	/// <summary>Multimedia timer functions.</summary>
	public static class WinMMAPI
	{
		/// <summary>Milliseconds since the system started.</summary>
		public static uint timeGetTime()
		{
			return unchecked((uint)Environment.TickCount);
		}
	}

	/// <summary>Composes a mail in the user's mail program.</summary>
	public class MAPI
	{
		private readonly List<string> recipients = new List<string>();
		private readonly List<string> attachments = new List<string>();

		public void AddRecipientTo(string address)
		{
			recipients.Add(address);
		}

		public void AddAttachment(string fileName)
		{
			attachments.Add(fileName);
		}

		/// <summary>Opens a new mail with the recipients, subject and body; attachments are named in the body for the user to attach.</summary>
		public bool SendMailPopup(string subject, string body)
		{
			StringBuilder text = new StringBuilder(body);
			foreach (string a in attachments)
				text.Append(Environment.NewLine).Append(a);
			string uri = string.Format("mailto:{0}?subject={1}&body={2}", string.Join(",", recipients),
				Uri.EscapeDataString(subject ?? string.Empty), Uri.EscapeDataString(text.ToString()));
			try
			{
				Process.Start(uri);
				return true;
			}
			catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is InvalidOperationException)
			{
				Logging.Log(this, nameof(SendMailPopup), ex, LoggingType.Error);
				return false;
			}
		}
	}
}
