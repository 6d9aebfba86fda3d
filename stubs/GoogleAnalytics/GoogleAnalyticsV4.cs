// Stand-in for Google Analytics for Unity's tracker component (GoogleAnalyticsV4): it holds the settings
// that GaMgr gives it and prints every hit as it is sent, under the Android tracking code and the user id.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public enum DebugMode { ERROR, WARNING, INFO, VERBOSE }

    public string androidTrackingCode;
    public string IOSTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;
    public DebugMode logLevel;
    /// <summary>
    /// These flags and enableAdId are only held: Ready neither reports uncaught exceptions nor
    /// sends a launch event, both of which the real tracker does when they are set.
    /// </summary>
    public bool UncaughtExceptionReporting;
    public bool sendLaunchEvent;
    public bool enableAdId;

    string userID;
    bool ready;

    public void SetUserIDOverride(string userID) { this.userID = userID; }

    public void Ready()
    {
        ready = true;
        Send("tracker ready for " + productName + " " + bundleVersion + " (" + bundleIdentifier + ")");
    }

    public void StartSession() { Send("session start"); }

    public void StopSession() { Send("session stop"); }

    public void LogEvent(string category, string action, string label, long value)
    {
        Send("event " + category + " / " + action + " / " + label + " / " + value);
    }

    public void LogScreen(string title) { Send("screen " + title); }

    public void LogTiming(string category, long interval, string name, string label)
    {
        Send("timing " + category + " / " + name + " / " + label + " / " + interval + " ms");
    }

    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
    {
        Send("transaction " + transID + " / " + affiliation + " / " + revenue + " " + currencyCode + " (tax " + tax + ", shipping " + shipping + ")");
    }

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
    {
        Send("item " + transID + " / " + name + " / " + sku + " / " + category + " / " + quantity + " x " + price + " " + currencyCode);
    }

    void Send(string hit)
    {
        if (!ready)
        {
            Debug.LogWarning("GA hit before Ready, not sent: " + hit);
            return;
        }
        Debug.Log("GA " + androidTrackingCode + " user " + userID + ": " + hit);
    }
}
