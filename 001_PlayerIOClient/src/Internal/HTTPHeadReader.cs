/*
 * Parses an HTTP request head that may arrive split across several byte chunks. AddBytes moves
 * from the request line (its second space-separated token becomes Resource) to the header lines,
 * then to an 8-byte body only when sec-websocket-key1 is present. It returns false while more
 * bytes are needed, keeping the unconsumed bytes in leftover for the next call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PlayerIOClient.Internal
{
	class HTTPHeadReader
	{
		public string Resource;
		public Dictionary<string, string> Headers = new Dictionary<string, string>();
		public MemoryStream Body;

		private bool done;
		private int state = 0;
		private MemoryStream leftover;

		public bool AddBytes(byte[] buffer, int start, int count)
		{
			// Saved bytes are placed before the new ones, so a line or body split across two calls
			// is joined back together before parsing.
			if (leftover != null)
			{
				leftover.Write(buffer, start, count);
				buffer = leftover.ToArray();
				start = 0;
				count = buffer.Length;
			}

			while (!done)
			{
				switch (state)
				{
					case 0:
						var line = readline(buffer, ref start, ref count);
						if (line != null) { 
							var parts = line.Split(' ');
							Resource = parts.Length > 1 ? parts[1] : "";
							state = 1;
						}
						else
						{
							leftover = new MemoryStream(count);
							leftover.Write(buffer, start, count);
							return false;
						}
						break;
					case 1:
						line = readline(buffer, ref start, ref count);
						if (line == null)
						{
							leftover = new MemoryStream(count);
							leftover.Write(buffer, start, count);
							return false;
						}
						else if (line == "")
						{
							state = 2;
						}
						else { 
							int i = line.IndexOf(':');
							if (i > 0)
							{
								// Keys are lowercased, and the value skips the colon plus one
								// character: "Host: x" gives "x", while "Host:" gives "".
								Headers[line.Substring(0, i).ToLower()] = i + 2 <= line.Length ? line.Substring(i + 2) : "";
							}
						}
						break;
					case 2:
						if (Headers.ContainsKey("sec-websocket-key1"))
						{
							if (count >= 8)
							{
								Body = new MemoryStream(8);
								Body.Write(buffer, start, 8);
								Body.Position = 0;
								return true;
							}
							else { 
								leftover = new MemoryStream(count);
								leftover.Write(buffer, start, count);
								return false;
							}
						}
						else
							return true;
				}
			}
			return done;
		}

		private string readline(byte[] buffer, ref int start, ref int count)
		{
			var max = start + count;
			// Leaves start and count unchanged and returns null when there is no CRLF pair. For
			// "GET / HTTP/1.1\r\n" at start 0, it returns the 14 bytes before the CR and sets
			// start to 16.
			for (int i = start + 1; i < max; i++)
			{
				if (buffer[i - 1] == (int)'\r' && buffer[i] == (int)'\n')
				{
					string line = Encoding.UTF8.GetString(buffer, start, i - start - 1);
					start = i + 1;
					count = max - start;
					return line;
				}
			}
			return null;
		}
	}
}
