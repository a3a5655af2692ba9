/*
 * Covers tap and drag handling built on Unity's EventSystems. DoubleTapEvent and TapsEvents pair
 * taps within a time window and drop them around drags. EventTriggerExtended runs its entries and
 * listeners and forwards drags to static global listeners. DragThresholdUtility sets the event
 * system's pixel threshold from screen DPI. Send delivers events directly through ExecuteEvents,
 * so no raycasting is involved.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Camera;
using Quadanor.Riddlord.EventSystems;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class TapEventsTests : EngineTest
    {
        [Fact]
        public void TapsPairWithinWindowAndDragsDropThem()
        {
            // IsDragHappened is static, so it is cleared before any tap is judged.
            EventTriggerExtended.IsDragHappened = false;
            // A drag begun on this board affects taps on other objects, as the rune and cap checks
            // show.
            var board = new GameObject("Board").AddComponent<EventTriggerExtended>();
            var rune = Inactive("Rune").AddComponent<DoubleTapEvent>();
            rune.OnDoubleTap = new UnityEvent();
            int runeDoubles = 0;
            rune.OnDoubleTap.AddListener(() => runeDoubles++);
            var cap = Inactive("Cap").AddComponent<TapsEvents>();
            cap.OnSingleTap = new UnityEvent();
            cap.OnDoubleTap = new UnityEvent();
            int singles = 0, doubles = 0;
            cap.OnSingleTap.AddListener(() => singles++);
            cap.OnDoubleTap.AddPersistentListener(() => doubles++);
            rune.gameObject.SetActive(true);
            cap.gameObject.SetActive(true);

            Send(rune, ExecuteEvents.pointerClickHandler);
            Engine.RunFor(0.1f);
            Send(rune, ExecuteEvents.pointerClickHandler);
            // Taps 0.1 s apart pair; taps 0.5 s and 0.3 s apart do not, so the window lies between
            // 0.1 and 0.3 s.
            Assert.Equal(1, runeDoubles);
            Engine.RunFor(0.5f);
            Send(rune, ExecuteEvents.pointerClickHandler);
            Engine.RunFor(0.3f);
            Send(rune, ExecuteEvents.pointerClickHandler);
            Engine.RunFor(0.5f);
            Send(rune, ExecuteEvents.pointerClickHandler);
            Send(board, ExecuteEvents.beginDragHandler);
            Send(rune, ExecuteEvents.pointerClickHandler);
            Send(board, ExecuteEvents.endDragHandler);
            Engine.RunFor(0.1f);
            Send(rune, ExecuteEvents.pointerClickHandler);
            // A tap during a drag is ignored. The drag also drops the tap made before it, so a tap
            // 0.1 s after the drag ends does not pair with that earlier tap.
            Assert.Equal(1, runeDoubles);

            Send(cap, ExecuteEvents.pointerClickHandler);
            Engine.RunFor(0.15f);
            Assert.Equal(0, doubles);
            Engine.RunFor(0.1f);
            // While OnSingleTap has only a runtime listener, a lone tap resolves to OnDoubleTap
            // between 0.15 and 0.25 s later, and the single-tap listener is not called.
            Assert.Equal(1, doubles);
            Assert.Equal(0, singles);
            cap.OnSingleTap.AddPersistentListener(() => singles++);
            Send(cap, ExecuteEvents.pointerClickHandler);
            Engine.RunFor(0.25f);
            // Once OnSingleTap has a persistent listener, a lone tap fires it and both listeners
            // run, so singles goes from 0 to 2.
            Assert.Equal(2, singles);
            Assert.Equal(1, doubles);
            Send(cap, ExecuteEvents.pointerClickHandler);
            Engine.RunFor(0.1f);
            Send(cap, ExecuteEvents.pointerClickHandler);
            Engine.RunFor(0.5f);
            Assert.Equal(2, singles);
            // Two taps 0.1 s apart give one double and no single.
            Assert.Equal(2, doubles);
            Send(cap, ExecuteEvents.pointerClickHandler);
            Send(board, ExecuteEvents.beginDragHandler);
            Send(cap, ExecuteEvents.pointerClickHandler);
            Send(board, ExecuteEvents.endDragHandler);
            Send(cap, ExecuteEvents.pointerClickHandler, new PointerEventData(null) { dragging = true });
            Engine.RunFor(0.5f);
            // Neither taps around a drag nor a tap whose event data reports dragging produce a
            // single tap.
            Assert.Equal(2, singles);
        }

        [Fact]
        public void TriggerRunsEntriesAndTellsGlobalDragListeners()
        {
            new GameObject("Camera").AddComponent<CameraOrbitController>();
            EventTriggerExtended.IsDragHappened = false;
            var lid = Inactive("Lid");
            var trigger = lid.AddComponent<EventTriggerExtended>();
            var doubleClick = lid.AddComponent<PointerDoubleClickEventTrigger>();
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            // The entry calls the double-click component through a persistent listener, as scene
            // wiring would.
            entry.callback.AddPersistentListener(doubleClick.OnPointerDoubleClick);
            trigger.triggers.Add(entry);
            var heard = new List<string>();
            int opened = 0;
            doubleClick.OnPointerDoubleClickEvent.AddListener(_ => opened++);
            trigger.AddListener(EventTriggerType.PointerClick, _ => heard.Add("click"));
            trigger.AddListener(EventTriggerType.Drag, _ => heard.Add("drag"));
            UnityAction<PointerEventData> begin = _ => heard.Add("global begin"), drag = _ => heard.Add("global drag"), end = _ => heard.Add("global end");
            EventTriggerExtended.AddGlobalListener(EventTriggerType.BeginDrag, begin);
            EventTriggerExtended.AddGlobalListener(EventTriggerType.Drag, drag);
            EventTriggerExtended.AddGlobalListener(EventTriggerType.EndDrag, end);
            lid.SetActive(true);

            foreach (int count in new[] { 1, 2, 3 })
                Send(trigger, ExecuteEvents.pointerClickHandler, new PointerEventData(null) { clickCount = count });
            // Only clickCount 2 opens the lid; counts 1 and 3 are heard as clicks but do not open
            // it.
            Assert.Equal(1, opened);
            Send(trigger, ExecuteEvents.pointerClickHandler, new PointerEventData(null) { clickCount = 2, button = PointerEventData.InputButton.Right });
            Assert.Equal(1, opened);
            // The right-button click reaches neither the entry nor the click listener, so three
            // clicks are heard, not four.
            Assert.Equal(new[] { "click", "click", "click" }, heard);

            heard.Clear();
            Send(trigger, ExecuteEvents.beginDragHandler);
            Assert.True(EventTriggerExtended.IsDragHappened);
            Send(trigger, ExecuteEvents.pointerClickHandler);
            Send(trigger, ExecuteEvents.dragHandler);
            Send(trigger, ExecuteEvents.endDragHandler);
            // Between begin and end of the drag the flag is set and the click is not heard. A drag
            // event runs the local listener before the global one.
            Assert.False(EventTriggerExtended.IsDragHappened);
            trigger.SetInvokeGlobalDragEvents(false);
            Send(trigger, ExecuteEvents.dragHandler);
            // With global forwarding off, a drag reaches only the local listener.
            Assert.Equal(new[] { "global begin", "drag", "global drag", "global end", "drag" }, heard);
            // The global listeners are static and are removed, so they do not hear drags in later
            // tests.
            EventTriggerExtended.RemoveGlobalListener(EventTriggerType.BeginDrag, begin);
            EventTriggerExtended.RemoveGlobalListener(EventTriggerType.Drag, drag);
            EventTriggerExtended.RemoveGlobalListener(EventTriggerType.EndDrag, end);
        }

        [Fact]
        public void DragThresholdScalesWithDpi()
        {
            var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
            Screen.SetDpi(96f);
            new GameObject("Low").AddComponent<DragThresholdUtility>();
            Engine.Frame();
            // At 96 dpi the threshold is 10 pixels, and at 480 dpi it is 30; each new component
            // sets it on its first frame.
            Assert.Equal(10, eventSystem.pixelDragThreshold);
            Screen.SetDpi(480f);
            new GameObject("High").AddComponent<DragThresholdUtility>();
            Engine.Frame();
            Assert.Equal(30, eventSystem.pixelDragThreshold);
        }

        private static void Send<T>(Component target, ExecuteEvents.EventFunction<T> function, PointerEventData data = null) where T : IEventSystemHandler
        {
            // When no event data is passed, a fresh PointerEventData is used, with clickCount 0
            // and the Left button.
            ExecuteEvents.Execute(target.gameObject, data ?? new PointerEventData(null), function);
        }
    }
}
