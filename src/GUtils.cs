/*
 * Computes the pixel sizes, offsets and rectangles used to lay out cards, digits, pawns, piles,
 * the button and the message, doubling every base value when isVga is true. The constructor sets
 * the fixed sizes and rectangles that do not depend on the window. Initialize then derives window
 * positions from the client size and its orientation. Initialize reads constructor fields such as
 * PAWN_W, CARD_IMAGE_W, RACKO_BUTTON_W and R_RACKO_MESSAGE_PORTRAIT. Its results reflect only the
 * size passed in the latest call.
 */
using System.Drawing;

namespace PocketRackO {
public class GUtils {
	public readonly bool isVga;

	public int CARD_W;
	public int CARD_H;
	public int CARD_IMAGE_W;
	public int CARD_IMAGE_H;
	public int CARD_PILE_DH;
	public int DIGIT_H;
	public int DIGITS_Y;
	public int DIGITS_R_Y;
	public int[] DIGITS_X;
	public int[] DIGITS_R_X;
	public int[] DIGITS_W;
	public int CARD_DIGIT_X_MIN;
	public int CARD_DIGIT_Y_MIN;
	public int CARD_DIGIT_X_MAX;
	public int CARD_BACK_X;
	public int CARD_BACK_Y;
	public int CARD_FORE_X;
	public int CARD_FORE_Y;
	public int CARD_SELECTED_FORE_X;
	public int CARD_SELECTED_FORE_Y;
	public int PILE_10_R_X0;
	public int PILE_10_R_Y0;
	public int PILE_10_X0;
	public int PILE_10_Y0;
	public int PILE_10_W;
	public int PILE_10_H;
	public int PAWN_W;
	public int PAWN_H;
	public int RACKO_BUTTON_DISABLED_X0;
	public int RACKO_BUTTON_DISABLED_Y0;
	public int RACKO_BUTTON_ENABLED_X0;
	public int RACKO_BUTTON_ENABLED_Y0;
	public int RACKO_BUTTON_W;
	public int RACKO_BUTTON_H;

	public Rectangle R_CARD_FORE;
	public Rectangle R_CARD_BACK;
	public Rectangle R_SELECTED_CARD_FORE;
	public Rectangle R_HUMAN_PAWN;
	public Rectangle R_HUMAN_PAWN_SELECTED;
	public Rectangle R_COMP_PAWN;
	public Rectangle R_COMP_PAWN_SELECTED;
	public Rectangle R_HIGHLIGHTED_FORE_SINGLE;
	public Rectangle R_HIGHLIGHTED_FORE_TOP;
	public Rectangle R_HIGHLIGHTED_FORE_MIDDLE;
	public Rectangle R_HIGHLIGHTED_FORE_BOTTOM;
	public Rectangle R_HIGHLIGHTED_BACK_TOP;
	public Rectangle R_HIGHLIGHTED_BACK_MIDDLE;
	public Rectangle R_HIGHLIGHTED_BACK_BOTTOM;
	public Rectangle R_HIGHLIGHTED_FORE_TOP_2;
	public Rectangle R_HIGHLIGHTED_FORE_MIDDLE_2;
	public Rectangle R_HIGHLIGHTED_FORE_BOTTOM_2;
	public Rectangle R_HIGHLIGHTED_FORE_MIDDLE_LAST;
	public Rectangle R_HIGHLIGHTED_FORE_TOP_3;
	public Rectangle R_HIGHLIGHTED_FORE_MIDDLE_3;
	public Rectangle R_HIGHLIGHTED_FORE_BOTTOM_3;
	public Rectangle R_RACKO_BUTTON_DISABLED;
	public Rectangle R_RACKO_BUTTON_ENABLED;
	public Rectangle R_RACKO_MESSAGE_PORTRAIT;
	public Rectangle R_RACKO_MESSAGE_LANDSCAPE;

	public int NUMBERS_HUMAN_X0;
	public int NUMBERS_HUMAN_Y0;
	public int PAWN_HUMAN_X0;
	public int PAWN_HUMAN_Y0;
	public int PAWN_COMP_X0;
	public int PAWN_COMP_Y0;
	public int PILE_HUMAN_X0;
	public int PILE_HUMAN_Y0;
	public int PILE_COMP_X0;
	public int PILE_COMP_Y0;

