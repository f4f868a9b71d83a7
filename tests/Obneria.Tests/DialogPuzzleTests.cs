/*
 * Plays each lock puzzle through its dialog. Open boots the game with a room built from a puzzle
 * type, dialog, password and settings, then enters that room and opens the dialog through its
 * DialogOpener. Open also sets the shared _trigger, _unlocked and Reopen, so every test calls it
 * before Tap, Drag or Solved. The tests drive the dialog with NGUI clicks and pointer drags,
 * waiting a fixed number of frames after each step. A failed move must leave the unlock count at
 * 0, and Solved then expects exactly one unlock, a solved trigger and no dialog clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obneria.Gameplay.Helpers;
using Obneria.Gameplay.Helpers.Enums;
using Obneria.Puzzles;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Enums;
using Obneria.Puzzles.Settings;
using Obneria.Puzzles.Views;
using Obneria.Settings;
using Obneria.Ui.Components;
using Play;
using Plugins.Extensions.NGUI.Scripts.Internal;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;
using Widgets.More;
using Xunit;

namespace Obneria.Tests
{
    /// <summary>Lock dialogs opened with their settings by a room's DialogOpener and solved through the view's parts.</summary>
    public class DialogPuzzleTests : Scene
    {
        /// <summary>
        /// The current room's lock trigger; Open sets it, and Solved and the loop in the plumber
        /// test read it.
        /// </summary>
        LockTrigger _trigger;
        /// <summary>
        /// Reads the count that Count takes from the trigger's _event field; failed moves must
        /// leave it at 0 and Solved expects 1.
        /// </summary>
        Func<int> _unlocked;

        /// <summary>Boots with the view's parts, enters a room holding the trigger, opener and settings, opens the dialog.</summary>
        void Open<S>(PuzzleTypes type, Dialogs dialog, string password, Action<Windows> view, Action<S> settings, Action<DialogOpener, S> open) where S : Component
        {
            // The boot callback sets this to the level that LockRoom returns, and LoadLevel below
            // enters that level.
            var index = 0;
            Boot(game =>
            {
                // Hands the test the windows that View returns, so it can add or set the dialog's
                // parts while the game boots.
                view(View(w => w));
                // The labyrinth test passes no settings, so ?. skips the room's Settings part
                // there.
                index = LockRoom(type, dialog, password, room => settings?.Invoke(Part<S>(room, "Settings")));
            });
            // One frame more than the two BootTests needs for the menu to open the game, so the
            // lock room is loaded only after that.
            Game.Frames(3);
            Game.Rooms.LoadLevel(index);
            // Gives the level one frame to load before CurrentRoom is read.
            Game.Frames(1);
            var current = Game.Rooms.CurrentRoom;
            _trigger = current.GetComponentInChildren<LockTrigger>();
            _unlocked = Count(_trigger, "_event");
            // Reopen keeps the room captured here, so later calls reopen the dialog in the same
            // room; each call waits 50 frames for the dialog to show.
            Reopen = () =>
            {
                open(current.GetComponentInChildren<DialogOpener>(), current.GetComponentInChildren<S>());
                Game.Frames(50);
            };
            Reopen();
        }

        /// <summary>
        /// Finds the open dialog by its clone name, the type name plus "(Clone)", e.g.
        /// "MatchLock(Clone)".
        /// </summary>
        static V Shown<V>() where V : Component => Host.Find(typeof(V).Name + "(Clone)").GetComponent<V>();

        /// <summary>
        /// Waits 60 frames, then requires exactly one unlock, a solved trigger, and no clone of the
        /// dialog left.
        /// </summary>
        void Solved<V>() where V : Component
        {
            Game.Frames(60);
            Assert.Equal(1, _unlocked());
            Assert.True(_trigger.Solved);
            Assert.Null(Host.Find(typeof(V).Name + "(Clone)"));
        }

        /// <summary>
        /// Returns n parts named name plus index, e.g. Many&lt;UILabel&gt;(v, "Number", 3) gives
        /// Number0, Number1 and Number2.
        /// </summary>
        static T[] Many<T>(Component owner, string name, int n) where T : Component =>
            Enumerable.Range(0, n).Select(i => Part<T>(owner, name + i)).ToArray();

        /// <summary>
        /// Returns the T that EngineHost.Load gives for c's game object; tests use it to give parts
        /// a sprite, collider, rigidbody or label.
        /// </summary>
        static T With<T>(Component c) where T : Component => EngineHost.Load<T>(c.gameObject);

        /// <summary>Drop places: MatchPlace with its index, sprite and collider, 100 units apart.</summary>
        static MatchPlace[] Places(Component view, int n)
        {
            var places = Many<MatchPlace>(view, "Place", n);
            for (var i = 0; i < n; i++)
            {
                // Place i gets index i and sits at x = 100 * i, y = 200, e.g. Place2 at (200, 200,
                // 0).
                places[i].Index = i;
                places[i].transform.localPosition = new Vector3(100 * i, 200, 0);
                With<UISprite>(places[i]);
                With<BoxCollider2D>(places[i]);
            }
            return places;
        }

        void Tap(Component c)
        {
            // One frame after the click lets its effect run before the caller asserts.
            UICamera.Click(c.gameObject);
            Game.Frames(1);
        }

        /// <summary>
        /// Maps a world point through the main camera, since pointer input is given in screen
        /// coordinates.
        /// </summary>
        static Vector2 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

        /// <summary>NGUI's press, drag and release of a widget (only one with an enabled collider gets them), dropped over another part.</summary>
        void Drag(Component piece, Component to)
        {
            var go = piece.gameObject;
            var listener = go.GetComponent<UIEventListener>();
            // Without an enabled collider and a listener the piece gets no input and only the 50
            // frames pass, so it stays where it was.
            if (go.GetComponent<Collider2D>() is { enabled: true } && listener != null)
            {
                // The pointer moves in step with NGUI's callbacks: press, drag with zero delta,
                // then release over the target, in that order.
                EngineHost.PointerDown(Screen(piece.transform.position));
                listener.onPress(go, true);
                EngineHost.PointerMove(Screen(to.transform.position));
                listener.onDrag(go, Vector2.zero);
                EngineHost.PointerUp(Screen(to.transform.position));
                listener.onPress(go, false);
            }
            // Gives the dropped piece 50 frames to settle before the caller checks its place.
            Game.Frames(50);
        }

        [Fact]
        public void LabyrinthBallSentBackByAWallAndASecondMazeWinsAtItsEnd()
        {
            // Two maze prefabs: the opener shows the first, and the second is opened by hand later
            // in the test.
            GameObject basis = null, basis2 = null;
            Open<LockTrigger>(PuzzleTypes.LabyrinthLockController, Dialogs.LabyrinthLock, "", w =>
            {
                basis = EngineHost.Prefab("LabyrinthBasis");
                basis2 = EngineHost.Prefab("LabyrinthBasis2");
                // A 40 by 40 wall at (-210, 100) in the first maze, right on the path of the first
                // roll.
                var wall = Part<BoxCollider2D>(basis.transform, "Wall");
                wall.size = new Vector2(40, 40);
                wall.transform.localPosition = new Vector3(-210, 100, 0);
                // The ball needs a sprite, a rigidbody and a 20 by 20 collider so the physics can
                // stop it at the wall.
                var ball = Get<Ball>(w.LabyrinthLock, "_ball");
                With<UISprite>(ball);
                With<Rigidbody2D>(ball);
                With<BoxCollider2D>(ball).size = new Vector2(20, 20);
            }, null, (opener, _) => opener.OpenDialog(basis));
            EscapeHeldOverAReopening("LabyrinthLock");
            var maze = Shown<LabyrinthLock>();
            var ball = Get<Ball>(maze, "_ball").transform;
            Assert.Equal(new Vector3(-210, 3, 0), ball.localPosition);

            void Roll(Vector3 to)
            {
                // Turns a local target into a screen point by adding the offset between the ball's
                // world and local positions, e.g. from (-210, 3, 0) to (-210, 100, 0) the pointer
                // goes 97 units up.
                var target = Screen(ball.position + to - ball.localPosition);
                // Press, one frame, move, three frames, release, one frame: the ball must see each
                // pointer phase in its own frame.
                EngineHost.PointerDown(Screen(ball.position));
                Game.Frames(1);
                EngineHost.PointerMove(target);
                Game.Frames(3);
                EngineHost.PointerUp(target);
                Game.Frames(1);
            }

            // The roll hits the wall, so the ball ends back at its start and nothing unlocks.
            Roll(new Vector3(-210, 100, 0));
            Assert.Equal(new Vector3(-210, 3, 0), ball.localPosition);
            Assert.Equal(0, _unlocked());

            // Tapping the background closes the dialog and its first maze.
            Tap(Get<GameObject>(maze, "_background").transform);
            Assert.Null(Host.Find("LabyrinthBasis(Clone)"));
            Game.Rooms.CurrentRoom.GetComponentInChildren<DialogOpener>().OpenDialog(basis2);
            Game.Frames(1);
            // The second maze puts the ball at (-210, 280, 0).
            Assert.Equal(new Vector3(-210, 280, 0), ball.localPosition);
            // This roll reaches the second maze's end; Solved then checks the unlock, and that
            // maze's clone must be gone as well.
            Roll(new Vector3(207, -100, 0));
            Solved<LabyrinthLock>();
            Assert.Null(Host.Find("LabyrinthBasis2(Clone)"));
        }

        [Fact]
        public void PlumberFixedCornersAndTurnsUntilTheWaterReachesTheEnd()
        {
            Open<PlumberSettings>(PuzzleTypes.PlumberLockController, Dialogs.PlumberLock, "", w => { }, s =>
            {
                // A 2 by 2 field whose win path runs (0,0), (1,0), (1,1) with figures 0, 3 and 2.
                s.FieldSize = 2;
                s.WinPath = new[]
                {
                    new PlumberWinPath { XplaceCell = 0, YplaceCell = 0, Figure = 0 },
                    new PlumberWinPath { XplaceCell = 1, YplaceCell = 0, Figure = 3 },
                    new PlumberWinPath { XplaceCell = 1, YplaceCell = 1, Figure = 2 },
                };
            }, (opener, s) => opener.OpenPlumberPuzzle(s));
            EscapeHeldOverAReopening("PlumberLock");
            var cells = Get<ButtonPlumber[,]>(Shown<PlumberLock>(), "_cells");

            // One tap turns cell (1,1); GetType here is the cell's own method and returns its four
            // opening flags.
            Tap(cells[1, 1]);
            Assert.Equal(new[] { 1, 0, 1, 0 }, cells[1, 1].GetType());
            Assert.Equal(0, _unlocked());

            // At most four taps, one per turn, stopping as soon as the trigger is solved.
            for (var i = 0; i < 4 && !_trigger.Solved; i++) Tap(cells[1, 0]);
            Assert.Equal(new[] { 0, 0, 1, 1 }, cells[1, 0].GetType());
            Solved<PlumberLock>();
        }

        [Fact]
        public void PlumberWaterThatRunsRoundARingStopsAtTheSource()
        {
            Open<PlumberSettings>(PuzzleTypes.PlumberLockController, Dialogs.PlumberLock, "", w => { }, s =>
            {
                // A 3 by 3 field whose win path is the ring (0,0), (1,0), (1,1), (0,1), each with
                // figure 1.
                s.FieldSize = 3;
                s.WinPath = new[] { (0, 0), (1, 0), (1, 1), (0, 1) }.Select(c => new PlumberWinPath { XplaceCell = c.Item1, YplaceCell = c.Item2, Figure = 1 }).ToArray();
            }, (opener, s) => opener.OpenPlumberPuzzle(s));
            var cells = Get<ButtonPlumber[,]>(Shown<PlumberLock>(), "_cells");

            // The taps run on a worker task so that water circling the ring for ever fails the
            // test after 10000 ms instead of hanging it.
            var ring = System.Threading.Tasks.Task.Run(() =>
            {
                // Each of the three cells is tapped until its openings match, which closes the
                // ring back to (0,0).
                foreach (var (x, y, openings) in new[] { (1, 0, new[] { 0, 0, 1, 1 }), (1, 1, new[] { 1, 0, 0, 1 }), (0, 1, new[] { 1, 1, 0, 0 }) })
                    while (!cells[x, y].GetType().SequenceEqual(openings)) Tap(cells[x, y]);
            });
            Assert.True(ring.Wait(10000), "the water runs round the ring for ever");
            // A closed ring neither unlocks nor closes the dialog.
            Assert.Equal(0, _unlocked());
            Assert.NotNull(Host.Find("PlumberLock(Clone)"));
        }

        [Fact]
        public void BlocksStuckKeyStaysAndSlidesOutOnceTheWayIsFree()
        {
            Open<BlocksSettings>(PuzzleTypes.BlocksLockController, Dialogs.BlocksLock, "", w => { }, s =>
            {
                With<BoxCollider2D>(s.BlockPrefab);
                // Everything sits in row 2, the destination row: the key at X 3, a horizontal
                // block at X 1 and a vertical block at X 5.
                s.DestinationY = 2;
                s.Blocks = new[]
                {
                    new Block { Type = BlocksType.Key2, X = 3, Y = 2 },
                    new Block { Type = BlocksType.Horizontal2, X = 1, Y = 2 },
                    new Block { Type = BlocksType.Vertical2, X = 5, Y = 2 },
                };
            }, (opener, s) => opener.OpenBlocksPuzzle(s));
            EscapeHeldOverAReopening("BlocksLock");
            var blocks = Get<ButtonBlocks[]>(Shown<BlocksLock>(), "_blocks");

            // While the vertical block holds X 5 the key's tap leaves it at X 3; once that block
            // is tapped to Y 3, the key moves to X 4.
            Tap(blocks[0]);
            Assert.Equal(3, blocks[0].X);
            Tap(blocks[2]);
            Assert.Equal(3, blocks[2].Y);
            Tap(blocks[0]);
            Assert.Equal(4, blocks[0].X);
            Assert.Equal(0, _unlocked());

            // With the way free, one more tap slides the key out.
            Tap(blocks[0]);
            Solved<BlocksLock>();
        }

        /// <summary>Ring 2 turns (a press during the turn is dropped), then ring 1 completes the code.</summary>
        void TwoRings<V>(Func<Windows, V> view, Dialogs dialog, PuzzleTypes type, int slots, string password) where V : Component
        {
            Open<TwoRingsSettings>(type, dialog, password, w =>
            {
                var v = view(w);
                // Click finds the two rings by these part names.
                Set(v, "_buttons", new[] { Part<PushButton>(v, "Ring1"), Part<PushButton>(v, "Ring2") });
                Parts(v, "_bigCircles", "Big1", "Big2");
                // TwoRingsLock gets token circles plus number labels; the other two views use
                // SelectBegunok tokens as circles.
                if (v is TwoRingsLock)
                {
                    Parts(v, "_circles", Enumerable.Range(0, slots).Select(i => "Token" + i).ToArray());
                    Set(v, "_numbers", Many<UILabel>(v, "Number", slots));
                }
                else Set(v, "_circles", Many<SelectBegunok>(v, "Token", slots));
            }, s => s.NumberInCircles = Enumerable.Range(1, slots).ToArray(), (opener, s) => opener.OpenTwoRingsPuzzle(s));
            EscapeHeldOverAReopening(typeof(V).Name);

            // Ring1 is pressed while Ring2 is still turning, so that press is dropped and after 70
            // frames the lock is still shut.
            Click("Ring2");
            Click("Ring1");
            Game.Frames(70);
            Assert.Equal(0, _unlocked());
            // Pressed again after the turn, Ring1 turns and completes the password.
            Click("Ring1");
            Game.Frames(70);
            Solved<V>();
        }

        [Fact]
        public void TwoRingsTurnInQuarters() =>
            TwoRings(w => w.TwoRingsLock, Dialogs.TwoRingsLock, PuzzleTypes.TwoRingsController, 6, "412653");

        [Fact]
        public void TwoRings2ShareOneSlot() =>
            TwoRings(w => w.TwoRingsLock2, Dialogs.TwoRingsLock2, PuzzleTypes.TwoRings2Controller, 7, "3461275");

        [Fact]
        public void TwoRings3SwapInHalfTurns() =>
            TwoRings(w => w.TwoRingsLock3, Dialogs.TwoRingsLock3, PuzzleTypes.TwoRings3Controller, 3, "312");

        [Fact]
        public void MatchDropOnATakenPlaceGoesBackAndTheRightMoveSolves()
        {
            var segments = new[] { "1110111", "0010010", "1011101", "1011011", "0111010", "1101011", "1101111", "1010010", "1111111", "1111011" };
            // The board starts at "6+4=4" and must become "0+4=4".
            Open<MatchSettings>(PuzzleTypes.MatchLockController, Dialogs.MatchLock, "0+4=4", w =>
            {
                With<BoxCollider2D>(Get<Match>(w.MatchLock, "_matchPrefab"));
                // 25 drop places; the symbols below index into them.
                Set(w.MatchLock, "_matchPlaces", Places(w.MatchLock, 25));
                // Each string becomes a Symbol whose Places are its characters as ints (c - '0'),
                // in the table's order.
                Set(w.MatchLock, "_numbers", segments.Select(d => new MatchLock.Symbol { Places = d.Select(c => c - '0').ToArray() }).ToArray());
            }, s => s.StartPosition = "6+4=4", (opener, s) => opener.OpenMatchPuzzle(s));
            EscapeHeldOverAReopening("MatchLock");
            var view = Shown<MatchLock>();
            var places = Get<MatchPlace[]>(view, "_matchPlaces");
            // The match at index 3 is the one moved in both drags.
            var middle = Get<List<Match>>(view, "_matches")[3];
            Assert.Equal("6+4=4", view.GetCurrentSequence());

            // Place 1 is taken, so the match returns to place 3 and to that place's position.
            Drag(middle, places[1]);
            Assert.Equal(3, middle.GetCurrentPlace());
            Assert.Equal(places[3].transform.position, middle.transform.position);
            Assert.Equal(0, _unlocked());

            // Dropped on place 2, the match gives the password and the lock opens.
            Drag(middle, places[2]);
            Solved<MatchLock>();
        }

        [Fact]
        public void MathFixedCellCannotBeDraggedAndASwapSolves()
        {
            Open<MathLockSettings>(PuzzleTypes.MathLockController, Dialogs.MathLock, "1234", w =>
            {
                // The view keeps only the game objects of its four places.
                Set(w.MathLock, "_mathPlaces", Places(w.MathLock, 4).Select(p => p.gameObject).ToArray());
                var cells = Many<MathCell>(w.MathLock, "Cell", 4);
                foreach (var cell in cells)
                {
                    With<UILabel>(cell);
                    With<BoxCollider2D>(cell);
                }
                // Four cells, each with a label and a collider so they can be dragged.
                Set(w.MathLock, "_cells", cells.ToList());
            }, s =>
            {
                // The numbers 2, 1, 3, 4 must become 1234, and position 1 is fixed.
                s.Numbers = new[] { 2, 1, 3, 4 };
                s.FixedPositions = new[] { 1 };
            }, (opener, s) => opener.OpenMathPuzzle(s));
            EscapeHeldOverAReopening("MathLock");
            var view = Shown<MathLock>();
            var cells = Get<List<MathCell>>(view, "_cells");
            var places = Get<GameObject[]>(view, "_mathPlaces");

            // The fixed cell is not moved, so the order stays 2134.
            Drag(cells[1], places[0].transform);
            Assert.Equal(1, cells[1].GetCurrentPlace());
            Assert.Equal("2134", view.GetCurrentSequence());

            // Opened again with no fixed cell, the cell fixed before can be dragged.
            Click("_background");
            var settings = Game.Rooms.CurrentRoom.GetComponentInChildren<MathLockSettings>();
            // With no fixed positions the same settings are reopened, and the swap that was
            // refused before now solves.
            settings.FixedPositions = new int[0];
            Game.Rooms.CurrentRoom.GetComponentInChildren<DialogOpener>().OpenMathPuzzle(settings);
            Drag(cells[1], places[0].transform);
            Solved<MathLock>();
        }

        [Fact]
        public void ConnectionNeedsWireFromBothTerminalsToTheDynamite()
        {
            Open<ConnectionSettings>(PuzzleTypes.ConnectionLockController, Dialogs.ConnectionLock, "", w => { }, s =>
            {
                // A 2 by 1 field with one vertical dynamite block from (1,0).
                s.FieldWidth = 2;
                s.FieldHeight = 1;
                s._dynamiteBlocks = new[] { new ConnectionBlock.Block { FromX = 1, FromY = 0, Vertical = true } };
            }, (opener, s) => opener.OpenConnectionPuzzle(s));
            // Edges of one square: 0 left (terminal), 1 right (dynamite), 2 top (terminal), 3 bottom.
            EscapeHeldOverAReopening("ConnectionLock");
            var blocks = Get<List<ConnectionBlock>>(Shown<ConnectionLock>(), "_blocks");

            // Block 1's own GetType reports Dynamite after the tap.
            Tap(blocks[1]);
            Assert.Equal(ConnectionBlock.TypeConnection.Dynamite, blocks[1].GetType());
            // Wiring blocks 2 and 3 alone does not unlock.
            Tap(blocks[2]);
            Tap(blocks[3]);
            Assert.Equal(0, _unlocked());

            // Block 0 completes the wire and solves.
            Tap(blocks[0]);
            Solved<ConnectionLock>();
        }

        [Fact]
        public void DominoCornerAndTakenSlotsRefuseAndAClosedLoopSolves()
        {
            Open<DominoSettings>(PuzzleTypes.DominoController, Dialogs.DominoLock, "", w =>
            {
                // Three drop targets, each a place from Places; the three homes sit below them at
                // y = -200.
                Set(w.DominoLock, "_targetsForSolveDomino", Places(w.DominoLock, 3).Select(p => p.gameObject).ToArray());
                var homes = Many<Transform>(w.DominoLock, "Home", 3);
                for (var i = 0; i < 3; i++) homes[i].localPosition = new Vector3(100 * i, -200, 0);
                Set(w.DominoLock, "_targetsForDomino", homes);
            }, s =>
            {
                With<BoxCollider2D>(s.DominoPrefab);
                // One domino starts in a corner, (1,2); two start in the centre, (3,1) and (2,3).
                s.StartDominoInCorners = new[] { new Domino.Numbers(1, 2) };
                s.StartDominoInCenter = new[] { new Domino.Numbers(3, 1), new Domino.Numbers(2, 3) };
            }, (opener, s) => opener.OpenDominoPuzzle(s));
            var view = Shown<DominoLock>();
            var places = Get<GameObject[]>(view, "_targetsForSolveDomino");
            var dominoes = Get<Domino[]>(view, "_blocks");

            // Place 0 refuses this domino, so its place stays -1.
            Drag(dominoes[1], places[0].transform);
            Assert.Equal(-1, dominoes[1].GetCurrentPlace());
            Drag(dominoes[1], places[1].transform);
            // Place 1 is now taken, so domino 0 is refused there too.
            Drag(dominoes[0], places[1].transform);
            Assert.Equal(-1, dominoes[0].GetCurrentPlace());
            Assert.Equal(0, _unlocked());

            // On place 2 the three dominoes close the loop and the lock opens.
            Drag(dominoes[0], places[2].transform);
            Solved<DominoLock>();
        }

        [Fact]
        public void MovedCellsSameTileTwiceOnlyClearsAndASwapSolves()
        {
            Open<MovedCellsSettings>(PuzzleTypes.MovedCellsController, Dialogs.MovedCells, "", w => { }, s =>
            {
                // The square prefab gets three tiles, Tile0 to Tile2.
                Many<MovedCell>(s.SquarePrefab.transform, "Tile", 3);
                s.StartPosition = new[] { 1, 0, 2 };
            }, (opener, s) => opener.OpenMovedCellsPuzzle(s));
            EscapeHeldOverAReopening("MovedCellsLock");
            var cells = Get<MovedCell[]>(Shown<MovedCellsLock>(), "_cells");

            // A first tap marks the tile; after 30 frames its x scale is 0.6 to three decimals.
            Tap(cells[1]);
            Game.Frames(30);
            Assert.Equal(0.6f, cells[1].transform.localScale.x, 3);
            // Tapping the same tile again only clears the mark, so nothing unlocks.
            Tap(cells[1]);
            Assert.Equal(0, _unlocked());

            // Tapping tile 0 and then tile 1 swaps them and gives the solved order.
            Tap(cells[0]);
            Tap(cells[1]);
            Solved<MovedCellsLock>();
        }
    }
}
