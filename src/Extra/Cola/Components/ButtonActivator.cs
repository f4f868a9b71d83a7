/*
 * Interactable that activates, deactivates or toggles a target GameObject. On enable it fires
 * RegisterInteractable with its priority. Overlap uses the cached Collider2D for point hit tests,
 * and Interact applies the configured action.
 */
using Extra.Cola.Interfaces;
using Extra.Cola.Signals;
using Plugins.Extensions.Zenject;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;

namespace Extra.Cola.Components
{
    public class ButtonActivator : MonoBehaviour, IInteractable
    {
        [SerializeField]
        private GameObject _target;

        [SerializeField]
        private ActivationType _kind;

        /// <summary>
        /// Passed along with the registration signal.
        /// </summary>
        [SerializeField]
        private int _priority;

        [Inject]
        private Signals.Signals.RegisterInteractable _registerInteractable;

        private Collider2D _collider;


        public enum ActivationType
        {
            Toggle = 0,
            Activate = 1,
            Deactivate = 2
        }

        private void OnEnable()
        {
            // The 2D collider is cached only when no 3D Collider exists; otherwise _collider stays
            // null for Overlap.
            if (GetComponent<Collider>() == null) _collider = GetComponent<Collider2D>();
            // Runs on every enable, so the registration fires again each time the object is
            // re-enabled.
            _registerInteractable.Fire(this, _priority);
        }

        public bool Overlap(Vector2 point)
        {
            return _collider.OverlapPoint(point);
        }

        public void Interact()
        {
            switch (_kind)
            {
                case ActivationType.Activate:
                    _target.SetActive(true);
                    break;

                case ActivationType.Deactivate:
                    _target.SetActive(false);
                    break;
                case ActivationType.Toggle:
                    // Flips based on the target's own active flag, ignoring its parents.
                    _target.SetActive(!_target.activeSelf);
                    break;
            }
        }
    }
}