	public int CARD_DRAW_PILE_X;
	public int CARD_DRAW_PILE_Y;
	public int CARD_DISCARD_PILE_X;
	public int CARD_DISCARD_PILE_Y;

	public int RACKO_BUTTON_X;
	public int RACKO_BUTTON_Y;

	public int RACKO_MESSAGE_X;
	public int RACKO_MESSAGE_Y;

	/// <summary>
	/// The array references are readonly, but Initialize replaces all four elements on each call;
	/// index 0 is the human pawn and indexes 1 to 3 are the computer column.
	/// </summary>
	public readonly Rectangle[] R_PAWNS = new Rectangle[4];
	public readonly Rectangle[] R_PAWNS_SCORE = new Rectangle[4];
	public readonly Rectangle[] R_PAWNS_LAST_SCORE = new Rectangle[4];
	public Rectangle R_PAWNS_2_PARTNERS;
	public Rectangle R_PAWNS_SCORE_2_PARTNERS;
	public Rectangle R_PAWNS_LAST_SCORE_2_PARTNERS;
	public Rectangle R_LAST_PILE_CARD;
	public Rectangle R_DRAW_PILE;
	public Rectangle R_DISCARD_PILE;
	public Rectangle R_RACKO_BUTTON;
	public Rectangle R_RACKO_MESSAGE;

