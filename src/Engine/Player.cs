/*
 * Holds one seat's ten-slot rack, its scores and its human flag, and passes every dealt or played
 * card on to an IntervalStrategy, which picks slots for computer play. Read-only properties
 * compute the facts that scoring and the Rack-O check use: the ascending run from slot 0, the
 * longest run of consecutive numbers, and whether the whole rack ascends. Save and Load write the
 * fields in a fixed order and finish with the strategy's own state.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace PocketRackO.Engine {
	public class Player {
		private bool isHuman;
		private int totalScore;
		private int lastRoundScore;
		private readonly Strategy strategy;
		private readonly int[] hand = new int[10];
		private int selected = -1;

		public Player(Memory memory, GameDifficulty difficulty) {
			strategy = new IntervalStrategy(memory, difficulty);
		}

		internal void Play(int number, int i) {
			hand[i] = number;
			strategy.Play(number, i);
		}

		public int CanPlay(int number, bool isDiscard) {
			// Passes 0 for a discard-pile card and 1 for a drawn card.
			return strategy.Evaluate(number, isDiscard ? 0 : 1);
		}

		public bool IsHuman {
			get { return isHuman; }
			set { isHuman = value; }
		}

		/// <summary>
		/// Counts from slot 0 while values do not drop, so it is always at least 1. For example, 3,
		/// 8, 12, 5, … gives 3.
		/// </summary>
		public int InRackoCount {
			get {
				int total = 1;
				for (int i = 0; i < hand.Length - 1; i++) {
					if (hand[i] > hand[i + 1]) {
						break;
					}
					total++;
				}
				return total;
			}
		}

		/// <summary>
		/// Collects runs where each card is exactly one more than the one before and the run spans
		/// at least three slots (j − i &gt; 1). The Interval holds slot indexes, not card values,
		/// and the first longest run wins. For example, 4, 5, 6 in slots 2–4 gives Interval(2, 4);
		/// null means no such run.
		/// </summary>
		public Interval PerfectInterval {
			get {
				List<Interval> intervals = new List<Interval>();
				for (int i = 0; i < 9; ) {
					int j = i;
					while (j < 9 && hand[j + 1] - hand[j] == 1) {
						j++;
					}
					if (j - i > 1) {
						intervals.Add(new Interval(i, j));
					}
					i = j + 1;
				}
				if (intervals.Count == 0) {
					return null;
				}
				int maxLength = 0;
				for (int i = 1; i < intervals.Count; i++) {
					if (intervals[i].Length > intervals[maxLength].Length) {
						maxLength = i;
					}
				}
				return intervals[maxLength];
			}
		}

		/// <summary>
		/// True when no slot is greater than the slot after it.
		/// </summary>
		public bool IsRackO {
			get {
				for (int i = 0; i < hand.Length - 1; i++) {
					if (hand[i] > hand[i + 1]) {
						return false;
					}
				}
				return true;
			}
		}

		public int this[int index] {
			get {
				if (index < 0 || index >= hand.Length) {
					throw new IndexOutOfRangeException();
				}
				return hand[index];
			}
			set {
				if (index < 0 || index >= hand.Length) {
					throw new IndexOutOfRangeException();
				}
				hand[index] = value;
			}
		}

		public int Selected {
			get { return selected; }
			set { selected = value; }
		}

		public int LastRoundScore {
			get { return lastRoundScore; }
			set { lastRoundScore = value; }
		}

		public int TotalScore {
			get { return totalScore; }
			set { totalScore = value; }
		}

		/// <summary>
		/// Copies the first ten values; a shorter array makes Array.Copy throw.
		/// </summary>
		public void InitializeHand(params int[] hand) {
			Array.Copy(hand, this.hand, 10);
			strategy.Initialize(hand);
		}

		#region Saving and Loading

		internal void Save(BinaryWriter w) {
			foreach (int card in hand) {
				w.Write(card);
			}
			w.Write(selected);
			w.Write(isHuman);
			w.Write(totalScore);
			w.Write(lastRoundScore);
			strategy.Save(w);
		}

		internal void Load(BinaryReader r) {
			for (int i = 0; i < hand.Length; i++) {
				hand[i] = r.ReadInt32();
			}
			selected = r.ReadInt32();
			isHuman = r.ReadBoolean();
			totalScore = r.ReadInt32();
			lastRoundScore = r.ReadInt32();
			strategy.Load(r);
		}

		#endregion Saving and Loading
	}
}
