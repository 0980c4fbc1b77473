/*
 * Builds single GUI controls on bare scene objects, without starting the game, and drives them
 * with tap, hold and pan commands. It checks which events each control raises, that disabled
 * controls ignore input, and that counters and lists stop at their limits.
 */
using Host;
using Piano.Gui;
using TouchScript.Gestures;
using Torvotor.GUI;
using UnityEngine;
using Xunit;

namespace Piano.Tests
{
    public class GuiControlsTests
    {
        [Fact]
        public void ATapRaisesRealaseEventFromTheReleaseGestureAndADisabledButtonNothing()
        {
            Game game = GameStartTests.NewGame();
            GUIButton button = Engine.SceneObject("Btn").AddComponent<GUIButton>();
            object sender = null;
            int releases = 0;
            button.RealaseEvent += (s, e) => { sender = s; releases++; };

            game.Run("tap Btn");
            // The release event's sender is the ReleaseGesture component, not the button, and the
            // tap also plays a sound on ButtonsAudioSource.
            Assert.Same(button.GetComponent<ReleaseGesture>(), sender);
            Assert.Contains(game.Lines, l => l.StartsWith("[audio] ButtonsAudioSource Button"));

            button.State = GUIButtonState.DISABLED;
            game.Run("tap Btn");
            // Once the button is DISABLED the second tap raises nothing, so the count stays at the
            // one release from the first tap.
            Assert.Equal(1, releases);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AHeldButtonRaisesLongEventAndATapDoesNot()
        {
            Game game = GameStartTests.NewGame();
            LongPressGUIButton button = Engine.SceneObject("Up").AddComponent<LongPressGUIButton>();
            int longs = 0;
            button.LongEvent += (s, e) => longs++;

            game.Run("tap Up");
            Assert.Equal(0, longs);
            // Holding for one second raises LongEvent exactly once, where a plain tap raised none.
            game.Run("hold Up 1");
            Assert.Equal(1, longs);
        }

        [Fact]
        public void ACounterStopsAtItsBounds()
        {
            Game game = GameStartTests.NewGame();
            PianoGUICounter counter = Engine.SceneObject("Keys").AddComponent<PianoGUICounter>();
            counter.CounterValue = 81;
            game.Run("tap Keys/PlusButton");
            game.Run("tap Keys/PlusButton");
            // The counter starts at 81 and takes two plus taps but ends at 82, so 82 is its upper
            // bound, and the label shows the same value.
            Assert.Equal(82, counter.CounterValue);
            Assert.Equal("82", counter.transform.Find("Canvas/Text").GetComponent<UnityEngine.UI.Text>().text);

            counter.CounterValue = 9;
            game.Run("hold Keys/MinusButton 2");
            // Holding minus for two seconds from 9 stops at 8, which is the lower bound.
            Assert.Equal(8, counter.CounterValue);
        }

        [Fact]
        public void APannedListDoesNotScrollPastItsEnds()
        {
            Game game = GameStartTests.NewGame();
            game.Run("scene MainMenuScene");
            VerticalSliderList list = Engine.SceneObject("List").AddComponent<VerticalSliderList>();
            list.RowsDifference = 1;
            list.JumpValue = -2;
            for (int i = 0; i < 5; i++) list.AddElementToList(Engine.SceneObject("Row" + i).transform);
            int panStarts = 0;
            list.PanStarted += (s, e) => panStarts++;

            // Panning up by 10 over five rows clamps ListPositionY at 3 and sets IsTooHigh.
            // Panning back down by 10 clamps at 0 and sets IsTooLow. Each pan raises PanStarted
            // once, which gives the count of 2.
            game.Run("pan List 0 10");
            Assert.Equal(3, list.ListPositionY);
            Assert.True(list.IsTooHigh);
            game.Run("pan List 0 -10");
            Assert.Equal(0, list.ListPositionY);
            Assert.True(list.IsTooLow);
            Assert.Equal(2, panStarts);

            // After DisableList a pan no longer moves the list, so its position stays 0.
            list.DisableList();
            game.Run("pan List 0 1");
            Assert.Equal(0, list.ListPositionY);
        }
    }
}