	public GUtils(bool isVga) {
		this.isVga = isVga;

		// S scales every base value below, so CARD_W is 83 at S=1 and 166 at S=2.
		int S = isVga? 2 : 1;
		CARD_W = S*83;
		CARD_H = S*50;
		// The image is 6*S larger than the card in each direction: 89x56 at S=1 and 178x112 at
		// S=2.
		CARD_IMAGE_W = CARD_W + 6*S;
		CARD_IMAGE_H = CARD_H + 6*S;
		CARD_PILE_DH = S*14;

		DIGITS_Y = S*206;
		DIGITS_R_Y = S*222;
		// The digit tables are written out for each resolution rather than multiplied by S, and
		// the VGA set is not an exact double; entry 1 of DIGITS_W is 7 versus 11. Each array has
		// ten entries.
		if (isVga) {
			DIGIT_H = 23;
			DIGITS_X = new int[]{5, 27, 40, 57, 77,  97, 115, 136, 153, 173};
			DIGITS_R_X = new int[]{7, 27, 45, 65, 84, 103, 124, 142, 159, 175};
			DIGITS_W = new int[]{17,11,16,16,17,16,17,16,17,17};
			CARD_DIGIT_X_MIN = 15;
			CARD_DIGIT_Y_MIN = 11;
		} else {
			DIGIT_H = 11;
			DIGITS_X = new int[]{3, 13,  20,  29,  38,  49,  58,  68, 77, 87};
			DIGITS_R_X = new int[]{3, 13, 22, 32, 42, 51, 62, 71, 80, 87};
			DIGITS_W = new int[]{10,7,9,9,11,9,10,9,10,10};
			CARD_DIGIT_X_MIN = 7;
			CARD_DIGIT_Y_MIN = 6;
		}

		CARD_BACK_X = S*16;
		CARD_BACK_Y = S*247;
		CARD_FORE_X = S*106;
		CARD_FORE_Y = S*247;
		CARD_SELECTED_FORE_X = S*106;
		CARD_SELECTED_FORE_Y = S*306;

		PILE_10_R_X0 = 0;
		PILE_10_R_Y0 = 0;
		PILE_10_X0 = S*90;
		PILE_10_Y0 = 0;
		PILE_10_W = S*90;
		PILE_10_H = S*184;

		PAWN_W = S*15;
		PAWN_H = S*28;

		RACKO_BUTTON_DISABLED_X0 = S*182;
		RACKO_BUTTON_DISABLED_Y0 = S*190;
		RACKO_BUTTON_ENABLED_X0 = S*182;
		RACKO_BUTTON_ENABLED_Y0 = S*209;
		RACKO_BUTTON_W = S*61;
		RACKO_BUTTON_H = S*18;

		R_HUMAN_PAWN = new Rectangle(S*103, S*201, PAWN_W, PAWN_H);
		R_HUMAN_PAWN_SELECTED = new Rectangle(S*118, S*201, PAWN_W, PAWN_H);
		R_COMP_PAWN = new Rectangle(S*133, S*201, PAWN_W, PAWN_H);
		R_COMP_PAWN_SELECTED = new Rectangle(S*149, S*201, PAWN_W, PAWN_H);

		// The single highlight uses the same 6*S enlargement as CARD_IMAGE_W and CARD_IMAGE_H.
		R_HIGHLIGHTED_FORE_SINGLE = new Rectangle(S*180, S*113, CARD_W+S*6, CARD_H+S*6);

		// The top and middle strips are CARD_PILE_DH+5*S high, which is 19 at S=1. The bottom
		// strip is a full CARD_H.
		R_HIGHLIGHTED_FORE_TOP = new Rectangle(S*183,   S*4, CARD_W, CARD_PILE_DH+S*5);
		R_HIGHLIGHTED_FORE_MIDDLE = new Rectangle(S*183, S*32, CARD_W, CARD_PILE_DH+S*5);
		R_HIGHLIGHTED_FORE_BOTTOM = new Rectangle(S*183, S*60, CARD_W, CARD_H);

		R_HIGHLIGHTED_BACK_TOP = new Rectangle(S*272,   S*4, CARD_W, CARD_PILE_DH+S*5);
		R_HIGHLIGHTED_BACK_MIDDLE = new Rectangle(S*272, S*32, CARD_W, CARD_PILE_DH+S*5);
		R_HIGHLIGHTED_BACK_BOTTOM = new Rectangle(S*272, S*60, CARD_W, CARD_H);

		// The _2 and _3 sets step down by exactly CARD_PILE_DH (116, 130, 144 times S), so their
		// strips touch without overlap.
		R_HIGHLIGHTED_FORE_TOP_2 = new Rectangle(S*272,   S*116, CARD_W, CARD_PILE_DH);
		R_HIGHLIGHTED_FORE_MIDDLE_2 = new Rectangle(S*272, S*130, CARD_W, CARD_PILE_DH);
		R_HIGHLIGHTED_FORE_BOTTOM_2 = new Rectangle(S*272, S*144, CARD_W, CARD_H);
		R_HIGHLIGHTED_FORE_MIDDLE_LAST = new Rectangle(S*183, S*32, CARD_W, CARD_PILE_DH);

		R_HIGHLIGHTED_FORE_TOP_3 = new Rectangle(S*272,   S*200, CARD_W, CARD_PILE_DH);
		R_HIGHLIGHTED_FORE_MIDDLE_3 = new Rectangle(S*272, S*214, CARD_W, CARD_PILE_DH);
		R_HIGHLIGHTED_FORE_BOTTOM_3 = new Rectangle(S*272, S*228, CARD_W, CARD_H);

		// The two message rectangles swap width and height, 173x50 against 50x173.
		R_RACKO_MESSAGE_PORTRAIT = new Rectangle(S*18, S*370, S*173, S*50);
		R_RACKO_MESSAGE_LANDSCAPE = new Rectangle(S*204, S*250, S*50, S*173);

		// This must follow the resolution branch because it reads DIGITS_W: 83-10-10=63 at S=1,
		// and 166-17-17=132 at S=2.
		this.CARD_DIGIT_X_MAX = this.CARD_W - DIGITS_W[6] - DIGITS_W[0];
		this.R_CARD_FORE = new Rectangle(CARD_FORE_X, CARD_FORE_Y, CARD_IMAGE_W, CARD_IMAGE_H);
		this.R_CARD_BACK = new Rectangle(CARD_BACK_X, CARD_BACK_Y, CARD_IMAGE_W, CARD_IMAGE_H);
		this.R_SELECTED_CARD_FORE = new Rectangle(CARD_SELECTED_FORE_X, CARD_SELECTED_FORE_Y, CARD_IMAGE_W, CARD_IMAGE_H);
		this.R_RACKO_BUTTON_DISABLED = new Rectangle(RACKO_BUTTON_DISABLED_X0, RACKO_BUTTON_DISABLED_Y0, RACKO_BUTTON_W, RACKO_BUTTON_H);
		this.R_RACKO_BUTTON_ENABLED = new Rectangle(RACKO_BUTTON_ENABLED_X0, RACKO_BUTTON_ENABLED_Y0, RACKO_BUTTON_W, RACKO_BUTTON_H);
	}

