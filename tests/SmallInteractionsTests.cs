/*
 * Drives small interaction components through their public members and the engine clock:
 * InteractionsCounter, InteractionIndication, HintPaperBehaviour's values on its second material,
 * and the amplitude ramps of PerlinNoisePosition and PerlinNoiseRotation. Each test builds
 * inactive objects, wires their fields, then activates them.
 */
using System.Collections.Generic;
using Quadanor.Riddlord;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    public class SmallInteractionsTests : EngineTest
    {
        [Fact]
        public void CounterCompletesOnceAndIndicationTogglesEmission()
        {
            var counter = Inactive("Counter").AddComponent<InteractionsCounter>();
            counter.TargetInteractionsCount = 2;
            counter.OnComplete = new UnityEvent();
            int completed = 0;
            counter.OnComplete.AddListener(() => completed++);
            var tap = new UnityEvent();
            // The tap reaches the counter through a persistent listener, as scene wiring would.
            tap.AddPersistentListener(counter.Interact);
            counter.gameObject.SetActive(true);
            tap.Invoke();
            Engine.Frame();
            Assert.Equal(0, completed);
            tap.Invoke();
            Engine.Frame();
            Assert.Equal(1, completed);
            // On the second tap OnComplete fires once and the counter is gone after the frame. The
            // third tap then changes nothing.
            Assert.Null(counter.gameObject.GetComponent<InteractionsCounter>());
            tap.Invoke();
            Assert.Equal(1, completed);

            var go = Inactive("Indication");
            var systems = new List<ParticleSystem> { go.AddComponent<ParticleSystem>(), new GameObject("Sparks").AddComponent<ParticleSystem>() };
            go.AddComponent<InteractionIndication>().ParticleSystems = systems;
            go.SetActive(true);
            // Instance is set when the object activates. Emit switches emission and playback on
            // every listed system, including the one on another object.
            InteractionIndication.Instance.Emit = true;
            Assert.All(systems, p => Assert.True(p.emission.enabled && p.isPlaying));
            InteractionIndication.Instance.Emit = false;
            Assert.All(systems, p => Assert.False(p.emission.enabled || p.isPlaying));
        }

        [Fact]
        public void HintPaperLightsUpWhenShownAndFollowsItsPattern()
        {
            var go = Inactive("HintPaper");
            var paper = go.AddComponent<HintPaperBehaviour>();
            paper.PatternGameObject = new GameObject("Pattern");
            paper.PatternGameObject.transform.SetParent(go.transform, false);
            paper.IlluminationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            paper.PaperRenderer = go.AddComponent<MeshRenderer>();
            // Slot 1 is the emission material. Reading materials returns the renderer's instanced
            // copies, and the assertions read those.
            paper.PaperRenderer.sharedMaterials = new[] { new Material(Shader.Find("Paper")), new Material(Shader.Find("Emission")) };
            // Illumination is requested before activation and still takes effect once the object
            // is live.
            paper.SetIllumination(true);
            go.SetActive(true);
            var emission = paper.PaperRenderer.materials[1];

            Engine.RunFor(2.1f);
            Assert.Equal(1f, emission.GetFloat("_Emcolortexture"));
            // Lit with the pattern shown, the texture switch is 1, the multiplier 1.2 and the
            // intensity 0.5. Hiding the pattern and calling UpdateEmission drops the switch to 0
            // and halves the multiplier to 0.6.
            Assert.Equal(1.2f, emission.GetFloat("_Emissivemultiplier"), 4);
            Assert.Equal(0.5f, emission.GetFloat("_Colorintensity"), 4);

            paper.SetPatternState(false);
            paper.UpdateEmission();
            Assert.Equal(0f, emission.GetFloat("_Emcolortexture"));
            Assert.Equal(0.6f, emission.GetFloat("_Emissivemultiplier"), 4);

            paper.SetIllumination(false);
            Engine.RunFor(2.1f);
            // With illumination off, the multiplier fades to 0 within 2.1 s.
            Assert.Equal(0f, emission.GetFloat("_Emissivemultiplier"), 4);
        }

        [Fact]
        public void NoiseWobbleFadesInAndOut()
        {
            var go = Inactive("Lantern");
            go.transform.localPosition = new Vector3(1, 2, 3);
            var position = go.AddComponent<PerlinNoisePosition>();
            position.SpeedByAxis = new Vector3(1, 2, 3);
            var rotation = go.AddComponent<PerlinNoiseRotation>();
            rotation.SpeedByAxis = new Vector3(1, 2, 3);
            go.SetActive(true);

            position.SetActive(true);
            Engine.RunFor(0.5f);
            // Amplitude climbs at about one per second and stops at exactly 1: 0.5 after 0.5 s, 1
            // after 3.5 s.
            Assert.Equal(0.5f, position.Amplitude, 2);
            Engine.RunFor(3f);
            Assert.Equal(1f, position.Amplitude);
            Assert.InRange(rotation.Amplitude, 0.9f, 1f);
            Vector3 wobbled = go.transform.localPosition;
            Engine.Frame();
            // At full amplitude the local position differs between consecutive frames.
            Assert.NotEqual(wobbled, go.transform.localPosition);

            position.SetActive(false);
            rotation.SetActive(false);
            Engine.RunFor(3f);
            // Switched off, position falls to exactly 0 and rotation to within 0.1.
            Assert.Equal(0f, position.Amplitude);
            Assert.InRange(rotation.Amplitude, 0f, 0.1f);
        }
    }
}
