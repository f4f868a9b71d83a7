/*
 * Describes one kind of thing: its identity, class, uses, icon and stack parameters. Unity
 * serializes the string _uid; after deserialization it is wrapped into the ThingType Uid, so Uid
 * stays default until then.
 */
using System;
using Extra.Backpack.Enums;
using JetBrains.Annotations;
using UnityEngine;

namespace Extra.Backpack.Models
{
    [Serializable]
    public class Item : ISerializationCallbackReceiver
    {
        public ThingType Uid { get; private set; }

        [SerializeField]
        private string _uid;

        public ThingClass Kind;

        [NotNull]
        public ThingUse Use;
        [NotNull]
        public ThingUse UseSecondary;
        public string Icon;
        public bool Infinity;
        public string ItemForBuild;
        [NotNull]
        public Parametres Parametres;

        /// <summary>
        /// Compares only the Uid.
        /// </summary>
        public bool Is(ThingType thingType)
        {
            return Uid.Equals(thingType);
        }

        /// <summary>
        /// ThingType for "no thing". A default ThingType holds a null uid and is not equal to it.
        /// </summary>
        public static ThingType None = new ThingType("null");

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            Uid = new ThingType(_uid);
        }
    }
}
