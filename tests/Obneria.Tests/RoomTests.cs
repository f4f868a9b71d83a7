/*
 * Tests how rooms answer the player. Each test builds a room from named parts placed at world
 * points, enters it, and then taps world points or backpack cell buttons. It checks counted
 * component events, the backpack's contents and the sprites of its cells. Dragging is driven with
 * pointer down, move and up at screen points computed from the main camera. Other tests cover
 * building an item from two selected cells, a crafting queue used without a room, state components
 * that follow button values, and values saved with a ColaDataBase and ValueManager and restored
 * after a restart.
 */
using System;
using System.Linq;
using System.Threading;
using Extra.Backpack.Controllers;
using Extra.Backpack.Models;
using Extra.Cola.Components;
using Extra.Cola.Controllers;
using Extra.Cola.Enums;
using Obneria.Gameplay;
using Obneria.Gameplay.Widgets;
using Obneria.Ui.Components;
using Play;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using ColaButton = Extra.Cola.Components.Button;
using ColaSignals = Extra.Cola.Signals.Signals;

namespace Obneria.Tests
{
    public class RoomTests : Scene
    {
        /// <summary>
        /// Thing types shared by all tests. The crafting test expects Stick and Blade together to
        /// make Knife.
        /// </summary>
        static readonly ThingType Key = new ThingType("Key"), Stick = new ThingType("Stick"), Blade = new ThingType("Blade"), Knife = new ThingType("Knife");

        /// <summary>
        /// Resolved again on each access, so the value always comes from the current boot.
        /// </summary>
        StackContainer Backpack => Resolve<StackContainer>();

        /// <summary>Boots with the room; the game screen's backpack cell i is "_cells" + i, its button "_cells" + i + "/_button".</summary>
        int Boot(Action<RoomScene> build, Action<Host> more = null)
        {
            // Returns the index AddRoom gave the built room. Rooms that the optional action adds
            // come after it, so the first test reaches its second room as hall + 1.
            var index = 0;
            Boot(game =>
            {
                var room = Host.Room("Room");
                build(room);
                index = AddRoom(room);
                more?.Invoke(game);
            });
            return index;
        }

        void Enter(int room)
        {
            // Three frames before the load and one after it, so taps land on the loaded room.
            Game.Frames(3);
            Game.Rooms.LoadLevel(room);
            Game.Frames(1);
        }

        /// <summary>A room object at a world point, with a box collider unless its type brings one.</summary>
        static T At<T>(Component room, string name, float x, float y, params (string, object)[] fields) where T : Component
        {
            var part = Part<T>(room, name);
            part.transform.position = new Vector3(x, y);
            // A part whose type already carries a Collider2D keeps it and gets no second collider.
            if (part.GetComponent<Collider2D>() == null) EngineHost.Load<BoxCollider2D>(part.gameObject);
            // Fields are set after the position and the collider, in the given order, so a later
            // pair wins over an earlier one for the same field.
            foreach (var (field, value) in fields) Set(part, field, value);
            return part;
        }

        /// <summary>
        /// The item type is appended after the given fields, so it overrides any "_item" among
        /// them.
        /// </summary>
        static ItemInstance Item(Component room, string name, float x, float y, ThingType thing, params (string, object)[] fields) =>
            At<ItemInstance>(room, name, x, y, fields.Append(("_item", (object)thing)).ToArray());

