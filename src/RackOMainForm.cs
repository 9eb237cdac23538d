/*
 * Runs the main window of a Rack-O card game: it owns the Game engine object, paints the table
 * from a single sprite sheet, and turns screen taps into moves. Game events such as draws,
 * discards, shuffles, Rack-O calls and round or game ends come back through handlers that repaint
 * and play short blocking flash animations, after which EatMouseClicks pumps the message queue
 * with the tap handler removed. A Profile holds the options and language and supplies the registry
 * key where an unfinished game is saved on close and read back at startup. Frames are drawn into
 * an off-screen bitmap, rebuilt on each resize, and copied to the screen in one step.
 * showPlayerIndex and the two flash indexes are shared between the input handlers, the game event
 * handlers and the drawing methods.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using PocketLib2.Forms;
using PocketLib2.Localization;
using PocketRackO.Engine;

namespace PocketRackO
{
    public partial class RackOMainForm : Form
    {
        /// <summary>
        /// Name of the binary registry value, under the profile's save key, that holds the
        /// serialized game.
        /// </summary>
        private const string GAME_SAVE_KEY = "SaveData";

        /// <summary>
        /// Sprite sheet holding the table, cards, pawns, highlights and digit glyphs; every drawing
        /// call copies a source rectangle out of it. Loaded on the first paint.
        /// </summary>
        private Bitmap tableBitmap;
        private Game game;
        /// <summary>
        /// Off-screen frame the size of the client area, recreated by InitializeGraphics whenever
        /// the form is resized.
        /// </summary>
        private Bitmap backBuffer;
        /// <summary>
        /// True while the discard pile is in the lit half of a FlashDiscard cycle; DrawPile then
        /// draws the highlighted card face.
        /// </summary>
        private bool flashDiscard;
        /// <summary>
        /// Winner of the whole game, set by game_OnGameEnd; DrawPawns paints that player's total
        /// score in orange. Reset to null for each new or loaded game.
        /// </summary>
        private Player winPlayer;
        private Profile profile;
        /// <summary>
        /// Horizontal shift per card value used to place card numbers, so higher values sit further
        /// along the card edge. Computed in InitializeGameListeners from game.Max.
        /// </summary>
        private double pixelsPerCardValue;

        /// <summary>
        /// Makes magenta pixels of the digit glyphs transparent when they are drawn over card
        /// faces.
        /// </summary>
        private readonly ImageAttributes magentaTransparent = new ImageAttributes();
        private readonly StringFormat stringFormatCenter = new StringFormat();
        /// <summary>
        /// Player whose rack is shown in the computer rack area, or -1 for the default view. Set by
        /// taps on pawns or by a Rack-O, and cleared by MouseUp and clear().
        /// </summary>
        private int showPlayerIndex = -1;
        /// <summary>
        /// Row (0 is the top of the rack) currently lit in a flash animation on the human rack, or
        /// -1 when nothing is lit.
        /// </summary>
        private int humanFlashCardIndex = -1;
        /// <summary>
        /// Same as humanFlashCardIndex, for the rack of the computer player whose move is being
        /// flashed.
        /// </summary>
        private int computerFlashCardIndex = -1;
        /// <summary>
        /// How many EatMouseClicks pumps are running, nested in a move or in the computers' turns.
        /// </summary>
        private int eatingMouseClicks;
        /// <summary>
        /// Used for the row score labels when the client area is wider than it is tall.
        /// </summary>
        private readonly Font smallFont = new Font(FontFamily.GenericSerif, 5f, FontStyle.Regular);
        private GUtils gu = new GUtils(false);
        /// <summary>
        /// Pause after a pile selection, indexed by AnimationSpeed - 1, so speed must be 1 to 5;
        /// speed 3 gives 500 ms and speed 5 gives 200 ms.
        /// </summary>
        private readonly int[] selectSleepMs = new int[] { 1000, 700, 500, 300, 200 };

        /// <summary>
        /// Order matters: the profile must be loaded before LoadGame, which reads the save key from
        /// it, and Localize runs last because it reads the loaded game's IsEndTurn state.
        /// </summary>
        public RackOMainForm()
        {
            InitializeComponent();
            MyInitializeComponent();
            LoadProfile();
            ApplyProfile();
            LoadGame();
            Localize();
        }

        /// <summary>
        /// Writes the game through SaveGame when the form object is finalized, the same path the
        /// Closed handler takes.
        /// </summary>
        ~RackOMainForm()
        {
            SaveGame();
        }

        /// <summary>
        /// Rebuilds the layout helper, passing true at 192 DPI so it uses the high-resolution
        /// geometry, and sizes it to the current client area.
        /// </summary>
        protected void InitializeConstants()
        {
            gu = new GUtils(CurrentAutoScaleDimensions.Height == 192f);
            gu.Initialize(ClientSize);
        }

        /// <summary>
        /// Runs on each resize, so layout constants and the back buffer always match the client
        /// size; base.OnResize is not called.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            InitializeConstants();
            InitializeGraphics();
        }

        private void InitializeGraphics()
        {
            // The old buffer is disposed before the new one is created so its bitmap memory is
            // released at once.
            if (backBuffer != null)
            {
                backBuffer.Dispose();
                backBuffer = null;
            }
            backBuffer = new Bitmap(ClientSize.Width, ClientSize.Height);
        }

        /// <summary>
        /// Writes the serialized game to the registry, or removes the saved value instead.
        /// </summary>
        private void SaveGame()
        {
            try
            {
                // A finished game jumps to the catch block, so the old save is deleted and the
                // next start begins a new game.
                if (game.IsFinished)
                {
                    throw new Exception();
                }
                byte[] data = game.Save();
                using (RegistryKey key = profile.Root.CreateSubKey(profile.SaveKeyName))
                {
                    key.SetValue(GAME_SAVE_KEY, data, RegistryValueKind.Binary);
                }
            }
            catch (Exception)
            {
                // Reached both for a finished game and for any failure in Save or the registry
                // write; the false argument means a missing value raises no error.
                using (RegistryKey key = profile.Root.OpenSubKey(profile.SaveKeyName, true))
                {
                    if (key != null)
                    {
                        key.DeleteValue(GAME_SAVE_KEY, false);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the saved game if one exists and can be deserialized; if there is no save or
        /// any step of loading throws, a fresh classic game is started instead.
        /// </summary>
        private void LoadGame()
        {
            byte[] data = null;
            using (RegistryKey key = profile.Root.OpenSubKey(profile.SaveKeyName))
            {
                if (key != null)
                {
                    data = (byte[])key.GetValue(GAME_SAVE_KEY, null);
                }
            }
            if (data != null)
            {
                try
                {
                    MemoryStream stream = new MemoryStream(data);
                    game = Game.Load(stream);
                    // Shows the round winner's rack; if the round ended with the human as winner,
                    // player 1 is shown instead, since the human rack already has its own area.
                    showPlayerIndex = game.TurnWinPlayerIndex;
                    if (game.IsEndTurn && game.TurnWinPlayer.IsHuman)
                    {
                        showPlayerIndex = 1;
                    }
                    // Continue stays enabled when the game was saved while waiting at a round end
                    // or a Rack-O call.
                    miNextRound.Enabled = game.IsEndTurn || game.IsRacko;
                    // Hooks up the handlers and computes pixelsPerCardValue for the loaded game;
                    // the early return skips NewGame.
                    InitializeGameListeners();
                    return;
                }
                catch
                {
                }
            }
            NewGame();
        }

        /// <summary>
        /// Applies the profile's locale to every control, then chooses the Continue menu caption by
        /// game state.
        /// </summary>
        private void Localize()
        {
            Locale locale = profile.Locale;
            FormLocalizator.LocalizeForm(this, locale);
            // At a round end the menu item starts the next round, so it gets the Next caption; in
            // every other state it gets the Continue caption.
            if (game != null && game.IsEndTurn)
            {
                miNextRound.Text = locale["miNextRound_Next"];
                return;
            }
            miNextRound.Text = locale["miNextRound_Continue"];
        }

        private void LoadProfile()
        {
            profile = new Profile();
            profile.Load();
        }

        /// <summary>
        /// Only persists the profile; language changes take effect through the Localize call that
        /// follows in each language handler.
        /// </summary>
        private void ApplyProfile()
        {
            profile.Save();
        }

        /// <summary>
        /// Sets up the drawing helpers that InitializeComponent does not create; must run before
        /// the first paint.
        /// </summary>
        protected void MyInitializeComponent()
        {
            magentaTransparent.SetColorKey(Color.Magenta, Color.Magenta);
            stringFormatCenter.Alignment = StringAlignment.Center;
            stringFormatCenter.LineAlignment = StringAlignment.Center;
        }

        /// <summary>
        /// Background erasing is skipped; OnPaint clears the back buffer and copies a whole frame,
        /// so the screen is not blanked between frames.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The sprite sheet is loaded lazily from the embedded resource, choosing the vga image
            // at 192 DPI and the qvga image otherwise.
            if (tableBitmap == null)
            {
                string resolution = CurrentAutoScaleDimensions.Height == 192f ? "vga" : "qvga";
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PocketRackO.images.table_" + resolution + ".png");
                tableBitmap = new Bitmap(stream);
            }
            // Each frame is composed in backBuffer and copied to the screen in a single DrawImage
            // call.
            using (Graphics graphics = Graphics.FromImage(backBuffer))
            {
                graphics.Clear(BackColor);
                OnPaint(graphics);
                e.Graphics.DrawImage(backBuffer, 0, 0);
            }
        }

        /// <summary>
        /// Draw order: pawns and scores first, then the Rack-O message at a round end or the Rack-O
        /// button and piles during play, and both racks last.
        /// </summary>
        protected void OnPaint(Graphics g)
        {
            DrawPawns(g);
            if (game.IsEndTurn)
            {
                DrawRackoMessage(g);
            }
            else
            {
                DrawCallRackO(g);
                DrawPile(g);
            }
            DrawHumanTable(g);
            DrawCompTable(g);
        }

        private void DrawCallRackO(Graphics g)
        {
            // The button is drawn from the enabled sprite only while the game waits for a Rack-O
            // to be called.
            g.DrawImage(tableBitmap, gu.R_RACKO_BUTTON, game.IsRacko ? gu.R_RACKO_BUTTON_ENABLED : gu.R_RACKO_BUTTON_DISABLED, GraphicsUnit.Pixel);
        }

        private void DrawPile(Graphics g)
        {
            // NO_CARD means the pile is empty, so nothing is drawn for it.
            if (game.DrawPileTop != Game.NO_CARD)
            {
                // A selected draw card is shown face up with its number at both corners; otherwise
                // only the card back is drawn.
                if (game.DrawSelected)
                {
                    g.DrawImage(tableBitmap, gu.CARD_DRAW_PILE_X, gu.CARD_DRAW_PILE_Y, gu.R_SELECTED_CARD_FORE, GraphicsUnit.Pixel);
                    DrawCardNumber(g, gu.CARD_DRAW_PILE_X, gu.CARD_DRAW_PILE_Y - gu.Scale, game.DrawPileTop);
                    DrawRCardNumber(g, gu.CARD_DRAW_PILE_X, gu.CARD_DRAW_PILE_Y - gu.Scale, game.DrawPileTop);
                }
                else
                {
                    g.DrawImage(tableBitmap, gu.CARD_DRAW_PILE_X, gu.CARD_DRAW_PILE_Y, gu.R_CARD_BACK, GraphicsUnit.Pixel);
                }
            }
            if (game.DiscardPileTop != Game.NO_CARD)
            {
                if (flashDiscard)
                {
                    g.DrawImage(tableBitmap, gu.CARD_DISCARD_PILE_X, gu.CARD_DISCARD_PILE_Y, gu.R_HIGHLIGHTED_FORE_SINGLE, GraphicsUnit.Pixel);
                }
                else
                {
                    // The discard pile is always face up; its top card uses the selected sprite
                    // while the player has picked it.
                    Rectangle source = game.DiscardSelected ? gu.R_SELECTED_CARD_FORE : gu.R_CARD_FORE;
                    g.DrawImage(tableBitmap, gu.CARD_DISCARD_PILE_X, gu.CARD_DISCARD_PILE_Y, source, GraphicsUnit.Pixel);
                }
                DrawCardNumber(g, gu.CARD_DISCARD_PILE_X, gu.CARD_DISCARD_PILE_Y - gu.Scale, game.DiscardPileTop);
                DrawRCardNumber(g, gu.CARD_DISCARD_PILE_X, gu.CARD_DISCARD_PILE_Y - gu.Scale, game.DiscardPileTop);
            }
        }

        /// <summary>
        /// Draws the human rack and, to its side, the row score labels from 50 for the top row down
        /// to 5 for the bottom row.
        /// </summary>
        private void DrawHumanTable(Graphics g)
        {
            DrawOpenedTable(g, gu.PILE_HUMAN_X0, gu.PILE_HUMAN_Y0, game.HumanPlayer, humanFlashCardIndex);
            Font font = ClientSize.Width > ClientSize.Height ? smallFont : Font;
            using (Brush brush = new SolidBrush(Color.YellowGreen))
            {
                for (int row = 0; row < 10; row++)
                {
                    int points = 50 - 5 * row;
                    g.DrawString(points.ToString(), font, brush, gu.NUMBERS_HUMAN_X0, gu.NUMBERS_HUMAN_Y0 + row * gu.CARD_PILE_DH);
                }
            }
        }

        /// <summary>
        /// Draws a face-up rack and, when flashIndex is not -1, the highlight over that row.
        /// flashIndex counts rows from the top, while the player is indexed by card position, so
        /// row r holds p[9 - r].
        /// </summary>
        private void DrawOpenedTable(Graphics g, int x0, int y0, Player p, int flashIndex)
        {
            if (game.IsEndTurn)
            {
                // At a round end the cards counted in InRackoCount are highlighted, and the
                // perfect run is marked only on the round winner's rack.
                DrawTable(g, x0, y0, p, p.InRackoCount, game.TurnWinPlayer == p ? p.PerfectInterval : null);
            }
            else
            {
                DrawTable(g, x0, y0, p, 0, null);
            }
            if (flashIndex != -1)
            {
                int x = x0 + gu.Scale * 4;
                int y = y0 + gu.Scale * 4 + gu.CARD_PILE_DH * flashIndex;
                if (flashIndex < 9)
                {
                    g.DrawImage(tableBitmap, x, y, flashIndex == 0 ? gu.R_HIGHLIGHTED_FORE_TOP : gu.R_HIGHLIGHTED_FORE_MIDDLE, GraphicsUnit.Pixel);
                }
                else
                {
                    g.DrawImage(tableBitmap, x, y, gu.R_HIGHLIGHTED_FORE_BOTTOM, GraphicsUnit.Pixel);
                }
                // The highlight covers the card numbers, so they are drawn again on top of it.
                DrawCardNumber(g, x0, y0 + gu.CARD_PILE_DH * flashIndex, p[9 - flashIndex]);
                // Card index 9 - flashIndex - 1 is the card in the next row down, whose number is
                // also redrawn because the flashed area reaches 5 pixels into that row (see
                // FlashCard).
                if (flashIndex < 9)
                {
                    DrawCardNumber(g, x0, y0 + gu.CARD_PILE_DH * (flashIndex + 1), p[9 - flashIndex - 1]);
                    return;
                }
                // Only the bottom card is fully visible, so only it gets the number at its far
                // corner as well.
                DrawRCardNumber(g, x0, y0 + gu.CARD_PILE_DH * flashIndex, p[9 - flashIndex]);
            }
        }

        /// <summary>
        /// Draws the computer rack area, normally card backs only; racks are shown face up at a
        /// round end or when a player has been picked with showPlayerIndex.
        /// </summary>
        private void DrawCompTable(Graphics g)
        {
            g.DrawImage(tableBitmap, gu.PILE_COMP_X0, gu.PILE_COMP_Y0, new Rectangle(gu.PILE_10_R_X0, gu.PILE_10_R_Y0, gu.PILE_10_W, gu.PILE_10_H), GraphicsUnit.Pixel);
            if (game.IsEndTurn || showPlayerIndex > 0)
            {
                Player player;
                int x = gu.PILE_COMP_X0;
                int y = gu.PILE_COMP_Y0;
                // In a partnership game the partner (player 2) is shown in the human rack area
                // instead of the computer area.
                if (showPlayerIndex > 0)
                {
                    player = game[showPlayerIndex];
                    if (game.IsPartnership && showPlayerIndex == 2)
                    {
                        x = gu.PILE_HUMAN_X0;
                        y = gu.PILE_HUMAN_Y0;
                    }
                }
                else if (game.TurnWinPlayer != null && !game.TurnWinPlayer.IsHuman)
                {
                    player = game.TurnWinPlayer;
                }
                else
                {
                    player = game[1];
                }
                if (game.IsEndTurn)
                {
                    DrawTable(g, x, y, player, player.InRackoCount, game.TurnWinPlayer == player ? player.PerfectInterval : null);
                    return;
                }
                DrawTable(g, x, y, player, 0, null);
                return;
            }
            // During the partner's turn in a partnership game its rack is drawn face up in the
            // human area, with its flash highlight.
            if (game.IsPartnership && game.TurnPlayer == game[2])
            {
                DrawOpenedTable(g, gu.PILE_HUMAN_X0, gu.PILE_HUMAN_Y0, game.TurnPlayer, computerFlashCardIndex);
                return;
            }
            // Other computer moves are flashed on the card backs without showing any number.
            if (computerFlashCardIndex != -1)
            {
                int x = gu.PILE_COMP_X0 + gu.Scale * 4;
                int y = gu.PILE_COMP_Y0 + gu.Scale * 4 + gu.CARD_PILE_DH * computerFlashCardIndex;
                if (computerFlashCardIndex < 9)
                {
                    g.DrawImage(tableBitmap, x, y, computerFlashCardIndex == 0 ? gu.R_HIGHLIGHTED_BACK_TOP : gu.R_HIGHLIGHTED_BACK_MIDDLE, GraphicsUnit.Pixel);
                    return;
                }
                g.DrawImage(tableBitmap, x, y, gu.R_HIGHLIGHTED_BACK_BOTTOM, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Draws a rack face up. selectedCount highlights that many rows upward from the bottom,
        /// and perfectRun marks the rows of the perfect run with a third highlight style.
        /// </summary>
        private void DrawTable(Graphics g, int x0, int y0, Player p, int selectedCount, Interval perfectRun)
        {
            g.DrawImage(tableBitmap, x0, y0, new Rectangle(gu.PILE_10_X0, gu.PILE_10_Y0, gu.PILE_10_W, gu.PILE_10_H), GraphicsUnit.Pixel);
            if (selectedCount > 0)
            {
                if (perfectRun != null)
                {
                    // Turns card indexes into row numbers: a run of cards 2 to 5 becomes rows 4 to
                    // 7.
                    perfectRun = new Interval(9 - perfectRun.Max, 9 - perfectRun.Min);
                }
                int x = x0 + gu.Scale * 4;
                int y = y0 + gu.Scale * 4;
                // One card highlights just the bottom row; ten cards use the top, eight middle and
                // bottom sprites so the highlight covers the whole rack.
                if (selectedCount == 1)
                {
                    g.DrawImage(tableBitmap, x, y + 9 * gu.CARD_PILE_DH, gu.R_HIGHLIGHTED_FORE_BOTTOM, GraphicsUnit.Pixel);
                }
                else if (selectedCount == 10)
                {
                    g.DrawImage(tableBitmap, x, y, perfectRun != null && perfectRun.Contains(0) ? gu.R_HIGHLIGHTED_FORE_TOP_3 : gu.R_HIGHLIGHTED_FORE_TOP_2, GraphicsUnit.Pixel);
                    for (int row = 1; row <= 8; row++)
                    {
                        g.DrawImage(tableBitmap, x, y + row * gu.CARD_PILE_DH, perfectRun != null && perfectRun.Contains(row) ? gu.R_HIGHLIGHTED_FORE_MIDDLE_3 : gu.R_HIGHLIGHTED_FORE_MIDDLE_2, GraphicsUnit.Pixel);
                    }
                    g.DrawImage(tableBitmap, x, y + 9 * gu.CARD_PILE_DH, perfectRun != null && perfectRun.Contains(9) ? gu.R_HIGHLIGHTED_FORE_BOTTOM_3 : gu.R_HIGHLIGHTED_FORE_BOTTOM_2, GraphicsUnit.Pixel);
                }
                else
                {
                    // For 2 to 9 cards: the bottom row, then rows 10 - selectedCount up to 8;
                    // selectedCount 4 covers rows 6, 7, 8 and 9. The topmost of these uses
                    // MIDDLE_LAST so the highlight has a visible top edge.
                    g.DrawImage(tableBitmap, x, y + 9 * gu.CARD_PILE_DH, perfectRun != null && perfectRun.Contains(9) ? gu.R_HIGHLIGHTED_FORE_BOTTOM_3 : gu.R_HIGHLIGHTED_FORE_BOTTOM_2, GraphicsUnit.Pixel);
                    for (int s = 0; s < selectedCount - 1; s++)
                    {
                        int row = 10 - selectedCount + s;
                        if (s == 0)
                        {
                            g.DrawImage(tableBitmap, x, y + row * gu.CARD_PILE_DH, perfectRun != null && perfectRun.Contains(row) ? gu.R_HIGHLIGHTED_FORE_MIDDLE_3 : gu.R_HIGHLIGHTED_FORE_MIDDLE_LAST, GraphicsUnit.Pixel);
                        }
                        else
                        {
                            g.DrawImage(tableBitmap, x, y + row * gu.CARD_PILE_DH, perfectRun != null && perfectRun.Contains(row) ? gu.R_HIGHLIGHTED_FORE_MIDDLE_3 : gu.R_HIGHLIGHTED_FORE_MIDDLE_2, GraphicsUnit.Pixel);
                        }
                    }
                }
            }
            // Declared outside the loop so that after it ends they hold the bottom row's position,
            // where the far corner number of p[0] is drawn.
            int cardX = 0;
            int cardY = 0;
            for (int row = 0; row < 10; row++)
            {
                cardX = x0;
                cardY = y0 + gu.CARD_PILE_DH * row;
                DrawCardNumber(g, cardX, cardY, p[9 - row]);
            }
            DrawRCardNumber(g, cardX, cardY, p[0]);
        }

        /// <summary>
        /// Places the number along the card edge by value: with 1 pixel per value, card 30 starts
        /// 30 pixels right of CARD_DIGIT_X_MIN.
        /// </summary>
        private void DrawCardNumber(Graphics g, int x0, int y0, int n)
        {
            int x = x0 + gu.CARD_DIGIT_X_MIN + (int)(pixelsPerCardValue * n);
            int y = y0 + gu.CARD_DIGIT_Y_MIN;
            DrawNumber(g, x, y, n);
        }

        /// <summary>
        /// Draws n digit by digit from the glyph strip, left to right, advancing by each glyph's
        /// own width.
        /// </summary>
        private void DrawNumber(Graphics g, int x0, int y0, int n)
        {
            string text = n.ToString();
            for (int i = 0; i < text.Length; i++)
            {
                int digit = int.Parse(text.Substring(i, 1));
                int sourceX = gu.DIGITS_X[digit];
                int width = gu.DIGITS_W[digit];
                g.DrawImage(tableBitmap, new Rectangle(x0, y0, width, gu.DIGIT_H), sourceX, gu.DIGITS_Y, width, gu.DIGIT_H, GraphicsUnit.Pixel, magentaTransparent);
                x0 += width;
            }
        }

        /// <summary>
        /// Mirror of DrawCardNumber for the far corner: the number's right end starts at the card's
        /// right edge and moves left as the value grows.
        /// </summary>
        private void DrawRCardNumber(Graphics g, int x0, int y0, int n)
        {
            int x = x0 + gu.CARD_W - (int)(pixelsPerCardValue * n);
            int y = y0 + gu.Scale * 2 + gu.CARD_H - gu.DIGIT_H;
            DrawRNumber(g, x, y, n);
        }

        /// <summary>
        /// Draws from right to left using the second glyph strip, whose glyphs are stored in
        /// reverse order (DIGITS_R_X[9 - digit]); the first digit of n ends up rightmost. Glyph
        /// widths come from the normal strip's table.
        /// </summary>
        private void DrawRNumber(Graphics g, int x0, int y0, int n)
        {
            string text = n.ToString();
            for (int i = 0; i < text.Length; i++)
            {
                int digit = int.Parse(text.Substring(i, 1));
                int sourceX = gu.DIGITS_R_X[9 - digit];
                int width = gu.DIGITS_W[digit];
                x0 -= width;
                g.DrawImage(tableBitmap, new Rectangle(x0, y0, width, gu.DIGIT_H), sourceX, gu.DIGITS_R_Y, width, gu.DIGIT_H, GraphicsUnit.Pixel, magentaTransparent);
            }
        }

        /// <summary>
        /// Draws one pawn per player with its total score and, if positive, the last round's score.
        /// In a partnership game player 2 uses the partner slot and player 3 uses slot 2, so
        /// partners sit opposite each other.
        /// </summary>
        private void DrawPawns(Graphics g)
        {
            using (Brush winBrush = new SolidBrush(Color.Orange))
            {
                using (Brush roundWinBrush = new SolidBrush(Color.Yellow))
                {
                    using (Brush textBrush = new SolidBrush(Color.Black))
                    {
                        for (int p = 0; p < game.NumPlayers; p++)
                        {
                            Rectangle pawnRect = gu.R_PAWNS[p];
                            Rectangle scoreRect = gu.R_PAWNS_SCORE[p];
                            Rectangle lastScoreRect = gu.R_PAWNS_LAST_SCORE[p];
                            if (game.IsPartnership)
                            {
                                if (p == 2)
                                {
                                    pawnRect = gu.R_PAWNS_2_PARTNERS;
                                    scoreRect = gu.R_PAWNS_SCORE_2_PARTNERS;
                                    lastScoreRect = gu.R_PAWNS_LAST_SCORE_2_PARTNERS;
                                }
                                else if (p == 3)
                                {
                                    pawnRect = gu.R_PAWNS[2];
                                    scoreRect = gu.R_PAWNS_SCORE[2];
                                    lastScoreRect = gu.R_PAWNS_LAST_SCORE[2];
                                }
                            }
                            Rectangle source;
                            // At a round end the human pawn and the pawn of the shown player
                            // (player 1 when none is picked) are lit; during play only the pawn of
                            // the player whose turn it is.
                            if (game.IsEndTurn)
                            {
                                if (p == 0)
                                {
                                    source = gu.R_HUMAN_PAWN_SELECTED;
                                }
                                else if (p == showPlayerIndex || (showPlayerIndex == -1 && p == 1))
                                {
                                    source = gu.R_COMP_PAWN_SELECTED;
                                }
                                else
                                {
                                    source = gu.R_COMP_PAWN;
                                }
                            }
                            else
                            {
                                source = p == 0
                                    ? (p == game.TurnPlayerIndex ? gu.R_HUMAN_PAWN_SELECTED : gu.R_HUMAN_PAWN)
                                    : (p == game.TurnPlayerIndex ? gu.R_COMP_PAWN_SELECTED : gu.R_COMP_PAWN);
                            }
                            g.DrawImage(tableBitmap, pawnRect, source, GraphicsUnit.Pixel);
                            // The game winner's total is orange; the round winner's +score is
                            // yellow.
                            g.DrawString(game[p].TotalScore.ToString(), Font, winPlayer == game[p] ? winBrush : textBrush, scoreRect, stringFormatCenter);
                            if (game[p].LastRoundScore > 0)
                            {
                                g.DrawString("+" + game[p].LastRoundScore, Font, game.TurnWinPlayer == game[p] ? roundWinBrush : textBrush, lastScoreRect, stringFormatCenter);
                            }
                        }
                    }
                }
            }
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            if (game != null)
            {
                game.ExitGame();
            }
            // Close, not Application.Exit: under Mono only Close raises Closed, which saves the game.
            // An Exit taken while EatMouseClicks pumps is closed by EatMouseClicks once the pumps
            // are over, so the turns on the stack finish first and Mono's pump does not swallow the
            // quit message that ends Application.Run.
            if (eatingMouseClicks == 0)
            {
                Close();
            }
        }

        /// <summary>
        /// Refresh repaints at once; NewGame has already invalidated the form.
        /// </summary>
        private void miNewClassicGame_Click(object sender, EventArgs e)
        {
            NewGame();
            Refresh();
        }

        private void NewGame()
        {
            NewGame(4, false);
        }

        /// <summary>
        /// clear() resets the shown rack, and the old game's handlers are removed before the new
        /// game is created so events from it no longer reach the form. Handlers are attached before
        /// StartGame so the events of dealing and opening turns are drawn.
        /// </summary>
        private void NewGame(int numPlayers, bool partnership)
        {
            clear();
            // Continue/Next belongs to the old game's Rack-O or round end.
            miNextRound.Enabled = false;
            UnInitializeGameListeners();
            // Difficulty and ObligatoryPerfectRun are read only here, so option changes apply from
            // the next new game.
            game = new Game(numPlayers, profile.Options.Difficulty, profile.Options.ObligatoryPerfectRun, partnership);
            InitializeGameListeners();
            game.StartGame();
            Invalidate();
            Update();
        }

        private void InitializeGameListeners()
        {
            game.OnRackO += new Game.PlayerDelegate(game_OnRackO);
            game.OnNextRound += new Game.GameDelegate(game_OnNextRound);
            game.OnSelectCard += new Game.GameDelegate(game_OnSelectCard);
            game.OnPlayDiscard += new Game.PlayerMoveDelegate(game_OnPlayDiscard);
            game.OnPlayDraw += new Game.PlayerMoveDelegate(game_OnPlayDraw);
            game.OnPlayDrop += new Game.PlayerMoveDelegate(game_OnPlayDrop);
            game.OnShuffle += new Game.GameDelegate(game_OnShuffle);
            game.OnGameEnd += new Game.PlayerDelegate(game_OnGameEnd);
            // Requires game.Max to be non-zero. For example, a 60-pixel digit range with Max 60
            // gives 1 pixel per value.
            pixelsPerCardValue = 1d * (gu.CARD_DIGIT_X_MAX - gu.CARD_DIGIT_X_MIN) / game.Max;
            winPlayer = null;
        }

        /// <summary>
        /// Removing a new delegate works because delegates compare equal when they wrap the same
        /// method on the same object. Does nothing when there is no game yet.
        /// </summary>
        private void UnInitializeGameListeners()
        {
            if (game != null)
            {
                game.OnRackO -= new Game.PlayerDelegate(game_OnRackO);
                game.OnNextRound -= new Game.GameDelegate(game_OnNextRound);
                game.OnSelectCard -= new Game.GameDelegate(game_OnSelectCard);
                game.OnPlayDiscard -= new Game.PlayerMoveDelegate(game_OnPlayDiscard);
                game.OnPlayDraw -= new Game.PlayerMoveDelegate(game_OnPlayDraw);
                game.OnPlayDrop -= new Game.PlayerMoveDelegate(game_OnPlayDrop);
                game.OnShuffle -= new Game.GameDelegate(game_OnShuffle);
                game.OnGameEnd -= new Game.PlayerDelegate(game_OnGameEnd);
            }
        }

        /// <summary>
        /// Shows the result once the game ends. A null player means a tie; in a partnership game
        /// the human (player 0) and player 2 form one team, so a win by either is a team win.
        /// </summary>
        private void game_OnGameEnd(Player player)
        {
            // A game that ends in the turns left after Exit shows no box: the form is disabled
            // while one is up, so it would drop the close that Exit posted.
            if (game.IsStopped)
            {
                return;
            }
            winPlayer = player;
            // The game is over, so there is no round left to continue.
            miNextRound.Enabled = false;
            Invalidate();
            Update();
            if (player == null)
            {
                MessageBox.Show(profile.Locale["TIE"]);
                return;
            }
            if (game.IsPartnership)
            {
                if (player.IsHuman || player == game[2])
                {
                    MessageBox.Show(profile.Locale["TEAM_WIN"]);
                    return;
                }
                MessageBox.Show(profile.Locale["TEAM_LOST"]);
                return;
            }
            if (player.IsHuman)
            {
                MessageBox.Show(profile.Locale["WIN"]);
                return;
            }
            MessageBox.Show(profile.Locale["LOST"]);
        }

        /// <summary>
        /// A shuffle is shown like a pile selection, repainting the piles and pausing.
        /// </summary>
        private void game_OnShuffle()
        {
            game_OnSelectCard(true);
        }

        /// <summary>
        /// After a card is dropped on the discard pile, repaints and flashes that pile.
        /// </summary>
        private void game_OnPlayDrop(Player player, int index)
        {
            Invalidate();
            Update();
            FlashDiscard();
        }

        /// <summary>
        /// Flashes the rack slot that received the drawn card; a computer partner's slot is flashed
        /// in the human area.
        /// </summary>
        private void game_OnPlayDraw(Player player, int index)
        {
            Invalidate();
            Update();
            if (player.IsHuman)
            {
                FlashHumanCard(index);
                return;
            }
            FlashComputerCard(index, game.IsPartnership && player == game[2]);
        }

        private void game_OnPlayDiscard(Player player, int index)
        {
            Invalidate();
            Update();
            if (player.IsHuman)
            {
                FlashHumanCard(index);
                return;
            }
            FlashComputerCard(index, game.IsPartnership && player == game[2]);
        }

        private void game_OnSelectCard()
        {
            game_OnSelectCard(true);
        }

        /// <summary>
        /// Repaints only the two pile areas. The pause lets the player see which pile a computer
        /// chose; the human's own selection passes false and does not wait.
        /// </summary>
        private void game_OnSelectCard(bool pause)
        {
            Invalidate(gu.R_DRAW_PILE);
            Invalidate(gu.R_DISCARD_PILE);
            Update();
            if (pause)
            {
                // Speed 1 to 5 indexes selectSleepMs; a speed outside that range would throw.
                sleep(selectSleepMs[profile.Options.AnimationSpeed - 1]);
            }
        }

        /// <summary>
        /// Shows the newly dealt round and drops taps made while it was being dealt.
        /// </summary>
        private void game_OnNextRound()
        {
            Invalidate();
            Update();
            EatMouseClicks();
        }

        /// <summary>
        /// Reacts to a Rack-O: at a round end it shows the winner's rack and offers Next, otherwise
        /// it offers Continue so play resumes after the call.
        /// </summary>
        private void game_OnRackO(Player player)
        {
            if (game.IsEndTurn)
            {
                // Defaults to player 1 and searches players 2 and up for the round winner; if the
                // human or player 1 won, player 1 stays shown.
                showPlayerIndex = 1;
                for (int i = 2; i < game.NumPlayers; i++)
                {
                    if (game[i] == game.TurnWinPlayer)
                    {
                        showPlayerIndex = i;
                        break;
                    }
                }
                miNextRound.Text = profile.Locale["miNextRound_Next"];
            }
            else
            {
                miNextRound.Text = profile.Locale["miNextRound_Continue"];
            }
            miNextRound.Enabled = true;
            Invalidate();
            Update();
        }

        private void DrawRackoMessage(Graphics g)
        {
            g.DrawImage(tableBitmap, gu.RACKO_MESSAGE_X, gu.RACKO_MESSAGE_Y, gu.R_RACKO_MESSAGE, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Handles taps in order of priority: the partner pawn, pawn picking at a round end, the
        /// Rack-O button, placing a selected card into the rack, and finally choosing a pile.
        /// </summary>
        private void RackOMainForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (game == null)
            {
                return;
            }
            // In a partnership game a tap on the partner pawn shows the partner's rack until
            // MouseUp clears it.
            if (game.IsPartnership && gu.R_PAWNS_2_PARTNERS.Contains(e.X, e.Y))
            {
                showPlayerIndex = 2;
                Invalidate();
                Update();
                return;
            }
            // At a round end taps only choose whose rack is shown.
            if (game.IsEndTurn)
            {
                int pawnIndex = getSelectedPawnIndex(e.X, e.Y);
                if (pawnIndex != -1)
                {
                    showPlayerIndex = pawnIndex;
                    Invalidate();
                    Update();
                }
                return;
            }
            // While a Rack-O is pending nothing else can be played; only the button responds.
            if (game.IsRacko)
            {
                if (gu.R_RACKO_BUTTON.Contains(e.X, e.Y))
                {
                    game.CallRackO(game.HumanPlayer);
                }
                return;
            }
            if (game.DiscardSelected || game.DrawSelected)
            {
                // A card is selected, so a tap inside the rack column places it there. The 3-pixel
                // offset matches the rack border.
                if (e.X > gu.PILE_HUMAN_X0 + 3 && e.X < gu.PILE_HUMAN_X0 + 3 + gu.CARD_W && e.Y > gu.PILE_HUMAN_Y0 + 3)
                {
                    int cardIndex = -1;
                    // Rows 0 to 8 are each CARD_PILE_DH high; row 2 maps to card index 7. The
                    // bottom card is taller, so it is hit-tested against its own rectangle as
                    // index 0.
                    int row = (e.Y - gu.PILE_HUMAN_Y0 - 3) / gu.CARD_PILE_DH;
                    if (row >= 0 && row <= 8)
                    {
                        cardIndex = 9 - row;
                    }
                    else if (gu.R_LAST_PILE_CARD.Contains(e.X, e.Y))
                    {
                        cardIndex = 0;
                    }
                    if (cardIndex != -1)
                    {
                        game.MoveSelectedToIndex(cardIndex);
                        Invalidate();
                        Update();
                        FlashHumanCard(cardIndex);
                        // If the placement caused a Rack-O, the turn waits for the call instead of
                        // passing to the next player.
                        if (!game.IsRacko)
                        {
                            game.NextTurn();
                        }
                        return;
                    }
                }
            }
            // A tap on the discard pile sets DiscardSelected; the branch below runs only when the
            // property reads false right after being set, and then treats the tap as the end of
            // the move: flash the discard and pass the turn.
            if (game.DiscardPileCount > 0 && gu.R_DISCARD_PILE.Contains(e.X, e.Y))
            {
                game.DiscardSelected = true;
                if (!game.DiscardSelected)
                {
                    Invalidate(gu.R_DRAW_PILE);
                    Update();
                    FlashDiscard();
                    if (!game.IsRacko)
                    {
                        game.NextTurn();
                    }
                    return;
                }
            }
            else if (game.DrawPileCount > 0 && gu.R_DRAW_PILE.Contains(e.X, e.Y))
            {
                game.DrawSelected = true;
            }
            // Repaints the piles to show the new selection, without the computer-move pause.
            game_OnSelectCard(false);
        }

        /// <summary>
        /// Maps a tap on a computer pawn to a player index, or -1. In a partnership game slot 2
        /// belongs to player 3 and the partner slot to player 2, matching DrawPawns; the human pawn
        /// never matches.
        /// </summary>
        private int getSelectedPawnIndex(int x, int y)
        {
            if (game.IsPartnership)
            {
                if (gu.R_PAWNS[1].Contains(x, y))
                {
                    return 1;
                }
                if (gu.R_PAWNS[2].Contains(x, y))
                {
                    return 3;
                }
                if (gu.R_PAWNS_2_PARTNERS.Contains(x, y))
                {
                    return 2;
                }
            }
            else
            {
                for (int i = 1; i < game.NumPlayers; i++)
                {
                    if (gu.R_PAWNS[i].Contains(x, y))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Converts the card index to a row (index 9 is row 0) before flashing.
        /// </summary>
        private void FlashHumanCard(int index)
        {
            FlashCard(gu.PILE_HUMAN_X0, gu.PILE_HUMAN_Y0, 9 - index, ref humanFlashCardIndex);
        }

        private void FlashComputerCard(int index, bool partner)
        {
            FlashCard(partner ? gu.PILE_HUMAN_X0 : gu.PILE_COMP_X0, partner ? gu.PILE_HUMAN_Y0 : gu.PILE_COMP_Y0, 9 - index, ref computerFlashCardIndex);
        }

        /// <summary>
        /// Speed 5 gives 150 ms per step and speed 1 gives 350 ms.
        /// </summary>
        private int getFlashSleep()
        {
            return 150 + 50 * (5 - profile.Options.AnimationSpeed);
        }

        /// <summary>
        /// Pauses are skipped once the game is stopped, so turns left after Exit run without delay.
        /// </summary>
        private void sleep(int ms)
        {
            if (!game.IsStopped)
            {
                Thread.Sleep(ms);
            }
        }

        /// <summary>
        /// Blinks the row twice, on for one delay and off for one delay, with no pause after the
        /// last off; at speed 3 that is 250 ms steps and about 750 ms in all. The redraw area is
        /// one row plus 5 pixels for rows above the bottom, or a whole card for the bottom row.
        /// </summary>
        private void FlashCard(int x0, int y0, int index, ref int flashIndex)
        {
            int delay = getFlashSleep();
            int x = x0 + gu.Scale * 4;
            int y = y0 + gu.Scale * 4 + gu.CARD_PILE_DH * index;
            Rectangle area = new Rectangle(x, y, gu.CARD_W, index < 9 ? gu.CARD_PILE_DH + 5 : gu.CARD_H);
            for (int i = 0; i < 2; i++)
            {
                flashIndex = index;
                Invalidate(area);
                Update();
                sleep(delay);
                flashIndex = -1;
                Invalidate(area);
                Update();
                if (i == 0)
                {
                    sleep(delay);
                }
            }
            // Drops taps made during the animation before play continues.
            EatMouseClicks();
        }

        /// <summary>
        /// Blinks the discard pile twice like FlashCard; the area is enlarged by 6 scaled pixels to
        /// include the highlight border.
        /// </summary>
        private void FlashDiscard()
        {
            int delay = getFlashSleep();
            Rectangle area = new Rectangle(gu.CARD_DISCARD_PILE_X, gu.CARD_DISCARD_PILE_Y, gu.CARD_W + gu.Scale * 6, gu.CARD_H + gu.Scale * 6);
            for (int i = 0; i < 2; i++)
            {
                flashDiscard = true;
                Invalidate(area);
                Update();
                sleep(delay);
                flashDiscard = false;
                Invalidate(area);
                Update();
                if (i == 0)
                {
                    sleep(delay);
                }
            }
            EatMouseClicks();
        }

        private void EatMouseClicks()
        {
            // The handler is detached while queued messages are pumped, so taps made during an
            // animation are dropped rather than replayed as moves. It is always reattached in the
            // finally block. Once Exit has stopped the game nothing is pumped; the close is posted
            // and runs after the remaining turns, which then no longer wait.
            if (game.IsStopped)
            {
                return;
            }
            MouseDown -= new MouseEventHandler(RackOMainForm_MouseDown);
            eatingMouseClicks++;
            try
            {
                Application.DoEvents();
            }
            finally
            {
                eatingMouseClicks--;
                MouseDown += new MouseEventHandler(RackOMainForm_MouseDown);
            }
            if (game.IsStopped && eatingMouseClicks == 0)
            {
                // BeginInvoke posts the close, so it runs only after the outermost pump has
                // returned and the current calls have unwound.
                BeginInvoke(new MethodInvoker(Close));
            }
        }

        /// <summary>
        /// Releasing a press hides a rack that was being shown, so a pawn tap peeks at a rack only
        /// while held. At a round end the pick stays until the next round.
        /// </summary>
        private void RackOMainForm_MouseUp(object sender, MouseEventArgs e)
        {
            if (game != null)
            {
                if (game.IsEndTurn)
                {
                    return;
                }
                if (showPlayerIndex > 0)
                {
                    showPlayerIndex = -1;
                    Invalidate();
                    Update();
                }
            }
        }

        /// <summary>
        /// At a round end this starts the next round; otherwise it ends the wait after a Rack-O
        /// call and passes the turn on.
        /// </summary>
        private void miNextRound_Click(object sender, EventArgs e)
        {
            if (game.IsEndTurn)
            {
                miNextRound.Enabled = false;
                clear();
                game.ContinueGame();
            }
            else
            {
                game.IsRacko = false;
                miNextRound.Enabled = false;
                game.NextTurn();
            }
            // Drops taps made while the computers played, before the final repaint.
            EatMouseClicks();
            Invalidate();
            Update();
        }

        private void clear()
        {
            showPlayerIndex = -1;
        }

        private void mi3PlayerGame_Click(object sender, EventArgs e)
        {
            NewGame(3, false);
        }

        private void mi2PlayerGame_Click(object sender, EventArgs e)
        {
            NewGame(2, false);
        }

        /// <summary>
        /// Each language handler stores the language code, saves the profile and reapplies the
        /// texts at once.
        /// </summary>
        private void miEnglish_Click(object sender, EventArgs e)
        {
            profile.Options.Language = "en";
            ApplyProfile();
            Localize();
        }

        private void miEsperanto_Click(object sender, EventArgs e)
        {
            profile.Options.Language = "eo";
            ApplyProfile();
            Localize();
        }

        private void miRussian_Click(object sender, EventArgs e)
        {
            profile.Options.Language = "ru";
            ApplyProfile();
            Localize();
        }

        private void miAbout_Click(object sender, EventArgs e)
        {
            // Shows the about box with the profile's localized text for the thanks label.
            using (AboutDlg<Options> dialog = new AboutDlg<Options>(profile, "Pocket Rack-O", "v. 1.32"))
            {
                dialog.SpecialThanksLabel = profile.Locale["SPECIAL_THANKS_LABEL"];
                dialog.SpecialThanksText = "Anna Berg - Swedish,\r\nKarl Vogt - German,\r\nLiisa Virta - Finnish.";
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Saves, or deletes a finished game's save, each time the form closes.
        /// </summary>
        private void RackOMainForm_Closed(object sender, EventArgs e)
        {
            SaveGame();
        }

        /// <summary>
        /// Changes are stored only when the dialog returns OK. AnimationSpeed is read on each pause
        /// and takes effect at once; the other two options apply to games created afterwards.
        /// </summary>
        private void miOptions_Click(object sender, EventArgs e)
        {
            using (OptionsDlg dialog = new OptionsDlg(profile))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    profile.Options.Difficulty = dialog.Difficulty;
                    profile.Options.AnimationSpeed = dialog.AnimationSpeed;
                    profile.Options.ObligatoryPerfectRun = dialog.ObligatoryPerfectRun;
                    ApplyProfile();
                }
            }
        }

        /// <summary>
        /// Starts a four-player game with partnerships, where the human and player 2 form a team.
        /// </summary>
        private void miPartners_Click(object sender, EventArgs e)
        {
            NewGame(4, true);
        }

        private void miSwedish_Click(object sender, EventArgs e)
        {
            profile.Options.Language = "sv";
            ApplyProfile();
            Localize();
        }

        private void miDeutsch_Click(object sender, EventArgs e)
        {
            profile.Options.Language = "de";
            ApplyProfile();
            Localize();
        }

        private void miFinnish_Click(object sender, EventArgs e)
        {
            profile.Options.Language = "fi";
            ApplyProfile();
            Localize();
        }
    }
}
