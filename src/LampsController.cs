/*
 * Fires Event once, in the first physics step where every lamp's CurrentLight equals the entry at
 * the same index in _pass. _isOpen blocks repeats. _pass needs at least as many entries as _lamps.
 */
using UnityEngine;
using UnityEngine.Events;

public class LampsController : MonoBehaviour
{
    [SerializeField] private Lamp[] _lamps;
    [SerializeField] private int[] _pass;
    private bool _isOpen;
    public UnityEvent Event;

    void Start()
    {
        _isOpen = false;
    }

    void FixedUpdate()
    {
        if (isLampInCorrectOrder() && !_isOpen)
        {
            _isOpen = true;
            Event.Invoke();
        }
    }

    private bool isLampInCorrectOrder()
    {
        for (int i = 0; i < _lamps.Length; i++)
        {
            if (_lamps[i].CurrentLight != _pass[i])
            {
                return false;
            }
        }
        return true;
    }
}
