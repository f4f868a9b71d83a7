/*
 * Tappable quest object that runs its event when unlocked; a locked non-door does nothing. A
 * locked door plays the closed-door sound and reports an error action. Unlocking a door reveals
 * the background corridor and starts the arrow bobbing.
 */
using DG.Tweening;
using Extra.Cola.Interfaces;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;
using UnityEngine.Events;

namespace Obneria.Gameplay.Widgets {
 [RequireComponent(typeof(BoxCollider2D))]
 public class QuestButton : AbstractInteractable
 {
  [SerializeField] private bool _locked;
  [SerializeField] private bool _door;
  [SerializeField] private UnityEvent _event;
  private Gameplay.RoomController _roomController;
  private GameObject _arrow;
  
  [Inject]
  public void Construct(Gameplay.RoomController roomController)
  {
   _roomController = roomController;
  }

  public override double Value { get; set; }

  public override void Interact()
  {
   if (!_locked)
   {
    _event.Invoke();
   }
   else if (_door)
   {
    _roomController.PlaySoundDoorClosed();
    // Nests the event under the current level and the last logged action step; it needs at least
    // one logged entry, which LoadLevel's "000" provides.
    string errorActionJson = 
     "{" +
     "\"Level_number\":" + 
     "{" +
     "\"" + Extra.Acme.ActionList.Instance._numberlevel +  "\"" + ":" +
     "{" +
     "\"" + Extra.Acme.ActionList.Instance._listTrueAction[Extra.Acme.ActionList.Instance._listTrueAction.Count - 1] +  "\"" + ":" +
     "{" +
     "\"open_door\": \"door_closed\"" +
     "}" +
     "}" +
     "}" +
     "}";
    Debug.Log(errorActionJson);
    Extra.Acme.AppMetrica.SendEventJson(Extra.Acme.AppMetrica.AppMetricaEvents.ErrorAction, errorActionJson);
   }
  }

  public void SetLocked(bool state)
  {
   _locked = state;
   // Locking, or a button that is not a door, only changes the flag.
   if (_door && !_locked)
   {
    _roomController.PlaySoundKorridor();
    var renderer = _roomController.GetBackground().Korridor;
    renderer.color = new Color(1,1,1,0);
    renderer.gameObject.SetActive(true);
    // The corridor fades from transparent to opaque over 1 s.
    renderer.DOBlendableColor(new Color(1,1,1,1), 1);

    _arrow = _roomController.GetBackground().Arrow;
    OnArrowTo();
   }
   
  }

  /// <summary>
  /// The two tweens call each other, so the arrow bobs in world space indefinitely: up to y -0.95
  /// over 2 s, then back to -1.95 over 1.5 s.
  /// </summary>
  private void OnArrowBack()
  {
   _arrow.transform.DOMoveY(-1.95f, 1.5f).OnComplete(OnArrowTo);
  }
  
  private void OnArrowTo()
  {
   _arrow.transform.DOMoveY(-0.95f, 2f).OnComplete(OnArrowBack);
  }
 }
}
