/*
 * Moves this object down 8 units and turns it 90 degrees clockwise per second while it stays
 * within 6.6 units vertically of _beginPoint. FallAfterSaw sets _beginPoint to the current height.
 */
using UnityEngine;

namespace Widgets.More
{
    public class FingerFall : MonoBehaviour
    {
        private float _beginPoint;
        Vector2 _to;

        public void FallAfterSaw()
        {
            _beginPoint = transform.position.y;
        }

        private void Update()
        {
            if (System.Math.Abs(transform.position.y - _beginPoint) < 6.6f)
            {
                D.Log(System.Math.Abs(transform.position.y - _beginPoint));
                transform.position = new Vector2(transform.position.x, transform.position.y - 8f * Time.deltaTime);
                transform.eulerAngles = new Vector3(0, 0f, transform.eulerAngles.z - 90f * Time.deltaTime);
            }
        }
    }
}
