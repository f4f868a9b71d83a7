/*
 * Shows a hand object whose animator controller is chosen by index, shifted to a per-index
 * position on 16:9 screens, and hidden again after enough left clicks. Show calls Initialiaze and
 * then activates the object. Update counts clicks only while the object is active and deactivates
 * it once the count passes _numberClicks. GetCurrentController returns the index last passed in.
 */
using Plugins.Extensions.Utils;
using Plugins.Extensions.Utils.Enums;
using UnityEngine;

public class HandController : MonoBehaviour
{
    [SerializeField] private RuntimeAnimatorController[] _controllers;

    private int _click;
    private int _currentController;
    private int _numberClicks;
    /// <summary>
    /// Vector3.zero here means the start position is not yet captured. The first 16:9 Initialiaze
    /// records the scene-placed local position, so later offsets are taken from it and do not add
    /// up across calls.
    /// </summary>
    private Vector3 _startPositionHand = Vector3.zero;

    public void Initialiaze(int index)
    {
        D.Log("SHOW HAND", index);
        if (AspectRatioUtils.Aspect() == AspectRatio.Ratio_16_9)
        {
            D.Log("shift!!!!!!!!!!!", index);
            if (_startPositionHand == Vector3.zero)
            {
                _startPositionHand = transform.localPosition;
                Debug.Log("Start");
            }

            // Offsets are local units from the captured start. For example, index 4 moves the hand
            // to x+10, y-60. Indexes not listed, including 0 to 2, use x-60, y-20.
            switch (index)
            {
                case 3:
                    gameObject.transform.localPosition = new Vector3(_startPositionHand.x, _startPositionHand.y + 120f, _startPositionHand.z);
                    break;
                case 4:
                    gameObject.transform.localPosition = new Vector3(_startPositionHand.x + 10, _startPositionHand.y - 60f, _startPositionHand.z);
                    break;
                case 5:
                    gameObject.transform.localPosition = new Vector3(_startPositionHand.x + 80, _startPositionHand.y + 40f, _startPositionHand.z);
                    break;
                case 6:
                    gameObject.transform.localPosition = new Vector3(_startPositionHand.x + 90, _startPositionHand.y, _startPositionHand.z);
                    break;
                case 7:
                    gameObject.transform.localPosition = _startPositionHand;
                    break;
                case 8:
                    gameObject.transform.localPosition = new Vector3(_startPositionHand.x, _startPositionHand.y - 20f, _startPositionHand.z);
                    break;
                case 9:
                    gameObject.transform.localPosition = new Vector3(_startPositionHand.x - 10, _startPositionHand.y + 60f, _startPositionHand.z);
                    break;
                case 10:
                    gameObject.transform.localPosition = new Vector3(_startPositionHand.x - 10, _startPositionHand.y + 60f, _startPositionHand.z);
                    break;
                default:
                    gameObject.transform.localPosition = new Vector3(_startPositionHand.x - 60, _startPositionHand.y - 20f, _startPositionHand.z);
                    break;
            }
        }
        // index must be a valid element of _controllers, or this throws before the click count is
        // set.
        GetComponent<Animator>().runtimeAnimatorController = _controllers[index];
        _currentController = index;
        // _numberClicks is the number of clicks the hand survives. With 1 it hides on the second
        // click. Indexes 5, 6, 8 and any unlisted index get 0, so the first click hides it.
        switch (_currentController)
        {
            case 0:
                _numberClicks = 1;
                break;
            case 1:
                _numberClicks = 1;
                break;
            case 2:
                _numberClicks = 1;
                break;
            case 3:
                _numberClicks = 1;
                break;
            case 4:
                _numberClicks = 1;
                break;
            case 7:
                _numberClicks = 1;
                break;
            case 9:
                _numberClicks = 1;
                break;
            case 10:
                _numberClicks = 3;
                break;
            default:
                _numberClicks = 0;
                break;
        }
    }

    public void Show(int index)
    {
        Initialiaze(index);
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && gameObject.activeSelf)
        {
            _click++;
            // With index 10 (_numberClicks 3), clicks 1 to 3 are counted and the fourth hides the
            // hand. The counter then resets to 0 for the next showing.
            if (_click > _numberClicks)
            {
                gameObject.SetActive(false);
                _click = 0;
                D.Log("Close Hand");
            }
        }
    }

    public int GetCurrentController()
    {
        return _currentController;
    }
}
