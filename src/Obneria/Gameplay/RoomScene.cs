/*
 * Root of a room prefab: Load passes its background ids to the shared RoomBackground, keeps the
 * end callback and activates the room.
 */
using System;
using Extra.Acme.Helpers;
using UnityEngine;

namespace Obneria.Gameplay {
  [Serializable]
  public class RoomScene : MonoBehaviour {
    [SerializeField] RoomBackground.Background _background;

    private Action<bool> _endLevel;
    bool _triggered;

    public void Load(RoomBackground background, Action<bool> onEnd) {
      _endLevel = onEnd;
      background.Load(_background);
      gameObject.Activate();
    }

    public void EndLevel() {
      // Reports completion once, always as a normal (true) completion; Load must have run first.
      if(_triggered) return;
      _endLevel.Invoke(true);
      _triggered = true;
    }
  }
}
