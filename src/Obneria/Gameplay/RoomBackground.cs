/*
 * Swaps the sprites of a room's shared backdrop (wall, floor, door and two plinths) by numeric ids
 * loaded from Resources, and clears them so the sprites can be unloaded. Korridor and Arrow are
 * exposed for other components to show and animate.
 */
using System;
using UnityEngine;

namespace Obneria.Gameplay {
    public class RoomBackground : MonoBehaviour {
        [Serializable]
        public class Background {
            public int Wall;
            public int Floor;
            public int Door;
            public int Plinth;
        }

        [SerializeField] private SpriteRenderer _wall;
        [SerializeField] private SpriteRenderer _floor;
        [SerializeField] private SpriteRenderer _door;
        [SerializeField] private SpriteRenderer _plinthLeft;
        [SerializeField] private SpriteRenderer _plinthRight;
        [SerializeField] public SpriteRenderer Korridor;
        [SerializeField] public GameObject Arrow;
        

        public void Load(Background background) {
            // Each id is appended to a fixed folder and prefix, e.g. Wall = 3 loads
            // "Background/Walls/wall_3".
            _wall.sprite = Resources.Load<Sprite>("Background/Walls/wall_" + background.Wall);
            _floor.sprite = Resources.Load<Sprite>("Background/Floors/floor_" + background.Floor);
            _door.sprite = Resources.Load<Sprite>("Background/Doors/door_" + background.Door);
            _plinthLeft.sprite = Resources.Load<Sprite>("Background/Plinths/plinth_" + background.Plinth);
            // Both plinths show the same sprite, so one id covers both.
            _plinthRight.sprite = _plinthLeft.sprite;
        }

        public void Release() {
            // All references are dropped first, since UnloadUnusedAssets can free only assets that
            // nothing still points to.
            _wall.sprite = null;
            _floor.sprite = null;
            _door.sprite = null;
            _plinthLeft.sprite = null;
            _plinthRight.sprite = null;

            Resources.UnloadUnusedAssets();
        }
    }
}
