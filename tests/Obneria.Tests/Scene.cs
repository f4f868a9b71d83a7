using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Market;
using Obneria.Gameplay;
using Obneria.Gameplay.Helpers;
using Obneria.Gameplay.Helpers.Enums;
using Obneria.Puzzles;
using Obneria.Puzzles.Enums;
using Obneria.Settings;
using Play;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obneria.Tests
{
    /// <summary>
    /// Each test starts a new scene with its own save folder. The game boots through the start
    /// example's host; what only a prefab holds is built the way the engine loads it.
    /// </summary>
    public abstract class Scene : IDisposable
    {
        protected Host Game;
        protected readonly List<string> Windows = new List<string>();
        private readonly string _saves = Path.Combine(Path.GetTempPath(), "obneria-tests", Guid.NewGuid().ToString("N"));

        protected Scene()
        {
            Directory.CreateDirectory(_saves);
            Environment.SetEnvironmentVariable("OBNERIA_SAVE_DIR", _saves);
            UnityEngine.Random.InitState(1);
            foreach (Advertise placement in Enum.GetValues(typeof(Advertise))) PaidAdvertise.SetOutcome(placement, null);
            MarketController.SetPaid(0);
            EngineHost.Reset();
        }

        public virtual void Dispose()
        {
            Game?.Context.Dispose();
            EngineHost.Reset();
            Directory.Delete(_saves, true);
        }

        /// <summary>Boots the game; setup may change the scene and its data first.</summary>
        protected Host Boot(Action<Host> setup = null)
        {
            Game = new Host();
            Game.WindowOpened += Windows.Add;
            setup?.Invoke(Game);
            return Game.Run();
        }

        /// <summary>A restart: the engine saves PlayerPrefs on quit, then the game boots again.</summary>
        protected Host Restart(Action<Host> setup = null)
        {
            Game.Context.Dispose();
            PlayerPrefs.Save();
            Windows.Clear();
            return Boot(setup);
        }

        protected T Resolve<T>() => Game.Container.Resolve<T>();

        /// <summary>Opens the lock on screen again as the test first opened it, and lets it settle.</summary>
        protected Action Reopen;

        /// <summary>Escape held while the lock opens again: it went back once, and the reopened lock stays.</summary>
        protected void EscapeHeldOverAReopening(string view)
        {
            Input.SetKey(KeyCode.Escape, true);
            Game.Frames(1);
            Assert.Null(Host.Find(view + "(Clone)"));
            Reopen();
            Input.SetKey(KeyCode.Escape, false);
            Assert.NotNull(Host.Find(view + "(Clone)"));
        }

        protected void Click(string name) => Assert.True(Game.Click(name), "no active object named " + name);

        /// <summary>A tap at a world point: pointer down and up through the main camera, a frame after each.</summary>
        protected void Tap(float x, float y)
        {
            var screen = Camera.main.WorldToScreenPoint(new Vector3(x, y));
            EngineHost.PointerDown(screen);
            Game.Frames(1);
            EngineHost.PointerUp(screen);
            Game.Frames(1);
        }

        /// <summary>A part of the room on screen, inactive ones included.</summary>
        protected T InRoom<T>(string name) where T : Component => Game.Rooms.CurrentRoom.GetComponentsInChildren<T>(true).First(c => c.name == name);

        /// <summary>The view prefab of a window, as ObneriaSettings references it.</summary>
        protected T View<T>(Func<Windows, T> window) => window(Host.Field<Windows>(Game.Settings, "_windows"));

        /// <summary>A room prefab appended to RoomsData; returns its index.</summary>
        protected int AddRoom(RoomScene room)
        {
            var data = Host.Field<RoomsData>(Game.Settings, "_roomsData");
            var levels = Host.Field<RoomScene[]>(data, "_levels").Append(room).ToArray();
            Host.SetField(data, "_levels", levels);
            return data.GetLastLevel();
        }

        /// <summary>A room holding a lock trigger and the dialog opener beside it.</summary>
        protected int LockRoom(PuzzleTypes type, Dialogs dialog, string password, Action<RoomScene> more = null)
        {
            var room = Host.Room("LockRoom");
            var trigger = Part<LockTrigger>(room, "Trigger");
            Set(trigger, "_uid", "lock1");
            Set(trigger, "_dialog", type);
            Set(trigger, "_password", password);
            Set(Part<DialogOpener>(room, "Opener"), "_dialogs", dialog);
            more?.Invoke(room);
            return AddRoom(room);
        }

        /// <summary>A part of a prefab: a child object with a component loaded as the serializer loads it.</summary>
        protected static T Part<T>(Component owner, string name) where T : Component
        {
            var go = EngineHost.Prefab(name);
            go.transform.SetParent(owner.transform, false);
            return EngineHost.Load<T>(go);
        }

        /// <summary>Fills an array field of a prefab with named child objects.</summary>
        protected static GameObject[] Parts(Component owner, string field, params string[] names)
        {
            var parts = names.Select(n => Part<Transform>(owner, n).gameObject).ToArray();
            Host.SetField(owner, field, parts);
            return parts;
        }

        public static T Get<T>(object target, string field) => Host.Field<T>(target, field);

        public static void Set(object target, string field, object value) => Host.SetField(target, field, value);

        /// <summary>Counts the invocations of a serialized UnityEvent.</summary>
        public static Func<int> Count(object target, string field)
        {
            var n = 0;
            Get<UnityEvent>(target, field).AddListener(() => n++);
            return () => n;
        }
    }
}
