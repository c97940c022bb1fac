/*
 * Popup that shows an ad's texture and freezes game time while visible. Either button hides it,
 * reports the choice to the manager, and signals completion.
 */
using UnityEngine;

public class UIHouseAd : MonoBehaviour {

    public HouseAdsManager houseAdsManager;

    public Transform noButtonTF;

    public UITexture imageTexture;

    private HouseAdInfo houseAdInfo;

	public void OnNoButtonClick() {
		Toggle(false);
        houseAdsManager.PostHouseAdsClicked(houseAdInfo.id, false);
        houseAdsManager.DoShowComplete();
	}

	public void OnYesButtonClick() {
		Application.OpenURL(houseAdInfo.url);
		Toggle(false);
        houseAdsManager.PostHouseAdsClicked(houseAdInfo.id, true);
		houseAdsManager.DoShowComplete();
		
		// Persisting the clicked flag keeps repeat ads from being chosen again.
		houseAdInfo.isClicked=true;  
		houseAdsManager.WriteCachedHouseAds();
	}
	
	void Toggle(bool isShown=true) {
		this.gameObject.SetActive(isShown);
		Time.timeScale=(isShown)?0:1; 
	}
	
	public void UpdateHouseAd(HouseAdInfo hai) {
		Toggle(true);
		this.houseAdInfo=hai;
        imageTexture.mainTexture = houseAdInfo.texture;
	}
}
