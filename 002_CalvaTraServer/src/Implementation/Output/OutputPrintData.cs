/*
 * Wraps a byte array of print data as an output entry that can be joined with another one.
 */
using CalvaTra.Server.Interfaces;
using System;

namespace CalvaTra.Server.Implementation.Output {
	internal class OutputPrintData: IOutputPrintData {
		public OutputPrintData(byte[] data) {
			Data = data;
		}

		#region IOutputPrintData Members

		public byte[] Data { get; private set; }
		public OutputType Type { get { return OutputType.PrintData; } }
		/// <summary>
		/// Returns a new object and leaves both inputs as they are; for 3 and 2 bytes the result
		/// has 5, with the other's bytes starting at offset 3.
		/// </summary>
		public IOutputPrintData Concat(IOutputPrintData other) {
			byte[] res = new byte[Data.Length + other.Data.Length];
			Buffer.BlockCopy(Data, 0, res, 0, Data.Length);
			Buffer.BlockCopy(other.Data, 0, res, Data.Length, other.Data.Length);
			return new OutputPrintData(res);
		}

		#endregion
	}
}
