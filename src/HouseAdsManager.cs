using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Merges the server list with cached state and loads images. Shows at most one popup per launch.
/// Destroys its GameObject once textures are loaded and a click report has returned.
/// </summary>
public class HouseAdsManager : MonoBehaviour {
    private const string PREFS_HOUSE_AD_CACHED = "HouseAdCached";
    private const string PREFS_SHOWN_HOUSE_AD_IDS = "ShownHouseAdIds";

    private const string DIR_SERVER_HOUSE_ADS = "house_ads/";

    public string myAppName = "No Humanity";

    public UIHouseAd uiHouseAd;

    private static List<HouseAdInfo> houseAdInfos = new List<HouseAdInfo>();
    private static List<int> shownHouseAdIds = new List<int>();

    public bool debugMode = false;

	private bool isAllTexturesLoaded=false;
	private bool isPostClickedReturned=false;
	
	void Awake() {
        ReadCachedHouseAds();
        ReadShownHouseAdIds();
    }

    void Start() {
        StartCoroutine(GetHouseAdsInfoCoroutine());
    }
	
	#region cached ad info
	
	/// <summary>
    /// Reads the info and texture cached.
    /// </summary>
    void ReadCachedHouseAds() {
        string[] prefsHouseAdCached = PlayerPrefsX.GetStringArray(PREFS_HOUSE_AD_CACHED);
        for (int i = 0, imax = prefsHouseAdCached.Length; i < imax; ++i) {
            houseAdInfos.Add(new HouseAdInfo(prefsHouseAdCached[i]));
        }

        if (houseAdInfos.Count <= 0) return;

        for (int i = 0, imax = houseAdInfos.Count; i < imax; ++i) {

            HouseAdInfo hai = houseAdInfos[i];
            string fileFullPath = GetCachedImagePath(hai.imageFilename);
            if (fileFullPath == null || !File.Exists(fileFullPath)) continue;

            // The cached size only sizes the initial texture. LoadImage replaces size and format
            // with those of the image file.
            Texture2D tex = new Texture2D(hai.width, hai.height, TextureFormat.RGB24, false);
            try {
                if (debugMode) Debug.Log(@"HouseAdsManager:ReadCachedHouseAds - Reading " + fileFullPath);
                byte[] bytes = File.ReadAllBytes(fileFullPath);
                tex.LoadImage(bytes);
            }
            catch { tex = null; }

            hai.SetTexture(tex);
        }
    }

    /// <summary>
    /// Writes the cached info and texture for each cache.
    /// Texture is assumed to be loaded and cached.
    /// </summary>
    public void WriteCachedHouseAds() {
        string[] houseAdCachedReady = new string[houseAdInfos.Count];
        for (int i = 0, imax = houseAdInfos.Count; i < imax; ++i) {
            houseAdCachedReady[i] = houseAdInfos[i].playerPrefString;
        }

        PlayerPrefsX.SetStringArray(PREFS_HOUSE_AD_CACHED, houseAdCachedReady);
    }

    /// <summary>
    /// Clears the cached house ads. To be used in debug mode.
    /// </summary>
    [ContextMenu("ClearCachedHouseAds")]
    void ClearCachedHouseAds() {
        // Outside play mode the static list may be empty, so it is reloaded from PlayerPrefs to
        // find which image files to delete.
        if (!Application.isPlaying) {
            houseAdInfos.Clear();
            ReadCachedHouseAds();
        }

        foreach (HouseAdInfo hai in houseAdInfos) {
            string path = GetCachedImagePath(hai.imageFilename);
            if (path == null) continue;
            System.IO.File.Delete(path);
            Debug.Log("Deleting promotion image at " + path);
        }
        houseAdInfos.Clear();
        PlayerPrefs.DeleteKey(PREFS_HOUSE_AD_CACHED);
        Debug.Log("Clear cached house ads successfully.");
    }

