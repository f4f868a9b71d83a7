using System;
using System.Text;
using Acme.DataService.Interfaces;
using UnityEngine;

namespace Acme.DataService
{
    /// <summary>
    /// Wraps another store and keeps every value in it as Base64 of the text XOR-ed with
    /// Key + Password. Key names stay readable.
    /// </summary>
    public class EncryptedSimple : IDataService
    {
        public class Settings
        {
            public string Key;
            public string Password;
        }

        private readonly IDataService _service;
        private readonly byte[] _secret;

        public EncryptedSimple(IDataService service, Settings settings)
        {
            _service = service;
            _secret = Encoding.UTF8.GetBytes(settings.Key + settings.Password);
        }

        public bool Has(string key)
        {
            return _service.Has(key);
        }

        public void Delete(string key)
        {
            _service.Delete(key);
        }

        public void Save()
        {
            _service.Save();
        }

        public string GetString(string key)
        {
            return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(_service.GetString(key))));
        }

        public void SetString(string key, string value)
        {
            _service.SetString(key, Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value))));
        }

        public int GetInt(string key)
        {
            return int.Parse(GetString(key));
        }

        public void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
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

        /// <summary>
        /// Works in place and undoes itself: applying it twice gives the input back.
        /// </summary>
        private byte[] Xor(byte[] data)
        {
            for (var i = 0; i < data.Length; i++)
            {
                data[i] ^= _secret[i % _secret.Length];
            }

            return data;
        }
    }
}
