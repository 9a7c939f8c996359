// Stand-in for the Facebook SDK: keeps logged events, answers app links with the launch link.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate<T>(T result) where T : IResult;

public interface IResult
{
    string Error { get; }
    bool Cancelled { get; }
    string RawResult { get; }
}

public interface IAppLinkResult : IResult
{
    string Url { get; }
    string TargetUrl { get; }
}

public interface IAppInviteResult : IResult
{
}

record Result(string RawResult = "", string Url = null, string Error = null, bool Cancelled = false) : IAppLinkResult, IAppInviteResult
{
    public string TargetUrl => Url;
}

public static class FB
{
    static string _link;
    public static readonly List<(string Name, Dictionary<string, object> Parameters)> LoggedEvents = new();
    public static readonly List<(float Amount, string Currency, Dictionary<string, object> Parameters)> LoggedPurchases = new();

    static FB()
    {
        Engine.Resetting += () =>
        {
            IsInitialized = false;
            _link = null;
            LoggedEvents.Clear();
            LoggedPurchases.Clear();
        };
    }

    public static bool IsInitialized { get; private set; }

    /// <summary>
    /// onHideUnity is never called here, whereas the real SDK calls it when Facebook UI covers the
    /// game.
    /// </summary>
    public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
    {
        IsInitialized = true;
        onInitComplete?.Invoke();
    }

    public static void SetLaunchLink(string url) => _link = url;
    public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) => callback?.Invoke(LinkResult());
    /// <summary>
    /// valueToSum is dropped here, whereas the real SDK logs it with the event.
    /// </summary>
    public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) => LoggedEvents.Add((logEvent, parameters));
    public static void LogPurchase(float amount, string currency = null, Dictionary<string, object> parameters = null) => LoggedPurchases.Add((amount, currency, parameters));
    static Result LinkResult() => string.IsNullOrEmpty(_link) ? new Result() : new Result("{\"url\":" + JsonSerializer.Serialize(_link) + "}", _link);

    public static class Mobile
    {
        public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) => callback?.Invoke(LinkResult());
        /// <summary>
        /// No invite dialog appears here: the callback reports completion at once, whereas the real
        /// SDK shows a dialog the user may cancel.
        /// </summary>
        public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null) => callback?.Invoke(IsInitialized ? new Result("{\"didComplete\":true}") : new Result(Error: "FB not initialized"));
    }
}
