/*
 * Hands each Chain a callback pair and its index at Start. When a chain is pressed, every chain
 * listed in that index's dependency entry is also toggled. After any chain's move ends, each fire
 * object is shown only while its paired chain is not dropped. The puzzle is won once every chain
 * is dropped and none is still moving, which disables every chain's BoxCollider2D and fires the
 * win event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Puzzles.InternalPuzzles
{
  public class Chains : MonoBehaviour
  {
    [System.Serializable]
    public class DependencyChain
    {
      public int[] Dependencies;
    }

    /// <summary>
    /// Entry i lists the chain indices toggled when chain i is pressed, so there must be one entry
    /// per chain.
    /// </summary>
    [SerializeField] private DependencyChain[] _dependency;

    [SerializeField] private Chain[] _chains;
    [SerializeField] private GameObject[] _fires;
    
    [SerializeField] private UnityEvent _onWin;

    private void Start()
    {
      for (int i = 0; i < _chains.Length; i++)
      {
        _chains[i].Listen(OnPress, OnChangeState, i);
      }
    }

    private void OnChangeState(int number)
    {
      if (_fires != null)
      {
        for (int i = 0; i < _fires.Length; i++)
        {
          if (_fires[i] != null)
          {
            _fires[i].SetActive(!_chains[i].Dropped);
          }
        }
      }

      for (int i = 0; i < _chains.Length; i++)
      {
        if (!_chains[i].Dropped || _chains[i].IsMoved)
        {
          return;
        }
      }
      OnWin();
    }

    private void OnWin()
    {
      for (int i = 0; i < _chains.Length; i++)
      {
        _chains[i].GetComponent<BoxCollider2D>().enabled = false;
      }
      _onWin.Invoke();
    }
    
    public void OnPress(int number)
    {
      D.Log("Dropped", number);
      for (int i = 0; i < _dependency[number].Dependencies.Length; i++)
      {
        D.Log("start moved", _dependency[number].Dependencies[i]);
        _chains[_dependency[number].Dependencies[i]].StartMoved();
      }
    }
  }
}
