namespace WellRandom
{
	/// <summary>
	/// WELL512 generator: integer arithmetic only, so every machine draws the same numbers from
	/// the same seed (the simulator's replays and server checks depend on it).
	/// </summary>
	public class Random
	{
		uint[] state = new uint[16];
		uint index;
		int seedValue;
		Simulator.Simulator simulator;

		public Random(int seed, Simulator.Simulator sim)
		{
			Seed(seed, sim);
		}

		/// <summary>
		/// Fills the state from the seed with a linear congruential step, so one seed always gives
		/// one sequence.
		/// </summary>
		public void Seed(int seed, Simulator.Simulator sim)
		{
			seedValue = seed;
			simulator = sim;
			uint s = (uint)seed;
			for (int i = 0; i < 16; i++)
			{
				s = s * 1812433253u + (uint)i + 1u;
				state[i] = s;
			}
			index = 0;
		}

		public int GetSeedValue()
		{
			return seedValue;
		}

		uint Next()
		{
			uint a, b, c, d;
			a = state[index];
			c = state[(index + 13) & 15];
			b = a ^ c ^ (a << 16) ^ (c << 15);
			c = state[(index + 9) & 15];
			c ^= (c >> 11);
			a = state[index] = b ^ c;
			d = a ^ ((a << 5) & 0xDA442D24u);
			index = (index + 15) & 15;
			a = state[index];
			state[index] = a ^ b ^ d ^ (a << 2) ^ (b << 18) ^ (c << 28);
			return state[index];
		}

		/// <summary>
		/// A number from min to max, both included (callers pass Count - 1 for the last index).
		/// </summary>
		public int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return min + (int)(Next() % (uint)(max - min + 1));
		}

		/// <summary>
		/// A number from min to max; drawn as a fixed 1/65536 step so the value is the same on
		/// every machine.
		/// </summary>
		public float Range(float min, float max)
		{
			if (max <= min)
				return min;
			return min + (max - min) * ((Next() & 0xFFFF) / 65535f);
		}
	}
}
