/*
 * Tests the game engine with no form. Each test builds a Game from a player count, a difficulty,
 * the obligatory-run flag and the partnership flag, and StartGame deals. InitializeHand then
 * overwrites racks to set up exact positions. Event handlers collect players into lists, so the
 * tests can check who played, who had Rack-O and who won. calculateRoundScore is checked directly
 * with worked racks for the caller and for the other players.
 */
using System.Collections.Generic;
using PocketRackO.Engine;
using Xunit;

namespace PocketRackO.Tests
{
    public class GameTests
    {
        // Rising with no run of 3 consecutive numbers: 50 + 25 for the caller.
        static readonly int[] Rising = { 2, 4, 6, 8, 10, 12, 14, 16, 18, 20 };
        // Only slot 0 counts: 5.
        static readonly int[] Falling = { 60, 59, 58, 57, 56, 55, 54, 53, 52, 51 };

        static Game Started(int players, bool obligatoryPerfectRun, bool partnership)
        {
            Game game = new Game(players, GameDifficulty.NORMAL, obligatoryPerfectRun, partnership);
            game.StartGame();
            return game;
        }

        /// <summary>
        /// The human's rack rises and the three others fall. Calling Rack-O is then valid for the
        /// human, who scores 75, and each other seat scores 5.
        /// </summary>
        static Game RoundToCall(bool partnership)
        {
            Game game = Started(4, false, partnership);
            game.HumanPlayer.InitializeHand(Rising);
            for (int i = 1; i < 4; i++)
            {
                game[i].InitializeHand(Falling);
            }
            return game;
        }

        [Fact]
        public void HumanTakesAPileCardThenEveryComputerPlays()
        {
            Game game = Started(4, false, false);
            Assert.Same(game.HumanPlayer, game.TurnPlayer);
            int taken = game.DiscardPileTop;
            int replaced = game.HumanPlayer[9];
            game.DiscardSelected = true;
            // Discard selected, then slot 9: the taken card goes into the slot and the replaced
            // card goes on the discard pile.
            game.MoveSelectedToIndex(9);
            Assert.Equal(taken, game.HumanPlayer[9]);
            Assert.Equal(replaced, game.DiscardPileTop);

            List<Player> played = new List<Player>();
            game.OnPlayDiscard += (p, i) => played.Add(p);
            game.OnPlayDraw += (p, i) => played.Add(p);
            game.OnPlayDrop += (p, i) => played.Add(p);
            // NextTurn plays every computer seat in order, each raising one play event, and hands
            // the turn back to the human.
            game.NextTurn();
            Assert.Equal(new[] { game[1], game[2], game[3] }, played);
            Assert.Same(game.HumanPlayer, game.TurnPlayer);

            int drawn = game.DrawPileTop;
            int draws = game.DrawPileCount;
            game.DrawSelected = true;
            // Draw then discard puts the drawn card straight on the discard pile. The draw pile
            // drops by one and both selections clear.
            game.DiscardSelected = true;
            Assert.Equal(drawn, game.DiscardPileTop);
            Assert.Equal(draws - 1, game.DrawPileCount);
            Assert.False(game.DrawSelected || game.DiscardSelected);
        }

        [Fact]
        public void RisingRackLightsRackOAndCallingItScoresTheRound()
        {
            Game game = Started(4, false, false);
            List<Player> rackOs = new List<Player>();
            game.OnRackO += p => rackOs.Add(p);
            // The rest of the rack rises around the drawn card, with a run of 9 beside it.
            int card = game.DrawPileTop;
            // A card above 9 goes into slot 9 after 1 to 9. Otherwise it goes into slot 0, in
            // place of 61, before 51 to 59. Either way the rack rises with a run of nine, worth
            // the 400 bonus.
            int slot = card > 9 ? 9 : 0;
            game.HumanPlayer.InitializeHand(card > 9 ? new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 0 } : new[] { 61, 51, 52, 53, 54, 55, 56, 57, 58, 59 });
            game.DrawSelected = true;
            game.MoveSelectedToIndex(slot);
            Assert.True(game.IsRacko);
            Assert.Equal(new[] { game.HumanPlayer }, rackOs);

