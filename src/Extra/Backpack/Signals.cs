/*
 * Declares the backpack signals: OnPickUp carries the thing and a world position, and OnUse
 * carries nothing.
 */
using Extra.Backpack.Models;
using Plugins.Extensions.Zenject.OptionalExtras.Signals;
using UnityEngine;

namespace Extra.Backpack
{
    public static class Signals
    {
        public class OnPickUp : Signal<ThingType, Vector3, OnPickUp>
        {
        }

        public class OnUse : Signal<OnUse>
        {
        }
    }
}
