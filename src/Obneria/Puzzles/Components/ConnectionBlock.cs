/*
 * Shows one edge of the connection grid. Block records which edge this is, SetTypeBlock switches
 * on the single child that matches its type, and ShowElectricity turns on the powered look. A
 * click reports only the index given to Listen, so the caller maps that index back to the block.
 */
using System;
using Extra.Acme.Helpers;
using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// One edge of the connection grid: empty, wire or dynamite, each shown by its own child.
    /// </summary>
    public class ConnectionBlock : MonoBehaviour
    {
        [SerializeField] private GameObject[] _types;
        [SerializeField] private GameObject _electricity;

        private Block _block;
        private TypeConnection _type;

        public void Listen(Action<int> onClick, int index)
        {
            UIEventListenerHelper.ListenClick(gameObject, onClick, index);
        }

        public void UnListen()
        {
            UIEventListenerHelper.UnlistenClick(gameObject);
        }

        public void SetCoords(Vector2 coords)
        {
            // The Vector2 becomes the local x and y, and z is set to 0.
            transform.localPosition = coords;
        }

        /// <summary>
        /// The block is drawn horizontal; a vertical one is turned by 90 degrees.
        /// </summary>
        public void SetBlock(Block block)
        {
            _block = block;
            transform.localEulerAngles = new Vector3(0, 0, block.Vertical ? 90 : 0);
        }

        public void SetBlock(int x, int y, bool vertical)
        {
            SetBlock(new Block { FromX = x, FromY = y, Vertical = vertical });
        }

        public Block GetBlock()
        {
            return _block;
        }

        public void SetTypeBlock(TypeConnection type)
        {
            _type = type;
            // _types is indexed by the enum value (Empty 0, Wire 1, Dynamite 2). A value past the
            // end of the array hides every child.
            for (int i = 0; i < _types.Length; i++)
            {
                _types[i].SetActive(i == (int)type);
            }
        }

        public new TypeConnection GetType()
        {
            return _type;
        }

        public void ShowElectricity()
        {
            // This only switches the child on. Nothing in this class hides it again.
            _electricity.SetActive(true);
        }

        [Serializable]
        public class Block
        {
            /// <summary>
            /// SetBlock(x, y, vertical) builds a Block from these three fields, and Vertical alone
            /// decides the 90-degree turn.
            /// </summary>
            public int FromX;
            public int FromY;
            public bool Vertical;
        }

        public enum TypeConnection
        {
            Empty,
            Wire,
            Dynamite
        }
    }
}
