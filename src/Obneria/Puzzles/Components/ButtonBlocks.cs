using System;
using Extra.Acme.Helpers;
using Obneria.Puzzles.Enums;
using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A block on the 6x6 grid. Vertical blocks take cells Y..Y+length-1 of column X; horizontal and
    /// key blocks take cells X..X+length-1 of row Y. Row 0 is at the top.
    /// </summary>
    public class ButtonBlocks : MonoBehaviour
    {
        private const int FIELD_WIDTH = 6;

        [SerializeField] private GameObject[] _types;
        [SerializeField] private float _cellSize = 100;

        private BlocksType _type;

        public int X { get; set; }
        public int Y { get; set; }

        /// <summary>
        /// The step of the next move, +1 or -1.
        /// </summary>
        public int LastMove { get; private set; } = 1;

        public void Listen(Action<int> onClick, int index)
        {
            UIEventListenerHelper.ListenClick(gameObject, onClick, index);
        }

        public void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(gameObject);
        }

        public void SetType(BlocksType type)
        {
            _type = type;
            for (int i = 0; i < _types.Length; i++)
            {
                _types[i].SetActive(i == (int)type);
            }

            GetComponent<BoxCollider2D>().size = new Vector2(GetWidth(), GetHeight()) * _cellSize;
        }

        public new BlocksType GetType()
        {
            return _type;
        }

        public int GetLength()
        {
            return _type == BlocksType.Vertical3 || _type == BlocksType.Horizontal3 || _type == BlocksType.Key3 ? 3 : 2;
        }

        public void SetPosition(int x, int y)
        {
            X = x;
            Y = y;
            transform.localPosition = GetPosition();
        }

        /// <summary>
        /// The centre of the cells the block takes, with the grid centred on the parent.
        /// </summary>
        public Vector3 GetPosition()
        {
            return new Vector3((X + GetWidth() / 2f - FIELD_WIDTH / 2f) * _cellSize,
                (FIELD_WIDTH / 2f - Y - GetHeight() / 2f) * _cellSize, 0);
        }

        public void ChangeDirection()
        {
            LastMove = -LastMove;
        }

        public bool HavePoint(int x, int y)
        {
            if (IsVertical()) return x == X && y >= Y && y < Y + GetLength();
            return y == Y && x >= X && x < X + GetLength();
        }

        private bool IsVertical()
        {
            return _type == BlocksType.Vertical2 || _type == BlocksType.Vertical3;
        }

        private int GetWidth()
        {
            return IsVertical() ? 1 : GetLength();
        }

        private int GetHeight()
        {
            return IsVertical() ? GetLength() : 1;
        }
    }
}
