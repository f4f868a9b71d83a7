/*
 * Draws one level map and moves the man figure across it. Each level has a shadow button whose
 * alpha, marker, light, completed mark and paywall lock are switched by the show methods. MoveMan
 * asks AStar for a path of level indices, and DoMoveMan walks it one level at a time. For each
 * pair of levels, FindPathAtLevel picks the matching StepsMan waypoints, and DoStepsAtLevel tweens
 * the man through them, with each tween's completion starting the next. _stepMan, _path and the
 * _new* targets are shared across these calls, so a new MoveMan during a walk is queued and speeds
 * the man up rather than starting a second walk.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Plugins.Extensions.NGUI.Scripts.Interaction;
using Plugins.Extensions.NGUI.Scripts.UI;
using Obneria.Ui.Components;
using UnityEngine;

namespace Obneria.Ui.Map
{
    public class MapDrawing : MonoBehaviour
    {
        [SerializeField] private AStar _astar;
        [Header("WarShadow")]
        [SerializeField] private WarShadowButton[] _warShadow;
        [SerializeField] private GameObject[] _completed;
        [SerializeField] GameObject[] _lights;
        [SerializeField] private GameObject[] _nextLevel;
        [SerializeField] private GameObject[] _locksForPaywall;
        [Header("Man")]
        [SerializeField] private GameObject _man;
        [SerializeField] private Animator _manAnimator;
        [SerializeField] private StepsMan[] _stepsMan;
        [Header("Hands")]
        [SerializeField] private GameObject[] _handForMap;

        /// <summary>
        /// Index into _path of the level being walked to; -1 means no walk is running, which
        /// MoveMan uses to decide between starting and queuing.
        /// </summary>
        private int _stepMan = -1;
        private int _from = -1;
        private int _to = -1;
        /// <summary>
        /// Latest target requested through MoveMan; at the end of each level DoStepsAtLevel
        /// compares _newTo with _to to detect a new destination.
        /// </summary>
        private int _newFrom = -1;
        private int _newTo = -1;
        /// <summary>
        /// Level index where the man stands; it is updated when a walk step begins, and can be
        /// outside the map range after SetManPosition.
        /// </summary>
        [HideInInspector] public int ManPosition = -1;
        private List<int> _path;
        private Action _endMoveAction;
        private List<Transform> _currentMovesAtLevel;
        private int _stepsAtLevel;
        /// <summary>
        /// Tween speed in local units per second; it starts at 270 for each walk and grows while
        /// further moves are requested.
        /// </summary>
        private int _speedMan;
        private int _soundTime;
        
        private const string SAVE_MAN_POSITION = "manpos";

        public void ShowWarShadow(int level, bool show)
        {
            // A hidden shadow gets alpha 0.01 rather than 0; the next-level marker is switched off
            // only for levels that have one.
            _warShadow[level].GetComponent<UISprite>().alpha = show ? 1f : 0.01f;

            if (level<_nextLevel.Length)
            {
                _nextLevel[level].SetActive(false);    
            }
            
        }

        public void ShowTransitions(int level)
        {
            // A reachable level gets alpha 0.1, and its marker and light are switched on when that
            // level has a marker.
            _warShadow[level].GetComponent<UISprite>().alpha = 0.1f;
            
            if (level<_nextLevel.Length)
            {
                _nextLevel[level].SetActive(true);  
                
                _lights[level].SetActive(true);
            }

        }

        public void ShowHand(int level)
        {
            // No hand is shown for the level the man already stands on.
            if (level == ManPosition)
            {
                return;
            }

            if (_handForMap == null)
            {
                return;
            }
            
            for (int i = 0; i < _handForMap.Length; i++)
            {
                if (_handForMap[i]!=null)
                {
                    // Hand i belongs to level i + 1, so level 2 shows _handForMap[1] and hides the
                    // others; missing entries are skipped.
                    _handForMap[i].SetActive(level == i + 1);    
                }
            }
        }
        
        public void ShowComletedLevelShadow(int level, bool show)
        {
            // Levels beyond the completed-mark array are ignored, and completing a level turns its
            // light off.
            if (level<_completed.Length)
            {
                _completed[level].SetActive(show);
                _lights[level].SetActive(false);
            }
        }

        public void ShowLight(int level)
        {
            _lights[level].SetActive(true);
        }

        public int WarShadowSize()
        {
            return _warShadow.Length;
        }

        public void SetVisibleLockPaywall(int orderNumber, bool visible)
        {
            _locksForPaywall[orderNumber].SetActive(visible);
        }

        public void ScrollMap(int level, Vector3 h)
        {
            if (level < 0 || level >= _warShadow.Length)
            {
                return;
            }

            // Centring goes through the UICenterOnChild on the first shadow, with the target
            // level's transform and the panel corner passed in.
            _warShadow[0].GetComponent<UICenterOnChild>().MyCenterOn(_warShadow[level].transform, h);
        }


        private Vector3 GetLevelPosition(int level)
        {
            return _warShadow[level].transform.localPosition;
        }

        public float GetMaxYLevel(List<int> openLevels)
        {
            // Starting value returned unchanged when openLevels is empty; every index in the list
            // must be a valid shadow index.
            var y = -10000f;
            
            for (int i = 0; i < openLevels.Count; i++)
            {
                if (_warShadow[openLevels[i]].transform.localPosition.y>y)
                {
                    y = _warShadow[openLevels[i]].transform.localPosition.y;
                }
            }

            return y;
        }

        public void SetManPosition(int level)
        {
            // The position is stored even when out of range, but the figure moves only for a valid
            // level.
            ManPosition = level;

            if (level<0 || level>=_warShadow.Length)
            {
                return;
            }
            
            _man.transform.localPosition = GetLevelPosition(level);
        }

        public void RotateMan()
        {
            // Turns the man toward the next level; nothing happens when he is on the last level.
            if (ManPosition + 1 >= WarShadowSize())
            {
                return;
            }

            try
            {
                _path = _astar.GetPath(ManPosition, ManPosition + 1);
            }
            catch (Exception)
            {
                // If the path lookup throws, the man is put back on level 0 and the lookup is
                // tried once more.
                SetManPosition(0);
                _path = _astar.GetPath(ManPosition, ManPosition + 1);
            }
                       
            
            if (_path.Count > 1)
            {
                // Vector2.Angle gives an unsigned 0 to 180 degrees from the x axis, so the sign is
                // taken from whether the next level is higher. Heading straight up gives 90 - 90 =
                // 0, right gives -0 - 90 = -90, down gives -90 - 90 = -180.
                var angleGradToRotation =
                    Vector2.Angle(Vector2.right,
                        GetLevelPosition(_path[1]) - GetLevelPosition(_path[0]));
                var angle = new Vector3(0f, 0f,
                    GetLevelPosition(_path[1]).y > GetLevelPosition(_path[0]).y
                        ? angleGradToRotation - 90
                        : -angleGradToRotation - 90);

                _man.transform.DOLocalRotate(angle, 0.5f, RotateMode.Fast);
            }
        }        
        
        public void MoveMan(int from, int to, Action endMove)
        {
            // During a walk, a new request only records the new target and adds 200 to the speed,
            // up to 1470 (270 plus six steps of 200); the running walk picks up the target at the
            // end of the current level.
            if (_stepMan != -1)
            {
                if (_speedMan <= 1270)
                {
                    _speedMan = _speedMan + 200;
                }

                _newFrom = from;
                _newTo = to;
                return;
            }

            _newFrom = from;
            _newTo = to;

            _from = from;
            _to = to;
            
            _speedMan = 270;
            
            D.Log("MOVE FROM", from , "MOVE TO", to);

            // A negative start only switches the walking animation on; no path is built and
            // endMove is not called.
            if (from < 0)
            {
                _manAnimator.SetBool("Active", true);
                return;
            }

            // A move to the same level stops the animation and reports completion at once.
            if (from == to)
            {
                _manAnimator.SetBool("Active", false);
                
                endMove();
                
                return;
            }

            // Stops any rotation or move tween still on the man, so it cannot fight the new walk.
            _man.transform.DOKill();

            _manAnimator.SetBool("Active", true);

            _path = _astar.GetPath(from, to);

            // A failed search is reported through the Error flag, which is cleared here and sends
            // the man back to level 0.
            if (_astar.Error)
            {
                _astar.Error = false;
                ManPosition = 0;
            }
            
            if (_path == null)
            {
                return;
            }

            _endMoveAction = endMove;
            // Starts at 0 because _path[0] is the level the man leaves; DoMoveMan increments it
            // before moving.
            _stepMan = 0;

            DoMoveMan();
        }


        private void DoMoveMan()
        {
            _stepMan++;

            // Past the last path entry the walk ends: the animation stops, _stepMan goes back to
            // -1 so MoveMan can start again, and the stored callback runs.
            if (_stepMan >= _path.Count)
            {
                _manAnimator.SetBool("Active", false);

                _stepMan = -1;

                _endMoveAction();
                
                return;
            }

            // The man counts as standing on the target level as soon as the walk toward it begins.
            ManPosition = _path[_stepMan];

            D.Log("Move", _stepMan + 1);

            _currentMovesAtLevel = FindPathAtLevel();

            if (_currentMovesAtLevel == null)
            {
                D.Log("ERROR PATH!!!");
                return;
            }

            // Waypoint 0 is where the man already is, and DoStepsAtLevel moves on from index 1.
            _stepsAtLevel = 0;

            DoStepsAtLevel();
        }

        private void DoStepsAtLevel()
        {
            _stepsAtLevel++;

            if (_stepsAtLevel >= _currentMovesAtLevel.Count)
            {
                // With the target unchanged the walk goes on to the next level; otherwise the walk
                // is reset and restarted from the queued from and to with the same end callback,
                // which also resets the speed to 270.
                if (_to == _newTo)
                {
                    DoMoveMan();
                }
                else
                {
                    _stepMan = -1;
                    MoveMan(_newFrom, _newTo, _endMoveAction);
                }
            }
            else
            {
                // Faces the next waypoint using the same angle rule as RotateMan.
                var angleGradToRotation = Vector2.Angle(Vector2.right,
                    _currentMovesAtLevel[_stepsAtLevel].localPosition -
                    _currentMovesAtLevel[_stepsAtLevel - 1].localPosition);
                var angle = new Vector3(0f, 0f,
                    _currentMovesAtLevel[_stepsAtLevel].localPosition.y >
                    _currentMovesAtLevel[_stepsAtLevel - 1].localPosition.y
                        ? angleGradToRotation - 90
                        : -angleGradToRotation - 90);
                
                _man.transform.DOLocalRotate(angle, 0.2f, RotateMode.Fast);

                // Tween time is distance over speed, so a 135-unit step at 270 takes 0.5 s;
                // OnComplete chains the next step.
                var t = Vector3.Distance(_currentMovesAtLevel[_stepsAtLevel - 1].localPosition,
                            _currentMovesAtLevel[_stepsAtLevel].localPosition) / _speedMan;
                
                _man.transform.DOLocalMove(_currentMovesAtLevel[_stepsAtLevel].localPosition, t).SetEase(Ease.Linear)
                    .OnComplete(DoStepsAtLevel);
            }
        }

        private List<Transform> FindPathAtLevel()
        {
            var tempSteps = new List<Transform>();

            for (int i = 0; i < _stepsMan.Length; i++)
            {
                // Each StepsMan entry is stored for one direction; a match in that direction is
                // used as is, and a match in the reverse direction is read back to front. The
                // first matching entry wins, and null is returned when the level pair has no
                // entry.
                if (_stepsMan[i].From == _path[_stepMan - 1] && _stepsMan[i].To == _path[_stepMan])
                {
                    for (int j = 0; j < _stepsMan[i].Steps.Length; j++)
                    {
                        tempSteps.Add(_stepsMan[i].Steps[j].transform);
                    }
                    return tempSteps;
                }

                if (_stepsMan[i].From == _path[_stepMan] && _stepsMan[i].To == _path[_stepMan - 1])
                {
                    for (int j = _stepsMan[i].Steps.Length-1; j >= 0 ; j--)
                    {
                        tempSteps.Add(_stepsMan[i].Steps[j].transform);
                    }
                    return tempSteps;
                }
            }

            return null;
        }

        public void SaveManPosition()
        {
            // The position is saved under a single key that is shared by every map.
            PlayerPrefs.SetInt(SAVE_MAN_POSITION, ManPosition);
        }
        
        public bool LoadManPositon()
        {
            // Returns false and leaves the position unchanged when nothing was saved; a saved
            // value out of range is stored but does not move the figure.
            if (PlayerPrefs.HasKey(SAVE_MAN_POSITION))
            {
               SetManPosition(PlayerPrefs.GetInt(SAVE_MAN_POSITION));
               return true;
            }
            return false;
        }

        public void Listen(Action<int> onSelect, int startLevel)
        {
            for (int i = 0; i < _warShadow.Length; i++)
            {
                // Shadow i reports level startLevel + i, so with startLevel 10 the third shadow
                // reports 12.
                _warShadow[i].Listen(onSelect, startLevel + i);
            }
        }

        public void UnListen()
        {
            for (int i = 0; i < _warShadow.Length; i++)
            {
                _warShadow[i].Unlisten();
            }
        }
    }
}
