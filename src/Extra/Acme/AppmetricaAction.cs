/*
 * Scene component that reports a tutorial or level step to analytics once per step number. It gets
 * the room and level controllers injected.
 */
using Obneria.Gameplay;
using UnityEngine;
using Obneria.Gameplay.Levels;
using Plugins.Extensions.Zenject.Source.Usage;

namespace Extra.Acme
{
    public class AppmetricaAction : MonoBehaviour
    {
        [SerializeField] private string _numbelStep;
        [SerializeField] private string _nameStep;
        private RoomController _roomController;
        private LevelsController _levelsController;


        [Inject]
        public void Construct(RoomController roomController,LevelsController levelsController)
        {
            _roomController = roomController ;
            _levelsController = levelsController;
        }
        
        public void SendAction()
        {
            // The shared list in ActionList makes each step number send only once, across all
            // components that share the singleton.
            if (!ActionList.Instance._listTrueAction.Contains(_numbelStep))
            {
                ActionList.Instance._listTrueAction.Add(_numbelStep);
                var levelNumber = _levelsController.GetLevelNumber(_roomController.CurrentRoomIndex) + 1;
                // The level is 1-based and zero-padded to three digits. For example,
                // GetLevelNumber returning 6 with step "2" and name "jump" gives
                // {"Level_number":{"007":{"2":"jump"}}}.
                string doList = "{\"Level_number\":{\"" + levelNumber.ToString("d3") + "\":" + "{\"" + _numbelStep + "\":\"" +
                                _nameStep + "\"}"
                                + "}" + "}";
                Debug.Log(doList);
                AppMetrica.SendEventJson(AppMetrica.AppMetricaEvents.Action, doList);

            }
        }
    }
}
