/*
 * Gives typed access to the strings of the "PocketRackO.Locales.en" resources. Each property looks
 * up its key through a ResourceManager that is created once and then reused, passing Culture,
 * which stays null until it is set. When the culture is null, ResourceManager uses the current UI
 * culture.
 */
namespace PocketRackO.Locales {
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class English {
		/// <summary>
		/// Created on the first read of ResourceManager and kept for every later lookup.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Sent with every GetString call; null leaves the choice to the current UI culture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;

		/// <summary>
		/// The constructor is never needed because every member is static.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal English() {
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					// Finds the resources by base name in the assembly that contains this class.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PocketRackO.Locales.en", typeof(English).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		/// <summary>
		/// Each property returns the resource whose key matches its own name, or null when no such
		/// key exists.
		/// </summary>
		internal static string AboutDlg {
			get {
				return ResourceManager.GetString("AboutDlg", resourceCulture);
			}
		}

		/// <summary>
		/// This key matches the Tag set on the check box of the same name in OptionsDlg.
		/// </summary>
		internal static string cb2Players {
			get {
				return ResourceManager.GetString("cb2Players", resourceCulture);
			}
		}

		/// <summary>
		/// This key matches the Tag of the difficulty combo box in OptionsDlg, not the label.
		/// </summary>
		internal static string DIFFICULTY {
			get {
				return ResourceManager.GetString("DIFFICULTY", resourceCulture);
			}
		}

		/// <summary>
		/// This key matches the Tag of the animation-speed label in OptionsDlg.
		/// </summary>
		internal static string lAnimationSpeed {
			get {
				return ResourceManager.GetString("lAnimationSpeed", resourceCulture);
			}
		}

		/// <summary>
		/// This key matches the Tag of the difficulty label in OptionsDlg.
		/// </summary>
		internal static string lDifficulty {
			get {
				return ResourceManager.GetString("lDifficulty", resourceCulture);
			}
		}

		internal static string LOST {
			get {
				return ResourceManager.GetString("LOST", resourceCulture);
			}
		}

		internal static string mi2PlayerGame {
			get {
				return ResourceManager.GetString("mi2PlayerGame", resourceCulture);
			}
		}

		internal static string mi3PlayerGame {
			get {
				return ResourceManager.GetString("mi3PlayerGame", resourceCulture);
			}
		}

		internal static string mi4PlayerGame {
			get {
				return ResourceManager.GetString("mi4PlayerGame", resourceCulture);
			}
		}

		internal static string miAbout {
			get {
				return ResourceManager.GetString("miAbout", resourceCulture);
			}
		}

		/// <summary>
		/// The key shares its name with the Cancel menu item field in OptionsDlg.
		/// </summary>
		internal static string miCancel {
			get {
				return ResourceManager.GetString("miCancel", resourceCulture);
			}
		}

		internal static string miExit {
			get {
				return ResourceManager.GetString("miExit", resourceCulture);
			}
		}

		internal static string miLanguage {
			get {
				return ResourceManager.GetString("miLanguage", resourceCulture);
			}
		}

		internal static string miMenu {
			get {
				return ResourceManager.GetString("miMenu", resourceCulture);
			}
		}

		internal static string miNewClassicGame {
			get {
				return ResourceManager.GetString("miNewClassicGame", resourceCulture);
			}
		}

		internal static string miNewGame {
			get {
				return ResourceManager.GetString("miNewGame", resourceCulture);
			}
		}

		internal static string miNextRound_Continue {
			get {
				return ResourceManager.GetString("miNextRound_Continue", resourceCulture);
			}
		}

		internal static string miNextRound_Next {
			get {
				return ResourceManager.GetString("miNextRound_Next", resourceCulture);
			}
		}

		/// <summary>
		/// The key shares its name with the OK menu item field in OptionsDlg.
		/// </summary>
		internal static string miOK {
			get {
				return ResourceManager.GetString("miOK", resourceCulture);
			}
		}

		internal static string miOptions {
			get {
				return ResourceManager.GetString("miOptions", resourceCulture);
			}
		}

		internal static string miPartners {
			get {
				return ResourceManager.GetString("miPartners", resourceCulture);
			}
		}

		/// <summary>
		/// This key matches the Name given to the options form.
		/// </summary>
		internal static string OptionsDlg {
			get {
				return ResourceManager.GetString("OptionsDlg", resourceCulture);
			}
		}

		internal static string SPECIAL_THANKS_LABEL {
			get {
				return ResourceManager.GetString("SPECIAL_THANKS_LABEL", resourceCulture);
			}
		}

		internal static string TEAM_LOST {
			get {
				return ResourceManager.GetString("TEAM_LOST", resourceCulture);
			}
		}

		internal static string TEAM_WIN {
			get {
				return ResourceManager.GetString("TEAM_WIN", resourceCulture);
			}
		}

		internal static string TIE {
			get {
				return ResourceManager.GetString("TIE", resourceCulture);
			}
		}

		internal static string WIN {
			get {
				return ResourceManager.GetString("WIN", resourceCulture);
			}
		}
	}
}
