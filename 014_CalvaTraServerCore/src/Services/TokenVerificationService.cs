/*
 * Issues single-use random tokens that expire one minute after creation, and checks them.
 * CreateToken stores the raw bytes and hands out their Base64 text; VerifyToken decodes that text
 * and succeeds only if an equal, unexpired entry is found and removed. The entries live in an
 * array that AddToken and FindAndRemoveToken never modify but replace by copy-and-swap, and each
 * replacement drops expired entries.
 */
using System;
using System.Buffers;
using System.Buffers.Text;
using System.Text;
using System.Threading;

namespace CalvaTra.Server.Core.Services
{
	public class TokenVerificationService
	{
		private const int TokenSize = 256;
		private static readonly TimeSpan TokenExpiration = TimeSpan.FromMinutes(1);
		private volatile Token[] tokens = Array.Empty<Token>();

		public String CreateToken()
		{
			byte[] data = new byte[TokenSize];
			System.Security.Cryptography.RandomNumberGenerator.Fill(data);

			// 256 bytes encode to 4 * ceil(256 / 3) = 344 Base64 bytes with padding, the exact
			// buffer size, all on the stack.
			Span<byte> utf8 = stackalloc byte[Base64.GetMaxEncodedToUtf8Length(data.Length)];
			if (Base64.EncodeToUtf8(data, utf8, out _, out _, isFinalBlock: true) != OperationStatus.Done) {
				throw new InvalidOperationException("Could not encode data");
			}

			AddToken(new Token(data));

			return Encoding.UTF8.GetString(utf8);
		}

		private void AddToken(Token token)
		{
			Token[] oldTokens;
			Token[] newTokens;

			// CompareExchange publishes newTokens only if tokens still refers to the array this
			// pass copied; otherwise the loop rebuilds from the newer array, so concurrent adds
			// are not lost.
			do {
				oldTokens = tokens;
				newTokens = new Token[oldTokens.Length + 1];

				var index = 0;
				for (var i = 0; i < oldTokens.Length; i++) {
					var oldToken = oldTokens[i];
					if (!oldToken.IsExpired) {
						newTokens[index++] = oldToken;
					}
				}

				newTokens[index++] = token;

				// Trims when expired entries were skipped: 3 old tokens with 1 expired fill 3 of 4
				// slots, which are copied into a length-3 array.
				if (newTokens.Length != index) {
					var copy = new Token[index];
					for (var i = 0; i < copy.Length; i++) {
						copy[i] = newTokens[i];
					}

					newTokens = copy;
				}
			} while (Interlocked.CompareExchange(ref tokens, newTokens, oldTokens) != oldTokens);
		}

		/// <summary>
		/// True once for a live token this service made (the Base64 text CreateToken returned).
		/// </summary>
		public bool VerifyToken(string token)
		{
			if (string.IsNullOrEmpty(token))
				return false;
			byte[] data;
			try {
				data = Convert.FromBase64String(token);
			} catch (FormatException) {
				return false;
			}
			return FindAndRemoveToken(data);
		}

		private bool FindAndRemoveToken(ReadOnlySpan<byte> data)
		{
			var result = false;

			Token[] oldTokens;
			Token[] newTokens;

			do {
				oldTokens = tokens;
				newTokens = new Token[oldTokens.Length];
				result = false;

				var index = 0;
				for (var i = 0; i < oldTokens.Length; i++) {
					var oldToken = oldTokens[i];
					if (!oldToken.IsExpired) {
						// Only the first equal entry is dropped.
						if (!result && oldToken.IsEqual(data)) {
							// Each attempt recomputes result from the current array, so a match
							// counts only when its removal is published.
							result = true;
							continue;
						}

						newTokens[index++] = oldToken;
					}
				}

				if (index != newTokens.Length) {
					var copy = new Token[index];
					for (var i = 0; i < copy.Length; i++) {
						copy[i] = newTokens[i];
					}

					newTokens = copy;
				}
			} while (Interlocked.CompareExchange(ref tokens, newTokens, oldTokens) != oldTokens);

			return result;
		}

		private class Token
		{
			private readonly byte[] data;
			private readonly DateTime expiration;

			public Token(byte[] data)
			{
				this.data = data;
				expiration = DateTime.UtcNow + TokenExpiration;
			}

			public Boolean IsEqual(ReadOnlySpan<byte> data)
			{
				// Takes the same time wherever the bytes differ; inputs of different length are
				// unequal.
				return System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(this.data, data);
			}

			public bool IsExpired => DateTime.UtcNow > expiration;
		}
	}
}
