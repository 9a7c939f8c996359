/*
 * Gathers shared game constants: a Character enum of nine character kinds, contact and social
 * links, event abbreviation strings, the tutorial phase count, a mobile-platform flag, and nested
 * static classes that group achievement, category, custom metric and leaderboard identifiers.
 * Everything here is a compile-time constant except IsMobile, which asks Unity on each access.
 */
using UnityEngine;

namespace QuavaRa
{
	/// <summary>
	/// Members take the implicit values 0 through 8 in declaration order, so inserting or
	/// reordering a member changes the number behind every member after it.
	/// </summary>
	public enum Character
	{
		Slime,
		Bookface,
		Zombie,
		Ghost,
		Skeleton,
		Brain,
		Fishman,
		Scarecrow,
		Yeti
	}

	public static class Constants
	{
        /// <summary>
        /// Because these are const, their strings are copied into each calling assembly when it is
        /// compiled, so changing a value means rebuilding those callers.
        /// </summary>
        public const string SupportEmailAddress = "support@studio.example";
        public const string PrivacyUrl = "http://studio.example/privacy/";
        public const string FBUrl = "https://www.facebook.com/example-game-page/";
        public const string TwitterUrl = "https://twitter.com/example_studio";

		public const string ClickAbbr = "CLK";
		public const string InAppPurchaseAbbr = "IAP";

		// numbers
		public const int TutorialPhasesTotal = 5;

		/// <summary>
		/// This is expression-bodied, so Unity's Application.isMobilePlatform is read again on
		/// every access rather than cached.
		/// </summary>
		public static bool IsMobile => Application.isMobilePlatform;

		public static class AchievementId
		{
			public const string ENTER_LAB = "EnterLab";
			public const string OUCH = "Ouch";
			public const string DONT_SKIP = "DontSkip";
			public const string SHARE_FUN = "ShareFun";
			public const string PENNY_THOUGHTS = "PennyThoughts";
			public const string ITALIAN_PLUMBER = "ItalianPlumber";
			public const string NO_CAVITIES = "NoCavities";
			public const string FINAL_ECHO = "FinalEcho";
			public const string NO_MONEY = "NoMoney";
			public const string BETTER_DEAD = "BetterDead";
			public const string HACKER = "Hacker";
			public const string FILM_DIRECTOR = "FilmDirector";
			public const string HARD_COIN = "HardCoin";
			/// <summary>
			/// From here through SENSEI_SUSHI, the values are spelled like the Character members
			/// Bookface to Fishman, not like their constant names.
			/// </summary>
			public const string BY_BOOK = "Bookface";
			public const string BRAIN_CHALLENGE = "Zombie";
			public const string SEEING = "Ghost";
			public const string NUISANCE = "Skeleton";
			public const string MASTER_SPONGE = "Brain";
			public const string SENSEI_SUSHI = "Fishman";
			public const string NO_KNOCK = "NoKnock";
			public const string GREED_GOOD = "GreedGood";
			public const string COMPLEX_MIND = "ComplexMind";
			public const string BIG_FAMILY = "BigFamily";
			public const string ENOUGH_COIN = "EnoughCoin";
			public const string LUX_TOWN = "LuxTown";
			public const string GET_DOG = "GetDog";
			public const string NO_ONE = "NoOne";
			public const string AMONG_TREES = "AmongTrees";
			public const string END_ILLUSIONS = "EndIlllusions";
			public const string ALONE_DARK = "AloneDark";
			public const string FOREST_WEALTH = "ForestWealth";
			public const string MONEY_ILLUSION = "MoneyIllusion";
			public const string PIRATE_TREASURE = "PirateTreasure";
			public const string STONE = "Stone";
		}

		public static class Category
		{
			public const string Game = "Game";
			public const string Settings = "Settings";
			public const string Shop = "Shop";
			public const string System = "System";
			public const string Characters = "Characters";
			public const string Menu = "Menu";
			public const string Offerwall = "Offerwall";
		}

		public static class CustomMetrics
		{
			/// <summary>
			/// The indices start at 1, not 0.
			/// </summary>
			public const int DeathsIndex = 1;
			public const int TotalGemsIndex = 2;
			public const int GemsCollectedIndex = 3;
		}

		public static class LeaderboardId
		{
			public const string FOREST = "HauntedForest";
			public const string CASTLE = "CastleIllusions";
			public const string CAVE = "BlackCave";
		}
	}
}
