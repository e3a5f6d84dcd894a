/*
 * Loads the bundled JSON config into ConfigData.Current at start. Each time Unity Remote Settings
 * update, it either reapplies a cached download or fetches a fresh one. A remote ConfigIndex,
 * stored in PlayerPrefs after a successful apply, decides whether the cached file in
 * persistentDataPath is current.
 */
using UnityEngine;
using UniRx;
using Newtonsoft.Json;
using System.IO;

public class ConfigManager : MonoBehaviour {
    string configUrlKey = "configURL2";
    string filename = "config.json";

    void Awake() {
        FetchLocal();
        RemoteSettings.Updated += RS_Updated;
    }

    void RS_Updated() {
        FetchRemote();
    }

    void FetchLocal() {
        var a = Resources.Load<TextAsset>("CrashyCopsConfig");
        var cfg = JsonConvert.DeserializeObject<ConfigData>(a.text);
        ConfigData.Current = cfg;
    }

    public void FetchRemote() {
        if(!GameSettings.Instance.RemoteDownload) {
            return;
        }

        var currentRemoteConfig = RemoteSettings.GetInt("ConfigIndex", 0);
        // The stored default of -1 never matches the remote default of 0, so a first run always
        // downloads.
        var stalledRemoteConfig = PlayerPrefs.GetInt("ConfigIndex", -1);

        bool criticalShowDownload = true;

        if(currentRemoteConfig == stalledRemoteConfig) {
            var str = LoadFromFile();
            if(str != null && str.Length > 0) {
                ApplyConfigFromText(str);
                criticalShowDownload = false;
            }
        }

        // Downloads when the indexes differ, or when they match but the cached file is missing or
        // empty.
        if(!criticalShowDownload) return;

        var url = RemoteSettings.GetString(configUrlKey);
        Debug.Log("Fetching config from: " + url);
        var loader = ObservableWWW.Get(url)
            .Subscribe(r => {
                var trg = System.IO.Path.Combine(Application.persistentDataPath, filename);
                // The response is cached to disk before parsing; the index is recorded only when
                // the response yields a non-null config.
                File.WriteAllText(trg, r);
                if(ApplyConfigFromText(r)) {
                    PlayerPrefs.SetInt("ConfigIndex", currentRemoteConfig);
                    Analytic.ConfigDownloaded();
                }
            },
            er => {
                Debug.LogException(er);
                Analytic.LogError("Unable to download config: " + er.ToString());
            }
        );
    }

    // Loads a JSON from local file
    string LoadFromFile() {
        string trg = Path.Combine(Application.persistentDataPath, filename);
        if(!File.Exists(trg)) return null;
        var text = File.ReadAllText(trg);
        return text;
    }

    bool ApplyConfigFromText(string text) {
        var cfg = JsonConvert.DeserializeObject<ConfigData>(text);
        if(Debug.isDebugBuild)
            Debug.LogWarning("Fetched remote config: " + cfg);
        // A null result leaves ConfigData.Current unchanged.
        if(cfg != null) {
            ConfigData.Current = cfg;
            return true;
        }
        return false;
    }
}
