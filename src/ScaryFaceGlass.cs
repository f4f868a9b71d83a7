/*
 * Fades a sprite in from fully transparent after SetVisible, with its colour forced to white.
 * Alpha rises by 0.15 per second, so the fade takes about 6.7 seconds, and then the updates stop.
 */
using UnityEngine;

public class ScaryFaceGlass : MonoBehaviour
{
    [SerializeField] SpriteRenderer _scaryFaceGlass;
    private bool _needVisible;
    private float _visibleNumber;

    public void SetVisible()
    {
        Debug.Log("setVisible");
        _scaryFaceGlass.gameObject.SetActive(true);
        _visibleNumber = 0;
        _needVisible = true;
    }

    void Update()
    {
        if (_needVisible)
        {
            _scaryFaceGlass.color = new Color(1f, 1f, 1f, _visibleNumber);
            _visibleNumber += 0.15f * Time.deltaTime;
            if (_visibleNumber >= 1f)
            {
                _needVisible = false;
            }
        }
    }
}
