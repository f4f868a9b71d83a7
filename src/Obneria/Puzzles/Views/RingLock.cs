/*
 * Shows a three-ring lock. SetBasis instantiates the ring prefab and finds the rings by child
 * name, and it must run before Listen, ResetRings or any rotation. Each ring click is handed back
 * to RotateRing, which turns that ring 90° lower in z. After each turn, CheckMatch reports success
 * when all three rings sit at 0°; otherwise it logs and sends an error event.
 */
using System;
using DG.Tweening;
using Extra.Acme;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Helpers;
using Obneria.Puzzles.Settings;
using UnityEngine;
using Obneria.Gameplay.Widgets;

namespace Obneria.Puzzles.Views
{
    public class RingLock : Prefab
    {
        private GameObject _outerRing;
        private GameObject _middleRing;
        private GameObject _innerRing;
        [SerializeField] private GameObject _background;
        [SerializeField] private Lights _lights;
        [SerializeField] private QuestSound _sound;

        private GameObject _basis;

        private Action _onMatch;

        /// <summary>
        /// Set by the caller through MarkSolved; while it is true, RotateRing does nothing.
        /// </summary>
        private bool _solved;
        private Action _onBack;
        
        /// <summary>
        /// The start angles about z are roughly 90°, -90° and 180°, so after a reset the outer ring
        /// needs one turn, the middle three and the inner two.
        /// </summary>
        private readonly Quaternion _startOuterRotation = new Quaternion(0f, 0f, 0.7f, 0.7f);
        private readonly Quaternion _startMiddleRotation = new Quaternion(0f, 0f, -0.7f, 0.7f);
        private readonly Quaternion _startInnerRotation = new Quaternion(0f, 0f, 1f, 0f);

        public void Listen(Action<Transform> onRing, Action onMatch, Action onBack)
        {
            UIEventListenerHelper.ListenClick(_outerRing, onRing, _outerRing.transform);
            UIEventListenerHelper.ListenClick(_middleRing, onRing, _middleRing.transform);
            UIEventListenerHelper.ListenClick(_innerRing, onRing, _innerRing.transform);
            UIEventListenerHelper.ListenClick(_background, onBack);
            _onBack = onBack;
            _onMatch = onMatch;
            _sound.PlaySound();
            _lights.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clicks are ignored while the lock is solved or while a turn is still animating, so turns
        /// never overlap.
        /// </summary>
        public void RotateRing(Transform ring)
        {
            if (_solved)
                return;
            if (!_ready)
                return;
            _ready = false;
            // Aims 90° below the current z over one second, and the tween calls SetReady when it
            // completes.
            ring.DORotate(new Vector3(0f, 0f, ring.eulerAngles.z - 90), 1f).OnComplete(SetReady);
        }
        
        public void SetReady()
        {
            // The check runs before input is accepted again, so it always sees a finished turn.
            CheckMatch();
            _ready = true;
        }

        /// <summary>
        /// False from the start of a turn until its tween completes.
        /// </summary>
        private bool _ready = true;
        public bool IsReady()
        {
            return _ready;
        }

        public override void Unlisten()
        {
            UIEventListenerHelper.UnlistenClick(_outerRing.gameObject);
            UIEventListenerHelper.UnlistenClick(_middleRing.gameObject);
            UIEventListenerHelper.UnlistenClick(_innerRing.gameObject);
            UIEventListenerHelper.UnlistenClick(_background);
        }

        public void MarkSolved(bool state)
        {
            _solved = state;
        }

        public void ResetRings()
        {
            _outerRing.transform.rotation = _startOuterRotation;
            _middleRing.transform.rotation = _startMiddleRotation;
            _innerRing.transform.rotation = _startInnerRotation;
        }

        /// <summary>
        /// All three rings must be within 0.1° of zero, which tolerates small float error left by
        /// the tweens.
        /// </summary>
        private void CheckMatch()
        {                        
            // eulerAngles.z is in 0..360, so an angle just under 360 is aligned too.
            if (Math.Abs(Mathf.DeltaAngle(_outerRing.transform.eulerAngles.z, 0)) < 0.1f &&
                Math.Abs(Mathf.DeltaAngle(_middleRing.transform.eulerAngles.z, 0)) < 0.1f &&
                Math.Abs(Mathf.DeltaAngle(_innerRing.transform.eulerAngles.z, 0)) < 0.1f)
            {
                D.Log("Solved!");
                _onMatch();
            } 
            else { 
                Debug.Log("passwordFalse"); 
                // Every turn that leaves the lock unsolved builds an error event holding the level
                // number and the last entry of the action list, logs it and sends it to analytics.
                string json = "{\"Level_number\":{\"" + ActionList.Instance._numberlevel + "\":{\"" + 
                              ActionList.Instance._listTrueAction[ActionList.Instance._listTrueAction.Count - 1] +"\":{\"" + 
                              "RingLock_input_password" + "\""+": " + "\"Error\""+"}}}}";
                Debug.Log(json);
                AppMetrica.SendEventJson(AppMetrica.AppMetricaEvents.ErrorAction, json);
            }
        }

        /// <summary>
        /// Escape acts as back only while the lights effect is hidden.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape)&&!_lights.gameObject.activeSelf) _onBack();
        }
        
        
        public void ShowLights(Action _action)
        {
            Unlisten();
            _lights.Show(_action);            
        }
        
        /// <summary>
        /// Replaces any earlier basis so the ring fields always point into the current one; the
        /// prefab must have children with these exact names.
        /// </summary>
        public void SetBasis(GameObject basisPrefab)
        {
            if (_basis != null)
                Destroy(_basis);
            _basis = Instantiate(basisPrefab, transform, false);
            _basis.SetActive(true);
            _outerRing = _basis.transform.Find("OuterRing").gameObject;
            _middleRing = _basis.transform.Find("MiddleRing").gameObject;
            _innerRing = _basis.transform.Find("InnerRing").gameObject;
        }      
        
    }
}