	/// <summary>
	/// sg equals S, and sc is a gap of 3*S (3 or 6) placed between neighbouring elements.
	/// </summary>
	public void Initialize(Size clientSize) {
		int sg, sc;
		if (isVga) {
			sc = 6;
			sg = 2;
		} else {
			sc = 3;
			sg = 1;
		}
		NUMBERS_HUMAN_X0 = sg*4;
		NUMBERS_HUMAN_Y0 = sg*4;

		this.PAWN_COMP_X0 = sg*10;
		this.PAWN_COMP_Y0 = sg*10;
		this.PILE_COMP_X0 = sg*120;
		this.PILE_COMP_Y0 = sg*10;

		this.CARD_DRAW_PILE_X = sg*20;
		// In portrait this Y is kept; landscape replaces it below.
		this.CARD_DRAW_PILE_Y = sg*208;
		this.CARD_DISCARD_PILE_X = sg*120;
		this.CARD_DISCARD_PILE_Y = sg*200;

		this.RACKO_BUTTON_X = sg*120;
		this.RACKO_BUTTON_Y = sg*190;

		// Pile and pawn positions ABSOLUTE
		// NUMBERS_HUMAN ABSOLUTE
		PAWN_HUMAN_X0 = sg*3;
		PAWN_HUMAN_Y0 = sg*13;
		// Human elements run left to right with sc gaps: at S=1 the pile X is 3+15+3=21 and the
		// numbers X is 21+89+3=113.
		PILE_HUMAN_X0 = PAWN_HUMAN_X0 + PAWN_W+sc;
		PILE_HUMAN_Y0 = sg*5;
		NUMBERS_HUMAN_X0 = PILE_HUMAN_X0 + CARD_IMAGE_W+sc;
		NUMBERS_HUMAN_Y0 = PAWN_HUMAN_Y0;

		// This must come before the computer Y values are copied from the human ones below, or the
		// computer side would keep the portrait heights.
		if (clientSize.Width > clientSize.Height) { // landscape
			PAWN_HUMAN_Y0 = sg*5;
			PILE_HUMAN_Y0 = sg*2;
		}
		// COMP RELATIVE
		PILE_COMP_X0 = clientSize.Width -PAWN_HUMAN_X0-PAWN_W-CARD_IMAGE_W-sc;
		PILE_COMP_Y0 = PILE_HUMAN_Y0;
		PAWN_COMP_X0 = clientSize.Width -PAWN_HUMAN_X0-PAWN_W;
		PAWN_COMP_Y0 = PAWN_HUMAN_Y0;

		// A square client area fails both tests, so it takes the landscape branch but skips the
		// Width>Height adjustments at the top and after this block.
		if (clientSize.Height > clientSize.Width) { // portrait
			CARD_DRAW_PILE_X = PILE_HUMAN_X0;
			CARD_DISCARD_PILE_X = PILE_COMP_X0;
			CARD_DISCARD_PILE_Y = CARD_DRAW_PILE_Y;
			// Centres the button under the human pile: (89-61)/2=14 at S=1, giving X=35.
			RACKO_BUTTON_X = PILE_HUMAN_X0 + (CARD_IMAGE_W-RACKO_BUTTON_W)/2;
			RACKO_BUTTON_Y = sg*190;
			R_RACKO_BUTTON = new Rectangle(RACKO_BUTTON_X, RACKO_BUTTON_Y, RACKO_BUTTON_W, RACKO_BUTTON_H);

			// Inset by sc and dropped nine CARD_PILE_DH steps; in portrait at S=1, Y is
			// 5+3+126=134.
			R_LAST_PILE_CARD = new Rectangle(PILE_HUMAN_X0+sc, PILE_HUMAN_Y0+sc+9*CARD_PILE_DH, CARD_W, CARD_H);

			R_DRAW_PILE = new Rectangle(CARD_DRAW_PILE_X, CARD_DRAW_PILE_Y, CARD_IMAGE_W, CARD_IMAGE_H);
			R_DISCARD_PILE = new Rectangle(CARD_DISCARD_PILE_X, CARD_DISCARD_PILE_Y, CARD_IMAGE_W, CARD_IMAGE_H);

			R_RACKO_MESSAGE = R_RACKO_MESSAGE_PORTRAIT;
		} else { // landscape
			// Draw pile sits just left of the computer pile, and the discard pile sits below it
			// after a gap of sc: at S=1, Y is 5 and then 5+3+56=64.
			CARD_DRAW_PILE_X = PILE_COMP_X0-CARD_IMAGE_W;
			CARD_DRAW_PILE_Y = sg*5;
			CARD_DISCARD_PILE_X = CARD_DRAW_PILE_X;
			CARD_DISCARD_PILE_Y = CARD_DRAW_PILE_Y+sc+CARD_IMAGE_H;
			// Integer division truncates 61/2 to 30, so width 320 at S=1 gives 160-30+5=135.
			RACKO_BUTTON_X = clientSize.Width/2 - RACKO_BUTTON_W/2 + (isVga ? 10 : 5); // Compensate for 'last' right pile card border
			// At S=1 this is 64+56+5=125, just below the discard pile.
			RACKO_BUTTON_Y = CARD_DISCARD_PILE_Y+CARD_IMAGE_H+(isVga?10:5);
			R_RACKO_BUTTON = new Rectangle(RACKO_BUTTON_X, RACKO_BUTTON_Y, RACKO_BUTTON_W, RACKO_BUTTON_H);

			R_LAST_PILE_CARD = new Rectangle(PILE_HUMAN_X0+sc, PILE_HUMAN_Y0+sc+9*CARD_PILE_DH, CARD_W, CARD_H);

			R_DRAW_PILE = new Rectangle(CARD_DRAW_PILE_X, CARD_DRAW_PILE_Y, CARD_IMAGE_W, CARD_IMAGE_H);
			R_DISCARD_PILE = new Rectangle(CARD_DISCARD_PILE_X, CARD_DISCARD_PILE_Y, CARD_IMAGE_W, CARD_IMAGE_H);

			R_RACKO_MESSAGE = R_RACKO_MESSAGE_LANDSCAPE;
			// This shift applies only in the landscape layout.
			NUMBERS_HUMAN_X0 -= sg*2;
		}
		// Centres the chosen message rectangle: in portrait at S=1 with width 240, X is 120-86=34.
		// Y copies R_DRAW_PILE, so both branches must set it first.
		RACKO_MESSAGE_X = clientSize.Width/2 - R_RACKO_MESSAGE.Width/2;
		RACKO_MESSAGE_Y = R_DRAW_PILE.Y;
		if (clientSize.Width > clientSize.Height) { // landscape
			RACKO_MESSAGE_X += sc;
		}

		this.R_PAWNS[0] = new Rectangle(PAWN_HUMAN_X0, PAWN_HUMAN_Y0, PAWN_W, PAWN_H);

		for (int i=0; i < 3; i++) {
			// Computer pawns are spaced a third of PILE_10_H apart: 184/3=61 at S=1, giving
			// offsets 0, 61 and 122.
			this.R_PAWNS[i+1] = new Rectangle(PAWN_COMP_X0, PAWN_COMP_Y0+i*(PILE_10_H/3), PAWN_W, PAWN_H);
		}

		for (int i=0; i < 4; i++) {
			// Both boxes are widened by sc on each side and are 10*sg high. The score box ends at
			// PAWN_H+11*sg, where the last-score box begins, so the two touch.
			this.R_PAWNS_SCORE[i] = new Rectangle(R_PAWNS[i].X-sc, R_PAWNS[i].Y+PAWN_H+sg, PAWN_W+2*sc, sg*10);
			this.R_PAWNS_LAST_SCORE[i] = new Rectangle(R_PAWNS[i].X-sc, R_PAWNS[i].Y+PAWN_H+sg*11, PAWN_W+2*sc, sg*10);
		}

		// Partner rectangles take the human column X with row 2's Y and size, so they need both
		// loops above to have run.
		this.R_PAWNS_2_PARTNERS = new Rectangle(R_PAWNS[0].X, R_PAWNS[2].Y, R_PAWNS[2].Width, R_PAWNS[2].Height);
		this.R_PAWNS_SCORE_2_PARTNERS = new Rectangle(R_PAWNS[0].X-sc, R_PAWNS_SCORE[2].Y, R_PAWNS_SCORE[2].Width, R_PAWNS_SCORE[2].Height);
		this.R_PAWNS_LAST_SCORE_2_PARTNERS = new Rectangle(R_PAWNS[0].X-sc, R_PAWNS_LAST_SCORE[2].Y, R_PAWNS_LAST_SCORE[2].Width, R_PAWNS_LAST_SCORE[2].Height);
	}

	public bool IsVga {
		get { return isVga; }
	}

	/// <summary>
	/// Same value as S in the constructor and sg in Initialize.
	/// </summary>
	public int Scale {
		get {
			if (isVga)
				return 2;
			else
				return 1;
		}
	}
}}