        static GameObject Child(Component room, string name, bool active = true)
        {
            var go = Part<Transform>(room, name).gameObject;
            // Active by default; a test passes false for objects that a state must switch on.
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Backpack cells on the game screen are found by name, "_cells" followed by the index.
        /// </summary>
        static Ui.Cell Cell(int i) => Host.Find("_cells" + i).GetComponent<Ui.Cell>();

        static bool Shown(Ui.Cell cell, string part) => Get<UISprite>(cell, part).gameObject.activeSelf;

        [Fact]
        public void TapReachesTheTopObjectUnderThePointAlsoInTheRoomAfterASwitch()
        {
            var hall = Boot(room =>
            {
                // A toggle and a switch share the point (0, 0). The switch has priority 1 and the
                // lamp starts active.
                At<ColaButton>(room, "Under", 0, 0, ("_kind", ButtonType.Toggle));
                At<ButtonActivator>(room, "Switch", 0, 0, ("_target", Child(room, "Lamp")), ("_priority", 1));
                At<QuestButton>(room, "Door", 2, 0, ("_locked", true), ("_door", true));
            }, game =>
            {
                var next = Host.Room("Next");
                At<QuestButton>(next, "Exit", 0, 0);
                AddRoom(next);
            });
            Enter(hall);
            var door = InRoom<QuestButton>("Door");
            var opened = Count(door, "_event");

            // Only the top object under the point gets the tap: the lamp goes off and the toggle
            // under the switch stays 0.
            Tap(0, 0);
            Assert.False(InRoom<Transform>("Lamp").gameObject.activeSelf);
            Assert.Equal(0, InRoom<ColaButton>("Under").Value);
            Tap(0, 0);
            Assert.True(InRoom<Transform>("Lamp").gameObject.activeSelf);

            // A locked door ignores the tap; unlocking it shows the background corridor, and the
            // next tap opens the door.
            Tap(2, 0);
            Assert.Equal(0, opened());
            door.SetLocked(false);
            Assert.True(Game.Rooms.GetBackground().Korridor.gameObject.activeSelf);
            Tap(2, 0);
            Assert.Equal(1, opened());

            // The room after the hall checks that taps still reach objects after the current room
            // changes.
            Game.Rooms.LoadLevel(hall + 1);
            Game.Frames(1);
            var exit = Count(InRoom<QuestButton>("Exit"), "_event");
            Tap(0, 0);
            Assert.Equal(1, exit());
        }

        [Fact]
        public void TappedItemGoesIntoACellUnlessLockedAndIsGoneWhenTheRoomReloads()
        {
            Enter(Boot(room =>
            {
                Item(room, "Key", 0, 0, Key);
                Item(room, "Spare", 2, 0, Key, ("_locked", true));
            }));
            var picked = Count(InRoom<ItemInstance>("Key"), "_event");

            Tap(0, 0);
            Assert.Equal(1, picked());
            Assert.False(InRoom<ItemInstance>("Key").gameObject.activeSelf);
            Assert.Equal(1, Backpack.Count(Key));
            // The picked key lands in cell 0 with the "key" sprite. Cell 1 stays empty, and an
            // empty cell's button is hidden.
            Assert.Equal("key", Get<UISprite>(Cell(0), "_icon").spriteName);
            Assert.True(Shown(Cell(0), "_icon"));
            Assert.False(Get<PushButton>(Cell(1), "_button").gameObject.activeSelf);
            var icon = Get<UISprite>(Cell(0), "_icon");
            (icon.width, icon.height) = (300, 150); // a wide sprite fits the 120-pixel cell
            Game.Frames(1);
            // The icon keeps its 2:1 shape: 300 by 150 is scaled to fit the 120-pixel cell, giving
            // 120 by 60.
            Assert.Equal((120, 60), (icon.width, icon.height));

            // The locked spare key is not picked. Once unlocked it stacks onto the same cell,
            // giving quantity 2.
            Tap(2, 0);
            Assert.Equal(1, Backpack.Count(Key));
            InRoom<ItemInstance>("Spare").SetLocked(false);
            Tap(2, 0);
            Assert.Equal(2, Backpack.Container.Cells[0].Quantity);

            var changes = 0;
            Backpack.Listen(() => changes++);
            // Reloading the room empties the backpack with exactly one change notification and
            // brings the picked key back into the room.
            Game.Rooms.LoadCurrentLevel();
            Game.Frames(1);
            Assert.Equal(0, Backpack.Count(Key));
            Assert.Equal(1, changes);
            Assert.True(InRoom<ItemInstance>("Key").gameObject.activeSelf);
        }

        [Fact]
        public void TappingACellSelectsOnlyThatCell()
        {
            Enter(Boot(room =>
            {
                Item(room, "Key", 0, 0, Key);
                Item(room, "Knife", 2, 0, Knife);
            }));
            Tap(0, 0);
            Tap(2, 0);
            // Only two cells are filled, so cell 2's button cannot be clicked.
            Assert.False(Game.Click("_cells2/_button"));

            Click("_cells1/_button");
            Assert.True(Shown(Cell(1), "_mark"));
            // A second click on the same cell leaves it selected, and only that cell shows its
            // mark.
            Click("_cells0/_button");
            Click("_cells0/_button");
            Assert.Equal(Backpack.Container.Cells[0], Backpack.Selected());
            Assert.True(Shown(Cell(0), "_mark"));
            Assert.False(Shown(Cell(1), "_mark"));
        }

        [Fact]
        public void SelectedItemOpensATargetAndCanBeTakenBack()
        {
            Enter(Boot(room =>
            {
                Item(room, "Key", 0, 0, Key);
                // The lock takes only a Key and lets it be taken back. The box takes a Knife or a
                // Key, each with the event at the same index in "_events".
                At<ItemInput>(room, "Lock", 2, 0, ("_item", Key), ("_removable", true));
                At<ItemsInput>(room, "Box", -2, 0, ("_items", new[] { Knife, Key }), ("_events", new[] { new UnityEvent(), new UnityEvent() }));
            }));
            var input = InRoom<ItemInput>("Lock");
            var opened = Count(input, "_event");
            var boxKey = 0;
            Get<UnityEvent[]>(InRoom<ItemsInput>("Box"), "_events")[1].AddListener(() => boxKey++);

            // Tapping the lock does nothing without a selected cell, even while the key sits in
            // the backpack.
            Tap(2, 0);
            Assert.Equal(0, opened());
            Tap(0, 0);
            Tap(2, 0);
            Assert.Equal(0, opened());

            Click("_cells0/_button");
            // With the key selected, the tap opens the lock, uses the key and sets the input's
            // value to 1.
            Tap(2, 0);
            Assert.Equal(1, opened());
            Assert.Equal(0, Backpack.Count(Key));
            Assert.Equal(1, input.Value);

            // Because the lock is removable, the next tap gives the key back without raising the
            // event again.
            Tap(2, 0);
            Assert.Equal(1, Backpack.Count(Key));
            Assert.Equal(0, input.Count);
            Assert.Equal(1, opened());

            Tap(-2, 0);
            Assert.Equal(0, boxKey);
            Click("_cells0/_button");
            // The key is the box's second accepted item, so the second event fires and the key is
            // used.
            Tap(-2, 0);
            Assert.Equal(1, boxKey);
            Assert.Equal(0, Backpack.Count(Key));
        }

        [Fact]
        public void DraggedItemOpensItsTargetUnlessLockedAndAStillPressPicksItUp()
        {
            Enter(Boot(room =>
            {
                var hole = At<ItemInput>(room, "Hole", 3, 0).gameObject;
                // The blade carries a Rigidbody2D and is dragged onto the hole at (3, 0). The
                // stick has drag enabled but is only ever tapped.
                EngineHost.Load<Rigidbody2D>(Item(room, "Blade", 0, 0, Blade, ("_enableDragAndDrop", true), ("_targetForItem", hole)).gameObject);
                Item(room, "Stick", 0, 3, Stick, ("_enableDragAndDrop", true), ("_targetForItem", hole));
                var key = At<ItemDragNDrop>(room, "Key", -3, 0, ("_targetForItem", hole)).GetComponent<ItemInstance>();
                Set(key, "_item", Key);
                key.SetLocked(true);
                EngineHost.Load<Rigidbody2D>(key.gameObject);
            }));
            var opened = Count(InRoom<ItemInput>("Hole"), "_event");
            Vector2 Screen(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y));
            void DropOnHole()
            {
                EngineHost.PointerDown(Screen(0, 0));
                Game.Frames(1);
                EngineHost.PointerMove(Screen(3, 0));
                Game.Frames(3);
                EngineHost.PointerUp(Screen(3, 0));
                Game.Frames(1);
            }

            // A locked blade dropped on the hole stays in the room and opens nothing.
            InRoom<ItemInstance>("Blade").SetLocked(true);
            DropOnHole();
            Assert.Equal(0, opened());
            Assert.True(InRoom<ItemInstance>("Blade").gameObject.activeSelf);
            InRoom<ItemInstance>("Blade").SetLocked(false);

            EngineHost.PointerDown(Screen(0, 0));
            Game.Frames(1);
            EngineHost.PointerMove(Screen(0, -3));
            Game.Frames(3);
            // While held, the blade follows the pointer exactly. Released away from its target, it
            // is back at its start after 70 frames.
            Assert.Equal(new Vector3(0, -3), InRoom<ItemInstance>("Blade").transform.position);
            EngineHost.PointerUp(Screen(0, -3));
            Game.Frames(70);
            Assert.Equal(Vector3.zero, InRoom<ItemInstance>("Blade").transform.position);

            // Dropped on its target, the blade opens the hole and leaves the room without entering
            // the backpack.
            DropOnHole();
            Assert.Equal(1, opened());
            Assert.False(InRoom<ItemInstance>("Blade").gameObject.activeSelf);
            Assert.Equal(0, Backpack.Count(Blade));

            // The key is dragged over the hole and away again before release, so nothing opens and
            // the key returns to (-3, 0).
            EngineHost.PointerDown(Screen(-3, 0)); // over the target and away again
            Game.Frames(1);
            EngineHost.PointerMove(Screen(3, 0));
            Game.Frames(3);
            EngineHost.PointerMove(Screen(-3, -3));
            Game.Frames(3);
            EngineHost.PointerUp(Screen(-3, -3));
            Game.Frames(70);
            Assert.Equal(1, opened());
            Assert.Equal(new Vector3(-3, 0), InRoom<ItemInstance>("Key").transform.position);

            // Still taps without a drag pick up both the key and the stick, and the hole's event
            // count stays 1.
            Tap(-3, 0);
            Tap(0, 3);
            Assert.Equal(1, Backpack.Count(Key));
            Assert.Equal(1, Backpack.Count(Stick));
            Assert.Equal(1, opened());
        }

