namespace BelveRio.Infrastructure
{
    /// <summary>
    /// Icon shown beside a dialog message; None shows no icon.
    /// </summary>
    public enum DialogIcon
    {
        None,
        Error,
        Info,
        Question,
        Warning,
        // names the callers use for no icon
        eNone = None,
        // names the callers use for the error icon
        Critical = Error,
        eError = Error,
        ERROR = Error,
        error = Error,
        Hand = Error,
        STOP = Error,
        // names the callers use for the info icon
        eInfo = Info,
        Information = Info,
        Information2 = Info,
        // names the callers use for the question icon
        AskMark = Question,
        CheckMark = Question,
        DialogQuestion = Question,
        eQuestion = Question,
        quest = Question,
        QUESTION = Question,
        Yn = Question,
        // names the callers use for the warning icon
        DialogWarning = Warning,
        Exclamation = Warning,
        ExclamationMark = Warning,
        WARN = Warning,
        warning = Warning
    }
}
