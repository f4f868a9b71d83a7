using Acme.DataService.Interfaces;
using UnityEngine;

namespace Acme.DataService
{
    /// <summary>
    /// Local store in place of the cloud one: values live in PlayerPrefs, so every instance sees
    /// the same data. Each change is written to disk at once, because QuestManager and
    /// LevelsController never call Save.
    /// </summary>
    public class MockDataService : IDataService
    {
        public bool Has(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public void Delete(string key)
        {
            PlayerPrefs.DeleteKey(key);
            Save();
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }

        public string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            Save();
        }

        public int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            Save();
        }

        public void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        public T GetObject<T>(string key)
        {
            return JsonUtility.FromJson<T>(GetString(key));
        }

        public void SetObject(string key, object value)
        {
            SetString(key, JsonUtility.ToJson(value, true));
        }
    }
}
