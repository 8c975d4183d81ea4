/*
 * Wraps the AdColony plugin for rewarded (V4VC) video. A lazily created shared instance configures
 * the SDK with an app ID and a single zone, both picked by device language. Later calls check
 * availability and show a video in that same zone. Init should run first, so that the zone those
 * calls name is the one passed to Configure.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a zone ID together with its zone type, both set by the constructor.
/// </summary>
public class ADCVideoZone
{
    public ADCVideoZoneType zoneType;
    public string zoneId = string.Empty;

    // コンストラクタ
    public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
    {
        zoneId          = newZoneId;
        zoneType        = newVideoZoneType;
    }
}

public class AdColonyManager
{
    //-------------------------------------------------------------------
    private const string    ADCOLONY_STORE         = "version:1.0,store:google";
    private const string    ADCOLONY_APPID_JP      = "YOUR_ADCOLONY_APP_ID_JP";
    private const string    ADCOLONY_ZONEID_JP     = "YOUR_ADCOLONY_ZONE_ID_JP";
    private const string    ADCOLONY_APPID         = "YOUR_ADCOLONY_APP_ID";
    private const string    ADCOLONY_ZONEID        = "YOUR_ADCOLONY_ZONE_ID";

    private static AdColonyManager m_instance;
    public AdColonyManager()
    {
    }

    public static AdColonyManager Instance
    {
        get
        {
            // Created on first access; every later call returns the same object.
            if (m_instance == null)
            {
                m_instance = new AdColonyManager();
            }

            return m_instance;
        }
    }

    public void Init()
    {
        string appID  = ADCOLONY_APPID;
        string zoneID = ADCOLONY_ZONEID;
        
        // Japanese-language devices get the JP app and zone, and every other language falls back
        // to the default pair. PlayAVideo and IsV4VCAvailable repeat this same check, so they name
        // the zone configured here.
        if ( Application.systemLanguage == SystemLanguage.Japanese )
        {
            appID  = ADCOLONY_APPID_JP;
            zoneID = ADCOLONY_ZONEID_JP;
        }
        
        AdColony.Configure( ADCOLONY_STORE, appID, new string[] { zoneID } );
    }

    public bool PlayAVideo()
    {
        string zoneID = ADCOLONY_ZONEID;
        
        if ( Application.systemLanguage == SystemLanguage.Japanese )
        {
            zoneID = ADCOLONY_ZONEID_JP;
        }
        
        // The zone chosen here is passed to the overload below, which does the availability check
        // and the showing.
        return PlayAVideo( zoneID );
    }
    
    public bool IsV4VCAvailable()
    {
        string zoneID = ADCOLONY_ZONEID;
        
        if ( Application.systemLanguage == SystemLanguage.Japanese )
        {
            zoneID = ADCOLONY_ZONEID_JP;
        }
        
        return AdColony.IsV4VCAvailable( zoneID );
    }

    public bool PlayAVideo( string zoneID )
    {
        // 動画視聴可能なら
        if ( AdColony.IsV4VCAvailable( zoneID ) == false )
        {
            Debug.Log( "Video Not Available : " + zoneID );
            return false;
        }

        Debug.Log( "Play V4VC Video : " + zoneID) ;

        AdColony.ShowV4VC(false, zoneID );
        // True means the show call was made, not that the video was watched to the end.
        return true;
    }
}
