/*
 * Counts IncrementCounter calls, firing a per-step event on each call and the main event once the
 * target is reached.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Gameplay.Widgets {
 public class EventCounter : MonoBehaviour
 {
  [SerializeField] private int _targetEventCount;
  [SerializeField] private UnityEvent _event;
  [SerializeField] private UnityEvent[] _onEveryInc;
  private int _currentCount;
  private bool _resultCondition;

  public void IncrementCounter()
  {
   D.Log("Increment Event Counter", _currentCount);
   // Call n invokes _onEveryInc[n-1] if that element exists; with a target of 3, calls 3, 4 and
   // every later call all fire _event.
   if (_onEveryInc != null && (_onEveryInc.Length-1) >= _currentCount && _onEveryInc[_currentCount] != null)
   {
    _onEveryInc[_currentCount].Invoke();
   }
   _currentCount++;
   if (_currentCount >= _targetEventCount)
   {
    _event.Invoke();
   }
  }
 }
}
