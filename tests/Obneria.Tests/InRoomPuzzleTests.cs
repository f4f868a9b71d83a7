/*
 * Runs the game's in-room puzzles through xUnit tests on a scripted Scene harness. Play<T> boots a
 * game with one added room that holds the component under test, lets each test add and configure
 * extra parts by setting private fields, loads that room and hands back the running instance.
 * Tests then give input by taps, pointer drags, tilt or direct calls, advance the game in whole
 * frames, and assert on transforms, active flags and counters of private UnityEvents. Parts added
 * while building are found again after loading by name through InRoom, so names within one room
 * must stay distinct.
 */
using System;
using System.Linq;
using Obneria.Gameplay;
using Obneria.Gameplay.Widgets;
using Obneria.Puzzles.InternalPuzzles;
using Play;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Obneria.Tests
{
    /// <summary>
    /// Each fact calls Play once, booting a fresh game with its own room before giving any input.
    /// </summary>
    public class InRoomPuzzleTests : Scene
    {
        /// <summary>Boots with a room holding the puzzle T (build adds the rest of the prefab), enters it; returns the live puzzle.</summary>
        T Play<T>(Action<T, RoomScene> build = null) where T : Component
        {
            // index is written inside the Boot callback by AddRoom and read after Boot returns, so
            // the callback must have run by then for LoadLevel to open the right room.
            var index = 0;
            Boot(game =>
            {
                var room = Host.Room("PuzzleRoom");
                // The part is named after its type, which is the name the final InRoom lookup uses
                // to find it in the loaded room.
                var part = Part<T>(room, typeof(T).Name);
                // build works on the room while it is being defined, before any loading; fields
                // set here decide what the loaded room contains.
                build?.Invoke(part, room);
                index = AddRoom(room);
            });
            // The frames around LoadLevel give the boot and then the level load time to take
            // effect before the lookup.
            Game.Frames(3);
            Game.Rooms.LoadLevel(index);
            Game.Frames(1);
            // Assertions therefore act on this instance; the part given to build only defines the
            // room.
            return InRoom<T>(typeof(T).Name);
        }

        /// <summary>
        /// Creates a named part under owner at local (x, y) with z left at 0; the tap coordinates
        /// in the tests depend on these positions, e.g. the part At(room, "dial", 0, 2) is tapped
        /// with Tap(0, 2).
        /// </summary>
        static T At<T>(Component owner, string name, float x, float y) where T : Component
        {
            var part = Part<T>(owner, name);
            part.transform.localPosition = new Vector3(x, y);
            return part;
        }

        /// <summary>
        /// Creates one part per name under owner, stores the whole array in the private field named
        /// by field and returns the same parts so the caller can keep configuring them; with no
        /// names the field gets an empty array.
        /// </summary>
        static T[] Many<T>(Component owner, string field, params string[] names) where T : Component
        {
            var parts = names.Select(n => Part<T>(owner, n)).ToArray();
            Set(owner, field, parts);
            return parts;
        }

        /// <summary>
        /// Converts seconds to frames at 60 per second plus two frames of slack past the deadline,
        /// so Seconds(0.5f) runs 32 frames, Seconds(0.3f) 20 and Seconds(1) 62.
        /// </summary>
        void Seconds(float s) => Game.Frames((int)(s * 60) + 2);

        /// <summary>
        /// Uses the world position, so parts under a moved or scaled parent are tapped where they
        /// actually appear.
        /// </summary>
        void Tap(Component target) => Tap(target.transform.position.x, target.transform.position.y);

        /// <summary>
        /// Holds the sideways acceleration at x for the given number of frames; Tilt(0, 10) serves
        /// as a short rest between two swings.
        /// </summary>
        void Tilt(float x, int frames)
        {
            Input.acceleration = new Vector3(x, 0, 0);
            Game.Frames(frames);
        }

        /// <summary>A room object tapped through the game's interactables; its event is wired once the room is loaded.</summary>
        void OnTap(string button, UnityAction call) => Get<UnityEvent>(InRoom<QuestButton>(button), "_event").AddListener(call);

        [Fact]
        public void TiltLowersTheObjectOnlyOnSwingsFromSideToSide()
        {
            // The heights asserted below are measured against this starting y of -14.
            var puzzle = Play<AccelerometerPuzzle>((p, room) => p.transform.localPosition = new Vector3(0, -14));
            var down = Count(puzzle, "_onDown");
            // Two strong right tilts with a 10-frame rest between them lower the object once, by
            // 0.75 to -14.75, and lean it to 16 degrees.
            Tilt(0.9f, 60);
            Tilt(0, 10);
            Tilt(0.9f, 60);
            Assert.Equal(-14.75f, puzzle.transform.position.y, 3);
            Assert.Equal(16f, puzzle.transform.eulerAngles.z, 1);

            // A weaker left tilt of -0.5 leaves the height unchanged, so it does not count as a
            // swing.
            Tilt(-0.5f, 60);
            Assert.Equal(-14.75f, puzzle.transform.position.y, 3);
            // A full left tilt still fires no _onDown; only the right tilt after it brings the
            // object to -16.25, 1.5 below the previous height, and fires the event.
            Tilt(-0.9f, 60);
            Assert.Equal(0, down());
            Tilt(0.9f, 60);
            Assert.Equal(-16.25f, puzzle.transform.position.y, 3);
            Assert.True(down() > 0);
        }

        [Fact]
        public void SwingGrowsWithAlternatingTiltsUntilItWins()
        {
            var puzzle = Play<AccelerometerPuzzle2>((p, room) =>
            {
                Set(p, "_steps", 2);
                Set(p, "_beginAngleForTilt", 10f);
                Set(p, "_endAngleForTilt", 30f);
                Set(p, "_duration", 0.2f);
                Set(p, "_needTilt", 0.5f);
            });
            var won = Count(puzzle, "_onWin");
            // Tilts before StartPuzzle are ignored: a full right and left pair here leaves _onWin
            // unfired.
            Tilt(0.9f, 30);
            Tilt(-0.9f, 30);
            Assert.Equal(0, won());

            puzzle.StartPuzzle();
            // After StartPuzzle one right swing of 60 frames is not enough; the left swing after
            // it fires _onWin exactly once.
            Tilt(0.9f, 60);
            Assert.Equal(0, won());
            Tilt(-0.9f, 60);
            Assert.Equal(1, won());
        }

        [Fact]
        public void BottleFillsAndFiresItsEndOnce()
        {
            var bottle = Play<BottleWithWater>();
            var ended = Count(bottle, "_end");
            // Without WaterUp, 30 frames pass with no _end.
            Game.Frames(30);
            Assert.Equal(0, ended());

            // After WaterUp, _end has not fired by 62 frames but has fired once within 124 more;
            // by then the water is scaled to at least 2 in y and the bung has risen above local y
            // 2.5.
            bottle.WaterUp();
            Seconds(1);
            Assert.Equal(0, ended());
            Seconds(2);
            Assert.Equal(1, ended());
            Assert.True(Get<GameObject>(bottle, "_water").transform.localScale.y >= 2f);
            Assert.True(Get<GameObject>(bottle, "_bung").transform.localPosition.y > 2.5f);
        }

        [Fact]
        public void ArrowBoxesOpenInOrderAndCloseAgainAfterAWrongOne()
        {
            var puzzle = Play<BoxesWithArrow>((p, room) =>
            {
                Set(p, "_correctSequence", new[] { 0, 2, 1 });
                // The closed boxes are tappable QuestButtons at x -1.5, 0 and 1.5 on y 2, and
                // their colliders are read back by name after loading.
                Set(p, "_closed", new[] { -1.5f, 0, 1.5f }.Select((x, i) => At<QuestButton>(room, "box" + i, x, 2).gameObject).ToArray());
                Parts(p, "_opened", "open0", "open1", "open2");
            });
            var boxes = Enumerable.Range(0, 3).Select(i => InRoom<BoxCollider2D>("box" + i)).ToArray();
            for (var i = 0; i < 3; i++)
            {
                // The loop variable is copied so each listener keeps its own index; a C# for loop
                // shares one variable, so capturing i directly would hand 3 to every listener.
                var box = i;
                OnTap("box" + i, () => puzzle.OpenBox(box));
            }
            var won = Count(puzzle, "_onWin");
            var error = Count(puzzle, "_error");
            // At the start only box 0's collider is on, so the tap on box 1 below reaches nothing
            // and raises no _error.
            Assert.Equal(new[] { true, false, false }, boxes.Select(b => b.enabled));
            Tap(boxes[1]);
            Seconds(1);
            Assert.Equal(0, error());

            // Box 0 is right but box 1 breaks the 0, 2, 1 order: the three taps raise exactly one
            // _error, and a second later only box 0 is enabled again.
            Tap(boxes[0]);
            Tap(boxes[1]);
            Tap(boxes[2]);
            Seconds(1);
            Assert.Equal(1, error());
            Assert.Equal(new[] { true, false, false }, boxes.Select(b => b.enabled));

            // The right order fires _onWin once and adds no further _error.
            foreach (var i in new[] { 0, 2, 1 }) Tap(boxes[i]);
            Assert.Equal(1, won());
            Assert.Equal(1, error());
        }

        [Fact]
        public void BubblesOfTheDarkLampsColourCountDownAndAWrongOneStartsOver()
        {
            var puzzle = Play<Bubbles>((p, room) =>
            {
                Set(p, "_bubblesPrefab", Enumerable.Range(0, 4).Select(i =>
                {
                    // Each of the four bubble prefabs gets a 0.4 by 0.4 collider, which Pop uses
                    // to tell single bubbles apart with OverlapPoint.
                    var bubble = EngineHost.Prefab("Bubble" + i);
                    EngineHost.Load<BoxCollider2D>(bubble).size = new Vector2(0.4f, 0.4f);
                    return EngineHost.Load<Bubble>(bubble);
                }).ToArray());
                Set(p, "_numbersPrefab", new[] { "1", "2", "3" }.Select(EngineHost.Prefab).ToArray());
                Many<Transform>(p, "_targetsForNumber", "count0", "count1", "count2", "count3");
                Parts(p, "_lamps", "lamp0", "lamp1", "lamp2", "lamp3");
            });
            var won = Count(puzzle, "_onWin");
            // Reads a colour's count as the sum of j + 1 over the active children of its target,
            // so one active child j shows j + 1 and none shows 0; this assumes child j is the
            // digit j + 1.
            int Shown(int colour) => Enumerable.Range(0, 3).Where(j => InRoom<Transform>("count" + colour).GetChild(j).gameObject.activeSelf).Sum(j => j + 1);
            void Pop(int colour)
            {
                // Bubbles are looked up again for each pop. It picks the first bubble of that
                // colour whose centre lies in no other bubble's collider, so the tap hits only
                // that bubble; First throws if every such bubble is covered.
                var bubbles = puzzle.GetComponentsInChildren<Bubble>();
                Tap(bubbles.First(b => b.Color == colour && bubbles.All(o => o == b || !o.GetComponent<Collider2D>().OverlapPoint(b.transform.position))));
            }
            void Phase(int lamp)
            {
                // Waits for the lamp to go dark, up to 300 frames, instead of a fixed time; if the
                // lamp stays lit, the loop stops at the cap and the following pops run anyway.
                for (var i = 0; i < 300 && InRoom<Transform>("lamp" + lamp).gameObject.activeSelf; i++) Game.Frames(1);
            }
            // The counts start at 2, 3, 1 and 1 for colours 0 to 3.
            Assert.Equal(new[] { 2, 3, 1, 1 }, Enumerable.Range(0, 4).Select(Shown));

            Phase(0);
            // Popping colour 0 while lamp 0 is dark counts its 2 down to 1; a colour-1 bubble in
            // that phase puts it back to 2, and two more colour-0 pops then clear it.
            Pop(0);
            Assert.Equal(1, Shown(0));
            Pop(1);
            Assert.Equal(2, Shown(0));
            Pop(0);
            Pop(0);
            // Colour 1 needs its three pops and colours 2 and 3 one each; _onWin fires only after
            // the last phase, and every count ends at 0.
            Phase(1);
            Pop(1);
            Pop(1);
            Pop(1);
            Phase(2);
            Pop(2);
            Assert.Equal(0, won());
            Phase(3);
            Pop(3);
            Assert.Equal(1, won());
            Assert.Equal(new[] { 0, 0, 0, 0 }, Enumerable.Range(0, 4).Select(Shown));
        }

        [Fact]
        public void ChainsDropTogetherAndWorkTheLevers()
        {
            var levers = Play<Obneria.Components.Levers>((p, room) =>
            {
                Set(p, "_correctSequence", new[] { true, false, true });
                var chains = Part<Chains>(room, "Chains");
                Set(chains, "_chains", Enumerable.Range(0, 3).Select(i =>
                {
                    // Chains stand at x -1.5, 0 and 1.5 on y 2, each with a collider for taps and
                    // a drop target straight below at y -2.
                    var chain = At<Chain>(room, "chain" + i, i * 1.5f - 1.5f, 2);
                    EngineHost.Load<BoxCollider2D>(chain.gameObject);
                    Set(chain, "_target", At<Transform>(room, "down" + i, i * 1.5f - 1.5f, -2));
                    return chain;
                }).ToArray());
                // Chain 0 lists chain 1 as its dependency; chains 1 and 2 list none.
                Set(chains, "_dependency", new[] { new[] { 1 }, new int[0], new int[0] }.Select(d => new Chains.DependencyChain { Dependencies = d }).ToArray());
                Parts(chains, "_fires", "fire0", "fire1", "fire2");
            });
            var chains = Enumerable.Range(0, 3).Select(i => InRoom<Chain>("chain" + i)).ToArray();
            for (var i = 0; i < 3; i++)
            {
                var lever = i;
                // Chain taps reach the levers only through these listeners, each driving the lever
                // with the same index as its chain.
                Get<UnityEvent>(chains[i], "_additionalPressEvent").AddListener(() => levers.SetLeverPress(lever));
                Get<UnityEvent>(chains[i], "_additionalUnPressEvent").AddListener(() => levers.SetLeverUnPress(lever));
            }
            var won = Count(InRoom<Chains>("Chains"), "_onWin");
            var correct = Count(levers, "_correctEvent");
            bool[] Fires() => Enumerable.Range(0, 3).Select(i => InRoom<Transform>("fire" + i).gameObject.activeSelf).ToArray();

            // Chain 1 reaches its target at y -2 within half a second, and only fire 1 goes out.
            Tap(chains[1]);
            Seconds(0.5f);
            Assert.Equal(-2, chains[1].transform.position.y, 3);
            Assert.Equal(new[] { true, false, true }, Fires());
            // Two taps on chain 0 leave chain 0 dropped and chain 1 raised again, with fires 1 and
            // 2 lit; the lever states do not yet match true, false, true.
            Tap(chains[0]);
            Tap(chains[0]);
            Seconds(0.5f);
            Assert.Equal(new[] { true, false }, chains.Take(2).Select(c => c.Dropped));
            Assert.Equal(new[] { false, true, true }, Fires());
            Assert.Equal(0, correct());

            // Dropping chain 2 makes the lever states match, so _correctEvent fires once, but
            // Chains has not won yet.
            Tap(chains[2]);
            Seconds(0.5f);
            Assert.Equal(1, correct());
            Assert.Equal(0, won());
            // Three more taps, half a second apart, bring the chains' win; _correctEvent stays at
            // one, and every chain collider is switched off afterwards.
            Tap(chains[0]);
            Seconds(0.5f);
            Tap(chains[1]);
            Seconds(0.5f);
            Tap(chains[0]);
            Seconds(0.5f);
            Assert.Equal(1, won());
            Assert.Equal(1, correct());
            Assert.All(chains, c => Assert.False(c.GetComponent<BoxCollider2D>().enabled));
        }

        [Fact]
        public void ClockWinsOnTheRightHourAndIgnoresTapsWhileTurning()
        {
            var clock = Play<Clock>((p, room) =>
            {
                Set(p, "_angleWin", new[] { 90 });
                At<QuestButton>(room, "dial", 0, 2);
            });
            // Taps on the dial call Rotate on the loaded clock.
            OnTap("dial", clock.Rotate);
            var won = Count(clock, "_win");
            // The second of two immediate taps comes while the clock is still turning and is
            // dropped, so half a second later the clock shows one 30-degree step, at 330.
            Tap(0, 2);
            Tap(0, 2);
            Seconds(0.5f);
            Assert.Equal(330, clock.transform.eulerAngles.z, 1);
            // Two more accepted turns bring the total to 90 degrees, the value in _angleWin; _win
            // fires only on the last one.
            Tap(0, 2);
            Seconds(0.5f);
            Assert.Equal(0, won());
            Tap(0, 2);
            Seconds(0.5f);
            Assert.Equal(1, won());
        }

        [Fact]
        public void KnifeHitsTheVaseWhereItIsWhenItLandsAndMovesOnceAtATime()
        {
            var knife = Play<GilKnife>((p, room) =>
            {
                // The knife starts at y 3 above a landing point at y -1; the vase starts at x -1,
                // one unit left of the mark at x 0.
                p.transform.localPosition = new Vector3(0, 3);
                Set(p, "_targetDown", At<Transform>(room, "down", 0, -1));
                Set(p, "_vaseCoords", At<Transform>(room, "vase", -1, -2));
                Set(p, "_targetForVase", At<Transform>(room, "mark", 0, -2));
                Set(p, "_timeDown", 0.5f);
                Set(p, "_timeUp", 0.5f);
            });
            var hit = Count(knife, "_vaseEvent");
            // A full down-and-up run with the vase left at x -1 hits nothing.
            knife.MoveDown();
            Seconds(1);
            Assert.Equal(0, hit());
            // The second MoveDown, 17 frames into the new fall, is ignored. The vase is moved to x
            // 1 before the landing, and after 37 frames, past the 30 of a half-second fall, one
            // hit counts.
            knife.MoveDown();
            Seconds(0.25f);
            knife.MoveDown();
            InRoom<Transform>("vase").position = new Vector3(1, -2);
            Seconds(0.3f);
            Assert.Equal(1, hit());
            // Another half second brings the knife back up to y 3.
            Seconds(0.5f);
            Assert.Equal(3, knife.transform.position.y, 3);

            knife.MoveDown();
            Seconds(0.25f);
            // SetPause in mid-fall freezes the knife: a MoveDown afterwards moves it nowhere over
            // a full second and adds no hit.
            knife.SetPause();
            var y = knife.transform.position.y;
            knife.MoveDown();
            Seconds(1);
            Assert.Equal(y, knife.transform.position.y);
            Assert.Equal(1, hit());
        }

        [Fact]
        public void ScalesSinkByWeightAndBalanceOnlyWithEqualLoads()
        {
            var libra = Play<Libra>((p, room) =>
            {
                Many<Transform>(p, "_libra", "pan1", "pan2");
                Set(p, "_maxWeight", 10f);
                Set(p, "_timeToMove", 0.2f);
            });
            var won = Count(libra, "_onWin");
            // Weight added and removed in the same frame leaves pan 1 unchanged, as the later
            // height of -2 for a load of 5 shows.
            libra.AddWeightForLibra1(3);
            libra.RemoveWeightForLibra1(3);
            Seconds(0.3f);
            // Loads of 5 and 3 put the pans at y -2 and -1.2, 0.4 down per unit with these
            // settings; heights are rounded to three places before the comparison.
            libra.AddWeightForLibra1(5);
            libra.AddWeightForLibra2(3);
            Seconds(0.3f);
            Assert.Equal(0, won());
            Assert.Equal(new[] { -2f, -1.2f }, new[] { "pan1", "pan2" }.Select(n => (float)Math.Round(InRoom<Transform>(n).position.y, 3)));

            // Two more units on pan 2 make both loads 5, and _onWin fires once.
            libra.AddWeightForLibra2(2);
            Seconds(0.3f);
            Assert.Equal(1, won());
        }

        [Fact]
        public void WeightsPressThePedestalsDownAndSwapUntilAllAreLevel()
        {
            var pedestals = Play<Pedestals>((p, room) =>
            {
                // The pedestals start at levels 1 and 2. Each pedestal has one position object per
                // level, at x -1 or 1, and the active one marks its level.
                Set(p, "_initPositionsPedestals", new[] { 1, 2 });
                Parts(p, "_weights", "weight0", "weight1");
                Parts(p, "_lightsForWeight", "light0", "light1");
                Many<Transform>(p, "_targetsForWeight", "level0", "level1", "level2");
                Many<Transform>(p, "_startPosWeights", "start0", "start1");
                Set(p, "_pedestals", Enumerable.Range(0, 2).Select(i => new Pedestals.Pedestal
                {
                    Positions = Enumerable.Range(0, 3).Select(j => At<Transform>(p, $"pedestal{i}.{j}", i * 2 - 1, 0).gameObject).ToArray()
                }).ToArray());
            });
            var won = Count(pedestals, "_onWin");
            // Single throws unless exactly one position of a pedestal is active, so every Level
            // call also checks that rule.
            int Level(int i) => Enumerable.Range(0, 3).Single(j => InRoom<Transform>($"pedestal{i}.{j}").gameObject.activeSelf);
            bool Lit(int i) => InRoom<Transform>("light" + i).gameObject.activeSelf;
            // Selecting weight 1 lights its lamp at once.
            pedestals.SelectWeight(1);
            Assert.True(Lit(1));
            // A pedestal click, a new choice of weight 0 and clicks on both pedestals leave levels
            // 0 and 1 after half a second, with no win yet.
            pedestals.ClickPedestal(0);
            pedestals.SelectWeight(0);
            pedestals.ClickPedestal(0);
            pedestals.ClickPedestal(1);
            Seconds(0.5f);
            Assert.Equal(new[] { 0, 1 }, new[] { Level(0), Level(1) });
            Assert.Equal(0, won());

            // Weight 0 on pedestal 0 again leaves pedestal 1 at level 1; selecting weight 1 then
            // brings both to 0, fires _onWin once and leaves both lamps lit.
            pedestals.SelectWeight(0);
            pedestals.ClickPedestal(0);
            Seconds(0.5f);
            Assert.Equal(1, Level(1));
            pedestals.SelectWeight(1);
            Seconds(0.5f);
            Assert.Equal(new[] { 0, 0 }, new[] { Level(0), Level(1) });
            Assert.Equal(1, won());
            Assert.True(Lit(0) && Lit(1));
        }

        [Fact]
        public void BricksOnTheOuterRopesWinAndAllThreeLose()
        {
            // A second RopesAndBricks named other is added to the same room, so the winning and
            // losing rules are both checked in one load.
            var first = Play<RopesAndBricks>((p, room) => Part<RopesAndBricks>(room, "other"));
            var other = InRoom<RopesAndBricks>("other");
            Func<int>[] events = { Count(first, "_onWin"), Count(first, "_onLose"), Count(other, "_onWin"), Count(other, "_onLose") };
            // Bricks on ropes 0 and 2 make the first one win; bricks on all three ropes make other
            // fire _onLose instead, and neither fires its opposite event.
            first.BrickOn(0);
            first.BrickOn(2);
            foreach (var i in new[] { 0, 1, 2 }) other.BrickOn(i);
            Assert.Equal(new[] { 1, 0, 0, 1 }, events.Select(e => e()));
        }

        [Fact]
        public void RopesPulledInThePlayedOrderWinOneRopeAtATime()
        {
            var puzzle = Play<RopesAndButton>((p, room) =>
            {
                Set(p, "_sequence", new[] { 2, 1, 3 });
                Set(p, "_ropesMoves", Enumerable.Range(0, 3).Select(i =>
                {
                    // Ropes are tappable buttons at x -1.5, 0 and 1.5 on y 1, each with a pulled
                    // target below at y 0.
                    var rope = At<Widgets.Buttons.IndexedButton>(room, "rope" + i, i * 1.5f - 1.5f, 1);
                    EngineHost.Load<BoxCollider2D>(rope.gameObject);
                    return rope;
                }).ToArray());
                Set(p, "_targetsForRope", Enumerable.Range(0, 3).Select(i => At<Transform>(room, "pulled" + i, i * 1.5f - 1.5f, 0).gameObject).ToArray());
                Many<QuestSound>(p, "_ropeSound", "sound0", "sound1", "sound2");
            });
            var won = Count(puzzle, "_onWin");
            var ropes = Enumerable.Range(0, 3).Select(i => InRoom<Transform>("rope" + i)).ToArray();
            var shown = Get<GameObject>(puzzle, "_redButtonPress");
            // Pressing the red button plays the order: within 0.2 seconds its indicator shows and
            // rope 1 has dropped below y 1, and two seconds later the indicator is off.
            puzzle.PressRedButton();
            Seconds(0.2f);
            Assert.True(shown.activeSelf);
            Assert.True(ropes[1].position.y < 1);
            Seconds(2);
            Assert.False(shown.activeSelf);

            void Pull(int rope)
            {
                // Maps a rope index to its x as rope * 1.5 - 1.5, so rope 0 is at -1.5, then waits
                // half a second for the pull.
                Tap(rope * 1.5f - 1.5f, 1);
                Seconds(0.5f);
            }
            Pull(2);
            // The tap on rope 0 right after rope 1 comes while rope 1 is still moving and is
            // dropped.
            Tap(0, 1);
            Tap(-1.5f, 1);
            Seconds(0.5f);
            // The accepted pulls so far are ropes 2, 1 and 0, with no win; the next pull of rope 2
            // fires _onWin, and the last three pulls, 1, 0 and 2, are the entries of _sequence
            // minus one.
            Pull(0);
            Assert.Equal(0, won());
            Pull(2);
            Assert.Equal(1, won());
        }

        [Fact]
        public void TimerWindsOneStepPerNewMarkDraggedOnto()
        {
            var timer = Play<Timer>((p, room) =>
            {
                // A 4 by 4 collider covers the dial, so a press at (1, 0) lands on it; the marks
                // sit one unit right, up, left and down of its centre.
                EngineHost.Load<BoxCollider2D>(p.gameObject).size = new Vector2(4, 4);
                Many<Transform>(p, "_points", "p0", "p1", "p2", "p3");
                for (var i = 0; i < 4; i++)
                    Get<Transform[]>(p, "_points")[i].localPosition = new Vector3(new[] { 1, 0, -1, 0 }[i], new[] { 0, 1, 0, -1 }[i]);
                Set(p, "_rotateCount", 3);
            });
            var won = Count(timer, "_onWin");
            var hand = Get<GameObject>(timer, "_strelka2").transform;
            void To(float x, float y)
            {
                EngineHost.PointerMove(Camera.main.WorldToScreenPoint(new Vector3(x, y)));
                Game.Frames(3);
            }
            // The drag starts on the right mark; passing (0.6, 0.6) and coming back near that mark
            // turns the hand to 30 degrees.
            EngineHost.PointerDown(Camera.main.WorldToScreenPoint(new Vector3(1, 0)));
            Game.Frames(3);
            To(0.6f, 0.6f);
            To(1, 0.1f);
            Assert.Equal(30, hand.eulerAngles.z, 1);
            // Up to the top mark and back to the right one does not yet win; the next move to the
            // top mark fires _onWin, with the hand at 120, four 30-degree steps.
            To(0, 1);
            To(1, 0);
            Assert.Equal(0, won());
            To(0, 1);
            Assert.Equal(1, won());
            Assert.Equal(120, hand.eulerAngles.z, 1);
            EngineHost.PointerUp(Camera.main.WorldToScreenPoint(new Vector3(0, 1)));
        }

        [Fact]
        public void VasesBrokenInOrderWinAndFourWrongOnesScareAndReset()
        {
            var vases = Play<Vases>((p, room) =>
            {
                Set(p, "_sequence", new[] { 2, 0, 1 });
                Many<FallingObject>(p, "_vases", "vase0", "vase1", "vase2");
                Parts(p, "_brokenVases", "broken0", "broken1", "broken2");
                // The screamer starts hidden, so the test can assert when it appears.
                Get<Screamer>(p, "_screamer").gameObject.SetActive(false);
            });
            var won = Count(vases, "_onWin");
            var screamer = Get<Screamer>(vases, "_screamer").gameObject;
            // broken0 is shown by hand so the reset can be seen hiding it again.
            InRoom<Transform>("broken0").gameObject.SetActive(true);
            // Presses 0, 1 and 2 leave the screamer hidden; the next press of 0 shows it and hides
            // broken0.
            foreach (var i in new[] { 0, 1, 2 }) vases.OnPress(i);
            Assert.False(screamer.activeSelf);
            vases.OnPress(0);
            Assert.True(screamer.activeSelf);
            Assert.False(InRoom<Transform>("broken0").gameObject.activeSelf);
            // Two frames later the meet_monster statistics entry has a total of 1.
            Game.Frames(2);
            Assert.Equal(1, Resolve<Acme.Statistics.StatisticsManager>().GetEntry("meet_monster").Total);

            // After the reset, the full order 2, 0, 1 fires _onWin once, on the last press.
            foreach (var i in new[] { 2, 0 }) vases.OnPress(i);
            Assert.Equal(0, won());
            vases.OnPress(1);
            Assert.Equal(1, won());
        }

        [Fact]
        public void FiveSquashedSpidersWinAndTheWebStartsOnce()
        {
            var web = Play<Obneria.Puzzles.Controllers.Spiderweb>((p, room) =>
            {
                Set(p, "_speedSpiders", 1f);
                // All five spiders start inactive, so the test can see them appear once the web
                // starts.
                foreach (var spider in Many<SpriteRenderer>(p, "_spiders", "s0", "s1", "s2", "s3", "s4")) spider.gameObject.SetActive(false);
                var blood = Get<Obneria.Ui.Components.BloodSpots>(p, "_bloodSpots");
                Set(blood, "_size", 3);
                Set(blood, "_spot", EngineHost.Load<SpriteRenderer>(EngineHost.Prefab("Spot")).gameObject);
            });
            var spiders = Get<SpriteRenderer[]>(web, "_spiders");
            var won = Count(web, "_Event");
            Assert.False(spiders[0].gameObject.activeSelf);
            // Within 68 frames every spider is active, and spider 4 moves during the next ten.
            Seconds(1.1f);
            Assert.True(spiders.All(s => s.gameObject.activeSelf));
            var at = spiders[4].transform.position;
            Game.Frames(10);
            Assert.NotEqual(at, spiders[4].transform.position);

            // Squashing spiders 0 to 3 and calling StartSpiders again does not bring them back: a
            // second later only spider 4 is active, blood spots have been added, and there is no
            // win yet.
            for (var i = 0; i < 4; i++) web.OnSpiderClick(i);
            web.StartSpiders();
            Seconds(1);
            Assert.Equal(new[] { false, false, false, false, true }, spiders.Select(s => s.gameObject.activeSelf));
            Assert.True(Get<Obneria.Ui.Components.BloodSpots>(web, "_bloodSpots").transform.childCount > 0);
            Assert.Equal(0, won());
            // The fifth squash fires _Event once.
            web.OnSpiderClick(4);
            Assert.Equal(1, won());
        }

        [Fact]
        public void LampsTappedToTheRightColoursOpenOnce()
        {
            var lamps = Play<LampsController>((p, room) =>
            {
                Set(p, "_pass", new[] { 1, 2 });
                Set(p, "_lamps", Enumerable.Range(0, 2).Select(i =>
                {
                    // Lamps sit at x -1 and 1 on y 1, each with three light objects as children.
                    var lamp = At<Lamp>(room, "lamp" + i, i * 2 - 1, 1);
                    EngineHost.Load<BoxCollider2D>(lamp.gameObject);
                    Set(lamp, "_lamps", Enumerable.Range(0, 3).Select(j => Part<SpriteRenderer>(lamp, $"light{i}.{j}").gameObject).ToArray());
                    return lamp;
                }).ToArray());
            });
            var opened = Count(lamps, "Event");
            void Taps(int lamp, int n)
            {
                for (var i = 0; i < n; i++) Tap(lamp * 2 - 1, 1);
            }
            // Two taps each leave lamp 0 on light 2, one light per tap from the first; the pass
            // needs light 1 there, so Event is not raised.
            Taps(0, 2);
            Taps(1, 2);
            Assert.Equal(0, opened());
            Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(j => InRoom<Transform>("light0." + j).gameObject.activeSelf));

            // Two more taps take lamp 0 from light 2 to light 1, four taps modulo three lights,
            // which matches the pass, so Event fires once; three further taps come back round to
            // light 1 and do not fire it again.
            Taps(0, 2);
            Assert.Equal(1, opened());
            Taps(0, 3);
            Assert.Equal(1, opened());
        }

        [Fact]
        public void BoxesOpenedInTheCodedRunFireTheirEvent()
        {
            var boxes = Play<Boxes>((p, room) =>
            {
                Set(p, "_correctSequence", "0132");
                // Five tappable boxes sit on y 2, box i at x i - 2.
                for (var i = 0; i < 5; i++) At<QuestButton>(room, "box" + i, i - 2f, 2);
            });
            for (var i = 0; i < 5; i++)
            {
                var box = i;
                OnTap("box" + i, () => boxes.OpenBox(box));
            }
            var opened = Count(boxes, "_event");
            foreach (var i in new[] { 1, 3, 2, 0, 1, 3, 3 }) Tap(i - 2f, 2); // box 0 never came first, then a wrong last box
            Assert.Equal(0, opened());
            // The exact run 0, 1, 3, 2 fires _event once.
            foreach (var i in new[] { 0, 1, 3, 2 }) Tap(i - 2f, 2);
            Assert.Equal(1, opened());
        }

        [Fact]
        public void CounterFiresEachStepAndItsEventAtTheTarget()
        {
            var counter = Play<EventCounter>((p, room) =>
            {
                Set(p, "_targetEventCount", 3);
                // Two step events are set for a target of three increments.
                Set(p, "_onEveryInc", new[] { new UnityEvent(), new UnityEvent() });
            });
            // Each step event gets its own closure counter; every lambda captures a separate n, so
            // each Func reads only its own event's count.
            var steps = Get<UnityEvent[]>(counter, "_onEveryInc").Select(e =>
            {
                var n = 0;
                e.AddListener(() => n++);
                return (Func<int>)(() => n);
            }).ToArray();
            var reached = Count(counter, "_event");
            counter.IncrementCounter();
            counter.IncrementCounter();
            // After two increments each step event has fired once and the target event not at all;
            // the third increment fires _event.
            Assert.Equal(new[] { 1, 1 }, steps.Select(s => s()));
            Assert.Equal(0, reached());
            counter.IncrementCounter();
            Assert.Equal(1, reached());
        }

        [Fact]
        public void PulledSlidersRopesAndChainsFireOnlyBeyondTheirMark()
        {
            var slider = Play<SliderInput>((p, room) =>
            {
                // Places a handle at (x, 3) above a 0.5 by 4 box centred at (x, 1), so its track
                // runs from y -1 to 3 with its midpoint at y 1; the chain is given a _distance of
                // 2 instead of a _triggerValue.
                void Handle(Component h, int i, float x)
                {
                    h.transform.localPosition = new Vector3(x, 3);
                    var box = At<BoxCollider2D>(room, "box" + i, x, 1);
                    box.size = new Vector2(0.5f, 4);
                    Set(h, "_constrain", box);
                    if (!(h is Obneria.Components.FallingChain)) Set(h, "_triggerValue", 0.5f);
                }
                // The handles sit at x -2, -0.7, 0.7 and 2.
                Handle(p, 0, -2);
                var thing = Part<FallingObject>(room, "FallingObject");
                Set(thing, "_duration", 0.2f);
                Handle(thing, 1, -0.7f);
                var rope = Part<Obneria.Components.FallingRope>(room, "FallingRope");
                Set(rope, "_duration", 0.2f);
                Handle(rope, 2, 0.7f);
                var chain = Part<Obneria.Components.FallingChain>(room, "FallingChain");
                EngineHost.Load<BoxCollider2D>(chain.gameObject);
                Set(chain, "_distance", 2f);
                Handle(chain, 3, 2);
            });
            var handles = new Component[] { slider, InRoom<FallingObject>("FallingObject"), InRoom<Obneria.Components.FallingRope>("FallingRope"), InRoom<Obneria.Components.FallingChain>("FallingChain") };
            var fired = handles.Select(h => Count(h, "_event")).ToArray();
            var failed = Count(handles[1], "_failEvent");
            var green = Get<GameObject>(handles[2], "_greenExit");
            // Presses on the handle, drags straight down to y to, runs held while still pressed,
            // releases, then waits 20 frames.
            void Pull(Component h, float to, Action held = null)
            {
                var x = h.transform.position.x;
                EngineHost.PointerDown(Camera.main.WorldToScreenPoint(h.transform.position));
                Game.Frames(1);
                EngineHost.PointerMove(Camera.main.WorldToScreenPoint(new Vector3(x, to)));
                Game.Frames(2);
                held?.Invoke();
                EngineHost.PointerUp(Camera.main.WorldToScreenPoint(new Vector3(x, to)));
                Seconds(0.3f);
            }
            // Rounding to three places keeps small float drift from failing the equality checks.
            float Y(int i) => (float)Math.Round(handles[i].transform.position.y, 3);

            // A pull to y 2, above the midpoint: nothing fires, FallingObject raises _failEvent
            // once, the slider stays at 2 and the others return to 3, and the rope's green exit
            // stays hidden while held.
            foreach (var h in handles) Pull(h, 2, () => Assert.True(h != handles[2] || !green.activeSelf));
            Assert.Equal(new[] { 0, 0, 0, 0 }, fired.Select(f => f()));
            Assert.Equal(1, failed());
            Assert.Equal(new[] { 2f, 3f, 3f, 3f }, Enumerable.Range(0, 4).Select(Y));

            // A pull to -0.5: the slider, object and chain fire and stay down, while the rope
            // shows its green exit only while held, then returns to 3 without firing.
            foreach (var h in handles) Pull(h, -0.5f, () => Assert.True(h != handles[2] || green.activeSelf));
            Assert.Equal(new[] { 1, 1, 0, 1 }, fired.Select(f => f()));
            Assert.False(green.activeSelf);
            Assert.Equal(new[] { -0.5f, -0.5f, 3f, -0.5f }, Enumerable.Range(0, 4).Select(Y));
            // Once fired, the slider and chain no longer follow a pull back up and do not fire a
            // second time.
            Pull(handles[0], 2);
            Pull(handles[3], 2);
            Assert.Equal(new[] { -0.5f, -0.5f, 3f, -0.5f }, Enumerable.Range(0, 4).Select(Y));
            Assert.Equal(new[] { 1, 1, 0, 1 }, fired.Select(f => f()));
        }

        [Fact]
        public void SliderAndChainUnderAMovedAndScaledParentKeepToTheirBoxes()
        {
            var slider = Play<SliderInput>((p, room) =>
            {
                // The shelf sits at (1, -3) at half scale; handles and boxes are its children, so
                // local units are halved in world space.
                var shelf = At<Transform>(room, "Shelf", 1, -3);
                shelf.localScale = new Vector3(0.5f, 0.5f, 1);
                void Handle(Component h, int i, float x)
                {
                    // SetParent with false keeps local values, so the local position set next is
                    // read in the shelf's space.
                    h.transform.SetParent(shelf, false);
                    h.transform.localPosition = new Vector3(x, 2);
                    var box = At<BoxCollider2D>(shelf, "box" + i, x, 0);
                    box.size = new Vector2(1, 4);
                    Set(h, "_constrain", box);
                }
                // The slider at local (0, 2) is at world (1, -2), and the chain at local (-3, 2)
                // at world (-0.5, -2); each 1 by 4 local box is 0.5 by 2 in world space and spans
                // world y -4 to -2.
                Handle(p, 0, 0);
                Set(p, "_triggerValue", 0.5f);
                var chain = Part<Obneria.Components.FallingChain>(room, "FallingChain");
                EngineHost.Load<BoxCollider2D>(chain.gameObject);
                Set(chain, "_distance", 2f);
                Handle(chain, 1, -3);
            });
            var handles = new Component[] { slider, InRoom<Obneria.Components.FallingChain>("FallingChain") };
            var fired = handles.Select(h => Count(h, "_event")).ToArray();
            foreach (var h in handles)
            {
                // Each handle is dragged by (1, -1.5) in world space.
                var to = Camera.main.WorldToScreenPoint(h.transform.position + new Vector3(1, -1.5f));
                EngineHost.PointerDown(Camera.main.WorldToScreenPoint(h.transform.position));
                Game.Frames(1);
                EngineHost.PointerMove(to);
                Game.Frames(2);
                EngineHost.PointerUp(to);
                Game.Frames(1);
            }
            // The slider aims at (2, -3.5) and stops at x 1.25, the edge of its box's 0.75 to
            // 1.25; the chain aims at (0.5, -3.5) and stops at -0.25, the edge of -0.75 to -0.25.
            // Both y values stay within -4 to -2.
            Assert.Equal(new[] { new Vector3(1.25f, -3.5f), new Vector3(-0.25f, -3.5f) }, handles.Select(h => h.transform.position));
            Assert.Equal(new[] { 1, 1 }, fired.Select(f => f()));
        }

        [Fact]
        public void JumpScaresShowOnTheirCue()
        {
            var lamp = Play<HandheldLamp>((p, room) =>
            {
                Set(p, "_numbelLevel", "1");
                Set(p, "_numbelStep", "7");
                Set(p, "_darknessAnimation", AnimationCurve.Linear(0, 0, 1, 1));
                Set(p, "_screamerAnimation", AnimationCurve.Linear(0, 0, 1, 1));
                Get<SpriteRenderer>(p, "_screamer").gameObject.SetActive(false);
                var screamer = Part<Screamer>(room, "Screamer");
                Set(screamer, "_delay", 0.5f);
                Set(screamer, "_playBackwards", true);
                Set(screamer, "_fadeIn", 0.3f);
                Set(screamer, "_fadeOut", 0.3f);
                screamer.gameObject.SetActive(false);
                var flash = Part<DarkFlash>(room, "DarkFlash");
                Set(flash, "_darknessAnimation", AnimationCurve.Linear(0, 0, 1, 1));
                EngineHost.Load<SpriteRenderer>(flash.gameObject);
                Get<SpriteRenderer>(Part<ScaryFaceGlass>(room, "ScaryFaceGlass"), "_scaryFaceGlass").gameObject.SetActive(false);
            });
            // Loading the lamp's room leaves step "7" among the action list's true actions.
            Assert.Contains("7", Extra.Acme.ActionList.Instance._listTrueAction);
            var light = Get<Transform>(lamp, "_light");
            var at = light.localPosition;
            // The light moves on its own within ten frames.
            Game.Frames(10);
            Assert.NotEqual(at, light.localPosition);
            // Two seconds after Trigger the darkness is fully opaque and the lamp's own screamer
            // is showing.
            lamp.Trigger();
            Seconds(2);
            Assert.Equal(1, Get<SpriteRenderer>(lamp, "_darkness").color.a);
            Assert.True(Get<SpriteRenderer>(lamp, "_screamer").gameObject.activeSelf);

            var screamer = InRoom<Screamer>("Screamer");
            var done = Count(screamer, "_event");
            var met = new Func<double>(() => Resolve<Acme.Statistics.StatisticsManager>().GetEntry("meet_monster").Total);
            // Activating the screamer starts its 0.5-second delay: at 26 frames no meet_monster is
            // counted and by 58 frames one is. After 62 more frames _event has fired and the
            // sprite has faded back to alpha 0.
            screamer.gameObject.SetActive(true);
            Seconds(0.4f);
            Assert.Equal(0, met());
            Seconds(0.5f);
            Assert.Equal(1, met());
            Seconds(1);
            Assert.Equal(1, done());
            Assert.Equal(0, screamer.GetComponent<SpriteRenderer>().color.a);

            var flash = InRoom<DarkFlash>("DarkFlash");
            // The flash is still showing after 30 frames and gone after 38 more.
            flash.Animate();
            Game.Frames(30);
            Assert.True(flash.gameObject.activeSelf);
            Seconds(0.6f);
            Assert.False(flash.gameObject.activeSelf);
            var face = InRoom<ScaryFaceGlass>("ScaryFaceGlass");
            // Seven seconds after SetVisible the face is almost fully opaque.
            face.SetVisible();
            Seconds(7);
            Assert.True(Get<SpriteRenderer>(face, "_scaryFaceGlass").color.a > 0.99f);
        }

        [Fact]
        public void SceneHelpersMoveFadeAndFall()
        {
            var move = Play<QuestMove>((p, room) =>
            {
                // Each helper starts from a known place: the move target at (2, 2), the finger at
                // y 8, the picture at y 4, and the paper ending at y -3.
                Set(p, "_targetPosition", At<Transform>(room, "target", 2, 2));
                Set(p, "_duration", 0.5f);
                Set(Part<QuestColor>(room, "QuestColor"), "_endColor", Color.red);
                Set(Part<Obneria.Ui.Components.PaperFall>(room, "PaperFall"), "_endY", -3f);
                At<Widgets.More.FingerFall>(room, "FingerFall", 0, 8);
                At<FallPicture>(room, "FallPicture", 0, 4);
                EngineHost.Load<SpriteRenderer>(Part<Obneria.Ui.Components.BloodSpread>(room, "BloodSpread").gameObject);
            });
            var color = InRoom<QuestColor>("QuestColor");
            // These settings go on the loaded instance after Play rather than in build, and they
            // still take effect before Trigger.
            Set(color, "_duration", 0.5f);
            Set(color, "_loopBackwards", true);
            Set(color, "_curve", AnimationCurve.Linear(0, 0, 1, 1));
            Set(color, "_curveBackwards", AnimationCurve.Linear(0, 0, 1, 1));
            // Counters for the move, the colour forward, the colour backward and the blood spread
            // are read together at the end.
            Func<int>[] events = { Count(move, "_event"), Count(color, "_event"), Count(color, "_eventBackwards"), Count(InRoom<Obneria.Ui.Components.BloodSpread>("BloodSpread"), "_event") };
            var finger = InRoom<Widgets.More.FingerFall>("FingerFall");
            move.TriggerMove();
            color.Trigger();
            InRoom<Obneria.Ui.Components.PaperFall>("PaperFall").Fall();
            InRoom<FallPicture>("FallPicture").Fall();
            InRoom<Obneria.Ui.Components.BloodSpread>("BloodSpread").Spread();
            // After 30 frames, the 0.5-second forward half, the colour is red, and the finger
            // still sits at y 8 before FallAfterSaw.
            Game.Frames(30);
            Assert.Equal(Color.red, color.GetComponent<SpriteRenderer>().color);
            Assert.Equal(8, finger.transform.position.y);
            finger.FallAfterSaw();
            // Three seconds later every helper has finished: each event has fired once, the colour
            // has looped back to white, the picture has fallen five units to -1 with its key
            // turned to 288 degrees, and the finger has come down to between 1.2 and 1.4.
            Seconds(3);
            Assert.Equal(new[] { 1, 1, 1, 1 }, events.Select(e => e()));
            Assert.Equal(new Vector3(2, 2), move.transform.position);
            Assert.Equal(Color.white, color.GetComponent<SpriteRenderer>().color);
            Assert.Equal(-3, InRoom<Transform>("PaperFall").position.y, 3);
            Assert.Equal(-1, InRoom<Transform>("FallPicture").position.y, 3);
            Assert.Equal(288, Get<GameObject>(InRoom<FallPicture>("FallPicture"), "_key").transform.eulerAngles.z, 1);
            Assert.InRange(finger.transform.position.y, 1.2f, 1.4f);
        }
    }
}
