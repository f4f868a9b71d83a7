/*
 * Drives each lock puzzle end to end. A test boots the game with a lock room and a dialog view
 * built from named parts, then enters the room so the dialog opens. It taps parts by name and
 * checks that wrong moves are rejected and the right ones solve the lock. Rejections are counted
 * from log lines by a handler that the constructor attaches and Dispose detaches, so each test
 * instance keeps its own count. Enter binds a counter to the trigger's "_event" and stores a
 * Reopen action. AssertSolved then checks that the trigger is solved, that its event fired exactly
 * once and that the dialog is gone.
 */
using System;
using System.Linq;
using Extra.Acme;
using Obneria.Gameplay;
using Obneria.Gameplay.Helpers;
using Obneria.Gameplay.Helpers.Enums;
using Obneria.Puzzles;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Enums;
using Obneria.Puzzles.OnScene;
using Obneria.Puzzles.Settings;
using Obneria.Puzzles.Views;
using Play;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Obneria.Tests
{
    public class LockTests : Scene
    {
        /// <summary>
        /// Tests compare this with absolute values such as 1 and 2, so it counts every rejection
        /// logged by this instance since construction, including any during boot.
        /// </summary>
        int _rejected;
        /// <summary>
        /// Bound by Enter to read how often the room's lock trigger has raised "_event";
        /// AssertSolved expects exactly 1, so a lock that fires twice fails the test.
        /// </summary>
        Func<int> _unlocked;

        /// <summary>
        /// Subscribing here rather than in a test means every rejection from boot onwards is
        /// counted.
        /// </summary>
        public LockTests() => Debug.Logged += OnLog;

        public override void Dispose()
        {
            // The handler is removed before the base teardown runs, so log lines written during
            // that teardown never reach this instance's counter.
            Debug.Logged -= OnLog;
            base.Dispose();
        }

        // A move the lock rejects is reported to analytics as an error action.
        void OnLog(string line) => _rejected += line.StartsWith("AndroidJavaClass") && line.Contains(AppMetrica.AppMetricaEvents.ErrorAction) ? 1 : 0;

        /// <summary>
        /// Loads the room, takes its first LockTrigger and DialogOpener, and opens the dialog with
        /// open. When open is null, it calls OpenDialog with no argument. Dialogs that need
        /// settings or a prefab pass their own open action. Three frames follow every opening so
        /// the view exists before anything is clicked.
        /// </summary>
        LockTrigger Enter(int room, Action<DialogOpener> open = null)
        {
            Game.Frames(3);
            Game.Rooms.LoadLevel(room);
            Game.Frames(1);
            var trigger = Game.Rooms.CurrentRoom.GetComponentInChildren<LockTrigger>();
            // Bound to the trigger found in this room, so a test that has a second trigger must
            // count that one on its own.
            _unlocked = Count(trigger, "_event");
            var opener = Game.Rooms.CurrentRoom.GetComponentInChildren<DialogOpener>();
            // Kept so the dialog can be opened again exactly as the first time, with the same
            // opener and the same open action.
            Reopen = () =>
            {
                (open ?? (o => o.OpenDialog()))(opener);
                Game.Frames(3);
            };
            Reopen();
            return trigger;
        }

        // Taps, each followed by time for its animation.
        void Tap(int frames, params string[] names)
        {
            foreach (var name in names)
            {
                Click(name);
                Game.Frames(frames);
            }
        }

        /// <summary>
        /// Unity names an instantiated prefab with a "(Clone)" suffix, so a view counts as shown
        /// only while such an instance exists.
        /// </summary>
        static bool Shown(string view) => Host.Find(view + "(Clone)") != null;

        void AssertSolved(LockTrigger trigger, string view)
        {
            // Ten frames let the dialog's closing run before the checks; without them Shown could
            // still find the view.
            Game.Frames(10);
            Assert.True(trigger.Solved);
            Assert.Equal(1, _unlocked());
            Assert.False(Shown(view));
        }

        // The win lights finish only when they have a sprite to flash.
        static T[] Many<T>(Component owner, string field, string name, int n) where T : Component
        {
            // Creates n parts named name0 up to name(n-1), so index i always matches the suffix
            // the tests click: with "pin" and 3 the parts are pin0, pin1 and pin2. With a non-null
            // field the array is also stored on owner; with null the parts are only created.
            var parts = Enumerable.Range(0, n).Select(i => Part<T>(owner, name + i)).ToArray();
            if (field != null) Set(owner, field, parts);
            return parts;
        }

        [Fact]
        public void CodeLockOpensOnTheRightCodeAndRejectsAWrongOne()
        {
            var room = 0;
            Boot(game =>
            {
                // Ten digit buttons num0 to num9 go into "_nums" in order, so a key's name is also
                // its digit.
                Parts(View(w => w.CodelockView), "_nums", Enumerable.Range(0, 10).Select(i => "num" + i).ToArray());
                room = LockRoom(PuzzleTypes.CodeLockController, Dialogs.Codelock, "372");
            });
            var trigger = Enter(room);
            // A second counter on the same trigger. It is read only after the clicks below, so it
            // counts just what they cause.
            var unlocked = Count(trigger, "_event");
            Assert.Equal("CodelockView", Windows.Last());

            // A wrong three-digit code: the label turns to "Error" once the third digit arrives,
            // and the event stays at 0.
            foreach (var key in new[] { "num3", "num7", "num1" }) Click(key);
            Assert.Equal(0, unlocked());
            Assert.Equal("Error", Host.Find("CodelockView(Clone)").GetComponent<CodeLock>().GetComponentInChildren<UILabel>().text);

            // The right code is accepted straight after a wrong one, so a failed entry does not
            // block the next attempt.
            foreach (var key in new[] { "num3", "num7", "num2" }) Click(key);
            Assert.Equal(1, unlocked());
            Assert.True(trigger.Solved);
            // Passes when the view is either destroyed or still present but inactive.
            Assert.False(Host.Find("CodelockView(Clone)")?.activeSelf ?? false);
        }

        [Fact]
        public void CurbstoneLockOpensWhenTheLastDigitsMatch()
        {
            var room = 0;
            Boot(game => room = LockRoom(PuzzleTypes.CurbstoneLockController, Dialogs.CurbstoneLock, "372",
                r => Part<CurbstoneLock>(r, "Curbstone")));
            // The curbstone sits in the room itself, not in a dialog, so the room is loaded
            // directly instead of through Enter and digits are sent to the component.
            Game.Frames(3);
            Game.Rooms.LoadLevel(room);
            Game.Frames(2);
            var trigger = Game.Rooms.CurrentRoom.GetComponentInChildren<LockTrigger>();
            var unlocked = Count(trigger, "_event");
            var curbstone = Game.Rooms.CurrentRoom.GetComponentInChildren<CurbstoneLock>();

            // The whole wrong entry "371" yields exactly one rejection, not one per digit.
            foreach (var digit in "371") curbstone.SendNumber(digit.ToString());
            Assert.Equal(1, _rejected);
            curbstone.SendNumber(null);
            foreach (var digit in "372") curbstone.SendNumber(digit.ToString());
            Assert.True(trigger.Solved);
            Assert.Equal(1, unlocked());
            // A digit sent after the lock is solved does not raise the event again, so the count
            // stays 1.
            curbstone.SendNumber("3");
            Assert.Equal(1, unlocked());
        }

        [Fact]
        public void RingLockOpensWhenAllRingsAreUpright()
        {
            var room = 0;
            GameObject basis = null;
            Boot(game =>
            {
                // The ring prefab gets three ring children by name; it is handed to OpenDialog
                // when the room is entered.
                basis = EngineHost.Prefab("RingBasis");
                foreach (var ring in new[] { "OuterRing", "MiddleRing", "InnerRing" }) Part<Transform>(basis.transform, ring);
                View(w => w.RingLock);
                room = LockRoom(PuzzleTypes.RingLockController, Dialogs.RingLock, "");
            });
            var trigger = Enter(room, o => o.OpenDialog(basis));
            Assert.Equal("RingLock", Windows.Last());

            // Two taps with no frames between them, then 70 frames for the turns; exactly one
            // rejection is expected by then.
            Click("InnerRing");
            Click("InnerRing");
            Game.Frames(70);
            Assert.Equal(1, _rejected);
            // Each tap is followed by 70 frames. After these four taps the outer ring is still
            // wrong, so the lock is not solved until it is turned once.
            Tap(70, "InnerRing", "MiddleRing", "MiddleRing", "MiddleRing");
            Assert.False(trigger.Solved);
            Tap(70, "OuterRing");
            AssertSolved(trigger, "RingLock");
        }

        [Fact]
        public void DoorLockOpensWhenThePinsStandAsThePasswordSays()
        {
            var room = 0;
            Boot(game =>
            {
                // Three pins, pin0 to pin2, each given three positions; the lock's password is
                // "120".
                foreach (var pin in Many<Pin>(View(w => w.DoorLock), "_pins", "pin", 3)) Set(pin, "_positions", new Vector3[3]);
                room = LockRoom(PuzzleTypes.DoorLockController, Dialogs.DoorLock, "120");
            });
            var trigger = Enter(room);

            // Two quick taps on pin1 give one rejection; the third tap on pin1 gives a second, and
            // pin0 then solves the lock.
            Click("pin1");
            Click("pin1");
            Game.Frames(30);
            Assert.Equal(1, _rejected);
            Tap(30, "pin1");
            Assert.Equal(2, _rejected);
            Tap(30, "pin0");
            AssertSolved(trigger, "DoorLock");
        }

        [Fact]
        public void WiresLockOpensWhenFourWiresArePluggedIntoTheirColours()
        {
            var room = 0;
            Boot(game => room = LockRoom(PuzzleTypes.WiresLockController, Dialogs.WiresLock, "",
                r => Set(Part<LockTrigger>(r, "Other"), "_dialog", PuzzleTypes.CompassLockController)));
            var trigger = Enter(room);
            // Index 1 relies on "Other" being returned after the room's own trigger by
            // GetComponentsInChildren.
            var other = Count(Game.Rooms.CurrentRoom.GetComponentsInChildren<LockTrigger>()[1], "_event");

            // Red wire into the blue hole is rejected once.
            Tap(1, "_redWire", "_blueHole");
            Assert.Equal(1, _rejected);
            EscapeHeldOverAReopening("WiresLock");
            // Each wire goes into the hole of its colour. After the yellow wire is picked the lock
            // is still unsolved, and only the fourth hole solves it.
            Tap(1, "_redHole", "_blueWire", "_blueHole", "_greenWire", "_greenHole", "_yellowWire");
            Assert.False(trigger.Solved);
            Tap(1, "_yellowHole");
            AssertSolved(trigger, "WiresLock");
            Assert.Equal(0, other());
        }

        [Fact]
        public void CompassLockOpensWhenTheBallWalksThePassword()
        {
            var room = 0;
            Boot(game =>
            {
                // Four points N, E, S and W form a ring in which each point neighbours the next
                // and the previous: point0 (N) neighbours point1 (E) and point3 (W). The centre
                // start point neighbours all four.
                var view = View(w => w.CompassLock);
                var points = Many<CompassPoint>(view, "_points", "point", 4);
                var start = Part<CompassPoint>(view, "centre");
                Set(view, "_startPoint", start);
                Set(start, "_neighbours", points);
                for (var i = 0; i < 4; i++)
                {
                    Set(points[i], "_character", "NESW"[i].ToString());
                    Set(points[i], "_neighbours", new[] { points[(i + 1) % 4], points[(i + 3) % 4] });
                }
                room = LockRoom(PuzzleTypes.CompassLockController, Dialogs.CompassLock, "NES");
            });
            var trigger = Enter(room);

            // Over these four taps (N, S, E, N) exactly one rejection is logged.
            Tap(40, "point0", "point2", "point1", "point0");
            Assert.Equal(1, _rejected);
            Click("point1");
            Click("point2");
            Game.Frames(40);
            // E then S is not yet enough; the lock solves only after point2 is tapped once more.
            Assert.False(trigger.Solved);
            Tap(40, "point2");
            AssertSolved(trigger, "CompassLock");
        }

        // Tile taps: each number names the tile the player taps.
        void Slide(params int[] tiles) => Tap(1, tiles.Select(t => "tile" + t).ToArray());

        /// <summary>
        /// Puts BarleyLockSettings on a new prefab object with the given start order. The square
        /// prefab gets cells parts of type T named tile0 onward, which are not stored in any field.
        /// </summary>
        static BarleyLockSettings Board<T>(string name, int cells, params int[] start) where T : Component
        {
            var settings = EngineHost.Load<BarleyLockSettings>(EngineHost.Prefab(name));
            settings.StartPosition = start;
            settings.BarleySquarePrefab = EngineHost.Prefab("Square");
            Many<T>(settings.BarleySquarePrefab.transform, null, "tile", cells);
            return settings;
        }

        [Fact]
        public void FifteenPuzzleOpensWhenTheTilesAreInOrder()
        {
            var room = 0;
            Boot(game =>
            {
                // Sixteen cells, tile0 to tile15, stored in "_cells".
                Many<ButtonBarleyBreak>(View(w => w.BarleyBreakLock), "_cells", "tile", 16);
                room = LockRoom(PuzzleTypes.BarleyBreakLockController, Dialogs.BarleyBreakLock, "");
            });
            var trigger = Enter(room);
            EscapeHeldOverAReopening("BarleyBreakLock");
            Game.Frames(40);
            // The position is recorded after the animations so the next step can show that a tile
            // that cannot move stays exactly where it was.
            var far = Host.Find("tile9").transform.localPosition;

            Slide(9);
            Game.Frames(40);
            Assert.Equal(far, Host.Find("tile9").transform.localPosition);
            // The long sequence brings the board to one move before order; only the final tap on
            // tile11 solves it.
            Slide(0, 11, 12, 3, 13, 1, 3, 12, 7, 13, 12, 4, 8, 0, 11, 8, 14, 3, 4, 7, 8, 14, 0, 6, 3, 5, 10, 3, 5, 10, 2, 9, 1, 4,
                10, 0, 7, 10, 0, 5, 6, 7, 10, 8, 13, 12, 4, 0, 9, 1, 0, 4, 8, 9, 5, 6, 7);
            Assert.False(trigger.Solved);
            Slide(11);
            AssertSolved(trigger, "BarleyBreakLock");
        }

        [Fact]
        public void EightPuzzleOpensWhenTheTilesAreInOrder()
        {
            var room = 0;
            BarleyLockSettings settings = null;
            Boot(game =>
            {
                View(w => w.BarleyBreakLock2);
                // If the start array is read as the tile at each board position, with 8 as the gap
                // in the centre, tile0 is diagonal to the gap and cannot move. Tile4 lies below
                // the gap, and tile7 then lies right of tile4's old place, so tapping 4 and then 7
                // leaves tiles 0 to 7 in order.
                settings = Board<ButtonBarleyBreak2>("Barley2", 9, 0, 1, 2, 3, 8, 5, 6, 4, 7);
                room = LockRoom(PuzzleTypes.BarleyBreakLockController2, Dialogs.BarleyBreakLock2, "");
            });
            var trigger = Enter(room, o => o.OpenBarley2Puzzle(settings));
            EscapeHeldOverAReopening("BarleyBreakLock2");
            Game.Frames(40);
            var far = Host.Find("tile0").transform.localPosition;

            Slide(0);
            Game.Frames(40);
            Assert.Equal(far, Host.Find("tile0").transform.localPosition);
            Slide(4);
            Assert.False(trigger.Solved);
            Slide(7);
            AssertSolved(trigger, "BarleyBreakLock2");
        }

        [Fact]
        public void RotateFourBoardOpensWhenTheTilesAreInOrder()
        {
            var room = 0;
            BarleyLockSettings settings = null;
            Boot(game =>
            {
                // Five turn buttons, turn0 to turn4, stored in "_buttons".
                Many<ButtonBarleyBreak>(View(w => w.BarleyWithRotate), "_buttons", "turn", 5);
                settings = Board<UISprite>("BarleyRotate", 16, 4, 0, 2, 3, 5, 1, 6, 7, 8, 9, 14, 10, 12, 13, 15, 11);
                room = LockRoom(PuzzleTypes.BarleyBreakWithRotateController, Dialogs.BarleyBreakWithRotate, "");
            });
            var trigger = Enter(room, o => o.OpenBarleyWithRotatePuzzle(settings));
            EscapeHeldOverAReopening("BarleyWithRotate");

            // Three turns on turn4 and two on turn0 put tile4 at (-154, 154) without solving the
            // board; a third turn on turn0 solves it.
            Tap(40, "turn4", "turn4", "turn4", "turn0", "turn0");
            Assert.Equal(new Vector3(-154, 154, 0), Host.Find("tile4").transform.localPosition);
            Assert.False(trigger.Solved);
            Tap(1, "turn0");
            AssertSolved(trigger, "BarleyWithRotate");
        }

        [Fact]
        public void CellsLockOpensWhenTheDigitsSpellThePassword()
        {
            var room = 0;
            CellsLockSettings settings = null;
            Boot(game =>
            {
                var view = View(w => w.CellsLock);
                foreach (var cell in Many<UILabel>(view, "_cells", "cell", 9))
                {
                    EngineHost.Load<BoxCollider2D>(cell.gameObject);
                    Part<UISprite>(cell, "back");
                }
                // One sum label, sum0, which shows 9 right after the dialog opens.
                Many<UILabel>(view, "_summa", "sum", 1);
                settings = EngineHost.Load<CellsLockSettings>(EngineHost.Prefab("Cells"));
                settings.NumbersForCells = new[] { 2, 3, 4, -1, 5, -1, 1, 1, 1 };
                room = LockRoom(PuzzleTypes.CellsLockController, Dialogs.CellsLock, "234153111");
            });
            var trigger = Enter(room, o => o.OpenCellLockDialog(settings));
            EscapeHeldOverAReopening("CellsLock");
            Assert.Equal("9", Host.Find("sum0").GetComponent<UILabel>().text);

            // Cell0, given 2, still shows 2 after a tap. Cell3, given -1, shows 1 after one tap,
            // which is the digit the password "234153111" wants at index 3.
            Tap(1, "cell0", "cell3");
            Assert.Equal("2", Host.Find("cell0").GetComponent<UILabel>().text);
            Assert.Equal("1", Host.Find("cell3").GetComponent<UILabel>().text);
            // Cell5, also given -1, needs three taps to reach the 3 wanted at index 5; after two
            // taps the lock is still unsolved.
            Tap(1, "cell5", "cell5");
            Assert.False(trigger.Solved);
            Tap(1, "cell5");
            AssertSolved(trigger, "CellsLock");
        }

        [Fact]
        public void RotaryBoxesOpenWhenEveryBoxIsTurnedHome()
        {
            var room = 0;
            RotaryBoxesSettings settings = null;
            Boot(game =>
            {
                View(w => w.RotaryBoxes);
                settings = EngineHost.Load<RotaryBoxesSettings>(EngineHost.Prefab("Boxes"));
                // Box0 starts at 2 and box1 at 3.
                Set(settings, "_startRotateCells", new[] { 2, 3 });
                Many<ButtonRotaryBoxes>(settings, null, "box", 2);
                room = LockRoom(PuzzleTypes.RotaryBoxesController, Dialogs.RotaryBoxes, "");
            });
            var trigger = Enter(room, o => o.OpenDialog(settings));
            EscapeHeldOverAReopening("RotaryBoxes");

            // One tap brings box1 to 0 degrees. Box0 has had one tap and is not home yet, so the
            // lock is still unsolved until box0 is tapped a second time.
            Tap(30, "box1", "box0");
            Assert.Equal(0f, Host.Find("box1").transform.localEulerAngles.z, 2);
            Assert.False(trigger.Solved);
            Tap(1, "box0");
            AssertSolved(trigger, "RotaryBoxes");
        }
    }
}
