/*
 * Checks LoadingFX. ShowSceneLoader(n) turns on the nth of three screens, counting from 1, and
 * fades the canvas group from 0 to 1 over about a second. HideSceneLoader waits for its delay,
 * fades back out over about a second, then turns the FX object off.
 */
using Quadanor.Riddlord.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LoadingScreenTests : EngineTest
    {
        [Fact]
        public void SceneLoaderShowsTheChosenScreenAndFadesInAndOut()
        {
            var go = Inactive("LoadingFX");
            var fx = go.AddComponent<LoadingFX>();
            fx.FXCG = go.AddComponent<CanvasGroup>();
            fx.FXCG.alpha = 0f;
            fx.FXGO = Inactive("FX", go.transform);
            var screens = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                screens[i] = new GameObject("Loadscreen" + (i + 1));
                screens[i].transform.SetParent(fx.FXGO.transform, false);
            }
            fx.Scene1_Loadscreen = screens[0];
            fx.Scene2_Loadscreen = screens[1];
            fx.Scene3_Loadscreen = screens[2];
            go.SetActive(true);
            Assert.Equal(new[] { false, false, false }, System.Array.ConvertAll(screens, s => s.activeSelf));

            fx.ShowSceneLoader(2);
            Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(screens, s => s.activeSelf));
            Engine.RunFor(0.5f);
            Assert.True(fx.FXGO.activeSelf);
            Assert.InRange(fx.FXCG.alpha, 0.4f, 0.6f);
            Engine.RunFor(0.6f);
            Assert.Equal(1f, fx.FXCG.alpha);

            // Alpha stays at 1 through 0.4 seconds of the 0.5 second delay, is about half at 1.0
            // seconds, and is 0 with FX inactive by 1.6 seconds.
            fx.HideSceneLoader(delay: 0.5f);
            Engine.RunFor(0.4f);
            Assert.Equal(1f, fx.FXCG.alpha);
            Engine.RunFor(0.6f);
            Assert.InRange(fx.FXCG.alpha, 0.4f, 0.6f);
            Assert.True(fx.FXGO.activeSelf);
            Engine.RunFor(0.6f);
            Assert.Equal(0f, fx.FXCG.alpha);
            Assert.False(fx.FXGO.activeSelf);
        }
    }
}
