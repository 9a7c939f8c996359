/*
 * Seven system popup variants, valued from 0 (TutorialStart) to 6 (GameCompleted).
 */
namespace QuavaRa.UI
{
	public enum SystemPopupType
	{
		TutorialStart,
		TutorialEnd,
		CoinsReceived,
		CoinsSpend,
		CastleUnlocked,
		CaveUnlocked,
		GameCompleted
	}
}