        [Fact]
        public void TwoSelectedPartsBuildTheirItemInTheFirstCell()
        {
            Enter(Boot(room =>
            {
                Item(room, "Stick", 0, 0, Stick);
                Item(room, "Blade", 2, 0, Blade);
            }));
            Tap(0, 0);
            Tap(2, 0);

            // Selecting cell 1 first and then cell 0 builds the knife into cell 0, the first cell,
            // and leaves cell 1 empty.
            Click("_cells1/_button");
            Assert.Equal(1, Backpack.Count(Stick));
            Click("_cells0/_button");
            Assert.Equal(0, Backpack.Count(Stick) + Backpack.Count(Blade));
            Assert.Equal(1, Backpack.Count(Knife));
            Assert.True(Backpack.Container.Cells[0].Contains(Knife));
            Assert.Equal("knife", Get<UISprite>(Cell(0), "_icon").spriteName);
            Assert.False(Get<PushButton>(Cell(1), "_button").gameObject.activeSelf);
        }

        [Fact]
        public void CraftingQueueMakesOneResultPerRateAndRefundsTheRest()
        {
            Boot();
            var queue = new CraftingQueue(Backpack);
            Ingredient One(ThingType thing) => new Ingredient { Thing = thing, Amount = 1 };
            // Two knives queued, each from one stick and one blade, at rate 10.
            queue.Enqueue(new Recipe { Ingredients = new[] { One(Stick), One(Blade) }, Result = One(Knife), Rate = 10 }, 2);

            // Two immediate ticks make nothing and keep the progress below 1; after a 150 ms pause
            // one tick makes one knife and leaves 1 in the current entry.
            queue.Tick();
            queue.Tick();
            Assert.Equal(0, Backpack.Count(Knife));
            Assert.InRange(queue.Progress, 0f, 0.99f);
            Thread.Sleep(150);
            queue.Tick();
            Assert.Equal(1, Backpack.Count(Knife));
            Assert.Equal(1, queue.Current.Amount);

            // Index 5 is past the end of the queue and changes nothing. Index 0 removes the entry
            // and puts one stick and one blade into the backpack, after which a tick makes no
            // further knife.
            queue.Dequeue(5);
            Assert.Equal(1, queue.Length);
            queue.Dequeue(0);
            Assert.Null(queue.Current);
            Assert.Equal(1, Backpack.Count(Stick));
            Assert.Equal(1, Backpack.Count(Blade));
            queue.Tick();
            Assert.Equal(1, Backpack.Count(Knife));
        }

