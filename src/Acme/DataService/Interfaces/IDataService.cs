namespace Acme.DataService.Interfaces
{
    /// <summary>
    /// A key-value store whose values outlive the session. Objects are stored as JsonUtility text,
    /// so only public fields round-trip.
    /// </summary>
    public interface IDataService
    {
        bool Has(string key);
        void Delete(string key);
        void Save();

        string GetString(string key);
        void SetString(string key, string value);
        int GetInt(string key);
        void SetInt(string key, int value);
        void SetBool(string key, bool value);

        T GetObject<T>(string key);
        void SetObject(string key, object value);
    }
}
