/*
 * A drag-the-ball maze under NGUI. While IsMove is set, holding the left button moves the ball by
 * the mouse movement since the press. The ball turns green near _endPoint, and releasing there
 * invokes the callback set by Listen. Touching the checkpoint the first time turns the ball
 * orange, plays _screamer and saves progress. Any trigger hit plays _sound. After that it sends
 * the ball back to the checkpoint once reached, or to the start.
 */
using System;
using UnityEngine;
using Plugins.Extensions.NGUI.Scripts.UI;
using Obneria.Gameplay.Widgets;

namespace Widgets.More
{
    public class Ball : MonoBehaviour
    {
        /// <summary>
        /// World positions taken at the press; the drag adds the mouse movement since then to the
        /// ball's position.
        /// </summary>
        private Vector2 _mousePosOnClick;
        private Vector2 _ballPosOnClick;

        private Vector3 _offset;
        private Vector3 _screenPoint;
        public bool IsMove;
        private bool _isPress;

        /// <summary>
        /// Set when the ball first enters the checkpoint area; it stays set until Init.
        /// </summary>
        private bool _isCheckPoint;
        private Vector2 _beginPoint;
        private Vector2 _endPoint;
        private Vector2 _checkPoint;
        
        [SerializeField] private QuestSound _sound;
        [SerializeField] private QuestSound _screamer;
       
        private Action _onWin;

        private void Start()
        {
            Init();
        }
        public void Listen(Action onWin)
        {
            _onWin = onWin;
        }

        public void Unlisten()
        {
            _onWin = null;
        }

        public void Init()
        {
            gameObject.SetActive(true);   
            // Init runs from Start, so points given by SetPoints after Start take effect only on
            // the next Init.
            transform.localPosition =  _beginPoint;
            _ballPosOnClick = _beginPoint;
            IsMove = true;
            _isPress = false;
            _isCheckPoint = false;
            GetComponent<UISprite>().color = Color.white;
        }
    
        private void Update()
        {
            if (!IsMove)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                _mousePosOnClick = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
                _ballPosOnClick = transform.position;
                _isPress = true;
                D.Log("x=", transform.localPosition.x);
                D.Log("y=", transform.localPosition.y);
            }
            if (Input.GetMouseButton(0) && _isPress)
            {
                Vector2 currentMousePos = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
                transform.position = _ballPosOnClick + (currentMousePos - _mousePosOnClick);

                // The target areas are 36 units square in local space; e.g. _endPoint (100, 50)
                // accepts x 82–118 and y 32–68. A zero point disables its check.
                if (_endPoint != Vector2.zero &&
                    transform.localPosition.x >= _endPoint.x - 18 && transform.localPosition.x <= _endPoint.x + 18 &&
                    transform.localPosition.y >= _endPoint.y - 18 && transform.localPosition.y <=
                    _endPoint.y + 18)
                {
                    GetComponent<UISprite>().color = Color.green;
                    // Reaching the end stops the drag, so the ball stays inside the area until
                    // release.
                    _isPress = false;
                }
                else if (_checkPoint != Vector2.zero &&
                         transform.localPosition.x >= _checkPoint.x - 18 && transform.localPosition.x <= _checkPoint.x + 18 &&
                         transform.localPosition.y >= _checkPoint.y - 18 && transform.localPosition.y <= _checkPoint.y + 18 && !_isCheckPoint)
                {
                    // This branch runs only once, because _isCheckPoint is checked; later visits
                    // fall through to white.
                    GetComponent<UISprite>().color = new Color(1,0.25f,0,1);
                    _screamer.PlaySound();
                    _isCheckPoint = true;
                }
                else
                {
                    GetComponent<UISprite>().color = Color.white;
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                
                if (_endPoint != Vector2.zero)
                {
                    // The win test is repeated at release, because the drag may have ended
                    // elsewhere.
                    if (transform.localPosition.x >= _endPoint.x - 18 && transform.localPosition.x <= _endPoint.x + 18 &&
                        transform.localPosition.y >= _endPoint.y - 18 && transform.localPosition.y <=
                        _endPoint.y + 18)
                    {
                        D.Log("win");
                        _onWin();
                    }
                }

                _isPress = false;
            }
            

        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            _sound.PlaySound();
            if (_isCheckPoint)
                
            {
                // Returning to the checkpoint also ends the current drag, so the player has to
                // press again.
                transform.localPosition =  _checkPoint;
                _ballPosOnClick = _checkPoint;
                IsMove = true;
                _isPress = false;
                
            }
            else
            {
                Init();
            }

            D.Log("collision");
        }

        public void SetPoints(Vector2 beginPoint, Vector2 endPoint, Vector2 checkPoint)
        {
            _endPoint = endPoint;
            _beginPoint = beginPoint;
            _checkPoint = checkPoint;
        }
    }
}
