/*
 * Runs one card game: it builds a shuffled deck numbered 1 to Max, deals ten cards to each seat,
 * and keeps a draw pile and a discard pile whose top card is the list's First node. NextTurn
 * advances the seat and plays computer seats right away, recursing until it reaches a human seat
 * or a computer calls Rack-O. A human move sets DrawSelected or DiscardSelected and then calls
 * MoveSelectedToIndex, or rejects the drawn card by setting DiscardSelected. CallRackO scores the
 * round and ends the game once a total reaches 500. Events report each step to the UI, and Save
 * and Load keep the state in a fixed binary order.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace PocketRackO.Engine {
	/// <summary>
	/// Passes itself to every Player as the Memory its strategy is built on.
	/// </summary>
	public class Game : Memory {
		public delegate void PlayerDelegate(Player player);
		public delegate void GameDelegate();
		public delegate void PlayerMoveDelegate(Player player, int index);

		/// <summary>
		/// Backing delegates for the events below; each is checked for null before it is raised.
		/// </summary>
		private PlayerDelegate onRackO;
		private PlayerDelegate onGameEnd;
		private GameDelegate onNextRound;
		private GameDelegate onSelectCard;
		private GameDelegate onShuffle;
		private PlayerMoveDelegate onPlayDrop;
		private PlayerMoveDelegate onPlayDiscard;
		private PlayerMoveDelegate onPlayDraw;

		private readonly GameDifficulty difficulty;
		private readonly bool obligatoryPerfectRun;
		private readonly bool partnership;
		private readonly Player[] players;
		/// <summary>
		/// Set only when a human hand qualifies, so the UI can offer the call; CallRackO clears it.
		/// </summary>
		private bool isRacko;
		/// <summary>
		/// Both piles keep their top card at First, so play uses First and RemoveFirst/AddFirst.
		/// </summary>
		private LinkedList<int> drawPile;
		private LinkedList<int> discardPile;
		/// <summary>
		/// Deck size grows by ten per extra player: 2 players give 40, 3 give 50 and 4 give 60.
		/// </summary>
		private readonly int max;
		private bool stopped;
		private bool finished;
		/// <summary>
		/// Set once a round has been scored; after that checkFinished makes every card move throw
		/// until StartGame clears it.
		/// </summary>
		private bool endTurn;
		private bool drawSelected;
		private bool discardSelected;
		private readonly Random rand = new Random();

		/// <summary>
		/// Each accessor is synchronized, so adding or removing a handler locks on this Game
		/// instance.
		/// </summary>
		public event PlayerDelegate OnRackO {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onRackO += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onRackO -= value; }
		}
		public event PlayerDelegate OnGameEnd {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onGameEnd += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onGameEnd -= value; }
		}
		public event GameDelegate OnNextRound {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onNextRound += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onNextRound -= value; }
		}
		public event GameDelegate OnSelectCard {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onSelectCard += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onSelectCard -= value; }
		}
		public event GameDelegate OnShuffle {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onShuffle += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onShuffle -= value; }
		}
		public event PlayerMoveDelegate OnPlayDrop {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onPlayDrop += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onPlayDrop -= value; }
		}
		public event PlayerMoveDelegate OnPlayDiscard {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onPlayDiscard += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onPlayDiscard -= value; }
		}
		public event PlayerMoveDelegate OnPlayDraw {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onPlayDraw += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onPlayDraw -= value; }
		}

		/// <summary>
		/// -1 means no turn has been taken yet. StartGame does not reset it, so a following round
		/// starts with the seat after the one that played last.
		/// </summary>
		private int turnPlayerIndex = -1;
		/// <summary>
		/// Index of the seat whose Rack-O scored the current round, or -1 before any call.
		/// </summary>
		private int turnWinPlayerIndex = -1;

		public const int NO_CARD = -1;

		/// <summary>
		/// Throws for fewer than 2 or more than 4 players. Only seat 0 is made human here, and
		/// HumanPlayer relies on that seat.
		/// </summary>
		public Game(int numPlayers, GameDifficulty difficulty, bool obligatoryPerfectRun, bool partnership) {
			if (numPlayers < 2 || numPlayers > 4) {
				throw new ArgumentOutOfRangeException("2-4 players only");
			}
			this.difficulty = difficulty;
			this.obligatoryPerfectRun = obligatoryPerfectRun;
			this.partnership = partnership;
			max = 40 + (10 * (numPlayers - 2));
			players = new Player[numPlayers];
			for (int i = 0; i < players.Length; i++) {
				players[i] = new Player(this, difficulty);
				if (i == 0) {
					players[i].IsHuman = true;
				}
			}
		}

		public int NumPlayers {
			get { return players.Length; }
		}

		public bool IsPartnership {
			get { return partnership; }
		}

		public bool IsEndTurn {
			get { return endTurn; }
		}

		public bool IsFinished {
			get { return finished; }
		}

		/// <summary>
		/// Setting true clears a discard selection; setting false leaves it as it was.
		/// </summary>
		public bool DrawSelected {
			get { return drawSelected; }
			set {
				drawSelected = value;
				if (drawSelected) {
					discardSelected = false;
				}
			}
		}

		/// <summary>
		/// When a drawn card is already selected, any assignment, true or false, puts that card on
		/// the discard pile and clears both selections, which rejects the draw. Otherwise the value
		/// is simply stored.
		/// </summary>
		public bool DiscardSelected {
			get { return discardSelected; }
			set {
				if (drawSelected) {
					MoveFromDrawToDiscard();
					drawSelected = false;
					discardSelected = false;
				} else {
					discardSelected = value;
				}
			}
		}

		public int Max {
			get { return max; }
		}

		/// <summary>
		/// Starts from the interval's Length and subtracts each discard-pile card it contains; for
		/// example, length 5 with two of those cards discarded gives 3. The discard pile exists
		/// only after StartGame or Load.
		/// </summary>
		public int Available(Interval interval) {
			int total = interval.Length;
			foreach (int card in discardPile) {
				if (interval.Contains(card)) {
					total--;
				}
			}
			return total;
		}

		/// <summary>
		/// Deals a new round: every player gets ten cards from the top, one card starts the discard
		/// pile, and 19 cards are always left to draw (for 3 players: 50 − 30 − 1).
		/// </summary>
		public void StartGame() {
			drawPile = new LinkedList<int>();
			List<int> deck = new List<int>();
			for (int i = 0; i < max; i++) {
				deck.Add(i + 1);
			}
			// Removing a random remaining card each time puts the cards in a random order.
			while (deck.Count > 0) {
				int card = rand.Next(deck.Count);
				drawPile.AddLast(deck[card]);
				deck.RemoveAt(card);
			}
			for (int i = 0; i < players.Length; i++) {
				int[] hand = new int[10];
				for (int j = 0; j < 10; j++) {
					hand[j] = drawPile.First.Value;
					drawPile.RemoveFirst();
				}
				players[i].InitializeHand(hand);
			}
			discardPile = new LinkedList<int>();
			// Turns over the next card to start the discard pile, so DiscardPileTop is never
			// NO_CARD when play begins.
			discardPile.AddFirst(drawPile.First.Value);
			drawPile.RemoveFirst();
			endTurn = false;
			isRacko = false;
			turnWinPlayerIndex = -1;
			NextTurn();
		}

		/// <summary>
		/// Clears only last-round scores; total scores carry over into the new round.
		/// </summary>
		public void ContinueGame() {
			foreach (Player p in players) {
				p.LastRoundScore = 0;
			}
			StartGame();
		}

		/// <summary>
		/// Handlers receive null for a tie and the leading player otherwise.
		/// </summary>
		public void EndGame(Player p, bool isTie) {
			finished = true;
			if (onGameEnd != null) {
				onGameEnd(isTie ? null : p);
			}
		}

		public void ExitGame() {
			stopped = true;
		}

		public bool IsStopped {
			get { return stopped; }
		}

		public bool IsRacko {
			get { return isRacko; }
			set { isRacko = value; }
		}

		public Player TurnWinPlayer {
			get {
				if (turnWinPlayerIndex != -1) {
					return players[turnWinPlayerIndex];
				}
				return null;
			}
		}

		/// <summary>
		/// Does nothing unless the hand passes checkRacko. Every seat is scored with p as the
		/// winner, totals are updated, onRackO is raised and then the 500-point game end is
		/// checked.
		/// </summary>
		public void CallRackO(Player p) {
			if (checkRacko(p)) {
				isRacko = false;
				endTurn = true;
				for (int i = 0; i < players.Length; i++) {
					players[i].LastRoundScore = calculateRoundScore(players[i], p);
				}
				// Partnership scoring uses seats 2 and 3, so it needs four players. Partners share
				// one total: if seats 0 and 2 had 100 and score 30 and 15 this round, both end
				// with 145.
				if (partnership) {
					players[0].TotalScore += players[0].LastRoundScore + players[2].LastRoundScore;
					players[2].TotalScore = players[0].TotalScore;
					players[1].TotalScore += players[1].LastRoundScore + players[3].LastRoundScore;
					players[3].TotalScore = players[1].TotalScore;
				} else {
					foreach (Player player in players) {
						player.TotalScore += player.LastRoundScore;
					}
				}
				for (int i = 0; i < players.Length; i++) {
					if (ReferenceEquals(p, players[i])) {
						turnWinPlayerIndex = i;
						break;
					}
				}
				if (onRackO != null) {
					onRackO(p);
				}
				// Looks for the highest total of 500 or more. A later higher total clears the tie
				// flag, and an equal total sets it.
				bool tie = false;
				Player maxPlayer = null;
				foreach (Player player in players) {
					if (player.TotalScore >= 500) {
						if (maxPlayer == null) {
							maxPlayer = player;
						} else if (player.TotalScore > maxPlayer.TotalScore) {
							maxPlayer = player;
							tie = false;
						} else if (player.TotalScore == maxPlayer.TotalScore) {
							// Equal totals count as a tie only between players who are not
							// partners. For example, seats 0 and 2 both at 520 in a partnership
							// game are one team, not a tie.
							if ((!IsPartnership) ||
							    !((ReferenceEquals(maxPlayer, players[0]) && ReferenceEquals(player, players[2])) || 
							     (ReferenceEquals(maxPlayer, players[2]) && ReferenceEquals(player, players[0])) ||
							     (ReferenceEquals(maxPlayer, players[1]) && ReferenceEquals(player, players[3])) ||
							     (ReferenceEquals(maxPlayer, players[3]) && ReferenceEquals(player, players[1])))) {
								tie = true;
							}
						}
					}
				}
				if (maxPlayer != null) {
					EndGame(maxPlayer, tie);
				}
			}
		}

		/// <summary>
		/// Each player gets 5 points per card in the ascending run that starts at slot 0. The
		/// winner also gets 25, plus a bonus by the Length of PerfectInterval: 3 → 50, 4 → 100, 5 →
		/// 200, longer → 400. For example, a winner whose whole rack ascends and whose run has
		/// Length 4 gets 50 + 25 + 100 = 175.
		/// </summary>
		public static int calculateRoundScore(Player p, Player winPlayer) {
			int total = 0;
			total += 5 * p.InRackoCount;
			if (ReferenceEquals(p, winPlayer)) {
				total += 25;
				Interval perfect = p.PerfectInterval;
				if (perfect != null) {
					switch (perfect.Length) {
						case 3:
							total += 50;
							break;
						case 4:
							total += 100;
							break;
						case 5:
							total += 200;
							break;
						default:
							total += 400;
							break;
					}
				}
			}
			return total;
		}

		/// <summary>
		/// Clears both selections and refills the draw pile first, because computerTurn reads the
		/// draw-pile top. It then moves the seat forward and wraps past the last player to 0.
		/// </summary>
		public void NextTurn() {
			drawSelected = false;
			discardSelected = false;
			checkShuffle();
			if (turnPlayerIndex  < 0) {
				turnPlayerIndex = 0;
			} else {
				turnPlayerIndex++;
				if (turnPlayerIndex >= NumPlayers) {
					turnPlayerIndex = 0;
				}
			}
			if (onNextRound != null) {
				onNextRound();
			}
			// Computer seats play at once. If the hand is then a Rack-O the round is scored;
			// otherwise the next seat gets its turn through recursion.
			if (!TurnPlayer.IsHuman) {
				computerTurn();
				if (checkRacko(TurnPlayer)) {
					CallRackO(TurnPlayer);
				} else {
					NextTurn();
				}
			}
		}

		/// <summary>
		/// With two players and the obligatory-perfect-run option, an ascending rack counts only if
		/// it also holds a perfect run.
		/// </summary>
		private bool checkRacko(Player p) {
			if (NumPlayers == 2 && obligatoryPerfectRun) {
				return p.IsRackO && p.PerfectInterval != null;
			} else {
				return p.IsRackO;
			}
		}

		/// <summary>
		/// When the draw pile is empty, the discard cards are moved over one at a time with
		/// AddFirst, which reverses their order: discard [a, b, c] becomes draw [c, b, a]. Then c
		/// is turned back onto the discard pile, so the draw pile becomes [b, a].
		/// </summary>
		private void checkShuffle() {
			if (drawPile.Count == 0) {
				while (discardPile.Count > 0) {
					drawPile.AddFirst(discardPile.First.Value);
					discardPile.RemoveFirst();
				}
				discardPile.AddFirst(drawPile.First.Value);
				drawPile.RemoveFirst();
				if (onShuffle != null) {
					onShuffle();
				}
			}
		}

		/// <summary>
		/// The strategy is asked about the discard top first. If it gives no slot, the draw top is
		/// selected and asked about; if that also gets no slot, the drawn card is dropped onto the
		/// discard pile.
		/// </summary>
		private void computerTurn() {
			int discardCard = discardPile.First.Value;
			int i = TurnPlayer.CanPlay(discardCard, true);
			if (i != NO_CARD) {
				DiscardSelected = true;
				if (onSelectCard != null) {
					onSelectCard();
				}
				MoveSelectedToIndex(i);
				if (onPlayDiscard != null) {
					onPlayDiscard(TurnPlayer, i);
				}
			} else {
				int drawCard = drawPile.First.Value;
				DrawSelected = true;
				if (onSelectCard != null) {
					onSelectCard();
				}
				i = TurnPlayer.CanPlay(drawCard, false);
				if (i != NO_CARD) {
					MoveSelectedToIndex(i);
					if (onPlayDraw != null) {
						onPlayDraw(TurnPlayer, i);
					}
				} else {
					// Clears the flag directly; going through DiscardSelected here would move the
					// card a second time.
					drawSelected = false;
					MoveFromDrawToDiscard();
					if (onPlayDrop != null) {
						onPlayDrop(TurnPlayer, NO_CARD);
					}
				}
			}
		}

		public Player HumanPlayer {
			get { return players[0]; }
		}

		public Player this[int index] {
			get { return players[index]; }
		}

		public int TurnPlayerIndex {
			get { return turnPlayerIndex; }
		}

		public int TurnWinPlayerIndex {
			get { return turnWinPlayerIndex; }
		}

		public Player TurnPlayer {
			get {
				if (turnPlayerIndex < 0) {
					return null;
				}
				return players[turnPlayerIndex];
			}
		}

		public int DrawPileCount {
			get { return drawPile.Count; }
		}

		public int DrawPileTop {
			get {
				if (drawPile.Count > 0) {
					return drawPile.First.Value;
				} else {
					return NO_CARD;
				}
			}
		}

		public int DiscardPileCount {
			get { return discardPile.Count; }
		}

		public int DiscardPileTop {
			get {
				if (discardPile.Count > 0) {
					return discardPile.First.Value;
				} else {
					return NO_CARD;
				}
			}
		}

		public void MoveSelectedToIndex(int i) {
			moveSelectedToIndex(TurnPlayer, i);
		}

		/// <summary>
		/// Throws after the round has been scored or for a slot outside 0–9. The chosen card
		/// replaces slot i and the replaced card becomes the discard top. For example, slot 3
		/// holding 17 with discard top 22 leaves 22 in slot 3 and 17 on the discard pile. With
		/// nothing selected, only the Rack-O check runs.
		/// </summary>
		private void moveSelectedToIndex(Player p, int i) {
			checkFinished();
			if (i < 0 || i > 9) {
				throw new IndexOutOfRangeException("Index must be in [0,9]: " + i);
			}
			// A drawn card leaves the draw pile; a discard card is swapped in place, so the
			// discard pile keeps the same count.
			if (drawSelected) {
				int other = p[i];
				p.Play(DrawPileTop, i);
				drawPile.RemoveFirst();
				discardPile.AddFirst(other);
				drawSelected = false;
			} else if (discardSelected) {
				int other = p[i];
				p.Play(DiscardPileTop, i);
				discardPile.RemoveFirst();
				discardPile.AddFirst(other);
				discardSelected = false;
			}
			doCheckRacko(p);
		}

		/// <summary>
		/// Moves the draw top onto the discard pile without changing any hand.
		/// </summary>
		private void MoveFromDrawToDiscard() {
			checkFinished();
			int other = DrawPileTop;
			drawPile.RemoveFirst();
			discardPile.AddFirst(other);
			doCheckRacko(TurnPlayer);
		}

		/// <summary>
		/// For a human hand this sets isRacko and raises onRackO before scoring. CallRackO raises
		/// it again after scoring with isRacko false, so handlers can tell the two calls apart
		/// through IsRacko.
		/// </summary>
		private void doCheckRacko(Player p) {
			if (checkRacko(p)) {
				if (p.IsHuman) {
					isRacko = true;
					if (onRackO != null) {
						onRackO(p);
					}
				}
			}
		}

		/// <summary>
		/// Checks endTurn, the per-round flag, not finished.
		/// </summary>
		private void checkFinished() {
			if (IsEndTurn) {
				throw new InvalidOperationException("Game is finished!");
			}
		}

		#region Saving and Loading

		/// <summary>
		/// Load reads the fields back in exactly this order. Max is not written because the
		/// constructor derives it from the player count; events, stopped and the random generator
		/// are not saved.
		/// </summary>
		public byte[] Save() {
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			try {
				writer.Write((int) difficulty);
				writer.Write(obligatoryPerfectRun);
				writer.Write(partnership);
				writer.Write(players.Length);
				foreach (Player p in players) {
					p.Save(writer);
				}
				writer.Write(turnPlayerIndex);
				writer.Write(turnWinPlayerIndex);
				writer.Write(isRacko);
				writer.Write(drawPile.Count);
				foreach (int card in drawPile) {
					writer.Write(card);
				}
				writer.Write(discardPile.Count);
				foreach (int card in discardPile) {
					writer.Write(card);
				}
				writer.Write(finished);
				writer.Write(endTurn);
				writer.Write(drawSelected);
				writer.Write(discardSelected);
			} finally {
				// Closing the writer also closes the MemoryStream, but ToArray still returns its
				// contents afterwards.
				writer.Close();
			}
			return stream.ToArray();
		}

		/// <summary>
		/// The stream must hold data written by Save. Closing the reader at the end also closes the
		/// caller's stream s.
		/// </summary>
		public static Game Load(Stream s) {
			BinaryReader reader = new BinaryReader(s);
			try {
				GameDifficulty difficulty = (GameDifficulty) reader.ReadInt32();
				bool obligatoryPerfectRun = reader.ReadBoolean();
				bool partnership = reader.ReadBoolean();
				int numPlayers = reader.ReadInt32();
				// The constructor validates the player count and marks seat 0 human; each
				// Player.Load then overwrites the human flag with the saved value.
				Game game = new Game(numPlayers, difficulty, obligatoryPerfectRun, partnership);
				for (int i = 0; i < numPlayers; i++) {
					game.players[i].Load(reader);
				}
				game.turnPlayerIndex = reader.ReadInt32();
				game.turnWinPlayerIndex = reader.ReadInt32();
				game.isRacko = reader.ReadBoolean();
				int count = reader.ReadInt32();
				game.drawPile = new LinkedList<int>();
				for (int i = 0; i < count; i++) {
					game.drawPile.AddLast(reader.ReadInt32());
				}
				count = reader.ReadInt32();
				game.discardPile = new LinkedList<int>();
				for (int i = 0; i < count; i++) {
					game.discardPile.AddLast(reader.ReadInt32());
				}
				game.finished = reader.ReadBoolean();
				game.endTurn = reader.ReadBoolean();
				game.drawSelected = reader.ReadBoolean();
				game.discardSelected = reader.ReadBoolean();
				return game;
			} finally {
				reader.Close();
			}
		}

		#endregion Saving and Loading
	}
}
