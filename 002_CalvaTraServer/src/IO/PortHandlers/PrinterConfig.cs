/*
 * Holds the print settings and the current write position for the PDF port handler. Font,
 * FontStyle and CpiToFontSize are not stored: they are worked out on each read from Cpi,
 * Proportional and the style flags, so a command that changes one of these flags alters the font
 * of the next text drawn.
 */
using PdfSharp.Drawing;

namespace CalvaTra.Server.IO.PortHandlers
{
	class PrinterConfig
	{
		public int Ascent {get; set;}
		public bool Bold {get; set;}
		public int Color {get; set;}
		public int Command {get; set;}
		public int Copies {get; set;}
		/// <summary>
		/// Converts Cpi to a font size
		/// </summary>
		public double CpiToFontSize
		{
			get
			{
				// Maps characters per inch to a point size; a Cpi value not listed gives 10 points.
				switch (Cpi)
				{
					case 5:
						return 20;
					case 6:
						return 16;
					case 8:
						return 14;
					case 10:
						return 12;
					case 12:
						return 10;
					case 15:
						return 9;
					case 17:
						return 8;
					case 20:
						return 7;
					default: //other cpi
						return 10;
				}
			}
		}
		/// <summary>
		/// The default of 12 characters per inch gives 10 points, but the handler's new documents
		/// set Cpi to 10, which gives 12 points.
		/// </summary>
		public int Cpi { get; set; } = 12;
		public int Descent {get; set;}
		public int Devicecontext {get; set;}
		public string DeviceName {get; set;}
		public string DisplayName {get; set;}
		public int Divsize {get; set;}
		public string DocumentName {get; set;} = "SOLMEREN Accounting"; // default name. Will be named by printing command.
		public string DriverName {get; set;}
		public int Duplex {get; set;}
		public int ExternalLeading {get; set;}
		public int Extlen {get; set;}
		public string Exttext {get; set;}
		public XFont Font
		{
			// Builds a new XFont on each read. Proportional text uses Times New Roman, and
			// fixed-width text uses Lucida Console.
			get
			{
				if (Proportional)
				{
					return new XFont("Times New Roman", CpiToFontSize, FontStyle);
				}
				else
				{
					return new XFont("Lucida Console", CpiToFontSize, FontStyle);
				}
			}
		}
		public string Font128 {get; set;}
		public string Fontcustom {get; set;}
		public string Fontfixed {get; set;}
		public string Fontprop {get; set;}
		public XFontStyleEx FontStyle
		{
			get
			{
				// Only the first matching branch is used, so Bold with Underline gives plain Bold.
				// Underline or Strike apply only when neither Bold nor Italics is set.
				if (Bold && Italics)
				{
					return XFontStyleEx.BoldItalic;
				}
				else if (Bold)
				{
					return XFontStyleEx.Bold;
				}
				else if (Italics)
				{
					return XFontStyleEx.Italic;
				}
				else if (Underline)
				{
					return XFontStyleEx.Underline;
				}
				else if (Strike)
				{
					return XFontStyleEx.Strikeout;
				}

				return XFontStyleEx.Regular;
			}
		}
		public int Fonttype {get; set;}
		public bool Forceland {get; set;}
		public int InternalLeading {get; set;}
		public bool Italics { get; set; }
		public int JobId { get; set; }
		public bool LinedBack { get; set; }
		public int Lpi { get; set; }
		public int MediaType {get; set;}
		public string Midtext {get; set;}
		public int Orient {get; set;}
		public string Overtext {get; set;}
		public bool Page {get; set;}
		public int PaperSize {get; set;}
		public int PaperSource {get; set;}
		public int Printlen {get; set;}
		public bool Proportional {get; set;}
		public int Rotation {get; set;}
		public int Size {get; set;}
		public int Sizecustom {get; set;}
		public bool Strike {get; set;}
		public bool Underline {get; set;}
		public int Vertsize {get; set;}
		public int Weight128 {get; set;}
		public int Weightcustom {get; set;}
		public int Weightfixed {get; set;}
		public int Weightprop {get; set;}
		public int Xoffset {get; set;}
		public int Xphysoffset {get; set;}
		/// <summary>
		/// Xpos is a double because the handler advances it by the measured width of the text it
		/// draws.
		/// </summary>
		public double Xpos { get; set;}
		public int Xres { get; set; }
		public int Ydocoffset {get; set;}
		public int Yoffset {get; set;}
		public int Yphysoffset {get; set;}
		public double Ypos { get; set;}
		public double Ypospage {get; set;}
		public int Yres { get; set; }
	}
}
