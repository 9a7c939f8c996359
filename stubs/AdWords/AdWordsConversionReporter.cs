// Stand-in for the AdWords conversion SDK: keeps what it was given.
using System.Collections.Generic;

public static class AdWordsConversionReporter
{
    public static (string ConversionId, bool IsRepeatable, string AndroidLabel, string IosLabel, string Value) InitArguments;
    public static readonly List<Dictionary<string, string>> RemarketingReports = new();

    static AdWordsConversionReporter()
    {
        UnityEngine.Engine.Resetting += () =>
        {
            InitArguments = default;
            RemarketingReports.Clear();
        };
    }

    public static void Init(string conversionId, bool isRepeatable, string androidLabel, string iosLabel, string value) => InitArguments = (conversionId, isRepeatable, androidLabel, iosLabel, value);
    /// <summary>
    /// Here reports are only stored; the real SDK sends them to Google.
    /// </summary>
    public static void reportRemarketing(Dictionary<string, string> customParameters) => RemarketingReports.Add(customParameters);
}