        [Fact]
        public void SceneStatesFollowTheirValues()
        {
            Sprite on = new Sprite { name = "on" }, off = new Sprite { name = "off" };
            Enter(Boot(room =>
            {
                var a = At<ColaButton>(room, "A", 0, 0, ("_kind", ButtonType.Toggle));
                var b = At<ColaButton>(room, "B", 2, 0, ("_kind", ButtonType.Push));
                // "Both" combines toggle A and push button B. The light and the sprite follow A,
                // and the gate follows the combined state.
                var both = Part<StateLogic>(room, "Both");
                Set(both, "_a", a);
                Set(both, "_b", b);
                var light = Part<StateActivator>(room, "ShowLight");
                Set(light, "_provider", a);
                Set(light, "_target", Child(room, "Light", false));
                var gate = Part<StateActivator>(room, "ShowGate");
                Set(gate, "_provider", both);
                Set(gate, "_target", Child(room, "Gate", false));
                var sprite = Part<StateSprite>(room, "Sprite");
                var renderer = Part<SpriteRenderer>(room, "Renderer");
                renderer.sprite = off;
                Set(sprite, "_provider", a);
                Set(sprite, "_renderer", renderer);
                Set(sprite, "_on", on);
                Set(sprite, "_off", off);
            }));
            bool Active(string name) => InRoom<Transform>(name).gameObject.activeSelf;

            // Turning A on shows the light and the "on" sprite; the gate needs B as well.
            Tap(0, 0);
            Game.Frames(1);
            Assert.True(Active("Light"));
            Assert.Equal(on, InRoom<SpriteRenderer>("Renderer").sprite);
            Assert.False(Active("Gate"));

            // Tapping B with A on opens the gate.
            Tap(2, 0);
            Game.Frames(1);
            Assert.True(Active("Gate"));

            // Turning A off hides the light and the gate and puts back the "off" sprite.
            Tap(0, 0);
            Game.Frames(1);
            Assert.False(Active("Light") || Active("Gate"));
            Assert.Equal(off, InRoom<SpriteRenderer>("Renderer").sprite);
        }

