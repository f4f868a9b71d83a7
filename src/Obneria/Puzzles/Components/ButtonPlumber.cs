using System;
using DG.Tweening;
using Extra.Acme.Helpers;
using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A pipe cell: figure 0 is a straight pipe, figure 1 an elbow, turned clockwise in quarter
    /// turns.
    /// </summary>
    public class ButtonPlumber : MonoBehaviour
    {
        /// <summary>
        /// Openings [up, right, down, left] of each figure unturned: straight left to right, elbow
        /// right to down.
        /// </summary>
        private static readonly int[][] Openings = { new[] { 0, 1, 0, 1 }, new[] { 0, 1, 1, 0 } };

        [SerializeField] private GameObject[] _figures;
        [SerializeField] private GameObject[] _waters;

        private int _type;
        private int _rotation;

        public void Listen(Action<int> onClick, int id)
        {
            UIEventListenerHelper.ListenClick(gameObject, onClick, id);
        }

        public void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(gameObject);
        }

        /// <summary>
        /// Sets the figure unturned.
        /// </summary>
        public void SetType(int type)
        {
            _type = type;
            _rotation = 0;
            for (int i = 0; i < _figures.Length; i++)
            {
                _figures[i].SetActive(i == type);
            }

            Turn();
        }

        public void Rotate()
        {
            Rotate(1);
        }

        public void Rotate(int quarterTurns)
        {
            _rotation = (_rotation + quarterTurns) % 4;
            Turn();
        }

        public void Fill(bool fill)
        {
            for (int i = 0; i < _waters.Length; i++)
            {
                _waters[i].SetActive(fill && i == _type);
            }
        }

        /// <summary>
        /// Openings after turning: each quarter turn moves an opening to the next side clockwise.
        /// </summary>
        public new int[] GetType()
        {
            int[] openings = new int[4];
            for (int i = 0; i < 4; i++)
            {
                openings[(i + _rotation) % 4] = Openings[_type][i];
            }

            return openings;
        }

        private void Turn()
        {
            transform.DOLocalRotate(new Vector3(0, 0, -90 * _rotation), 0.2f, RotateMode.Fast);
        }
    }
}
