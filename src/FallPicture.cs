/*
 * Drops this object 5 units over 0.2 s with DOTween while rotating _key to -95, then -62, then -72
 * degrees, each started when the previous tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class FallPicture : MonoBehaviour
{
    [SerializeField] private GameObject _key;

    public void Fall()
    {
        transform.DOMoveY(transform.position.y - 5f, 0.2f);
        _key.transform.DORotate(new Vector3(0, 0, -95), 0.25f).OnComplete(OnTudaSuda);
    }

    void OnTudaSuda()
    {
        _key.transform.DORotate(new Vector3(0, 0, -62), 0.15f).OnComplete(OnTudaSuda2);
    }

    void OnTudaSuda2()
    {
        _key.transform.DORotate(new Vector3(0, 0, -72), 0.15f);
    }
}
