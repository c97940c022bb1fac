/*
 * Holds one promoted app's record, built either from a server Hashtable or from the pipe-joined
 * string that playerPrefString writes for the local cache. The launch counter and clicked flag
 * carry per-device state, and Sync copies them onto fresh server records.
 */
using UnityEngine;
using System.Collections;

public class HouseAdInfo {
	public int id;
	public string appName;
	public string imageFilename; 
	public string url;
	public int numLaunchesRepeat;
	public int width;
	public int height;
	public int numLaunchesWaited;
	public bool isClicked;
	public Texture2D texture;
	
	public HouseAdInfo(Hashtable ht) {
		id=int.Parse(string.Empty+ht["id"]);
		appName=string.Empty+ht["app_name"];
		// Any orientation other than Portrait, including the landscape variants, picks the
		// landscape image.
		imageFilename=(Screen.orientation==ScreenOrientation.Portrait)?string.Empty+ht["image_portrait"]:string.Empty+ht["image_landscape"];
		url=string.Empty+ht["url_android"];
		numLaunchesRepeat=int.Parse(string.Empty+ht["num_launches_repeat"]);
		// Default size until SetTexture replaces it with the loaded texture's dimensions.
		width=100;
		height=100;
		numLaunchesWaited=0;
		isClicked=false;
		texture=null;
	}
	
		/// <summary>
		/// Field order must match playerPrefString, since the fields are split on '|'.
		/// </summary>
		public HouseAdInfo(string data) {
		string[] splits=data.Split('|');
		id=int.Parse(splits[0]);
		appName=splits[1];
		imageFilename=splits[2];
		url=splits[3];
		numLaunchesRepeat=int.Parse(splits[4]);
		width=int.Parse(splits[5]);
		height=int.Parse(splits[6]);
		numLaunchesWaited=int.Parse(splits[7]);
		// An eight-field record reads as not clicked.
		isClicked=(splits.Length>8)?splits[8]=="1":false;
		texture=null;
	}
	
	/// <summary>
	/// A repeat count of zero or below means the ad is shown once per id.
	/// </summary>
	public bool isOneOff {
		get { return numLaunchesRepeat<=0; }
	}
	
	/// <summary>
	/// With numLaunchesRepeat 3, the ad becomes eligible once numLaunchesWaited reaches 3.
	/// </summary>
	public bool isRepeatCanShow {
		get { return numLaunchesWaited>=numLaunchesRepeat; }
	}
	
	public bool isUrlEmpty {
        get { return string.IsNullOrEmpty(url); }
	}
	
	public void SetTexture(Texture2D tex) {
		texture=tex;
		if (tex!=null) {
            width = texture.width;
            height = texture.height;
        }
	}
	
	/// <summary>
	/// Only launch state is copied; server-provided fields are kept.
	/// </summary>
	public void Sync(HouseAdInfo hai) {
		this.numLaunchesWaited=hai.numLaunchesWaited;
		this.isClicked=hai.isClicked;
	}
	
	public string playerPrefString {
		get { return id+"|"+appName+"|"+imageFilename+"|"+url+"|"+numLaunchesRepeat+"|"+width+"|"+height+"|"+numLaunchesWaited+"|"+((isClicked)?"1":"0"); }
	}
	
	public override string ToString ()
	{
		return string.Format ("[HouseAdsInfo: id={0}, title={1}, imageFilename={2}, url={3}, numLaunchesRepeat={4}, width={5}, height={6}, numLaunchesWaited={7}, isClicked={8}]", id, appName, imageFilename, url, numLaunchesRepeat, width, height, numLaunchesWaited, isClicked);
	}
}
