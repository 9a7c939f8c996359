// Stand-in for the UniRate rating prompt: counts logged events, raises the user's answer.
using System;

public class UniRate
{
    public enum PromptAnswer { Rate, Decline, Remind }

    static UniRate _instance;

    static UniRate()
    {
        UnityEngine.Engine.Resetting += () => _instance = null;
    }

    public static UniRate Instance => _instance ??= new();
    public event Action OnUserAttemptToRate;
    public event Action OnUserDeclinedToRate;
    public event Action OnUserWantReminderToRate;
    public int EventCount { get; private set; }

    public void LogEvent(bool canPromptForRating) => EventCount++;

    public void AnswerRatingPrompt(PromptAnswer answer)
    {
        var handler = answer == PromptAnswer.Rate ? OnUserAttemptToRate : answer == PromptAnswer.Decline ? OnUserDeclinedToRate : OnUserWantReminderToRate;
        handler?.Invoke();
    }
}
