/*
 * Raises water in a bottle and pushes the bung up at the same time, then reports completion.
 * WaterUp resets the water's scale to (2, 0.1, 0) and turns on the per-frame animation. Update
 * moves the bung up at 1.4 units/s and the water up at 0.76 units/s, and grows the water's y scale
 * at 0.88/s. Once the scale reaches 2, which takes about 2.16 s from 0.1, it stops and invokes
 * _end once.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Puzzles.InternalPuzzles
{
    public class BottleWithWater : MonoBehaviour
    {
        [SerializeField]
        private GameObject _water;
        [SerializeField]
        private GameObject _bung;
        [SerializeField]
        private UnityEvent _end;
        private float _scaleSize;
        private bool _scale ;

        /// <summary>
        /// A repeated call resets only the water scale; the bung and water positions carry on from
        /// where they are.
        /// </summary>
        public void WaterUp()
        {
            _scaleSize = 0.8f;
                _water.transform.localScale = new Vector3(2.0f, 0.1f, 0f);
                _scale = true;
            
        }

        private void Update()
        {
            if (!_scale)
                return;
            _bung.transform.localPosition += new Vector3(0.0f, _scaleSize * 1.75f, 0.0f) * Time.deltaTime;
            _water.transform.localPosition += new Vector3(0.0f, _scaleSize * 0.95f, 0.0f) * Time.deltaTime;
            _water.transform.localScale += new Vector3(0.0f, _scaleSize * 1.1f, 0.0f) * Time.deltaTime;
            if (_water.transform.localScale.y >= 2.0f)
            {
                _scale = false;
                _end.Invoke();
            }
        }
    }
}
