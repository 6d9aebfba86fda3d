/// <summary>
/// The game's random numbers: a Mersenne Twister (MT19937) seeded from the clock.
/// </summary>
public static class MT19937
{
	private static readonly uint[] _mt = new uint[624];
	private static int _index = 625;

	private static void Seed(uint seed)
	{
		_mt[0] = seed;
		for (int i = 1; i < 624; ++i)
		{
			_mt[i] = (uint)(1812433253 * (_mt[i - 1] ^ (_mt[i - 1] >> 30)) + i);
		}
		_index = 624;
	}

	private static uint Next()
	{
		if (_index > 624)
		{
			Seed((uint)System.DateTime.UtcNow.Ticks);
		}
		if (_index == 624)
		{
			for (int i = 0; i < 624; ++i)
			{
				uint y = (_mt[i] & 0x80000000) | (_mt[(i + 1) % 624] & 0x7fffffff);
				_mt[i] = _mt[(i + 397) % 624] ^ (y >> 1) ^ ((0 != (y & 1)) ? 0x9908b0df : 0);
			}
			_index = 0;
		}
		uint x = _mt[_index++];
		x ^= x >> 11;
		x ^= (x << 7) & 0x9d2c5680;
		x ^= (x << 15) & 0xefc60000;
		return x ^ (x >> 18);
	}

	/// <summary>
	/// An int from min up to, not including, max; min when the range is empty.
	/// </summary>
	public static int Range(int min, int max)
	{
		return (max <= min) ? min : min + (int)(Next() % (uint)(max - min));
	}

	/// <summary>
	/// A float from min to max.
	/// </summary>
	public static float Range(float min, float max)
	{
		return min + (max - min) * (Next() / (float)uint.MaxValue);
	}
}
