/*
 * Holds a room's RoomBackground, found among its children in Awake, and the current RoomScene.
 * Load stores the scene. Unload destroys the scene's GameObject, so Scene must be set before
 * Unload.
 */
using System;
using UnityEngine;

namespace Obneria.Gameplay
{
    public class GameRoom : MonoBehaviour
    {
        RoomBackground _background;
        public RoomScene Scene;


        void Awake()
        {
            _background = GetComponentInChildren<RoomBackground>();
        }

        public void Load(RoomScene scene, Action onComplete)
        {
            Scene = scene;
        }
        
        public void Tick()
        {
            if (Scene != null)
            {
            }
        }

        public void Unload()
        {
            Destroy(Scene.gameObject);
        }
    }
}