        [Fact]
        public void SavedSceneValuesComeBackAfterARestart()
        {
            var index = 0;
            void Room(Host game)
            {
                var room = Host.Room("Saved");
                // Fixed guid values, "switch" and "key", name the saved values so that the rebuilt
                // room after the restart finds them.
                Set(Get<Extra.Cola.Models.Guid>(At<ColaButton>(room, "Switch", 0, 0, ("_kind", ButtonType.Toggle)), "_guid"), "_value", "switch");
                Set(Get<Extra.Cola.Models.Guid>(Item(room, "Key", 2, 0, Key), "_guid"), "_value", "key");
                index = AddRoom(room);
            }
            // Each call creates and loads a fresh database and initializes a ValueManager on the
            // current signals before entering the room, so loading happens as the room starts.
            ColaDataBase Values()
            {
                var db = new ColaDataBase();
                db.Load();
                new ValueManager(db, Resolve<ColaSignals.RegisterValue>(), Resolve<ColaSignals.SaveValue>(), Resolve<ColaSignals.LoadValue>()).Initialize();
                Enter(index);
                return db;
            }

            Boot(Room);
            var values = Values();
            Assert.True(InRoom<ItemInstance>("Key").gameObject.activeSelf);
            Tap(0, 0);
            Tap(2, 0);
            var save = Resolve<ColaSignals.SaveValue>();
            save.Fire(InRoom<ColaButton>("Switch"));
            save.Fire(InRoom<ItemInstance>("Key"));
            // The two values are fired to the save signal and then written by the database's Save.
            values.Save();

            Restart(Room);
            Values();
            var button = InRoom<ColaButton>("Switch");
            Assert.Equal(1, button.Value);
            // After the restart the switch comes back on and the picked key stays gone.
            Assert.False(InRoom<ItemInstance>("Key").gameObject.activeSelf);
            button.Value = 0;
            // Firing the load signal restores the saved 1 over the value just set to 0.
            Resolve<ColaSignals.LoadValue>().Fire(button);
            Assert.Equal(1, button.Value);
        }
    }
}
