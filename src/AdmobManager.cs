/*
 * Shows an AdMob banner at the bottom of the screen through a lazily created shared instance. Its
 * first access builds the banner and starts loading it, and Show and Hide then toggle that one
 * banner view.
 */
using UnityEngine;

public class AdmobManager {
	//-------------------------------------------------------------------
	private static AdmobManager m_instance;
	private float AD_RATE		= 1.0f;
	private string AD_UNIT_ID = "YOUR_ADMOB_BANNER_UNIT_ID";
	private string AD_UNIT_ID_GL = "YOUR_ADMOB_BANNER_UNIT_ID_GLOBAL";

	private GoogleMobileAds.Api.BannerView m_bannerView;
	public AdmobManager(){}

	public static AdmobManager Instance{
		get{
			if (m_instance == null){
				m_instance = new AdmobManager ();
				// Init runs only once, here, so every caller shares one banner view.
				m_instance.Init ();
			}
			return m_instance;
		}
	}

	private void Init(){
		Debug.Log ("AdmobManager Init : global=" + false );

		// Create a banner at the bottom of the screen.
		m_bannerView = new GoogleMobileAds.Api.BannerView(AD_UNIT_ID, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);
		// Create an empty ad request.

		// Load the banner with the request.
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		m_bannerView.LoadAd(request);
	}

	public void Show(){
		if (m_bannerView != null) {
			// Random.Range with floats includes both ends, so with AD_RATE at 1.0 every roll
			// passes. The banner is then shown on each call, while a rate of 0.3 would show it
			// about three times in ten.
			float result = UnityEngine.Random.Range (0.0f, 1.0f);
			if (result <= AD_RATE) {
				m_bannerView.Show ();
			}
		}
	}

	public void Hide(){
		if (m_bannerView != null) {
			m_bannerView.Hide ();
		}
	}
}
