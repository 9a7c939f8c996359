// Stand-in for I2 Localization's generated terms: English texts from one table.
using System.Collections.Generic;

namespace I2.Loc;

public static class ScriptLocalization
{
    static readonly Dictionary<string, string> English = new()
    {
        ["SpecialOffer"] = "Special Offer",
        ["NoThanks"] = "No, thanks",
        ["Redeem"] = "Redeem",
        ["NotAvailable"] = "Not available",
        ["NewCharacter"] = "New Character",
        ["Ok"] = "OK",
        ["NewCharacterUnlocked"] = "{0} has been unlocked!",
        ["SpendCoins"] = "Spend coins?",
        ["Cancel"] = "Cancel",
        ["Select"] = "Select",
        ["Unlock"] = "Unlock",
        ["CoinsReceived"] = "Coins received!",
        ["Purchased"] = "Purchased",
        ["TapToContinue"] = "Tap to continue",
        ["FreeCoins"] = "Free coins",
        ["NotificationBody"] = "Your free coins are waiting!",
        ["ShareText"] = "I passed level {1} of {0} with {2} deaths and {3}/{4} gems! {5} {6}",
        ["Support"] = "Support",
    };

    /// <summary>
    /// Only English texts are returned here, whatever the selected language, whereas I2
    /// Localization returns the current language's translation.
    /// </summary>
    public static string Get(string term) => term != null && English.TryGetValue(term, out var text) ? text : term;

    public static string SpecialOffer => Get("SpecialOffer");
    public static string NoThanks => Get("NoThanks");
    public static string Redeem => Get("Redeem");
    public static string NotAvailable => Get("NotAvailable");
    public static string NewCharacter => Get("NewCharacter");
    public static string Ok => Get("Ok");
    public static string NewCharacterUnlocked => Get("NewCharacterUnlocked");
    public static string SpendCoins => Get("SpendCoins");
    public static string Cancel => Get("Cancel");
    public static string Select => Get("Select");
    public static string Unlock => Get("Unlock");
    public static string CoinsReceived => Get("CoinsReceived");
    public static string Purchased => Get("Purchased");
    public static string TapToContinue => Get("TapToContinue");
    public static string FreeCoins => Get("FreeCoins");
    public static string NotificationBody => Get("NotificationBody");
    public static string ShareText => Get("ShareText");
    public static string Support => Get("Support");
}
