/*
 * Holds a fixed array of cells with a listener list and PlayerPrefs persistence. Callers change
 * cells and then call Fire to run every registered callback. Save writes the whole object as JSON
 * under a key derived from Uid, and Load swaps in the saved Cells array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Extra.Backpack.Models
{
    [Serializable]
    public class Container
    {
        [Serializable]
        public class Settings
        {
            public string Uid;
            public int Size;
        }

        public readonly string Uid;

        /// <summary>
        /// Default returned when nothing is stored under the key.
        /// </summary>
        const string Empty = "{}";

        private readonly List<Action> _listeners = new List<Action>();

        public Cell[] Cells;

        private readonly string _saveKey;

        /// <summary>
        /// Returns the first cell flagged Selected, or null.
        /// </summary>
        public Cell Selected
        {
            get
            {
                for (int i = 0, n = Cells.Length; i < n; i++)
                {
                    if (Cells[i].Selected)
                        return Cells[i];
                }

                return null;
            }
        }

        public int Length
        {
            get { return Cells.Length; }
        }

        public Container(Settings settings)
        {
            Uid = settings.Uid;
            // For example, Uid "Main" gives the key "Container[Main].Data".
            _saveKey = "Container[" + settings.Uid + "].Data";
            Cells = new Cell[settings.Size];

            for (int i = 0, n = settings.Size; i < n; i++)
            {
                Cells[i] = new Cell();
            }
        }

        /// <summary>
        /// Returns the first cell whose item Uid equals kind, or null.
        /// </summary>
        public Cell Find(ThingType kind)
        {
            for (int i = 0, n = Cells.Length; i < n; i++)
            {
                if (Cells[i].Thing != null && (Cells[i].Thing.Uid == kind))
                {
                    return Cells[i];
                }
            }

            return null;
        }

        public void Clear()
        {
            for (int i = 0, n = Cells.Length; i < n; i++)
                Cells[i].Reset();
        }

        /// <summary>
        /// A callback already registered is not added twice.
        /// </summary>
        public void Listen(Action callback)
        {
            if (!_listeners.Contains(callback))
            {
                _listeners.Add(callback);
            }
        }

        public void Unlisten(Action callback)
        {
            if (_listeners.Contains(callback))
            {
                _listeners.Remove(callback);
            }
        }

        /// <summary>
        /// Callbacks run in registration order.
        /// </summary>
        public void Fire()
        {
            foreach (var callback in _listeners)
                callback.Invoke();
        }

        public void Load()
        {
            var json = PlayerPrefs.GetString(_saveKey, Empty);

            if (json != Empty)
            {
                // Only Cells is taken from the saved data. Listeners don't run, so callers call
                // Fire if views should refresh.
                Cells = JsonUtility.FromJson<Container>(json).Cells;
            }
        }

        public void Save()
        {
            // Pretty-printed JSON of the serializable fields, including each cell's item data.
            var json = JsonUtility.ToJson(this, true);

            PlayerPrefs.SetString(_saveKey, json);
            // Flushes the stored value right away.
            PlayerPrefs.Save();
        }
    }
}
