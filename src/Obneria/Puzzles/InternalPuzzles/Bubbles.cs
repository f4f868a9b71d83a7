/*
 * Runs a bubble-popping puzzle with four colour counters that start at {2,3,1,1}. Eight bubbles,
 * two per colour 0–3, float upward while swaying sideways, and each respawns at the bottom after
 * passing y = 9. A lamp index in FixedUpdate cycles through 0..4. Clicking a bubble whose colour
 * equals the current lamp decrements that colour's counter, while any other click resets all
 * counters. When every counter reaches 0, _onWin fires, lamp cycling stops and no more bubbles are
 * respawned. Every click destroys the bubble and spawns a replacement.
 */
using System;
using Obneria.Gameplay.Widgets;
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Puzzles.InternalPuzzles
{
    public class Bubbles : MonoBehaviour
    {
        [SerializeField]
        private Bubble[] _bubblesPrefab;
        [SerializeField]
        private GameObject[] _numbersPrefab;
        [SerializeField]
        private Transform[] _targetsForNumber;
        [SerializeField]
        private GameObject[] _lamps;
        [SerializeField]
        private UnityEvent _onWin;
        [SerializeField]
        private QuestSound _bubbleKill;
        [SerializeField]
        private QuestSound _lose;
        private Bubble[] _bubbles;
        /// <summary>
        /// A 4×3 grid: each counter has three digit images, one for each of the values 1..3. This
        /// needs at least three entries in _numbersPrefab and four in _targetsForNumber.
        /// </summary>
        private GameObject[,] _numbersImage;
        private int _currentLamp;
        private int _timeToChangeLamp;
        private int[] _numbers;
        private static readonly int[] StartNumbers = {2,3,1,1};
        private bool _isWin;

        private void Start()
        {
            _isWin = false;
            // -1 matches no lamp, so every lamp is shown until the first change.
            _currentLamp = -1;
            UpdateLamps();
            _numbersImage = new GameObject[4, 3];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    _numbersImage[i, j] = Instantiate(_numbersPrefab[j], _targetsForNumber[i], false);
                }
            }
            _numbers = new int[4];
            InitNumbers();
            CreateBubbles();
        }

        private void InitNumbers()
        {
            for (int i = 0; i < _numbers.Length; i++)
            {
                _numbers[i] = StartNumbers[i];
            }
            UpdateNumbers();
        }

        private void UpdateNumbers()
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // A value of v shows image v-1, so values 1..3 show one image each and 0 shows
                    // none.
                    _numbersImage[i, j].SetActive(j == _numbers[i]-1);
                }
            }
        }

        private void UpdateLamps()
        {
            for (int i = 0; i < _lamps.Length; i++)
            {
                // The current lamp is hidden and the others are shown. Index 4 matches no bubble
                // colour, so every click during that phase counts as wrong.
                _lamps[i].SetActive(i!=_currentLamp);
            }
        }

        private void CreateBubbles()
        {
            _bubbles = new Bubble[8];
            for (int i = 0; i < _bubbles.Length; i++)
            {
                // i/2 gives colours 0,0,1,1,2,2,3,3.
                CreateBubble(i, i/2);
            }
        }

        private void CreateBubble(int number, int color)
        {
            if (_bubbles[number] != null)
                Destroy(_bubbles[number].gameObject);
            // After a win the old bubble is still destroyed but not replaced, so its slot stays
            // null and UpdateBubbles skips it.
            if (_isWin)
                return;
            _bubbles[number] = Instantiate(_bubblesPrefab[color],transform,false);
            _bubbles[number].transform.position = new Vector2(UnityEngine.Random.Range(-4.2f, 4.2f), UnityEngine.Random.Range(-13.5f, -7.5f));
            _bubbles[number].Listen(OnBubbles,number);
            _bubbles[number].SpeedY = UnityEngine.Random.Range(0.9f, 2.7f);
            _bubbles[number].SpeedX = UnityEngine.Random.Range(0.3f, 2.0f);
            // The int overload of Random.Range excludes its maximum, so this is always 1. The
            // first rightward leg is therefore 1 unit.
            _bubbles[number].DeltaX = UnityEngine.Random.Range(1, 2);
            _bubbles[number].Color = color;
        }

        private void Update()
        {
            UpdateBubbles();
            UpdateLamps();
        }

        private void FixedUpdate()
        {
            if (_isWin)
                return;
            _timeToChangeLamp++;
            // Resets on the 91st fixed step. At Unity's default 0.02 s step, each lamp lasts about
            // 1.82 s.
            if (_timeToChangeLamp > 90)
            {
                _timeToChangeLamp = 0;
                _currentLamp++;
                if (_currentLamp > 4)
                {
                    _currentLamp = 0;
                }
            }
        }

        private void UpdateBubbles()
        {
            for (int i = 0; i < _bubbles.Length; i++)
            {
                if (_bubbles[i] == null)
                    continue;
                _bubbles[i].transform.position += new Vector3(_bubbles[i].SpeedX * Time.deltaTime, _bubbles[i].SpeedY * Time.deltaTime);
                // DeltaX holds the horizontal distance left before the bubble reverses.
                _bubbles[i].DeltaX -= Math.Abs(_bubbles[i].SpeedX * Time.deltaTime);
                _bubbles[i].transform.Rotate(new Vector3(0.0f, 0.0f, 2.0f));
                if (_bubbles[i].DeltaX <= 0.0f)
                {
                    _bubbles[i].SpeedX = -_bubbles[i].SpeedX;
                    // Leftward legs get 2 or 3 units and rightward legs get 1, so bubbles drift
                    // left overall.
                    if (_bubbles[i].SpeedX < 0.0f)
                    {
                        _bubbles[i].DeltaX = UnityEngine.Random.Range(2, 4);
                    }
                    else
                    {
                        _bubbles[i].DeltaX = UnityEngine.Random.Range(1, 2);
                    }
                }
                if (_bubbles[i].transform.position.y > 9.0f)
                {
                    CreateBubble(i, _bubbles[i].Color);
                }
            }
        }

        private void OnBubbles(int index)
        {
            D.Log("CLICKCKKC", index);
            if (_isWin)
                return;
            // The pop sound plays on every click; a wrong colour adds the lose sound.
            _bubbleKill.PlaySound();
            if (_currentLamp != _bubbles[index].Color)
            {
                InitNumbers();
                _lose.PlaySound();
            }
            else
            {
                // Clamped at 0, so extra correct pops of a finished colour neither go negative nor
                // break the win check.
                if (_numbers[_bubbles[index].Color] > 0)
                {
                    _numbers[_bubbles[index].Color]--;
                }
                UpdateNumbers();
                _isWin = VerifyWin();
                if (_isWin)
                {
                    _onWin.Invoke();
                }
            }
            // The colour is read before CreateBubble destroys the old object, so the replacement
            // keeps the same colour.
            CreateBubble(index, _bubbles[index].Color);
        }

        private bool VerifyWin()
        {
            for (int i = 0; i < _numbers.Length; i++)
            {
                if (_numbers[i] > 0)
                    return false;
            }
            return true;
        }
    }
}
