using System.ComponentModel.Composition;

using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.IO.PortHandlers
{
    /// <summary>
    /// A class that defines a printer font, its size and settings.
    /// </summary>
    class PrinterFont
    {
        /// <summary>
        /// A constructor of a printer font defiition.
        /// </summary>
        /// <param name="name">A name of the printer font as in windows system. E.g. "Arial", "Verdana".</param>
        /// <param name="size">A size for the printer font.</param>
        /// <param name="bold">A choice between bold and regular printer fonts.</param>
        /// <param name="underline">A choice between underlined and regular printer fonts.</param>
        public PrinterFont(string name, double size, bool bold = false, bool underline = false)
        {
            // The name is kept as given and is not checked against the fonts installed in Windows.
            Name = name;
            // Any double is accepted, including zero or negative sizes; no range is enforced here.
            Size = size;
            // Bold and underline default to false, so a font built from name and size alone is
            // regular.
            Bold = bold;
            Underline = underline;
        }

        /// <summary>
        /// A name of the printer font as in windows system. E.g. "Arial", "Verdana".
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// A size for the printer font.
        /// </summary>
        public double Size { get; private set; }

        /// <summary>
        /// A choice between bold and regular printer fonts.
        /// </summary>
        public bool Bold { get; private set; }

        /// <summary>
        /// A choice between underlined and regular printer fonts.
        /// </summary>
        public bool Underline { get; private set; }
    }
}
