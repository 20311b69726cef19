using System;
using LEGO.Tracking;

/// <summary>
/// The app's analytics: actions given to AddAdobeLoggerAction run against AdobeLogger.tracker.
/// </summary>
public class AnalyticsLogger
{
    public static AnalyticsLogger Instance { get; } = new AnalyticsLogger();

    public AdobeLogger AdobeLogger { get; } = new AdobeLogger();

    public void AddAdobeLoggerAction(Action action)
    {
        action();
    }
}
