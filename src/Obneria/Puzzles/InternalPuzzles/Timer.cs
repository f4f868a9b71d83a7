/*
 * Responds to dragging over this object by testing the pointer against square zones around each
 * point. Each time the pointer enters a zone other than the last one, _strelka2 turns 30 degrees,
 * _strelka1 turns 2 degrees, a tick sound plays and a counter grows. Once the counter exceeds
 * _rotateCount (e.g. on the 13th entry when it is 12), the win event fires and later drags are
 * ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using Obneria.Gameplay.Widgets;

namespace Obneria.Puzzles.InternalPuzzles
{
  public class Timer : MonoBehaviour
  {
    [SerializeField] private GameObject _strelka1;
    [SerializeField] private GameObject _strelka2;
    
    [SerializeField] private Transform[] _points;

    [SerializeField] private int _rotateCount;

    [SerializeField] private QuestSound _tiktak;
    [SerializeField] private UnityEvent _onWin;

    private int _counterToWin;

    private int _inPoint = -1;
    /// <summary>
    /// Half-width of each square hit zone, in world units.
    /// </summary>
    private float _radius = 0.3f;
    private bool _isWin;

    private void OnMouseDrag()
    {
      if (_isWin)
      {
        return;
      }

      var newPos = CheckPosition();
      if (newPos == -1 || newPos == _inPoint)
      {
        return;
      }

      D.Plain(newPos).Red.Log();
      
      _strelka2.transform.Rotate(new Vector3(0, 0, 30));
      _strelka1.transform.Rotate(new Vector3(0, 0, 2));
      _tiktak.PlaySound();
      _counterToWin++;

      if (_counterToWin > _rotateCount)
      {
        _isWin = true;
        _onWin?.Invoke();
      }
      
      _inPoint = newPos;
    }

    private int CheckPosition()
    {
      var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      
      for (int i = 0; i < _points.Length; i++)
      {
        if (mousePos.x > _points[i].position.x - _radius && mousePos.x < _points[i].position.x + _radius)
        {
          if (mousePos.y > _points[i].position.y - _radius && mousePos.y < _points[i].position.y + _radius)
          {
            return i;
          }
        }
      }

      return -1;
    }
  }
}
