using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Cad.CyUtil.IO;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// A button that opens the PDF document held in a file chunk; disabled while there is none.
	/// </summary>
	public class PdfChunkButton : Button
	{
		private FileChunk pdfChunk;

		public PdfChunkButton()
		{
			Enabled = false;
		}

		/// <summary>The chunk whose data is the PDF document.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FileChunk PdfChunk
		{
			get { return pdfChunk; }
			set
			{
				pdfChunk = value;
				Enabled = value != null && value.Length > 0;
			}
		}

		/// <summary>Writes the document to a temporary file and opens it with the PDF viewer.</summary>
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (pdfChunk == null)
			{
				return;
			}
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
			using (BinaryReader reader = pdfChunk.OpenRead())
			{
				File.WriteAllBytes(file, reader.ReadBytes(pdfChunk.Length));
			}
			Process.Start(file);
		}
	}
}
