/*
 * Wraps Google Play Games sign-in and achievements in a lazily created singleton. Authenticate
 * makes PlayGamesPlatform the active Social platform and signs in the local user. Its callback
 * runs once whether sign-in succeeds, fails or throws, and only success sets IsGPSLogin.
 * Achievement and SignOut cast Social.Active to PlayGamesPlatform, so Authenticate must have
 * activated it first.
 */
using UnityEngine;
using SocialPlatforms = UnityEngine.SocialPlatforms;

//---------------------------
//	google play
//---------------------------
public class GooglePlayManager {

	//成功通知用
	public delegate void onAchievementDone(bool result);
	public delegate void onAuthenticateDone();
	public delegate void onSignOutDone(bool result);

	static GooglePlayManager m_instance;

	bool m_isGPSLogin = false;
	bool m_isInit = false;

	/// <summary>
	/// Slot 0 is empty so achievement numbers 1 to 12 match their positions; Achievement reads from
	/// this array.
	/// </summary>
	public string[] ACHIEVEMENT_IDS = new string[] {
		string.Empty,
		"ACHIEVEMENT_ID_01",
		"ACHIEVEMENT_ID_02",
		"ACHIEVEMENT_ID_03",
		"ACHIEVEMENT_ID_04",
		"ACHIEVEMENT_ID_05",
		"ACHIEVEMENT_ID_06",
		"ACHIEVEMENT_ID_07",
		"ACHIEVEMENT_ID_08",
		"ACHIEVEMENT_ID_09",
		"ACHIEVEMENT_ID_10",
		"ACHIEVEMENT_ID_11",
		"ACHIEVEMENT_ID_12"
	};

	public string[] ACHIEVEMENT_IDS_GL = new string[] {
		string.Empty,
		"ACHIEVEMENT_ID_GL_01",
		"ACHIEVEMENT_ID_GL_02",
		"ACHIEVEMENT_ID_GL_03",
		"ACHIEVEMENT_ID_GL_04",
		"ACHIEVEMENT_ID_GL_05",
		"ACHIEVEMENT_ID_GL_06",
		"ACHIEVEMENT_ID_GL_07",
		"ACHIEVEMENT_ID_GL_08",
		"ACHIEVEMENT_ID_GL_09",
		"ACHIEVEMENT_ID_GL_10",
		"ACHIEVEMENT_ID_GL_11",
		"ACHIEVEMENT_ID_GL_12"
	};

	private GooglePlayManager ()
	{
	}

	//---------------------------------------------
	//	シングルトン
	//---------------------------------------------
	public static GooglePlayManager Instance {
		get {
			if(m_instance == null) {
				m_instance = new GooglePlayManager();
			}
			return m_instance;
		}
	}

	public void Authenticate(onAuthenticateDone callback)
	{
		// Set before anything is tried, so IsInit is true even when activation throws.
		m_isInit = true;

		//実機では動かない模様
		try {
			
			GooglePlayGames.PlayGamesPlatform.Instance.GetHashCode();
			GooglePlayGames.PlayGamesPlatform.Activate();

			Social.localUser.Authenticate((bool success) => {
				Debug.Log("PlayGamesPlatform login: " + success);
				if(success) {
					m_isGPSLogin = true;
					callback();
				} else {
					callback();
				}
			} );

		} catch {
			callback();
		}
	}

	public void Achievement(int index, onAchievementDone callback)
	{
		var achievementId = ACHIEVEMENT_IDS[index];
		// iOSの場合は変数ACHIEVEMENT_IDS要素0を空白にしておく
		((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement(achievementId, 100, (success) => {
			Debug.Log ("IncrementAchievement : " + achievementId + " result=" + success);
			if(success) {
				if(callback != null) {
					callback(true);
				}
			} else {
				if(callback != null) {
					callback(false);
				}
			}
		} );
	}

	public void SignOut()
	{
		//ログアウト次第OSがまともなページに戻してくれる
		m_isGPSLogin = false;
		((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
	}

	//---------------------------------------------
	//	Get//Set
	//---------------------------------------------
	public bool IsGPSLogin {
		get { return m_isGPSLogin; }
		set { m_isGPSLogin = value; }
	}

	public bool IsInit {
		get { return m_isInit; }
		set { m_isInit = value; }
	}
}
