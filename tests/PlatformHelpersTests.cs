/*
 * Covers small platform helpers under the test engine: the push controller's start-up settings,
 * opening the social game page, labelling Cinemachine timeline clips by the camera each exposed
 * name resolves to, stripes and side insets chosen from the screen shape, the high-end device
 * check, the frame-time readout, cursor handling on focus, and building the lower-case bundle id.
 */
using System.Linq;
using Cinemachine;
using Cinemachine.Timeline;
using Quadanor.Core;
using Quadanor.Core.BundleBuilder;
using Quadanor.Riddlord;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace Game.Tests
{
    public class PlatformHelpersTests : EngineTest
    {
        [Fact]
        public void PushInitAndGamePageReachTheServices()
        {
            new GameObject("Push").AddComponent<OneSignalController>();
            // The push controller applies its app id and in-focus display option during its first
            // frame.
            Engine.Frame();
            Assert.Equal("YOUR_ONESIGNAL_APP_ID", OneSignal.AppId);
            Assert.True(OneSignal.InitEnded);
            Assert.Equal(OneSignal.OSInFocusDisplayOption.Notification, OneSignal.inFocusDisplayType);

            var facebook = new GameObject("Facebook").AddComponent<FacebookScript>();
            facebook.GamePageUrl = "https://example.com/riddlord";
            SocialIntegrator.Instance.facebookManager = facebook;
            SocialIntegrator.Instance.GoToFaceBookGamePage();
            // The configured page address is opened exactly once.
            Assert.Equal(new[] { "https://example.com/riddlord" }, Application.OpenedUrls);
        }

        [Fact]
        public void TrackMixerLabelsClipsByResolvedCamera()
        {
            var director = new GameObject("Director").AddComponent<PlayableDirector>();
            // Only "close" is bound on the director, so "gone" resolves to nothing.
            director.SetReferenceValue("close", new GameObject("CloseUp").AddComponent<CinemachineVirtualCameraBase>());
            var graph = PlayableGraph.Create();
            graph.SetResolver(director);
            var track = ScriptableObject.CreateInstance<CinemachineTrack>();
            var clips = new[] { "close", "gone" }.Select(name =>
            {
                var clip = track.CreateClip<CinemachineShot>();
                ((CinemachineShot)clip.asset).VirtualCamera.exposedName = name;
                return clip;
            }).ToArray();

            // Created with two inputs, one for each clip.
            var mixer = track.CreateTrackMixer(graph, director.gameObject, 2);
            // A clip whose camera resolves takes that camera object's name, and one that does not
            // resolve keeps the shot type's name.
            Assert.Equal(new[] { "CloseUp", "CinemachineShot" }, clips.Select(c => c.displayName));
            Assert.Equal(2, mixer.GetInputCount());
            Assert.NotNull(((ScriptPlayable<CinemachineMixer>)mixer).GetBehaviour());
        }

        [Fact]
        public void DeviceHelpersFollowScreenAndSystem()
        {
            // The 2436 × 1125 screen (ratio about 2.17) counts as tall, with stripes shown and 20
            // pixel side insets. At 1920 × 1080 (about 1.78) the stripes are hidden and the
            // offsets stay zero.
            foreach (var (w, h, tall) in new[] { (2436, 1125, true), (1920, 1080, false) })
            {
                Screen.SetResolution(w, h, true);
                var stripe = new GameObject("Stripe");
                // Each stripe starts in the opposite state, so the assertion proves the component
                // set it.
                stripe.SetActive(!tall);
                new GameObject("Strips").AddComponent<BlackStripIPhoneX>().Stripes = new[] { stripe };
                var rect = (RectTransform)new GameObject("Panel", typeof(RectTransform), typeof(UISkissorIPhoneX)).transform;
                rect.sizeDelta = Vector2.zero;
                Engine.Frame();
                Assert.Equal(tall, stripe.activeSelf);
                Assert.True(rect.offsetMin == (tall ? new Vector2(20, 0) : Vector2.zero));
                Assert.True(rect.offsetMax == (tall ? new Vector2(-20, 0) : Vector2.zero));
            }

            // With 8 cores and shader level 50, API 28 and a non-Android system both pass while
            // API 19 fails. Shader level 30 alone or 4 cores alone also fails.
            SystemInfo.processorCount = 8;
            SystemInfo.operatingSystem = "Android OS 9 / API-28 (PPR1)";
            Assert.True(SysInfo.IsHiEndDevice());
            SystemInfo.operatingSystem = "Linux";
            Assert.True(SysInfo.IsHiEndDevice());
            SystemInfo.operatingSystem = "Android OS 4.4 / API-19 (KOT49H)";
            Assert.False(SysInfo.IsHiEndDevice());
            SystemInfo.operatingSystem = "Linux";
            SystemInfo.graphicsShaderLevel = 30;
            Assert.False(SysInfo.IsHiEndDevice());
            SystemInfo.graphicsShaderLevel = 50;
            SystemInfo.processorCount = 4;
            Assert.False(SysInfo.IsHiEndDevice());
        }

        [Fact]
        public void MetricsSmoothFrameTimeAndCursorStaysIdle()
        {
            new GameObject("Metrics").AddComponent<MetricsInfo>().ShowPlaytime = false;
            // The first 20 ms frame reads 2.0 ms, so the average moves 10% toward each frame.
            // After 200 frames it sits at 20 ms, and a 30 ms frame gives 20 + 0.1 × 10 = 21 ms.
            // The fps figure is 1000 / 21, about 48.
            Engine.Frame(0.02f);
            Assert.Equal("2.0 ms (500 fps)", GUI.Labels.Last().text);
            Engine.Run(200, 0.02f);
            Engine.Frame(0.03f);
            Assert.Equal("21.0 ms (48 fps)", GUI.Labels.Last().text);

            Cursor.visible = true;
            var cursor = Inactive("Cursor").AddComponent<CursorController>();
            cursor.Camera = new GameObject("CursorCamera").AddComponent<UnityEngine.Camera>();
            cursor.gameObject.SetActive(true);
            // With the left button held and focus regained, the controller turns its camera off,
            // reports no button pressed and leaves the system cursor visible.
            Input.PressKey(KeyCode.Mouse0);
            Engine.Frame();
            cursor.SendMessage("OnApplicationFocus", true);
            Assert.False(cursor.Camera.enabled);
            Assert.False(cursor.IsAnyButtonPressed);
            Assert.True(Cursor.visible);
        }

        [Fact]
        public void BundleIdIsBuiltLowerCaseFromItsParts()
        {
            // The parts are joined by dots in the order company, project, platform, quality,
            // bundle name, and then lower-cased.
            var description = new AssetBundleDescription { CompanyName = "Quadanor", ProjectName = "RiddLord", Platform = "Android", GraphicsQuality = "High", BundleName = "Main" };
            description.SetBundleID();
            Assert.Equal("com.quadanor.riddlord.android.high.main", description.BundleID);
        }
    }
}
