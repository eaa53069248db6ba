using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace CalvaTra.Server.IO.PortHandlers
{
	/// <summary>
	/// Prints documents as a PDF.
	/// </summary>
	class PDF : IHandler
	{
		//this configuration has settings that exist for other printers for backwards compatibility, and because CRAM records the config at the time of printing, and replays it later.

		StringBuilder cmd = new StringBuilder(); //stores command builder
		StringBuilder data = new StringBuilder(); //stores data builder
		PdfDocument document; //pdf to print to
		PdfPage page; // page being printed on
		XGraphics gfx; // graphics object that is drawing on page
		PrinterConfig config; // print setttings
		Boolean startNewPage = false;

		// set when previous byte read tells us we are reading a command. For some reason this is not always the printer command string.. We only get it on Esc, Esc P
		Boolean EscFlag = false;

		// if an abiguous command has been read, the next letter determines command.
		int CommandNum = 0;

		public PDF()
		{
		}

		// set for a web user's print: takes the finished document's name and bytes instead of the working folder.
		public Action<string, byte[]> Finished { get; set; }

		/// <summary>
		/// Processes one byte of the printer stream. Text accumulates in data until ESC, LF, FF or
		/// CR; text before an ESC is drawn first so a font change only affects what follows it.
		/// </summary>
		public void Handle(byte b)
		{
			//all printer commands start with this byte. If we read more data, save it before evaluating the command.
			if (b == 27)
			{
				if (data.Length > 0)
				{
					PrintData();
				}
				EscFlag = true;
				CommandNum = 0;
				cmd.Clear();
				return;
			}
			else if (EscFlag)
			{
				// The command is complete after two bytes following ESC, e.g. ESC P # gives "P#"
				// and sets 10 cpi.
				cmd.Append((char)b);
				if (cmd.Length == 2)
				{
					ExecuteCommand();
					EscFlag = false;
				}
				return;
			}

			//finish P commands if escape sequence didnt finish them.
			if (b == 13 && CommandNum > 0)
			{
				// Rebuilds a two-character command from the saved letter so a CR can finish a
				// command that the escape sequence left open.
				cmd.Clear();
				cmd.Append("P");
				cmd.Append((char)CommandNum);
				ExecuteCommand();
				CommandNum = 0;
			}

			//all these move to a new line, so save the data, then execute.
			if (b == 10 || b == 12 || b == 13)
			{
				if (data.Length > 0)
				{
					PrintData();
				}
				ExecuteByte(b);
			}
			else
			{
				//the printer has read in data and will print it (somehow). This is saved to the PDF printing document.
				data.Append((char)b);
			}
		}

		/// <summary>
		/// Executes single byte commands.
		/// </summary>
		/// <param name="command"></param>
		private void ExecuteByte(int command)
		{
			// A line end can arrive before any command or text.
			if (config == null)
			{
				CreateNewDocument();
			}
			switch (command)
			{
				case 10: //Move to next line
					// Advances one line in points: with Yres 72 and Lpi 6 the step is 12; with Lpi
					// 8 it is 9, since the division is done on integers.
					config.Ypos = config.Ypos + (1 * config.Yres / config.Lpi);
					break;
				case 12: //form feed, new page
					startNewPage = true;
					// Position resets here, but the page itself is only added when text or a
					// picture is next drawn, so a trailing form feed adds no blank page.
					config.Xpos = config.Xoffset;
					config.Ypos = config.Yoffset;
					break;
				case 13: //carriage return
					config.Xpos = config.Xoffset;
					break;
				case 11: //vertical tab, ignored 
					break;
			}
		}

		/// <summary>
		/// Executes the command and writes any yet unwritten documents to the printer
		/// </summary>
		private void ExecuteCommand()
		{
			// A command can arrive before any text, or after a save cleared the document, so the
			// document is created here.
			if (document == null)
			{
				CreateNewDocument();
			}

			String commandString = cmd.ToString();
			bool savePrint = false;

			if (commandString.Length >= 2)
			{
				// The second character picks the command; the first is not checked, so any prefix
				// letter works.
				string commandIdentifier = commandString.Substring(1, 1);

				//woud print command, so save printing data before executing
				if (commandIdentifier == "V")
				{
					// For V, the text after the first whitespace is printed and the command string
					// is cut back to its first word.
					data.Append(Regex.Match(commandString, @"(?<=\s).+").ToString());
					//set command to just V, for the switch
					commandString = Regex.Match(commandString, @"\S+").Captures[0].ToString();
					savePrint = true;
				}

				switch (commandIdentifier)
				{
					case "D":
						SaveDocument();
						break;
					case "H":
						PrintPicture(GetValue(commandString, 2));
						break;
					case "N":
						// ESC P N opens the name; the CR that ends it makes the text since then the
						// file name used on save.
						if (CommandNum == 0)
							CommandNum = 'N';
						else
							config.DocumentName = data.ToString(); //rest of data is document name
						break;
					case "4": //5 cpi
					case "[":
						config.Cpi = 5;
						break;
					case "!":
						config.Cpi = 6;
						break;
					case "\""://8 cpi
						config.Cpi = 8;
						break;
					case "#":
						config.Cpi = 10;
						break;
					case "$":
						config.Cpi = 12; //12cpi
						break;
					case "&":
						config.Cpi = 15; //15cpi
						break;
					case "%":
						config.Cpi = 17; //17 cpi
						break;
					case "'":
						config.Cpi = 20; //20 cpi
						break;
					case "Q":
						config.Proportional = false;
						break;
					case "R":
						config.Proportional = true;
						break;
					case ",":
					case "-":
					case ".":
					case "S":
					case "T":
						config.Lpi = 6;
						break;
					case "/":
						config.Lpi = 8;
						break;
					case "J":
					case "1":
					case "0":
						config.Bold = true;
						break;
					case "K":
						//force normal, not bold
						config.Bold = false;
						break;
					default:
						break;
				}
			}
			//print then clear buffer data
			if (savePrint)
			{
				PrintData();
			}
			// Any text still buffered is dropped once the command runs, apart from the N name and
			// V text used above.
			data.Clear();
			cmd.Clear();
		}

		/// <summary>
		/// Prints a picture. 
		/// </summary>
		/// <param name="v"></param>
		private void PrintPicture(string v)
		{
			if (startNewPage)
			{
				CreateNewPage();
			}
			string[] parameters = v.Split(',');
		}

		/// <summary>
		/// Prints the data in buffer onto the PDF document
		/// </summary>
		private void PrintData()
		{
			// Text can arrive before any command, or after a save cleared the document, so the
			// document is created here too.
			if (document == null)
			{
				CreateNewDocument();
			}
			// Adds a page deferred by a form feed before drawing, so the text lands on the new
			// page.
			if (startNewPage)
			{
				CreateNewPage();
			}

			String text = data.ToString();
			// A buffer holding only a line break draws nothing.
			if (text != Environment.NewLine)
			{
				gfx.DrawString(text, config.Font, XBrushes.Black, new XPoint(config.Xpos, config.Ypos));
				// Text after a command on the same line goes on after this text.
				config.Xpos += gfx.MeasureString(text, config.Font).Width;
			}
			// A new builder replaces the old one, so the buffer is empty after every draw.
			data = new StringBuilder();
		}

		//Helper function to get the value after a command character, in a P string command
		private static string GetValue(String command, int offset)
		{
			// Returns everything from offset to the end; an offset past the end throws.
			return command.Substring(offset, command.Length - offset);
		}

		/// <summary>
		/// Sets up the initial PDF.
		/// </summary>
		private void CreateNewDocument()
		{
			//Most of the printer settings are irrelevant/not used. Several exist for backward compatibility.
			config = new PrinterConfig()
			{
				Xres = 72,
				Yres = 72,
				Lpi = 6,
				Cpi = 10
			};
			// Left margin of a quarter inch: 72 / 4 = 18 points.
			config.Xoffset = config.Xres / 4;

			//set up
			if (PdfSharp.Fonts.GlobalFontSettings.FontResolver == null)
				PdfSharp.Fonts.GlobalFontSettings.FontResolver = new FontResolver();
			document = new PdfDocument();
			CreateNewPage();
		}

		/// <summary>
		/// Starts a new page in the pdf document
		/// </summary>
		private void CreateNewPage()
		{
			page = document.AddPage();
			gfx = XGraphics.FromPdfPage(page);
			startNewPage = false;
			config.Xpos = config.Xoffset;
			// Each page starts half an inch down (72 / 2 = 36 points), not at Yoffset.
			config.Ypos = config.Yres / 2;
		}

		/// <summary>
		/// Saves the PDF and then opens it in the system
		/// </summary>
		private void SaveDocument()
		{
			// The document name comes from the N command, or the config default.
			String saveName = config.DocumentName + ".pdf";

			//keep the saved file inside the working folder
			string baseFolder = Directory.GetCurrentDirectory();
			if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				baseFolder += Path.DirectorySeparatorChar;
			}
			string savePath = Path.GetFullPath(Path.Combine(baseFolder, saveName));
			// A name with ".." or a rooted path can resolve outside the working folder; in that
			// case only the bare file name is kept, inside the folder.
			if (!savePath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
			{
				savePath = Path.Combine(baseFolder, Path.GetFileName(saveName));
			}

			document.Info.Title = config.DocumentName;
			if (Finished != null)
			{
				var stream = new MemoryStream();
				document.Save(stream);
				Finished(config.DocumentName, stream.ToArray());
				document = null;
				return;
			}
			document.Save(savePath);

			//Open PDF (with the desktop's viewer, which only Windows has here)
			if (OperatingSystem.IsWindows())
				Process.Start(new ProcessStartInfo(savePath) { UseShellExecute = true });

			//force new doc to be made
			document = null;
		}
	}
}
