using System.Linq;
using Obneria.Gameplay.Helpers;
using Obneria.Gameplay.Helpers.Enums;
using Obneria.Puzzles;
using Obneria.Puzzles.Enums;
using Obneria.Puzzles.Views;
using Play;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Obneria.Tests
{
    public class LockTests : Scene
    {
        /// <summary>A room holding a lock trigger and the dialog opener beside it.</summary>
        int LockRoom(PuzzleTypes type, Dialogs dialog, string password)
        {
            var room = Host.Room("LockRoom");
            var trigger = Part<LockTrigger>(room, "Trigger");
            Set(trigger, "_uid", "lock1");
            Set(trigger, "_dialog", type);
            Set(trigger, "_password", password);
            Set(Part<DialogOpener>(room, "Opener"), "_dialogs", dialog);
            return AddRoom(room);
        }

        LockTrigger Enter(int room)
        {
            Game.Frames(3);
            Game.Rooms.LoadLevel(room);
            Game.Frames(1);
            var trigger = Game.Rooms.CurrentRoom.GetComponentInChildren<LockTrigger>();
            Game.Rooms.CurrentRoom.GetComponentInChildren<DialogOpener>().OpenDialog();
            Game.Frames(1);
            return trigger;
        }

        [Fact]
        public void CodeLockOpensOnTheRightCodeAndRejectsAWrongOne()
        {
            var room = 0;
            Boot(game =>
            {
                Parts(View(w => w.CodelockView), "_nums", Enumerable.Range(0, 10).Select(i => "num" + i).ToArray());
                room = LockRoom(PuzzleTypes.CodeLockController, Dialogs.Codelock, "372");
            });
            var trigger = Enter(room);
            var unlocked = Count(trigger, "_event");
            Assert.Equal("CodelockView", Windows.Last());

            foreach (var key in new[] { "num3", "num7", "num1" }) Click(key);
            Assert.Equal(0, unlocked());
            Assert.Equal("Error", Host.Find("CodelockView(Clone)").GetComponent<CodeLock>().GetComponentInChildren<UILabel>().text);

            foreach (var key in new[] { "num3", "num7", "num2" }) Click(key);
            Assert.Equal(1, unlocked());
            Assert.True(trigger.Solved);
            Assert.False(Host.Find("CodelockView(Clone)")?.activeSelf ?? false);
        }
    }
}
