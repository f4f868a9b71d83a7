/*
 * Instantiates a room prefab through the dependency-injection container so that its components
 * receive their injected members, parents the clone under the GameRoom's transform and returns the
 * clone's RoomScene.
 */
using Plugins.Extensions.Zenject.Source.Main;
using Plugins.Extensions.Zenject.Source.Usage;
using UnityEngine;

namespace Obneria.Gameplay {
 public class RoomFactory
 {
  private readonly DiContainer _container;
  private readonly GameRoom _parent;

  [Inject]
  public RoomFactory(DiContainer container, GameRoom parent)
  {
   _container = container;
   _parent = parent;
  }

  public RoomScene Create(RoomScene roomScene)
  {
   return _container.InstantiatePrefab(roomScene, _parent.transform).GetComponent<RoomScene>();
  }
 }
}
