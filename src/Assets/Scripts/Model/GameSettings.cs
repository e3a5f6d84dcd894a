/*
 * Holds game-wide tunables on a MonoBehaviour kept across scene loads. In Awake, Fetch overwrites
 * the inspector values with RemoteSettings values, falling back to built-in defaults for keys that
 * are missing. OnEnable makes the first enabled instance the singleton and destroys later ones.
 * Unity runs Awake before OnEnable, so a duplicate still fetches before it is destroyed.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
	public int InitCoins;
	public int PlaysToAd;
	public bool BottomBanner;
	
	public int MaximumHeight;
	public float ForceToDown;
	public int MinutesBettwenDailyReward;
	public int RewardMultiply;
	public int PayToViewCoins;
	public int FreePlayCooldown;
    public int LocalPushMinutesAhead;
    public int ConfigIndex;
    public float HighSkyTimeSpeed;
    public float JetOnSky;
    public bool DailyPushes = true;

    public string UserGroup;
    
    public int ObMinDistance;
    public int ObMaxDistance;
    public int ObAheadObjects;

    public bool RemoteDownload;
    public string ForceQ;

    /// <summary>
    /// Both read-only flags return true no matter how the fields are set.
    /// </summary>
    public bool ForceIncreasedTimescale
    {
		get {
			return true;
		}
    }

	public bool RobberyCar
	{
		get {
			return true;
		}
	}

    public bool CustomSkin;
    public int CustomSkinId;

    /// <summary>
    /// Every field except CustomSkin and CustomSkinId is replaced here, so inspector values for the
    /// others do not survive Awake. For example, a missing "PlaysToAd" key gives 3.
    /// </summary>
    void Fetch()
    {
		InitCoins = RemoteSettings.GetInt("InitCoins", 0);
		PlaysToAd = RemoteSettings.GetInt("PlaysToAd", 3);
		ForceToDown = RemoteSettings.GetFloat("ForceToDown", 10f);
		PayToViewCoins = RemoteSettings.GetInt("PayToViewCoins", 100);
	    MaximumHeight = RemoteSettings.GetInt("MaximumHeight", 200);
        BottomBanner = RemoteSettings.GetBool("BottomBanner", true);
		FreePlayCooldown = RemoteSettings.GetInt("FreePlayCooldown", 14400);
		LocalPushMinutesAhead = RemoteSettings.GetInt("LocalPushMinutesAhead", 1440);
	    MinutesBettwenDailyReward = RemoteSettings.GetInt("MinutesBettwenDailyReward", 10);
        RewardMultiply = RemoteSettings.GetInt("RewardMultiply", 1);
        HighSkyTimeSpeed = RemoteSettings.GetFloat("HighSkyTimeSpeed", 2f);
        ConfigIndex = RemoteSettings.GetInt("ConfigIndex", 0);
        JetOnSky = RemoteSettings.GetFloat("JetOnSky", 50f);
        UserGroup = RemoteSettings.GetString("UserGroup", "none");
        ObMinDistance = RemoteSettings.GetInt("ObMinDistance", 15);
        ObMaxDistance = RemoteSettings.GetInt("ObMaxDistance", 50);
        ObAheadObjects = RemoteSettings.GetInt("ObAheadObjects", 5);

        RemoteDownload = RemoteSettings.GetBool("RemoteDownload", false);
        ForceQ = RemoteSettings.GetString("ForceQ", string.Empty);
        DailyPushes = RemoteSettings.GetBool("DailyPushes", true);
    }
    public static GameSettings Instance
    {
        get
        {
            return _instance;
        }
    }

    protected static GameSettings _instance;

    /// <summary>
    /// The first enabled instance becomes the singleton. Any other GameSettings destroys its own
    /// GameObject.
    /// </summary>
    void OnEnable()
    {
        if (_instance != null && _instance != this)
        {
            Debug.LogWarning("GameSettings seems to be already present. So killing new one ["+name+"]");
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    void Awake()
    {
		Fetch();
		DontDestroyOnLoad(gameObject);
    }

	void Start()
	{
		CheckAbCohort();
	}

	private void CheckAbCohort()
	{
	}
}
