using System.Text;

/// <summary>
/// CRC-32 (the reflected 0xEDB88320 polynomial) of a string's UTF-8 bytes, used as a short key.
/// </summary>
public static class CRC32B
{
	private static readonly uint[] _table = MakeTable();

	private static uint[] MakeTable()
	{
		uint[] table = new uint[256];
		for (uint i = 0; i < 256; ++i)
		{
			uint c = i;
			for (int k = 0; k < 8; ++k)
			{
				c = (0 != (c & 1)) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
			}
			table[i] = c;
		}
		return table;
	}

	public static uint Checksum(string text)
	{
		uint crc = 0xFFFFFFFF;
		foreach (byte b in Encoding.UTF8.GetBytes(text))
		{
			crc = _table[(crc ^ b) & 0xFF] ^ (crc >> 8);
		}
		return ~crc;
	}
}
