// Stand-in for the analytics service the app reports to: it sends nothing anywhere, each tracked
// event writes one line "Analytics: <Group>.<Event> <arguments>" to the log.
using System.Collections.Generic;
using System.Linq;

namespace LEGO.Tracking.Interfaces
{
    public enum Hardware
    {
        Motor,
        MotionSensor,
        TiltSensor,
    }
}

namespace LEGO.Tracking
{
    public class AdobeLogger
    {
        public Tracker tracker = new Tracker();
    }

    public class Tracker
    {
        public ProgrammingTracker Programming = new ProgrammingTracker();
        public NavigationTracker Navigation = new NavigationTracker();

        public void TrackCustom(string name, Dictionary<string, object> data)
        {
            Log("TrackCustom", name, Format(data));
        }

        internal static void Log(string trackedEvent, params string[] arguments)
        {
            UnityEngine.Debug.Log(string.Join(" ", new[] { "Analytics: " + trackedEvent }.Concat(arguments)));
        }

        internal static string Format<TKey, TValue>(Dictionary<TKey, TValue> data)
        {
            return "{" + string.Join(", ", data.Select(pair => pair.Key + ": " + pair.Value)) + "}";
        }
    }

    public class ProgrammingTracker
    {
        public void RobotConnectionSearch() { Tracker.Log("Programming.RobotConnectionSearch"); }
        public void RobotConnectionDisconnect() { Tracker.Log("Programming.RobotConnectionDisconnect"); }
        public void RobotConnectionFailed() { Tracker.Log("Programming.RobotConnectionFailed"); }
        public void RobotConnected(string firmwareRevision, Dictionary<int, Interfaces.Hardware> hardware)
        {
            Tracker.Log("Programming.RobotConnected", firmwareRevision, Tracker.Format(hardware));
        }
        public void HelpPressed(string section) { Tracker.Log("Programming.HelpPressed", section); }
        public void OpenTeacherAssistant() { Tracker.Log("Programming.OpenTeacherAssistant"); }
        public void VideoPlay(string videoID) { Tracker.Log("Programming.VideoPlay", videoID); }
    }

    public class NavigationTracker
    {
        public void TrackState(string state) { Tracker.Log("Navigation.TrackState", state); }
        public void TrackState(string state, Dictionary<string, int> data)
        {
            Tracker.Log("Navigation.TrackState", state, Tracker.Format(data));
        }
    }
}
