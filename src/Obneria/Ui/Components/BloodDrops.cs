/*
 * Animates a set of sprite drops with DOTween: Flow fades each drop in, moves it down to a
 * randomised height and shrinks it, and the first drop to finish moving makes every drop
 * transparent.
 */
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Obneria.Ui.Components
{
    public class BloodDrops : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _bloodDrops;

        public void Flow()
        {
            for (int i = 0; i < _bloodDrops.Length; i++)
            {
                _bloodDrops[i].GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
                _bloodDrops[i].GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0.8f), 1);
                // The target world Y falls between -3.1 and -1.9; EndFlow runs once per drop and
                // hides all of them each time.
                _bloodDrops[i].transform.DOMoveY(-2.6f + Random.Range(-0.5f,0.7f), 2.9f).OnComplete(EndFlow);
                _bloodDrops[i].transform.DOScale(new Vector3(0.01f,0.01f,0.01f), 6.7f);
            }
        }

        private void EndFlow()
        {
            for (int i = 0; i < _bloodDrops.Length; i++)
            {
                _bloodDrops[i].GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            }
        }

    }
}
