/*
 * Runs a tap-the-spiders puzzle in which each spider crawls diagonally inside a fixed rectangle
 * and picks a new random diagonal whenever it crosses an edge. StartSpiders places the spiders and
 * sets _startWeb, which gates movement in Update. If nothing calls StartSpiders first, FixedUpdate
 * calls it once its step counter passes 50. OnSpiderClick hides a spider and counts the kill. The
 * fifth kill invokes _Event; earlier kills leave blood spots instead.
 */
using System;
using Obneria.Gameplay.Widgets;
using Obneria.Helpers.Enums;
using Obneria.Ui.Components;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Obneria.Puzzles.Controllers
{
    public class Spiderweb : MonoBehaviour
    {

        [SerializeField]
        private float _speedSpiders;
        [SerializeField]
        private SpriteRenderer[] _spiders;
        [SerializeField]
        private QuestSound _spiderDead;
        [SerializeField]
        private QuestSound _shurshanie;
        [SerializeField]
        private BloodSpots _bloodSpots;
        /// <summary>
        /// Start coordinates, indexed by spider, so _spiders may hold at most five entries. Indices
        /// 0 and 1 of _xPositions (-2.0, 2.26) and indices 0 and 2 of _yPositions (4, -3.44) also
        /// serve as the movement bounds in ChangeDirectionOnCollision.
        /// </summary>
        private readonly float[] _xPositions = {-2.0f, 2.26f, 2.26f, -2.0f, 0.0f};
        private readonly float[] _yPositions = { 4f, 4f, -3.44f, -3.44f, 0.0f };
        /// <summary>
        /// Each corner spider starts heading toward the middle; the fifth starts at the origin
        /// moving up-right.
        /// </summary>
        private readonly SpiderDirections[] _startDirect = {SpiderDirections.DownRight,SpiderDirections.DownLeft,SpiderDirections.UpLeft,SpiderDirections.UpRight, SpiderDirections.UpRight};
        private SpiderDirections[] _directions;
        private bool _startWeb;
        private int _winCount;
        public UnityEvent _Event;
        private int _time;
        /// <summary>
        /// Calls after the first are ignored while _startWeb is true, so positions and the kill
        /// count are not reset mid-game.
        /// </summary>
        public void StartSpiders()
        {
            if (_startWeb)
            {
                return;
            }
            _directions = new SpiderDirections[_spiders.Length];
            for (int i=0;i< _spiders.Length;i++)
            {
                _spiders[i].gameObject.SetActive(true);
                _spiders[i].transform.position = new Vector2(_xPositions[i],_yPositions[i]);
                _directions[i] = _startDirect[i];
            }
            _winCount = 0;
            _startWeb = true;
        }

        public void OnSpiderClick(int numberSpider)
        {
            _spiders[numberSpider].gameObject.SetActive(false);
            _spiderDead.PlaySound();
            _winCount++;
            D.Log(numberSpider, ", CLICK!!!!!!!!");
            // The threshold is a fixed 5, not _spiders.Length.
            if (_winCount >= 5)
            {
                D.Log("WIN!!");
                _Event.Invoke();
            }
            else
            {
                // The final kill skips the blood spot because the event fires instead.
                _bloodSpots.Flow(_spiders[numberSpider].transform.position);
            }
            
        }

        private void Update()
        {
            if (!_startWeb)
                return;
            for (var i = 0; i < _spiders.Length; i++)
            {
                if (_spiders[i].gameObject.activeSelf)
                {
                    // The direction vector is an unnormalised diagonal of length √2, so the real
                    // speed is about 1.41 × _speedSpiders units per second.
                    _spiders[i].transform.position += AddPositionForSpider(_directions[i]) * _speedSpiders * Time.deltaTime;
                    // Sprites flip horizontally when moving right and vertically when moving down,
                    // so the unflipped sprite matches UpLeft.
                    _spiders[i].flipX = FlipXForDirections(_directions[i]);
                    _spiders[i].flipY = FlipYForDirections(_directions[i]);
                    var newDir = ChangeDirectionOnCollision(_spiders[i].transform.position, _directions[i]);
                    if (_directions[i] != newDir)
                    {
                        _directions[i] = newDir;
                        // The rustle sound only starts if it is not already playing, so bounces
                        // close together do not stack it.
                        if (!_shurshanie.IsPlaying())
                        {
                            _shurshanie.PlaySound();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The edges are checked in order: left, right, top, bottom. At a corner the x test wins.
        /// Each branch picks one of two inward diagonals, 50/50, because Random.Range(0, 2) with
        /// ints returns 0 or 1. While a spider is still past an edge, the choice is re-rolled every
        /// frame.
        /// </summary>
        private SpiderDirections ChangeDirectionOnCollision(Vector3 pos, SpiderDirections direct)
        {
            if (pos.x < _xPositions[0])
            {
                if (Random.Range(0, 2) == 1)
                    return SpiderDirections.DownRight;
                return SpiderDirections.UpRight;
            }

            if (pos.x > _xPositions[1])
            {
                if (Random.Range(0, 2) == 1)
                    return SpiderDirections.DownLeft;
                return SpiderDirections.UpLeft;
            }

            if (pos.y > _yPositions[0])
            {
                if (Random.Range(0, 2) == 1)
                    return SpiderDirections.DownLeft;
                return SpiderDirections.DownRight;
            }

            if (pos.y < _yPositions[2])
            {
                if (Random.Range(0, 2) == 1)
                    return SpiderDirections.UpLeft;
                return SpiderDirections.UpRight;
            }
            return direct;
        }

        private bool FlipXForDirections(SpiderDirections direct)
        {
            return direct == SpiderDirections.DownRight || direct == SpiderDirections.UpRight;
        }

        private bool FlipYForDirections(SpiderDirections direct)
        {
            return direct == SpiderDirections.DownRight || direct == SpiderDirections.DownLeft;
        }

        private Vector3 AddPositionForSpider(SpiderDirections direct)
        {
            switch (direct)
            {
                case SpiderDirections.DownLeft:
                    return Vector3.left + Vector3.down;
                case SpiderDirections.DownRight:
                    return Vector3.right + Vector3.down;
                case SpiderDirections.UpLeft:
                    return Vector3.left + Vector3.up;
                case SpiderDirections.UpRight:
                    return Vector3.right + Vector3.up;
            }
            return Vector3.zero;
        }

        private void Start()
        {
            _time = 0;
        }

        /// <summary>
        /// Counts fixed steps until the automatic start. At Unity's default 0.02 s fixed timestep,
        /// the 51st step comes at about 1.02 s.
        /// </summary>
        private void FixedUpdate()
        {
            if (_startWeb)
                return;
            _time++;
            if (_time > 50)
            {
                StartSpiders();
            }
        }
    }
}