    /// <summary>
    /// Resolves the local cache path of an image, or null if it falls outside the persistent data folder.
    /// </summary>
    private static string GetCachedImagePath(string imageFilename) {
        try {
            string basePath = Path.GetFullPath(Application.persistentDataPath);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, imageFilename));
            // The trailing separator stops a sibling folder, e.g. ".../data2" against base
            // ".../data", from passing the prefix test. Filenames that resolve outside the base
            // give null, so no file is read, written or deleted there.
            string basePrefix = basePath.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(basePrefix, System.StringComparison.Ordinal) ? fullPath : null;
        }
        catch (System.Exception) {
            // GetFullPath throws on invalid path characters; those are treated like a path outside
            // the base.
            return null;
        }
    }
	
	#endregion cached ad info
	
	#region shown
	
    void ReadShownHouseAdIds() {
		shownHouseAdIds = new List<int>(PlayerPrefsX.GetIntArray(PREFS_SHOWN_HOUSE_AD_IDS));
	}
  
    void WriteShownHouseAdIds() {
        PlayerPrefsX.SetIntArray(PREFS_SHOWN_HOUSE_AD_IDS, shownHouseAdIds.ToArray());
	}

    /// <summary>
    /// Clears the shown house ad ids. To be used in debug mode.
    /// </summary>
    [ContextMenu("ClearShownHouseAdIds")]
    void ClearShownHouseAdIds() {
        shownHouseAdIds.Clear();
        PlayerPrefs.DeleteKey(PREFS_SHOWN_HOUSE_AD_IDS);
        Debug.Log("Clear shown house ad IDs successfully.");
    }

    #endregion
    
	IEnumerator GetHouseAdsInfoCoroutine() { 
		// The timestamp makes each URL distinct per second, so an HTTP cache does not return an
		// earlier list.
		string getURL=ServerSettings.DOMAIN+"gethouseads?t="+System.DateTime.Now.ToString("yyyy-MM-dd-HH:mm:ss");
        if (debugMode) Debug.Log(@"HouseAdsManager:GetHouseAdsInfo - getting " + getURL);
        WWW houseAdsGet = new WWW(getURL);
    	
		yield return houseAdsGet;

        if (houseAdsGet.error != null) {
			Debug.LogWarning("GetHouseAdsInfo Error: "+houseAdsGet.error);
			// On a network error the cached list is used, so a popup can still appear offline. Its
			// textures were all read in Awake.
			isAllTexturesLoaded = true;
			StartCoroutine(ShowHouseAdCoroutine(GetFirstValidHouseAd()));
			yield break;
		}

		Hashtable ht=ServerHelper.GetHashtable(houseAdsGet.text);
		if (ServerHelper.ValidateReturnParam(ht, "GetHouseAdsInfo")) {
            #region valid
            Hashtable[] houseAdHtArray = ServerHelper.GetOrderedHashtableArray(ht);
            if (houseAdHtArray.Length > 0) {
                List<HouseAdInfo> serverHouseAdInfos = new List<HouseAdInfo>();
                foreach (Hashtable h in houseAdHtArray) {
                    HouseAdInfo hai = new HouseAdInfo(h);

                    // Skips ads for this app itself and ads with no store link.
                    if (hai.appName == myAppName) continue;
                    if (hai.isUrlEmpty) continue;

                    serverHouseAdInfos.Add(hai);
                }

                PreloadHouseAd(serverHouseAdInfos);
            }
            else {
                // An empty server list removes cached images, entries and shown IDs, so the next
                // non-empty list starts from scratch.
                ClearCachedHouseAds();
                ClearShownHouseAdIds();
            }
			#endregion
		} 
	}

	
	/// <summary>
	/// Sends post request regarding the house ad promotion.
	/// </summary>
    /// <param name="houseAdId">HouseAds Id.</param>
    /// <param name="isOKClicked">Whether OK was clicked.</param>
    public void PostHouseAdsClicked(int houseAdId, bool isOKClicked = true) {
        StartCoroutine(PostHouseAdsClickedCoroutine(houseAdId, isOKClicked));
    }

	IEnumerator PostHouseAdsClickedCoroutine(int houseAdId, bool isOKClicked=true) {
        string postURL = string.Format(@"{0}posthouseadclicked?house_ads_id={1}&ok_clicked={2}&t={3}", ServerSettings.DOMAIN, houseAdId, isOKClicked ? "1" : "0", System.DateTime.Now.ToString("yyyy-MM-dd-HH:mm:ss"));
        if (debugMode) Debug.Log(@"HouseAdsManager:GetHouseAdsInfo - posting " + postURL);
        WWW houseAdsPost = new WWW(postURL);

        yield return houseAdsPost;

        if (houseAdsPost.error != null) {
			Debug.LogWarning("PostHouseAdsClicked Error: "+houseAdsPost.error);
		}

        this.isPostClickedReturned = true;
	}
	
	/// <summary>
	/// Preload the server ad info and its respective textures.
    /// Will destroy itself when all textures and adinfos is loaded.
	/// This method includes debug support.
	/// </summary>
	void PreloadHouseAd(List<HouseAdInfo> newHouseAdInfos) {
        if (debugMode) Debug.Log("HouseAdsManager:PreloadHouseAd - newHouseAdInfos.Count=" + newHouseAdInfos.Count);
		
		// The merge must run first: texture loading and ad selection both read houseAdInfos, which
		// it replaces.
		UpdateHouseAdInfos(newHouseAdInfos);
		
		StartCoroutine(PreloadTexturesCoroutine());
        StartCoroutine(ShowHouseAdCoroutine(GetFirstValidHouseAd()));

	}
	
	/// <summary>
	/// Updates the house ad infos. Delete redundant ones in persistent data.
    /// AdIds will not collides with duplicate house ads from webserver.
	/// </summary>
    void UpdateHouseAdInfos(List<HouseAdInfo> newHouseAdInfos) {
        List<int> houseAdIds = new List<int>();
        Dictionary<int, HouseAdInfo> nhaiDict = new Dictionary<int, HouseAdInfo>();
        foreach (HouseAdInfo nhai in newHouseAdInfos) {
            houseAdIds.Add(nhai.id);
            // A duplicate ID in the server list makes Dictionary.Add throw ArgumentException.
            nhaiDict.Add(nhai.id, nhai);
        }

        foreach (HouseAdInfo hai in houseAdInfos) {
            if (!houseAdIds.Contains(hai.id)) {
                string path = GetCachedImagePath(hai.imageFilename);
                if (path != null) File.Delete(path);
            }
            else {
                // Ads still on the server keep their launch count and clicked flag. Dropped ads
                // lose their cached image.
                nhaiDict[hai.id].Sync(hai);
            }
        }

        houseAdInfos = newHouseAdInfos;

        WriteCachedHouseAds();
    }

    /// <summary>
    /// Preload house ad textures.
    /// </summary>
    IEnumerator PreloadTexturesCoroutine() {
        for (int i = 0, imax = houseAdInfos.Count; i < imax; ++i) {

            HouseAdInfo hai = houseAdInfos[i];
            string fileFullPath = GetCachedImagePath(hai.imageFilename);
            if (fileFullPath == null || !File.Exists(fileFullPath)) {
                string imageUrl = ServerSettings.DOMAIN + DIR_SERVER_HOUSE_ADS + hai.imageFilename;
                WWW www = new WWW(imageUrl);
                if (debugMode) Debug.Log(string.Format("Downloading {0}", imageUrl));

                yield return www;
                // A failed download is neither cached nor shown; the next launch tries again.
                if (www.error != null) continue;

                if (fileFullPath != null) {
                    // The download is saved as PNG whatever its source format. With a null path
                    // the image is kept in memory only.
                    File.WriteAllBytes(fileFullPath, www.texture.EncodeToPNG());
                    if (debugMode) Debug.Log(string.Format("Saving to {0}", fileFullPath));
                }

                hai.SetTexture(www.texture);
            }
            else {
                Texture2D tex = new Texture2D(hai.width, hai.height, TextureFormat.RGB24, false);
                try {
                    if (debugMode) Debug.Log(string.Format("Reading {0}", fileFullPath));
                    byte[] bytes = File.ReadAllBytes(fileFullPath);
                    tex.LoadImage(bytes);
                }
                catch { tex = null; }

                hai.SetTexture(tex);
            }
        }
        
		this.isAllTexturesLoaded=true;
	}

    #region ShowHouseAd

    private HouseAdInfo GetFirstValidHouseAd() {
        // When no ad has ever been shown, the first ad is picked regardless of its repeat counter.
        if (shownHouseAdIds.Count == 0 && houseAdInfos.Count > 0) return houseAdInfos[0];

        foreach (HouseAdInfo hai in houseAdInfos) {
            if (hai.isOneOff) {
                if (!shownHouseAdIds.Contains(hai.id)) return hai;
            }
            else {
                // Example: with a repeat count of 3, showing sets the counter to 1 (reset, then
                // AddHouseAdsWaited). Two launches without it raise it to 3, so the ad returns
                // every third launch. A clicked repeat ad is never picked again.
                if (hai.isRepeatCanShow && !hai.isClicked) return hai;
            }
        }
        return null;
    }

    /// <summary>
    /// Shows the house ad once its texture is loaded. Assume server house ad info is fetched and stored.
    /// </summary>
    IEnumerator ShowHouseAdCoroutine(HouseAdInfo hai) {
        if (debugMode) Debug.Log(string.Format("HouseAdsManager:ShowHouseAdCoroutine({0})", hai));
        
        while (hai != null && hai.texture == null && !isAllTexturesLoaded) yield return null;
        if (hai == null || hai.texture == null) {
            // A launch with no ad, or with one whose image could not be had, still counts toward
            // every ad's counter.
            AddHouseAdsWaited();
            DoShowComplete();
            yield break;
        }

        DoShowHouseAd(hai);
    }

    void DoShowHouseAd(HouseAdInfo hai) {
        // Reset before the shared increment, so the shown ad ends this launch at 1.
        hai.numLaunchesWaited = 0;
        shownHouseAdIds.Add(hai.id);
        WriteShownHouseAdIds();
        AddHouseAdsWaited();

        uiHouseAd.UpdateHouseAd(hai);
    }

    /// <summary>
    /// To be called when done.
    /// </summary>
    void AddHouseAdsWaited() {
        for (int i = 0, imax = houseAdInfos.Count; i < imax; ++i) {
            houseAdInfos[i].numLaunchesWaited++;
        }

        WriteCachedHouseAds();
    }

    public void DoShowComplete() {
        if (debugMode) Debug.Log("HouseAdsManager:DoShowComplete()");

        // The object is destroyed only after both flags are set; otherwise it checks again every
        // second.
        if (isAllTexturesLoaded && isPostClickedReturned) {
           DestroyObject(gameObject); 
        }
        else {
            StartCoroutine(WaitToDestroyCoroutine());
        }
    }

    IEnumerator WaitToDestroyCoroutine() {
        yield return new WaitForSeconds(1);
        DoShowComplete();
    }

    #endregion
}
