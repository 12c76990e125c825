/*
 * Keeps a keyed cache of JSON-encodable items whose entries expire a fixed number of seconds after
 * they are written. Each item is wrapped with its write time and lifespan, held in a dictionary
 * and also saved as JSON in a file-backed cache store named by storageName. Get and Set first
 * purge expired keys, then look the key up in memory before falling back to the store. Set
 * replaces any existing entry, so every write restarts its lifespan.
 */
using System.Collections.Generic;

public class CachedTTLCollection<T> where T : class, IJSONEntity, IJSONEncodable, new() {

    readonly string storageName;
    readonly int ttl;
    bool isLoaded = false;
    /// <summary>
    /// Holds only entries written by Set; entries that Current reads back from the store are not
    /// added here.
    /// </summary>
    Dictionary<string, JSONTTLData<T>> data = new Dictionary<string, JSONTTLData<T>>();

    public CachedTTLCollection(string storageName, int ttl) {
        this.storageName = storageName;
        this.ttl = ttl;
    }

    public FileKeyStore keyStore {
        get {
            return FileKeyStore.Get(storageName, FileKeyStore.StorageType.Cache);
        }
    }

    /// <summary>
    /// Returns the live entry for key, or null when it is absent or expired; an expired entry is
    /// deleted from both memory and the store before null is returned.
    /// </summary>
    private JSONTTLData<T> Current(string key) {
        JSONTTLData<T> current = null;

        if (!data.TryGetValue(key, out current)) {
            var json = keyStore.GetValue(key);
            if (!string.IsNullOrEmpty(json)) {
                current = new JSONTTLData<T>();
                current.PopulateFromJSON(new JSONWrapper(json));
            }
        }

        if (current != null) {

            if (current.expired) {
                Remove(key);
                current = null;
            }

        }
        
        return current;

    }

    public T Get(string key) {
        RemoveExpired();
        var current = Current(key);
        return current == null ? null : current.data;
    }


    public void Set(string key, T item) {
        RemoveExpired();
        var current = Current(key);
        // Removing first leaves the key absent from data, so the Add below never meets a
        // duplicate.
        if (current != null) {
            Remove(key);
        }

        current = new JSONTTLData<T>(key, item) {
            lifeSpan = ttl
        };
        keyStore.SetValue(key, current.ConvertToJSON());
        data.Add(key, current);
    }

    public void Remove(string key) {
        data.Remove(key);
        keyStore.DeleteValue(key);
    }

    private void RemoveExpired() {
        // Starts from the key list the store's Delete returns for this ttl, then adds memory
        // entries that have expired and are not yet listed.
        var toRemove = keyStore.Delete(ttl);
        foreach (var entry in data) {
            if (!entry.Value.expired || toRemove.Contains(entry.Key)) {
                continue;
            }

            toRemove.Add(entry.Key);
        }

        toRemove.ForEach(Remove);
    }

    class JSONTTLData<U> : IJSONEncodable, IJSONEntity where U : IJSONEntity, IJSONEncodable, new() {

        public JSONTTLData() : this(string.Empty, default(U)) {

        }
        public JSONTTLData(string key, U data) {
            this.key = key;
            this.data = data;
        }

        public int lifeSpan = 30;
        protected MongoDate lastTime = MongoDate.NowUTC;

        public string key {
            get;
            private set;
        }

        public U data {
            get;
            private set;
        }

        /// <summary>
        /// Seconds since lastTime; with lifeSpan 30, an entry written 30 seconds ago has duration
        /// 30 and counts as expired.
        /// </summary>
        public double duration {
            get {
                return (MongoDate.NowUTC - lastTime).sec;
            }
        }

        public bool expired {
            get {
                return duration >= lifeSpan;
            }
        }

        public void PopulateFromJSON(JSONWrapper json) {
            // Restores the saved write time, so a reloaded entry keeps aging from when it was
            // first stored.
            lastTime = json.Get<MongoDate>("lastTime");
            lifeSpan = json.GetInt("lifeSpan");
            data = json.Get<U>("data");
            key = json.GetString("key", key);
        }

        public string ConvertToJSON() {
            var json = new JSONWrapper();
            json.Put("lastTime", lastTime);
            json.Put("lifeSpan", lifeSpan);
            json.Put("data", data);
            json.Put("key", key);
            return json.ToString();
        }
    }
}
