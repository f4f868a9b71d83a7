using UnityEngine;
using Plugins.Extensions.Zenject.Source.Install;
using Obneria.Settings;
using Extra.AudioManagers;
using Obneria.Ui.Components;
using Acme.Quests;

namespace Obneria.Installers
{
    /// <summary>
    /// Project asset holding the game's data; create it from the Installers/ObneriaSettings menu.
    /// </summary>
    [CreateAssetMenu(fileName = "ObneriaSettings", menuName = "Installers/ObneriaSettings")]
    public class ObneriaSettings : ScriptableObjectInstaller
    {
        [Header("Windows")]
        [SerializeField] private Windows _windows;
        [Header("Datas")]
        [SerializeField] private RoomsData _roomsData;
        [SerializeField] private TipsData _tipsData;
        [SerializeField] private LevelsMap _levelsMap;
        [SerializeField] private QuestsDatabase _questsDatabase;
        [Header("Widgets")]
        [SerializeField] private Button.Settings _buttonSettings;
        [Header("Sound")]
        [SerializeField] private MusicPlayer.Settings _musicSettings;
        [SerializeField] private AudioPlayer.Settings _audioSettings;

        /// <summary>
        /// Binds each asset by its own type, so only one instance of each type can be bound.
        /// ObneriaInstaller injects Windows into itself, so this installer must run before it or
        /// in a parent context.
        /// </summary>
        public override void InstallBindings()
        {
            Container.BindInstance(_roomsData);
            Container.BindInstance(_levelsMap);
            Container.BindInstance(_questsDatabase);
            Container.BindInstance(_tipsData);
            Container.BindInstance(_windows);
            Container.BindInstance(_buttonSettings);
            Container.BindInstance(_musicSettings);
            Container.BindInstance(_audioSettings);
        }
    }
}
