using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace Obneria.Puzzles.InternalPuzzles
{
  /// <summary>
  /// A chain that toggles between its start position and a target when clicked, reporting presses
  /// and finished moves to its owner by index.
  /// </summary>
  public class Chain : MonoBehaviour
  {
    [SerializeField] private Transform _target;

    [SerializeField] private UnityEvent _additionalPressEvent;
    [SerializeField] private UnityEvent _additionalUnPressEvent;

    [HideInInspector] public bool Dropped;

    private Vector3 _startPosition;
    private bool _isMoved;

    public bool IsMoved => _isMoved;

    private System.Action<int> _pressChain;
    private System.Action<int> _changeState;

    private int _index;

    private void Start()
    {
      _startPosition = transform.localPosition;
    }

    /// <summary>
    /// Must be called before the first click, since OnMouseUp and OnMoved call both callbacks
    /// without a null check.
    /// </summary>
    public void Listen(System.Action<int> pressChain, System.Action<int> changeState, int index)
    {
      _changeState =  changeState;
      _pressChain =  pressChain;
      _index = index;
    }

    private void OnMouseUp()
    {
      // Ignores clicks while a move tween is running, so a chain cannot be retargeted mid-flight.
      if (_isMoved)
      {
        return;
      }
      // The owner is told before this chain moves, so dependent chains start their own moves in
      // the same frame.
      _pressChain(_index);
      StartMoved();
    }

    public void StartMoved()
    {
      // A chain still moving from an earlier press turns back from where it is.
      transform.DOKill();
      _isMoved = true;
      if (Dropped)
      {
        transform.DOLocalMove(_startPosition, 0.5f).OnComplete(OnMoved);
        _additionalUnPressEvent?.Invoke();
      }
      else
      {
        transform.DOLocalMove(_target.localPosition, 0.5f).OnComplete(OnMoved);
        _additionalPressEvent?.Invoke();
      }
      // Dropped flips at the start of the move, so the owner sees the new state even while the
      // tween is still running; its win check waits until no chain moves.
      Dropped = !Dropped;
    }

    private void OnMoved()
    {
      _isMoved = false;
      _changeState(_index);
    }
  }
}
