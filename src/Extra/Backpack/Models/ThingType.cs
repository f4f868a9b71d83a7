/*
 * Wraps a string id as a value type. Equality compares the strings ordinally, and a default
 * instance holds null.
 */
using System;
using UnityEngine;

namespace Extra.Backpack.Models
{
    [Serializable]
    public struct ThingType
    {
        [SerializeField]
        private string _uid;

        public ThingType(string value)
        {
            _uid = value;
        }

        public string Uid => _uid;


        /// <summary>
        /// Equals(ThingType), Is and == all route to the same string comparison.
        /// </summary>
        public bool Equals(ThingType other)
        {
            return Is(other);
        }

        public bool Is(ThingType other)
        {
            return _uid == other._uid;
        }

        public override string ToString()
        {
            return _uid;
        }

        public static bool operator ==(ThingType a, ThingType b)
        {
            return a.Is(b);
        }

        public static bool operator !=(ThingType a, ThingType b)
        {
            return !(a == b);
        }
    }
}
