/*
 * Tests the main form, the options and About dialogs and the localized strings. Each test empties
 * the registry profile first, so the form starts as on a first start. TestSupport then runs
 * private handlers (Click, Press) and reads or swaps private fields (Get, Set), so no real taps
 * are needed. The profile links the tests: options, language and the unfinished game written by
 * one form or Profile are expected back in the next one.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PocketLib2.Localization;
using PocketRackO.Engine;
using Xunit;

namespace PocketRackO.Tests
{
    public class FormTests
    {
        /// <summary>
        /// Resource keys every locale must define. AboutDlg and OptionsDlg are form Names that
        /// FormLocalizator uses for captions, the mi names are menu fields, and the l and cb names
        /// are control Tags. DIFFICULTY is one '|'-separated list for a combo box.
        /// </summary>
        static readonly string[] Keys = { "AboutDlg", "cb2Players", "DIFFICULTY", "lAnimationSpeed", "lDifficulty", "LOST",
            "mi2PlayerGame", "mi3PlayerGame", "mi4PlayerGame", "miAbout", "miCancel", "miExit", "miLanguage", "miMenu",
            "miNewClassicGame", "miNewGame", "miNextRound_Continue", "miNextRound_Next", "miOK", "miOptions", "miPartners",
            "OptionsDlg", "SPECIAL_THANKS_LABEL", "TEAM_LOST", "TEAM_WIN", "TIE", "WIN" };

        [Fact]
        public void FirstStartDealsAClassicGameWithTheHumanToPlay()
        {
            TestSupport.EmptyProfile();
            using (RackOMainForm form = new RackOMainForm())
            {
                Game game = TestSupport.Get<Game>(form, "game");
                Assert.Equal(4, game.NumPlayers);
                Assert.False(game.IsPartnership);
                Assert.Same(game.HumanPlayer, game.TurnPlayer);
                // 60 cards, less ten for each of the four racks, less one turned up to start the
                // discard pile: 19 left to draw.
                Assert.Equal(60 - 4 * 10 - 1, game.DrawPileCount);
            }
        }

        [Fact]
        public void MenuStartsPartnersThreeAndTwoPlayerGames()
        {
            TestSupport.EmptyProfile();
            using (RackOMainForm form = new RackOMainForm())
            {
                // A round ended in the old game leaves nothing to continue in the new one.
                Game game = TestSupport.Get<Game>(form, "game");
                // A rack of 1 to 10 rises, so calling Rack-O ends the round and enables the
                // next-round item.
                game.HumanPlayer.InitializeHand(1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
                game.CallRackO(game.HumanPlayer);
                Assert.True(TestSupport.Get<MenuItem>(form, "miNextRound").Enabled);
                TestSupport.Click(form, "miPartners_Click");
                // A new game from the menu must disable the item again, or it would continue a
                // round the new game never had.
                Assert.False(TestSupport.Get<MenuItem>(form, "miNextRound").Enabled);
                game = TestSupport.Get<Game>(form, "game");
                Assert.True(game.IsPartnership);
                Assert.Equal(4, game.NumPlayers);
                // Pressing the partner's pawn shows the partner's rack.
                GUtils gu = TestSupport.Get<GUtils>(form, "gu");
                // The press lands just inside the area's corner. The expected index 2 is the
                // human's partner in seat 2.
                TestSupport.Press(form, gu.R_PAWNS_2_PARTNERS);
                Assert.Equal(2, TestSupport.Get<int>(form, "showPlayerIndex"));

                TestSupport.Click(form, "mi3PlayerGame_Click");
                game = TestSupport.Get<Game>(form, "game");
                // All three values sit in one array, so a failure shows all of them at once.
                Assert.Equal(new object[] { 3, false, 50 }, new object[] { game.NumPlayers, game.IsPartnership, game.Max });

                TestSupport.Click(form, "mi2PlayerGame_Click");
                game = TestSupport.Get<Game>(form, "game");
                Assert.Equal(2, game.NumPlayers);
                // At round end the empty third pawn slot shows no rack.
                game.HumanPlayer.InitializeHand(1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
                game.CallRackO(game.HumanPlayer);
                // The old index 1 is expected to stay, since a two-player game has no seat 2.
                TestSupport.Press(form, gu.R_PAWNS[2]);
                Assert.Equal(1, TestSupport.Get<int>(form, "showPlayerIndex"));

                TestSupport.Click(form, "miNewClassicGame_Click");
                game = TestSupport.Get<Game>(form, "game");
                Assert.Equal(new object[] { 4, false }, new object[] { game.NumPlayers, game.IsPartnership });
            }
        }

        [Fact]
        public void OptionsAreKeptInTheProfileAndShownByTheOptionsDialog()
        {
            TestSupport.EmptyProfile();
            Profile profile = new Profile();
            profile.Options.Difficulty = GameDifficulty.ADVANCED;
            profile.Options.AnimationSpeed = 5;
            profile.Options.ObligatoryPerfectRun = true;
            // Save writes each public read/write option as an invariant string under the profile
            // key. A fresh Profile must read them back through Load.
            profile.Save();

            Profile next = new Profile();
            next.Load();
            using (OptionsDlg dialog = new OptionsDlg(next))
            {
                Assert.Equal(GameDifficulty.ADVANCED, dialog.Difficulty);
                Assert.Equal(5, dialog.AnimationSpeed);
                Assert.True(dialog.ObligatoryPerfectRun);
            }
        }

        [Fact]
        public void AnOutOfRangeAnimationSpeedFallsBackToThree()
        {
            TestSupport.EmptyProfile();
            // Saving first creates the profile key, so the writable OpenSubKey below does not
            // return null.
            new Profile().Save();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(TestSupport.ProfileKey, true))
            {
                // Stored as a string, as Save stores it, so Load converts it the usual way. The
                // value is out of range, and the test expects the default 3 in its place.
                key.SetValue("AnimationSpeed", "9");
            }
            Profile profile = new Profile();
            profile.Load();
            Assert.Equal(3, profile.Options.AnimationSpeed);
        }

        [Fact]
        public void ChoosingALanguageRelocalizesTheMenusAndIsKept()
        {
            TestSupport.EmptyProfile();
            using (RackOMainForm form = new RackOMainForm())
            {
                Assert.Equal("Menu", TestSupport.Get<MenuItem>(form, "miMenu").Text);
                TestSupport.Click(form, "miRussian_Click");
                Assert.Equal("Меню", TestSupport.Get<MenuItem>(form, "miMenu").Text);
                // The next-round item is checked too: its text comes from one of the miNextRound_
                // keys, not from its field name.
                Assert.Equal("Продолжить", TestSupport.Get<MenuItem>(form, "miNextRound").Text);
            }
            // A second form shows Russian on its own, so the language choice must have been
            // written to the profile.
            using (RackOMainForm form = new RackOMainForm())
            {
                Assert.Equal("Классическая игра", TestSupport.Get<MenuItem>(form, "miNewClassicGame").Text);
            }
        }

        [Fact]
        public void EveryLanguageHasEveryStringAndThreeDifficulties()
        {
            foreach (string id in new[] { "en", "eo", "fi", "de", "sv", "ru" })
            {
                Locale locale = LocaleFactory.Get(id);
                foreach (string key in Keys)
                {
                    Assert.False(string.IsNullOrEmpty(locale[key]), id + " lacks " + key);
                }
                // The difficulty list must split into exactly three items.
                Assert.Equal(3, locale["DIFFICULTY"].Split('|').Length);
            }
        }

        [Fact]
        public void AboutShowsNameVersionAndThanks()
        {
            TestSupport.EmptyProfile();
            using (RackOMainForm form = new RackOMainForm())
            using (Timer timer = new Timer())
            {
                string shown = null;
                timer.Interval = 100;
                // The test relies on the About dialog being modal: Click does not return until the
                // dialog closes. This timer runs on the same message loop. It finds the dialog by
                // the Name its constructor sets, records the caption and every control's text, and
                // closes it by setting DialogResult. Without it the test would hang.
                timer.Tick += delegate
                {
                    Form about = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "AboutDlg");
                    if (about != null)
                    {
                        // Stopped first, so later ticks cannot close anything else.
                        timer.Stop();
                        shown = about.Text + "\n" + string.Join("\n", about.Controls.Cast<Control>().Select(c => c.Text));
                        about.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                TestSupport.Click(form, "miAbout_Click");
                Assert.Contains("Pocket Rack-O", shown);
                Assert.Contains("v. 1.32", shown);
                Assert.Contains("Special thanks:", shown);
                Assert.Contains("Karl Vogt", shown);
            }
        }

        [Fact]
        public void ExitKeepsAnUnfinishedGameAndDropsAFinishedOne()
        {
            TestSupport.EmptyProfile();
            // No using block here: Exit is expected to dispose the form, as the next assert
            // checks.
            RackOMainForm form = new RackOMainForm();
            form.Show();
            Game game = TestSupport.Get<Game>(form, "game");
            game.DiscardSelected = true;
            game.MoveSelectedToIndex(9);
            // The bytes are taken after the human's move, so they stand for an unfinished game.
            byte[] saved = game.Save();
            TestSupport.Click(form, "miExit_Click");
            Assert.True(form.IsDisposed);

            form = new RackOMainForm();
            // A new form must start from exactly those bytes, so Exit must have stored the game.
            Assert.Equal(saved, TestSupport.Get<Game>(form, "game").Save());
            form.Show();
            Game finished = new Game(4, GameDifficulty.NORMAL, false, false);
            finished.StartGame();
            finished.EndGame(finished.HumanPlayer, false);
            // Swapped in through Set, so Exit sees a game that has already ended.
            TestSupport.Set(form, "game", finished);
            TestSupport.Click(form, "miExit_Click");
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(TestSupport.ProfileKey))
            {
                // A finished game leaves no SaveData value behind.
                Assert.Null(key.GetValue("SaveData"));
            }

            // An Exit taken while the computers move closes the form once their turns are done.
            form = new RackOMainForm();
            form.Show();
            game = TestSupport.Get<Game>(form, "game");
            game.OnNextRound += delegate
            {
                if (game.TurnPlayerIndex == 2)
                {
                    // BeginInvoke only queues the Exit. It runs when messages are next pumped,
                    // here at DoEvents, after the computers' turns have run.
                    form.BeginInvoke(new MethodInvoker(delegate { TestSupport.Click(form, "miExit_Click"); }));
                }
            };
            GUtils gu = TestSupport.Get<GUtils>(form, "gu");
            TestSupport.Press(form, gu.R_DISCARD_PILE);
            TestSupport.Press(form, gu.R_LAST_PILE_CARD);
            // Press returns with the Exit still queued, so the form is still alive.
            Assert.False(form.IsDisposed);
            Application.DoEvents();
            Assert.True(form.IsDisposed);
            using (RackOMainForm resumed = new RackOMainForm())
            {
                game = TestSupport.Get<Game>(resumed, "game");
                // The resumed game has the human to play, so the saved game holds the computers'
                // finished turns.
                Assert.Same(game.HumanPlayer, game.TurnPlayer);
            }
        }
    }
}
