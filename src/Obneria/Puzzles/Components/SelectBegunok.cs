using UnityEngine;

namespace Obneria.Puzzles.Components
{
    /// <summary>
    /// A token on a ring. Number is the value read back; SetBegunok shows the child for a number.
    /// </summary>
    public class SelectBegunok : MonoBehaviour
    {
        [SerializeField] private GameObject[] _begunoks;

        public int Number;

        public void SetBegunok(int number)
        {
            for (int i = 0; i < _begunoks.Length; i++)
            {
                _begunoks[i].SetActive(i == number);
            }
        }
    }
}
