/*
 * Character popup variants, where Redeem is 0 and Unlocked is 1.
 */
namespace QuavaRa.UI
{
	public enum CharacterPopupType
	{
		Redeem,
		Unlocked
	}
}
