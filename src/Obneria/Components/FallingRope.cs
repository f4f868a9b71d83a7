/*
 * A SliderInput subclass that swaps red and green exit objects depending on how far it has been
 * pulled from its start. CheckMove turns the exit green once the pull passes a fraction of the
 * constraint box's diagonal. CheckTrigger switches back to red and tweens home over _duration.
 * MoveRopeWithBrick lowers a separate rope object and forces green.
 */
using DG.Tweening;
using Obneria.Gameplay.Widgets;
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Components
{
    public class FallingRope : SliderInput
    {

        [SerializeField] private float _duration;
        [SerializeField] private GameObject _redExit;
        [SerializeField] private GameObject _greenExit;
        [SerializeField] private GameObject _ropeWithBrick;


        bool _playing;


        private void Start()
        {
            _anchorPosition = transform.localPosition;
        }

        public override void CheckTrigger()
        {
            EnableRed();
            // _playing is cleared only once the return tween completes.
            transform.DOLocalMove(_anchorPosition, _duration).SetEase(Ease.InQuad).OnComplete(() => { _playing = false; });
        }

        public override void CheckMove()
        {
            float distance = Vector3.Distance(transform.localPosition, _anchorPosition);

            // Example: a 3 by 4 box has a magnitude of 5, so with _triggerValue 0.5 the exit turns
            // green beyond 2.5 units.
            if (distance > _constrain.size.magnitude * _triggerValue)
            {
                D.Log("Succes");
                EnableGreen();
            } else
            {
                EnableRed();
            }
        }

        public void MoveRopeWithBrick()
        {
            // Lowers the rope with the brick 2 units over 0.6 s, relative to where it is now.
            _ropeWithBrick.transform.DOLocalMoveY(_ropeWithBrick.transform.localPosition.y - 2f, 0.6f);
            EnableGreen();
        }

        void EnableGreen()
        {
            _redExit.SetActive(false);
            _greenExit.SetActive(true);
        }

        void EnableRed()
        {
            _redExit.SetActive(true);
            _greenExit.SetActive(false);
        }
    }
}