            game.CallRackO(game.HumanPlayer);
            Assert.True(game.IsEndTurn);
            Assert.Equal(0, game.TurnWinPlayerIndex);
            Assert.Equal(50 + 25 + 400, game.HumanPlayer.TotalScore);
            for (int i = 1; i < 4; i++)
            {
                // Each other seat scores its own rack, with the human as caller. With Falling that
                // is 5.
                Assert.Equal(Game.calculateRoundScore(game[i], game.HumanPlayer), game[i].TotalScore);
            }

            // The next round keeps the totals and clears only LastRoundScore.
            game.ContinueGame();
            Assert.False(game.IsEndTurn);
            Assert.Equal(475, game.HumanPlayer.TotalScore);
            Assert.Equal(0, game.HumanPlayer.LastRoundScore);
        }

        /// <summary>
        /// The rising run scores 5 for each slot from slot 0 up to the first drop, the caller adds
        /// 25, and the longest consecutive run adds a bonus. Third row: 1 to 30 rises over 8 slots,
        /// giving 40, and 20 drops. The longest run is 10 to 13, four cards, giving 100, for 165.
        /// The rows give bonuses of 50 for 3 cards, 100 for 4, 200 for 5 and 400 for 7.
        /// </summary>
        [Theory]
        [InlineData(new[] { 1, 3, 5, 7, 9, 11, 13, 15, 17, 19 }, 50 + 25)]
        [InlineData(new[] { 1, 2, 3, 10, 20, 22, 24, 26, 28, 30 }, 50 + 25 + 50)]
        [InlineData(new[] { 1, 2, 3, 10, 11, 12, 13, 30, 20, 21 }, 40 + 25 + 100)]
        [InlineData(new[] { 1, 2, 3, 4, 5, 20, 30, 40, 50, 55 }, 50 + 25 + 200)]
        [InlineData(new[] { 1, 2, 3, 4, 5, 6, 7, 40, 50, 55 }, 50 + 25 + 400)]
        public void CallerScoresItsRisingRunPlusTwentyFiveAndItsLongestRun(int[] rack, int score)
        {
            // The same player is both the scorer and the caller, so the 25 and the run bonus
            // apply.
            Player player = new Player(new Game(4, GameDifficulty.NORMAL, false, false), GameDifficulty.NORMAL);
            player.InitializeHand(rack);
            Assert.Equal(score, Game.calculateRoundScore(player, player));
        }

        [Fact]
        public void OtherPlayersScoreOnlyTheirRisingRun()
        {
            Game game = new Game(2, GameDifficulty.NORMAL, false, false);
            Player player = new Player(game, GameDifficulty.NORMAL);
            player.InitializeHand(3, 4, 5, 2, 10, 20, 30, 40, 50, 55);
            // 3, 4, 5 rise and 2 drops: 15. The run of three earns nothing for someone who is not
            // the caller.
            Assert.Equal(15, Game.calculateRoundScore(player, game.HumanPlayer));
        }

        [Theory]
        [InlineData(495, true)]
        [InlineData(500, false)]
        public void ReachingFiveHundredEndsTheGameWithTheHighestTotalOrATie(int otherTotal, bool humanWins)
        {
            // The human's 430 + 75 against seat 1's total + 5: 505 to 500 wins, 505 to 505 ties.
            Game game = RoundToCall(false);
            game.HumanPlayer.TotalScore = 430;
            game[1].TotalScore = otherTotal;
            List<Player> winners = new List<Player>();
            game.OnGameEnd += p => winners.Add(p);
            game.CallRackO(game.HumanPlayer);
            // One event either way: the winner, or null for a tie.
            Assert.Equal(new[] { humanWins ? game.HumanPlayer : null }, winners);
            Assert.True(game.IsFinished);
        }

