/*
 * Hands out integers from a fixed range in shuffled order. IntRandom fills itself with begin,
 * begin+step and so on up to end, shuffles, and Next walks the list, calling Init again once every
 * entry is used. Random keeps one 1–100 sequence per critical key, created on first request, plus
 * 1–10000 sequences for the arm box and the helper.
 */
using System;

using Core.Utils;

namespace App.Manager
{
	public class IntRandom : ShuffleList<int>
	{
		protected int key;
		protected int pos;
		protected int begin, end, step;

		public IntRandom (int key)
		{
			this.key = key;
		}

		public IntRandom (int begin, int end, int step = 1)
		{
			Init (begin, end, step);
		}

		public void Init (int begin, int end, int step = 1)
		{
			this.begin = begin;
			this.end = end;
			this.step = step;
			// Example: Init(1, 10, 3) adds 1, 4, 7 and 10; end is included only when a step lands
			// on it.
			for (int i = begin; i <= end; i += step) {
				Add (i);
			}

			Shuffle ();
			pos = 0;
		}

		public int Pos {
			get {
				return pos;
			}
		}

		public int Next {
			get {
				if (pos == Count) {
					Init (begin, end, step);
				}
				return this [pos++];
			}
		}

		public int GetValue (int pos)
		{
			if (pos >= Count)
				throw new Exception ("__out_of_range");
			return this [pos];
		}
	}

	public class IntRandomMap : System.Collections.Generic.Dictionary<int, IntRandom>
	{
		public IntRandomMap ()
		{
		}
	}

	public class Random
	{


		protected IntRandomMap criticalMap = new IntRandomMap ();
		protected IntRandom armBox = new IntRandom (1, 10000, 1);

		public Random ()
		{

		}

		public IntRandom GetCritical (int key)
		{
			if (criticalMap.ContainsKey (key) == false) {
				// The key constructor leaves the list empty, so Init must follow before Next is
				// read.
				criticalMap [key] = new IntRandom (key);
				criticalMap [key].Init (1, 100, 1);
			}
			IntRandom rnd = criticalMap [key];
			return rnd;
		}

		public int ArmBox {
			get {
				return armBox.Next;
			}

		}

		public class CHelper
		{
			public IntRandom Open = new IntRandom (1, 10000, 1);
			public IntRandom Diamond = new IntRandom (1, 10000, 1);

			public CHelper ()
			{
			}

		}

		protected CHelper helper = new CHelper ();

		public CHelper Helper {
			get {
				return helper;
			}
		}
	}
}
