/*
 * Tests the LAN messaging controller on a fixed UDP port over loopback. LAN_BROADCAST_ADDRESS
 * points broadcasts at loopback, so sent packets come back to this host. Each test's Recorder
 * keeps only messages carrying its own fresh prefix, so packets left over from other tests are
 * ignored. UdpClient sends JSON envelopes built by Package to stand in for other devices. Delivery
 * happens when frames tick the controller, so WaitFor sleeps and advances frames, and most tests
 * first wait out the second after initialisation or a stop in which messages are held back.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Messaging;
using Xunit;

public class LanTests : IDisposable
{
    const int Port = 61557;

    // Keeps only this test's messages (tagged with its own prefix): other packets on the port are not its business.
    class Recorder : ILANControllerListener, IUDPMessengerDelegate
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens; the trailing "-" separates the tag
        /// from the message text.
        /// </summary>
        public readonly string Tag = Guid.NewGuid().ToString("N") + "-";
        public readonly List<string> Messages = new List<string>();

        public void DidReceiveLANMessage(string message)
        {
            // The lock is needed because the burst test calls in from another thread. Null or
            // untagged messages are ignored, and the tag is removed before storing.
            lock (Messages) if (message != null && message.StartsWith(Tag)) Messages.Add(message.Substring(Tag.Length));
        }

        public void DidReceiveData(byte[] data)
        {
            DidReceiveLANMessage(Encoding.UTF8.GetString(data));
        }

        public bool Has(string message)
        {
            lock (Messages) return Messages.Contains(message);
        }
    }

    readonly Recorder listener = new Recorder();

    public LanTests()
    {
        // Set before the scene is set up, so both the controller and MonoUDPMessenger send to
        // loopback.
        Environment.SetEnvironmentVariable("LAN_BROADCAST_ADDRESS", "127.0.0.1");
        SceneFixture.Scene();
        LANController.Instance.Listener = listener;
    }

    public void Dispose()
    {
        // Dispose detaches the listener so later tests' messages are not recorded here.
        LANController.Instance.Listener = null;
    }

    // Frames run (AppManager ticks LANController) until the condition holds or two seconds pass.
    static bool WaitFor(Func<bool> condition)
    {
        // 100 tries with 20 ms sleeps bound the wait at about two seconds. The final check means a
        // condition met on the last frame still passes.
        for (int i = 0; i < 100 && !condition(); i++)
        {
            Thread.Sleep(20);
            SceneFixture.Frames(1);
        }
        return condition();
    }

    // Lets the stand-still second after (re)initialising or a stop pass.
    static void PassStandStill()
    {
        // 1100 ms is just over the one-second stand-still window.
        Thread.Sleep(1100);
    }

    static void SendFromOtherDevice(string text)
    {
        using (UdpClient client = new UdpClient())
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            client.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, Port));
        }
    }

    string Package(string message)
    {
        // Each call makes a new guid, so repeated texts such as "burst" are still distinct
        // envelopes.
        return "{\"guid\":\"" + Guid.NewGuid() + "\",\"timestamp\":\"now\",\"message\":\"" + listener.Tag + message + "\"}";
    }

    void Send(string message)
    {
        LANController.Instance.SendBroadcastMessage(listener.Tag + message);
    }

    [Fact]
    public void MessengerSendsToTheAddressOfTheSetting()
    {
        MonoUDPMessenger messenger = new MonoUDPMessenger();
        Recorder received = new Recorder();
        // Port + 1 keeps this standalone messenger off the controller's port.
        messenger.Initialize(Port + 1, received);
        try
        {
            messenger.SendData(Encoding.UTF8.GetBytes(received.Tag + "ping"));
            Assert.True(WaitFor(() => received.Has("ping")));
        }
        finally
        {
            messenger.Close();
        }
    }

    [Fact]
    public void SentMessageReachesOwnListenerOnceAndItsEchoIsDropped()
    {
        PassStandStill();
        Send("own");
        // Your own sent message reaches the listener at once, without a frame tick, and only once.
        Assert.Equal(new[] { "own" }, listener.Messages);

        // A packet sent after the echo arrives after it: by then the echo was dropped.
        Thread.Sleep(100);
        SendFromOtherDevice(Package("after-echo"));
        Assert.True(WaitFor(() => listener.Has("after-echo")));
        Assert.Equal(new[] { "own", "after-echo" }, listener.Messages);
    }

    [Fact]
    public void PacketFromOtherDeviceReachesListenerOnTick()
    {
        PassStandStill();
        SendFromOtherDevice(Package("other"));
        Assert.True(WaitFor(() => listener.Has("other")));
    }

    [Fact]
    public void PacketsArrivingWhileTickingAreAllPassedOn()
    {
        PassStandStill();
        Thread socket = new Thread(() =>
        {
            // 1000 packets are fed in on a second thread while the main thread keeps ticking.
            for (int i = 0; i < 1000; i++) LANController.Instance.DidReceiveData(Encoding.UTF8.GetBytes(Package("burst")));
        });
        socket.Start();
        while (socket.IsAlive) LANController.Instance.Tick();
        // One more Tick after the thread ends passes on anything queued after the last tick in the
        // loop.
        LANController.Instance.Tick();
        // Exactly 1000 means no packet was lost or doubled between the socket thread and the
        // ticks.
        Assert.Equal(1000, listener.Messages.Count);
    }

    [Fact]
    public void MalformedPacketsAreDropped()
    {
        PassStandStill();
        // These are three malformed forms: not JSON at all, a JSON array instead of an object, and
        // an object without a timestamp.
        SendFromOtherDevice(listener.Tag + "not json");
        SendFromOtherDevice("[\"" + listener.Tag + "not an object\"]");
        SendFromOtherDevice("{\"guid\":\"" + Guid.NewGuid() + "\",\"message\":\"" + listener.Tag + "no timestamp\"}");
        SendFromOtherDevice(Package("well-formed"));
        // The well-formed packet is sent last, so waiting for it also gives the malformed ones
        // time to be handled.
        Assert.True(WaitFor(() => listener.Has("well-formed")));
        Assert.Equal(new[] { "well-formed" }, listener.Messages);
        lock (SceneFixture.Log) Assert.Contains("JSONSerializer: not JSON: " + listener.Tag + "not json", SceneFixture.Log);
    }

    [Fact]
    public void MessagesWithinASecondOfAStopAreNotPassedOn()
    {
        // Both the controller's own send and the packet from the other device fall inside the
        // second after the stop.
        NotificationCenter.Instance.PostExecutionWasStopped();
        Send("stopped");
        SendFromOtherDevice(Package("stopped-other"));
        Thread.Sleep(200);
        SceneFixture.Frames(2);
        Assert.Empty(listener.Messages);

        // Once the second has passed, sending works again.
        PassStandStill();
        Send("moving");
        Assert.Equal(new[] { "moving" }, listener.Messages);
    }

    [Fact]
    public void PauseClosesTheSocketsAndInitializeOpensThem()
    {
        LANController.Instance.Pause();
        try
        {
            SendFromOtherDevice(Package("paused"));
            Thread.Sleep(200);
        }
        finally
        {
            // Initialize runs in finally so later tests have open sockets even if this one fails.
            LANController.Instance.Initialize();
        }
        PassStandStill();
        SendFromOtherDevice(Package("reopened"));
        Assert.True(WaitFor(() => listener.Has("reopened")));
        // Only "reopened" arrives, so the packet sent while paused was not held and delivered
        // later.
        Assert.Equal(new[] { "reopened" }, listener.Messages);
    }
}
