// Stands in for the combit.ListLabel21 export formats: writes a report as HTML, XML, tab-separated XLS, RTF or PDF text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace combit.ListLabel21
{
	/// <summary>
	/// A report of named columns and rows under a title; each page starts with the variables that
	/// newPage hands back.
	/// </summary>
	internal sealed class ReportOutput
	{
		private const int LinesPerPage = 53;
		private const int MaxWidth = 40;
		private readonly string title;
		private readonly string[] columns;
		private readonly List<object[]> rows;
		private readonly Func<List<KeyValuePair<string, object>>> newPage;
		private readonly int[] widths;

		public ReportOutput(string title, string[] columns, List<object[]> rows, Func<List<KeyValuePair<string, object>>> newPage)
		{
			this.title = string.IsNullOrEmpty(title) ? "Report" : title;
			this.columns = columns;
			this.rows = rows;
			this.newPage = newPage;
			widths = columns.Select((c, i) => Math.Min(MaxWidth, Math.Max(c.Length, rows.Select(r => Text(r[i]).Length).DefaultIfEmpty(0).Max()))).ToArray();
		}

		/// <summary>Writes the report in the format HTML, XML, XLS, RTF or (any other) PDF.</summary>
		public void Write(string format, Stream stream)
		{
			switch (format)
			{
				case "HTML": Html(stream); break;
				case "XML": Xml(stream); break;
				// XLS in this stub is UTF-8 tab-separated text, not the binary Excel workbook that
				// an XLS export writes.
				case "XLS": Tabs(stream); break;
				case "RTF": Rtf(stream); break;
				default: Pdf(stream); break;
			}
		}

		private static string Text(object value)
		{
			return Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
		}

		private void Html(Stream stream)
		{
			using (StreamWriter w = new StreamWriter(stream, new UTF8Encoding(false)))
			{
				string t = WebUtility.HtmlEncode(title);
				w.WriteLine("<html><head><meta charset=\"utf-8\"><title>{0}</title></head><body><h1>{0}</h1>", t);
				foreach (KeyValuePair<string, object> v in newPage())
					w.WriteLine("<p><b>{0}</b>: {1}</p>", WebUtility.HtmlEncode(v.Key), WebUtility.HtmlEncode(Text(v.Value)));
				w.WriteLine("<table border=\"1\"><tr>{0}</tr>", string.Concat(columns.Select(c => "<th>" + WebUtility.HtmlEncode(c) + "</th>")));
				foreach (object[] r in rows)
					w.WriteLine("<tr>{0}</tr>", string.Concat(r.Select(c => "<td>" + WebUtility.HtmlEncode(Text(c)) + "</td>")));
				w.WriteLine("</table></body></html>");
			}
		}

		private void Xml(Stream stream)
		{
			using (XmlWriter w = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
			{
				w.WriteStartElement("Report");
				w.WriteAttributeString("Title", title);
				foreach (KeyValuePair<string, object> v in newPage())
				{
					w.WriteStartElement("Variable");
					w.WriteAttributeString("Name", v.Key);
					w.WriteString(Text(v.Value));
					w.WriteEndElement();
				}
				foreach (object[] r in rows)
				{
					w.WriteStartElement("Row");
					for (int i = 0; i < columns.Length; i++)
					{
						w.WriteStartElement("Field");
						w.WriteAttributeString("Name", columns[i]);
						w.WriteString(Text(r[i]));
						w.WriteEndElement();
					}
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
		}

		/// <summary>Tab-separated text, which spreadsheet programs open as a table.</summary>
		private void Tabs(Stream stream)
		{
			Func<object, string> cell = v => Text(v).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
			using (StreamWriter w = new StreamWriter(stream, Encoding.UTF8))
			{
				foreach (KeyValuePair<string, object> v in newPage())
					w.WriteLine(cell(v.Key) + "\t" + cell(v.Value));
				w.WriteLine();
				w.WriteLine(string.Join("\t", columns.Select(cell)));
				foreach (object[] r in rows)
					w.WriteLine(string.Join("\t", r.Select(cell)));
			}
		}

		/// <summary>The lines that start a page: title, variables and the column heads.</summary>
		private List<string> Head()
		{
			List<string> lines = new List<string> { title };
			lines.AddRange(newPage().Select(v => v.Key + ": " + Text(v.Value)));
			lines.Add(string.Empty);
			lines.Add(Line(columns));
			lines.Add(new string('-', widths.Sum() + 2 * Math.Max(0, widths.Length - 1)));
			return lines;
		}

		/// <summary>The values in columns of fixed width, for monospaced output.</summary>
		private string Line(object[] values)
		{
			return string.Join("  ", values.Select((v, i) =>
			{
				string s = Text(v).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
				return s.Length > widths[i] ? s.Substring(0, widths[i]) : s.PadRight(widths[i]);
			})).TrimEnd();
		}

		private void Rtf(Stream stream)
		{
			StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Courier New;}}\f0\fs16 ");
			foreach (string line in Head().Concat(rows.Select(Line)))
			{
				foreach (char c in line)
				{
					if (c == '\\' || c == '{' || c == '}')
						rtf.Append('\\').Append(c);
					else if (c > 127)
						rtf.Append(@"\u").Append((short)c).Append('?');
					else
						rtf.Append(c);
				}
				rtf.Append(@"\par").AppendLine();
			}
			rtf.Append('}');
			byte[] bytes = Encoding.ASCII.GetBytes(rtf.ToString());
			stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>A PDF of landscape A4 pages in Courier, each page with its head and the rows that fit.</summary>
		private void Pdf(Stream stream)
		{
			// The PDF this stub writes holds only the report's lines as Courier text on plain
			// pages, unlike the real engine, which lays out the designed project.
			List<string> objects = new List<string> { null, null, "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>" };
			List<int> pages = new List<int>();
			int row = 0;
			do
			{
				List<string> lines = Head();
				while (lines.Count < LinesPerPage && row < rows.Count)
					lines.Add(Line(rows[row++]));
				StringBuilder content = new StringBuilder("BT /F1 8 Tf 10 TL 30 565 Td\n");
				foreach (string line in lines)
					content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
				content.Append("ET");
				objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
				objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 842 595] /Resources << /Font << /F1 3 0 R >> >> /Contents " + objects.Count + " 0 R >>");
				pages.Add(objects.Count);
			}
			while (row < rows.Count);
			objects[0] = "<< /Type /Catalog /Pages 2 0 R >>";
			objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select(p => p + " 0 R")) + "] /Count " + pages.Count + " >>";
			StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
			List<int> offsets = new List<int>();
			for (int i = 0; i < objects.Count; i++)
			{
				offsets.Add(pdf.Length);
				pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
			}
			int xref = pdf.Length;
			pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
			foreach (int offset in offsets)
				pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
			pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
			byte[] bytes = Encoding.GetEncoding(1252).GetBytes(pdf.ToString());
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
