/*
 * Holds the player's settings: difficulty, which defaults to NORMAL, animation speed, and the
 * perfect-run flag. Profile stores these settings under HKEY_CURRENT_USER through its
 * RegistryProfile base and resolves the Locale from the options' Language.
 */
using Microsoft.Win32;
using PocketLib2.User;
using PocketLib2.Localization;

namespace PocketRackO
{
	public class Options : ProfileOptions
	{
		private Engine.GameDifficulty difficulty = Engine.GameDifficulty.NORMAL;
        private int animationSpeed = 3; // 1-5, default = 3
        private bool obligatoryPerfectRun;

        public Engine.GameDifficulty Difficulty
        {
        	get { return difficulty; }
         	set { difficulty = value; }
        }

        public int AnimationSpeed
        {
        	get { return animationSpeed; }
         	// A value outside 1..5 is not clamped but reset to 3, so setting 7 or 0 gives 3.
         	set { 
                animationSpeed = value;
                if (animationSpeed < 1 || animationSpeed > 5) {
        			animationSpeed = 3;
        		} 
            }
        }

        public bool ObligatoryPerfectRun
		{
         	get { return obligatoryPerfectRun; }
         	set { obligatoryPerfectRun = value; }
		}
	}

    public class Profile : RegistryProfile<Options>
    {
        public Profile() : base(Registry.CurrentUser, "Software\\CyteVan\\PocketRackO", new Options())
        {}

    	public override bool IsShareware()
        {
        	// Always reports false.
        	return false;
        }
		
		protected override bool CheckRPN(string name, string code)
		{
			// Accepts every name and code pair.
			return true;
		}
		
		public override Locale Locale 
		{
			get {
				return LocaleFactory.Get(options.Language);
			}
		}
    }
}
