namespace PocketRackO.Engine
{
	/// <summary>   Describes closed interval.</summary>
	public class Interval 
	{
		/// <summary>   Minimum interval value.</summary>
		private int min;
		/// <summary>   Maximum interval value.</summary>
		private int max;

        /// <summary>
        /// Copy constructor, used wherever a strategy is duplicated, so that editing the copy
        /// leaves the source interval untouched.
        /// </summary>
        public Interval(Interval i)
        {
            min = i.min;
            max = i.max;
        }

		/// <summary>   Create new interval with specified parameters.</summary>
		/// <param name="min">  Minimum interval value.</param>
		/// <param name="max">  Maximum interval value.</param>
		public Interval(int min, int max)
		{
			this.min = min;
			this.max = max;
		}
		
		/// <summary>   Gets or sets the interval minimum.</summary>
		public int Min {
			get { return min; }
			set { min = value; }
		}

		/// <summary>   Gets or sets the interval maximum.</summary>
		public int Max {
			get { return max; }
			set { max = value; }
		}

		/// <summary>   Gets the interval length.</summary>
		public int Length
		{
			// Both ends are inclusive, so [3,3] has length 1 and [1,7] has length 7.
			get { return max - min + 1; }
		}

		/// <summary>   Checks number is in this interval.</summary>
		/// <param name="number">   Number for check.</param>
		/// <returns>   true if contains in this interval, false otherwise.</returns>
		public bool Contains(int number)
		{
			// Inclusive on both ends; two neighbouring intervals that share an edge value both
			// contain it.
			return number >= min && number <= max;
		}

		public override string ToString ()
		{
			return "[" + min + "," + max + "]";
		}
	}
}