        [Fact]
        public void PartnersShareOneTeamTotalAndDoNotTie()
        {
            Game game = RoundToCall(true);
            game.CallRackO(game.HumanPlayer);
            // Partners share a team total. Human 75 plus seat 2's 5 is 80. Seats 1 and 3 make 5
            // plus 5, which is 10.
            Assert.Equal(new[] { 80, 10, 80, 10 }, new[] { game[0].TotalScore, game[1].TotalScore, game[2].TotalScore, game[3].TotalScore });

            game = RoundToCall(true);
            game[0].TotalScore = game[2].TotalScore = 450;
            List<Player> winners = new List<Player>();
            game.OnGameEnd += p => winners.Add(p);
            game.CallRackO(game.HumanPlayer);
            // 450 plus 80 is 530 for both partners. Only seat 0 is reported, in one event, not as
            // a tie with seat 2.
            Assert.Equal(new[] { game[0] }, winners);
        }

        [Fact]
        public void TwoPlayerObligatoryRunNeedsThreeConsecutiveNumbers()
        {
            Game game = Started(2, true, false);
            game.HumanPlayer.InitializeHand(Rising);
            game.CallRackO(game.HumanPlayer);
            // Rising has no three consecutive numbers, so in this two-player game the call is
            // refused and the round goes on.
            Assert.False(game.IsEndTurn);

            game.HumanPlayer.InitializeHand(1, 2, 3, 10, 12, 14, 16, 18, 20, 22);
            game.CallRackO(game.HumanPlayer);
            Assert.True(game.IsEndTurn);
        }

        [Fact]
        public void EmptyDrawPileTurnsTheDiscardPileOver()
        {
            Game game = Started(2, false, false);
            int firstDiscard = game.DiscardPileTop;
            int cards = game.DrawPileCount + game.DiscardPileCount;
            int top = -1, discards = -1, draws = -1;
            game.OnShuffle += () => { top = game.DiscardPileTop; discards = game.DiscardPileCount; draws = game.DrawPileCount; };
            // Each pass draws a card and discards it at once, until the draw pile is empty.
            while (game.DrawPileCount > 0)
            {
                game.DrawSelected = true;
                game.DiscardSelected = true;
            }
            // The next turn has to draw from the empty pile, which turns the discard pile over.
            // The counts are taken inside OnShuffle because the computers' plays after it change
            // them.
            game.NextTurn();
            // The oldest discard is turned up again; all the others form the new draw pile.
            Assert.Equal(firstDiscard, top);
            Assert.Equal(1, discards);
            // No card is lost: one stays turned up and the rest form the draw pile.
            Assert.Equal(cards - 1, draws);
        }

        [Fact]
        public void StrategyPlacesACardInItsSlotsIntervalAndLeavesAnUnwantedDiscard()
        {
            // 2 and 11 lie in their slots' first intervals [1,6] and [6,12] and lock there, so
            // slots 2..9 share 12..60 and slot 3 gets [18,24]; nothing covers 3..10.
            Player player = new Player(new Game(4, GameDifficulty.NORMAL, false, false), GameDifficulty.NORMAL);
            player.InitializeHand(2, 11, 60, 59, 58, 57, 56, 55, 47, 1);
            // 20 lies in slot 3's interval [18,24].
            Assert.Equal(3, player.CanPlay(20, true));
            Assert.Equal(Game.NO_CARD, player.CanPlay(5, true));

            // Advanced: 40 fits no interval, but in slot 7 it locks 42 and 51 too, a rising rack.
            Game game = new Game(4, GameDifficulty.ADVANCED, false, false);
            game.StartGame();
            player = new Player(game, GameDifficulty.ADVANCED);
            player.InitializeHand(2, 8, 14, 20, 26, 32, 38, 44, 42, 51);
            Assert.Equal(7, player.CanPlay(40, false));
        }
    }
}
