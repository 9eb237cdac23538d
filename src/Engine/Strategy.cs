/*
 * Chooses where a drawn card goes in a ten-slot hand by giving each slot a closed interval of card
 * values between 1 and memory.Max. A number that falls inside its slot's interval is locked and
 * the interval shrinks to that value. The free range between neighbouring locks is then split
 * again among the unlocked slots, and this repeats until no new number locks. Evaluate uses the
 * first matching interval; otherwise, on harder levels, it simulates Play on a copy for each slot
 * and keeps the heaviest result; otherwise it places the card beside a locked neighbour.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;

namespace PocketRackO.Engine
{
	public abstract class Strategy
	{
		/// <summary>
		/// Returned by Evaluate and getIntervalLevel0 when no slot is chosen.
		/// </summary>
		public const int NOPLAY = -1;
		
		/// <summary>
		/// Clone and the trial copies built by weight pass this same Memory instance on, so all of
		/// them read one shared state.
		/// </summary>
		protected Memory memory;
		
		public Strategy (Memory memory)
		{
			this.memory = memory;
		}

		/// <summary>
		/// Recomputed on every read, so each call to Evaluate scores the hand as it is now.
		/// </summary>
		public float Weight {
			get { return calculateWeight(); }
		}

		protected abstract float calculateWeight ();
		public abstract void Initialize (params int[] hand);
		public abstract int Evaluate(int number, int level);
		public abstract Strategy Clone();
		public abstract void Play (int number, int i);
		
		internal abstract void Save (BinaryWriter w);
		internal abstract void Load (BinaryReader r);
	}
	
	public class IntervalStrategy : Strategy
	{		
		const float lockedNumbersCountWeight = 1000;
		const float scoreWeight = 1;
		const float perfectRunWeight = 5;
		const float minIntervalWeight = 10;
		const float avgIntervalWeight = 10;
		const float minIntervalProbWeight = 5;
		const float avgIntervalProbWeight = 5;

        private readonly GameDifficulty difficulty; 

        /*
		 * Intervals[i] may be to many and buggy if hand[i] is locked.
		 * Use hand[i] and recalculateIntervals method before use it.
		 */
		Interval[] intervals = new Interval[10];
		
		/*
		 * Hand satisfies hand[i] < hand[i+1]
		 */
		Number[] hand = new Number[10];
		
		/// <summary>
		/// Intervals start as the even split; the hand slots stay null until Initialize,
		/// InitializeHand or Load fills them.
		/// </summary>
		public IntervalStrategy (Memory memory, GameDifficulty difficulty) : base(memory)
		{
			this.difficulty = difficulty;
			InitializeIntervals();
		}
		
		public override void Initialize (params int[] hand)
		{
			InitializeHand(hand, true);
		}
		
		/// <summary>
		/// When initializeIntervals is false, the current intervals are kept and no number is
		/// locked here.
		/// </summary>
		public void InitializeHand (int[] hand, bool initializeIntervals) {
			
			if (hand.Length == 0 || hand.Length > 10) {
				throw new ArgumentException("Wrong hand: " + hand);
			}
			for (int i = 0; i < 10; i++) {
				this.hand[i] = new Number(hand[i]);
			}

			if (initializeIntervals) {
				InitializeIntervals();
				
				RecalculateIntervals();
			}
		}
		
		void InitializeIntervals () {
			// Spreads 1..memory.Max over ten slots, and the first slots take one extra value each
			// from the remainder. With Max 63: length 6, remainder 3, giving [1,7], [7,14],
			// [14,21], [21,27], and so on. Every interval but the first starts one below, on the
			// previous interval's top value, so neighbours share an endpoint.
			int length = memory.Max / 10;
			int complementLength = memory.Max - 10*length; //Before min = 1 -> max = 1 + length - 1 = length 
			int min = 1;
			for (int i = 0; i < 10; i++) {
				intervals[i] = new Interval(min==1 ? 1 : min - 1, min + length - 1);
				min += length;
				if (complementLength-- > 0) {
					intervals[i].Max += 1;
					min ++;
				}
			}			
		}
		
		/*
		 * Unify intervals for hand[i] == numbers
		 */
		public void RecalculateIntervals () {
			bool somethingLocked = false;
			
			for(int i = 0; i < 10; i++) {				
				Interval interval = intervals[i];
				Number number = hand[i];
				// Already-locked slots also match here, because their interval is [v,v]; only a
				// slot that was unlocked sets somethingLocked, which makes the recursion stop once
				// a pass locks nothing new.
				if (interval.Contains(number.Value)) {
					somethingLocked = !number.IsLocked ? true : somethingLocked;
					interval.Min = interval.Max = number.Value;
					number.IsLocked = true;
				}
			}
			
			if (somethingLocked) {
				recalculateIntervalsByLocks ();
				RecalculateIntervals ();
			}
		}
		
		/// <summary>
		/// Passes each pair of consecutive locks to recalculateIntervals. Index -1 stands for the
		/// low end and 10 for the high end, so the slots before the first lock and after the last
		/// lock are also redistributed.
		/// </summary>
		public void recalculateIntervalsByLocks () {
			// (-1) - bounds
			int lockIndex = -1;
			int i = 0;
			while(i!=10) {
				if (hand[i].IsLocked) {
					recalculateIntervals(lockIndex, i);
					lockIndex = i;
				}
				i++;
			} 
			if (lockIndex < 9)
				recalculateIntervals(lockIndex, 10);
		}
        
		/// <summary>
		/// Divides the values strictly between the locked numbers hand[x] and hand[y] among slots
		/// x+1..y-1. For example, x=2 holding 20 and y=5 holding 35 give 2 slots over 21..34, r=14,
		/// length 7, which yields [20,27] and [27,34].
		/// </summary>
		private void recalculateIntervals (int x, int y) {
			// there is no numbers between x and y; nothing to recalc.
			if (y - x < 2) {
				return;
			}

			/* 	x-|unlock|-bound  |----(x+1)--(y-1)----| |unlock|-bound-y
			 * 	  \____________/     \____________________/ 		  
			 * 		interval1         interval2-interval11		 
			 */
			
			int intervalsCount = x == -1 ? y : y - x - 1;
			int min = x == -1 ? 1 : hand[x].Value+1;
			int max = y == 10 ? memory.Max : hand[y].Value-1;
			int r = max - min + 1;
			int length = r / intervalsCount;
			int complementLength = r - intervalsCount * length;
			int ind = x==-1 ? 0 : x+1;
			while(intervalsCount-- != 0) {
				intervals[ind].Min = (min==1 ? 1 : min-1);
				intervals[ind].Max = min + length - 1;
				min += length;
				if (complementLength-- > 0) {
					intervals[ind].Max += 1;
					min ++;
				}
				ind++;
			}			
		}
		
		/// <summary>
		/// Each locked card adds 1000, so the lock count outweighs every other term. EASY scores
		/// locks only; NORMAL adds round score, perfect run and smallest interval; harder levels
		/// add averages and availability ratios.
		/// </summary>
		protected override float calculateWeight() {
			float weight = 0;
			weight += lockedNumbersCountWeight * LockedNumbersCount;

            if (difficulty != GameDifficulty.EASY)
            {
                // A Player built from the current hand values provides the round score and the
                // perfect run.
                Player player = new Player(memory, difficulty);
                player.InitializeHand(Hand);
                weight += scoreWeight * getScore(player);
                weight += perfectRunWeight * getPerfectRun(player);

                int minInterval = MinInterval;
                // A MinInterval of 0 makes the whole weight -1. The -1 that MinInterval gives when
                // every slot is locked fails the next check and adds nothing.
                if (minInterval == 0) // imposible interval for one number
                    return -1;

                if (minInterval > 0) {
                    weight += minIntervalWeight * minInterval;
                }

                if (difficulty != GameDifficulty.NORMAL)
                {
                    weight += avgIntervalWeight * AvgInterval;

                    float minProb = MinIntervalProb;
                    // A free slot with a ratio of 0 also makes the weight -1.
                    if (minProb == 0)
                        return -1;

                    weight += minIntervalProbWeight * minProb;
                    weight += avgIntervalProbWeight * AvgIntervalProb;
                }

            }
			return weight;
		}
		
		/// <summary>
		/// Is false when a locked value is smaller than the locked value before it; unlocked slots
		/// are ignored.
		/// </summary>
		public bool IsCorrect {
			get {
				int lastLocked = -1;
				for(int i = 0; i < hand.Length; i++) {
					if (hand[i].IsLocked) {
						if (lastLocked > 0 && lastLocked > hand[i].Value) {
							return false;
						}
						lastLocked = hand[i].Value;
					} 
				}
				return true;
			}
		}
		
		private float AvgInterval {
			get {
				float avgInterval = 0;
				// Includes locked slots, whose intervals have length 1.
				foreach (Interval i in intervals) {
					avgInterval += i.Length;
				}
				return avgInterval/10.0f;
			}
		}
		
		private float AvgIntervalProb {
			get {
				float avgProb = 0;
				float notLocked = 0;
				
				int i = 0;
				while(i < 10) {
					if (!hand[i].IsLocked) {
						Interval interval = intervals[i];
						avgProb += 1.0f * memory.Available(interval) / interval.Length;
						notLocked++;
					}  
					i++;
				}
				// As in MinIntervalProb, a hand with no free slot reports the best possible ratio.
				return notLocked == 0 ? 1 : avgProb/notLocked;
			}				
		}

		/// <summary>
		/// Smallest interval length among unlocked slots, found by starting at the first unlocked
		/// slot; it is -1 when all ten are locked.
		/// </summary>
		public int MinInterval {
			get {
				int i = 0;
				while (i < 10) {
					if (!hand[i].IsLocked) {
						int min = intervals[i].Length;
						int j = i + 1;
						while (j < 10) {
							if (!hand[j].IsLocked && intervals[j].Length < min) {
								min = intervals[j].Length;
							}
							j++;
						}
						return min;
					}
					i++;
				}
				return -1;
			}
		}

		public float MinIntervalProb {
			get {
				// Starts at 1, so the result never exceeds 1 and is 1 when no slot is free.
				float minprob = 1;
				for (int i = 0; i < 10; i++) {
					if (!hand[i].IsLocked) {
						Interval interval = intervals[i];
						float prob = 1.0f * memory.Available(interval) / interval.Length;
						if (prob < minprob) {
							minprob = prob;
						}						
					}
				}
				return minprob;
			}
		}
		
		public Interval this[int index] {
			get {
				return intervals[index];
			}
			set {
				intervals[index] = value;
			}
		}
		
		public int[] Hand {
			get {
				// A fresh array of values; changing it does not touch the strategy.
				int[] result = new int[10];
				for (int i = 0; i < 10; i++) {
					result[i] = hand[i].Value;
				}
				return result;
			}
		}
		
		public Number GetHand(int index) {
			return hand[index];
		}

		private static int getPerfectRun(Player p) {
			Interval interval = p.PerfectInterval;
			if (interval == null) {
				return 0;
			}
			return interval.Length;
		}

		private static int getScore(Player p) {
			return Game.calculateRoundScore (p, null);
		}
		
		public int LockedNumbersCount {
			get {
				int count = 0;
				foreach (Number number in hand) {
					if (number.IsLocked) {
						count++;
					}
				}
				return count;
			}
		}

		/*
		 * IntervalLevel0 simply returns number of interval containing <number>
		 * Doesn't take care about weight and any game logic.
		 */
		private int getIntervalLevel0(int number) {
			// Returns the lowest matching slot, so a value shared by two neighbouring intervals
			// goes to the lower slot, and a value equal to a locked number returns that number's
			// slot.
			for (int i = 0; i < 10; i ++) {
				Interval interval = intervals[i];
				if (interval.Contains(number)) {
					return i;
				}
			}
			return NOPLAY;
		}

		/* Evaluate better place in hand to put number for current strategy
		 * 
		 * Always tries to put <number> into suitable interval an "fits" into current
		 * strategy.
		 * When number doesn't fits into any interval (for level > 0) it's considered
		 * display allokation weight and place number in largest holes in hand[i] allokation.
		 * If kind of number -- placed nowhere tries to put it near locked numbers.
		 */
		public override int Evaluate (int number, int level)
		{
			// The current weight is the score that any trial placement must strictly beat.
			float weight = Weight;
			
			int interval_index = getIntervalLevel0(number);
			if (interval_index != NOPLAY) {
				return interval_index;
			}
			
			if (level > 0 && difficulty != GameDifficulty.EASY) {
				int bestIndex = NOPLAY;
				// Each slot is tried on a copy through weight, and the slot with the highest
				// result above the baseline wins; on a tie the earlier slot is kept.
				for (int i = 0; i < 10; i++) {
					/* NOTE: This has recursive inside */
					float w = this.weight(i, number);
					if (w > weight) {
						bestIndex = i;
						weight = w;
					}
				}

				if (bestIndex != NOPLAY) {
					return bestIndex;
				}
			}
			
			/* If we have any locked numbers -- return them */
			if (level > 0 || LockedNumbersCount == 10) {
				// Scans from slot 0 for a locked value one below or above the number. For example,
				// number 15 with a locked 14 in slot 3 returns slot 4, and with a locked 16 in
				// slot 3 it returns slot 2.
				for (int i = 0; i < 10; i++) {
					if (hand[i].IsLocked) {
						int diff = number - hand[i].Value;
						if (diff == 1 && i < 9) {
							return i + 1;
						}
						if (diff == -1 && i > 0) {
							return i - 1;
						}
					}
				}
			}

			return NOPLAY;
		}

		private float weight (int index, int number) {
			
			// The copy receives new Number and Interval objects, so Play on it leaves this hand
			// unchanged.
			IntervalStrategy s = new IntervalStrategy(memory, difficulty);
			for (int i = 0; i < 10; i++) {
				s.hand[i] = new Number(hand[i]);
				s.intervals[i] = new Interval(intervals[i]);
			}
			s.Play(number, index);
			
			// Gives 0 when the placement breaks the ascending order of locked numbers.
			if (!s.IsCorrect) {
				return 0;
			}
			
			return s.Weight;
		}
			
		public override void Play (int number, int i) {
			
			// The order matters here. The played slot is collapsed first, then the ranges around
			// all locks are split again, and then RecalculateIntervals locks any numbers that now
			// lie inside their new intervals.
			hand[i] = new Number(number);
			hand[i].IsLocked = true;
			intervals[i].Min = intervals[i].Max = number;
			
			recalculateIntervalsByLocks ();

            RecalculateIntervals();
        }
		
		public override Strategy Clone ()
		{
			IntervalStrategy newobj = new IntervalStrategy(memory, difficulty);

			newobj.hand = new Number[10];
			newobj.intervals = new Interval[10];
			for (int i = 0; i < 10; i++) {
				// Copies each object and keeps null slots as null, so Clone also works before a
				// hand is set.
				newobj.hand[i] = hand[i] == null ? null : new Number(hand[i]);
				newobj.intervals[i] = intervals[i] == null ? null : new Interval(intervals[i]);
			}
			return newobj;
		}
			
		public override string ToString ()
		{
			StringBuilder s = new StringBuilder();

			// Prints slot 9 first, one line per slot, with "+" after a locked value.
			for (int i = 9; i >= 0; i--) {
				Number n = hand[i];
				Interval inter = intervals[i];
				s.Append("[").Append(inter.Min).Append(",").Append(inter.Max).Append("]");
				s.Append(" -> ").Append(n.Value);
				if (n.IsLocked) {
					s.Append("+");
				}
				s.Append("\r\n");
			}
			return s.ToString();
		}
		
		/// <summary>
		/// Writes ten interval Min/Max pairs, then ten value/lock pairs; Load must read them back
		/// in this exact order.
		/// </summary>
		internal override void Save (BinaryWriter w)
		{
			foreach (Interval i in intervals) {
				w.Write(i.Min);
				w.Write(i.Max);
			}
			
			foreach (Number n in hand) {
				w.Write(n.Value);
				w.Write(n.IsLocked);
			}
		}
		
		
		internal override void Load (BinaryReader r)
		{
			for (int i = 0; i < intervals.Length; i++) {
				intervals[i] = new Interval(r.ReadInt32(), r.ReadInt32());
			}
			
			for (int i = 0; i < hand.Length; i++) {
				hand[i] = new Number(r.ReadInt32());
				hand[i].IsLocked = r.ReadBoolean();
			}
		}
				
		public class Number
		{
			readonly int value;
			bool locked;

			public Number (Number n)
			{
				value = n.value;
				locked = n.locked;
			}
			
			public Number (int value)
			{
				this.value = value;
				locked = false;
			}
			
			public int Value {
				get {
					return value;
				}
			}

			public bool IsLocked {
				get {
					return locked;
				}
				set {
					locked = value;
				}
			}

			public override string ToString ()
			{
				return value + (IsLocked ? "+" : "");
			}
		}
	}
}
