/*
 * Central singleton manager: on start it creates or loads a stored ID and reports a startup app
 * view to analytics, then on request sets up banner, rectangle and interstitial ads and the
 * rewarded video SDK. Ad SDK callbacks arrive by method name through MessageObjName and reload the
 * matching ad when one fails or closes. It also configures the reward portal and receives its
 * SendMessage callbacks, hiding the banner while the portal is open and restoring ads when it
 * closes. RewardType decides what a completed rewarded video credits.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 共通クラス
/// シングルトンパターン
/// </summary>
public class CmnMng : MonoBehaviour ,VAMPUnitySDK.IVAMPListener, VAMPUnitySDK.IVAMPAdvancedListener {

	public static CmnMng mng;
	/// <summary>
	/// makeUUIDmock saves whatever this holds after Functions.makeUUID runs; later starts read it
	/// back from the setUUIDmock key.
	/// </summary>
	public static string UUID = "";
	public static Vector3 tapPoint = new Vector3();
	public static Collider2D collider2d;
	public static bool clickFlag = false;
	public static bool processFlag = false;//最優先処理キャンセルするフラグ

	public CGoogleAnalytics ga;
	public static int InstWaitCnt = 3;
	public static int InstCnt;

	/// <summary>
	/// RedPointVideo credits the video mission, RedPointDouble reports the result to the portal
	/// page, and any other value credits nothing.
	/// </summary>
	public static string RewardType;

	public RedPointSDK RedPointSdk;
	public RedPointMng redpointMng;
	public GameObject RedPointModal;

	void OnEnable(){
		mng = this;
	}

	/// <summary>
	/// Waits 0.1 s, then either creates and saves the ID or loads it; both paths end in exactly one
	/// Analytics call.
	/// </summary>
	IEnumerator Start () {
		yield return new WaitForSeconds(0.1f);

		if(!PlayerPrefs.HasKey("setUUIDmock")){			
			makeUUIDmock();
		}else{
			UUID = PlayerPrefs.GetString("setUUIDmock");
			this.Analytics();
		}
	}
	/** UUIDに相当するものをランダムな文字列で作る */
	void makeUUIDmock (){
		Functions.makeUUID();
		PlayerPrefs.SetString("setUUIDmock",UUID);
		PlayerPrefs.Save();
		this.Analytics();
	}
	/** ゲームをスタートしたのをアナリティクスで解析 */
	public void Analytics()
	{
		// Device stays PC unless the platform is Android or iPhone, and iPhone becomes iPad when
		// the model contains iPad; e.g. an Android build 1.2 reports もふもふキャッチ_Android_1.2.
		string Device = "PC";
		if (Application.platform == RuntimePlatform.Android){
			Device = "Android";
		}else if (Application.platform == RuntimePlatform.IPhonePlayer){
			Device = "iPhone";
			if(SystemInfo.deviceModel.Contains("iPad")){
				Device = "iPad";
			}
		}
		string nameValue = "もふもふキャッチ_" + Device + "_" + Application.version;
		ga.appversion = Application.version;
		ga.appname = nameValue;
		// A session is opened, one startup app view is tracked, and the session is closed again.
		ga.analytics.TrackSession(true);
		ga.analytics.TrackAppview(nameValue + " | StartUp");
		ga.analytics.TrackSession(false);
	}

	void Update () {

		if (Application.platform == RuntimePlatform.Android)
		{
			// On Android the back key arrives as Escape and quits the app.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
	}

	private void OnApplicationQuit()
	{
		// On quit the image file at DataMng.imagePath is deleted and all three ad units are shut
		// down.
		FileInfo fileInfo = new FileInfo(DataMng.imagePath);
		fileInfo.Delete();
        
		ADGUnitySDK_BN.finishADG();
        ADGUnitySDK_RC.finishADG();
        ADGUnitySDK_IS.finishInterADG();
	}

	/** 激アドの初期化 */
	public void AdInit(){
		// Adgen runs as a coroutine started by name, so VampInit and topMng.Init start before it
		// finishes waiting for the interstitial SDK.
		StartCoroutine("Adgen");
		VampInit();
		UiMng.mng.topMng.Init();
	}
	/** 激アドの初期化内部処理 */
	IEnumerator Adgen() {
		float scrnWidth = 0;
		float scrnHeight = 0;
		// Screen size in layout units: halved on iPad, otherwise divided by UiMng.scrnMag.
		if(SystemInfo.deviceModel.Contains("iPad")){           //iPad
			scrnWidth = Screen.width / 2;
			scrnHeight = Screen.height / 2;
		}else{
			scrnWidth = Screen.width / UiMng.scrnMag;
			scrnHeight = Screen.height / UiMng.scrnMag;
		}
		float MagValue;
		if(SystemInfo.deviceModel.Contains("iPad")){           //iPad
			MagValue = 2f;
		}else{
			// MagValue scales the 320-wide banner to the layout width; e.g. width 375 gives
			// 1.171875, so the iOS banner is 375×58, while iPad fixes it at 2 for 640×100.
			MagValue = scrnWidth / 320;
		}


        ADGUnitySDK_BN.AndroidLocationID = "YOUR_ADG_BANNER_ANDROID_LOCATION_ID";
        ADGUnitySDK_BN.IOSLocationID = "YOUR_ADG_BANNER_IOS_LOCATION_ID";
		// Android uses the SP ad type at scale 1; iOS uses FREE sizing with the computed scale and
		// size.
		if (Application.platform == RuntimePlatform.Android){
            ADGUnitySDK_BN.AdType = "SP";
            ADGUnitySDK_BN.Scale = 1;
		}else if (Application.platform == RuntimePlatform.IPhonePlayer){
			ADGUnitySDK_BN.AdType = "FREE";
            ADGUnitySDK_BN.Scale = MagValue;
            ADGUnitySDK_BN.Width = (int)(320 * MagValue);
            ADGUnitySDK_BN.Height = (int)(50 * MagValue);
            ADGUnitySDK_BN.IsIOSEasyPosition = true;
            // With a safe area the iOS banner is placed by hand; e.g. height 812, banner 58 and
            // addBot 68 give Y 720, and on iPadNo 8 X centres a 640 width.
            if(UiMng.safeArea){
                ADGUnitySDK_BN.IsIOSEasyPosition = false;
				ADGUnitySDK_BN.X = 0;
                ADGUnitySDK_BN.Y = scrnHeight - ADGUnitySDK_BN.Height - (UiMng.addBot / 2);
				if(SystemInfo.deviceModel.Contains("iPad") && UiMng.iPadNo == 8){
                    ADGUnitySDK_BN.Width = (int)(320 * MagValue);
					ADGUnitySDK_BN.X = (scrnWidth - 640) / 2;
				}
			}
		}
        ADGUnitySDK_BN.IsExpandFrame = true;
        ADGUnitySDK_BN.Hidden = false;
        ADGUnitySDK_BN.Horizontal = "CENTER";
        ADGUnitySDK_BN.Vertical = "BOTTOM";
        // Ad callbacks are sent to this object by its name.
        ADGUnitySDK_BN.MessageObjName = name;
        ADGUnitySDK_BN.initADG();



        // The rectangle unit starts hidden at scale 1; with a safe area Android sets the last
        // margin value to UiMng.addBot, and iOS centres a 300×250 frame, e.g. width 375 gives X
        // 37.5.
        ADGUnitySDK_RC.AndroidLocationID = "YOUR_ADG_RECT_ANDROID_LOCATION_ID";
        ADGUnitySDK_RC.IOSLocationID = "YOUR_ADG_RECT_IOS_LOCATION_ID";
        ADGUnitySDK_RC.AdType = "RECT";
        ADGUnitySDK_RC.Scale = 1;
        if (Application.platform == RuntimePlatform.Android){
            if(UiMng.safeArea){
                ADGUnitySDK_RC.Margin = new int[] {0, 0, 0, UiMng.addBot};
            }
		}else if (Application.platform == RuntimePlatform.IPhonePlayer){
            ADGUnitySDK_RC.IsIOSEasyPosition = true;
            if(UiMng.safeArea){
                ADGUnitySDK_RC.IsIOSEasyPosition = false;
                ADGUnitySDK_RC.X = (scrnWidth - 300) / 2;
                ADGUnitySDK_RC.Y = scrnHeight - 250 - (UiMng.addBot / 2);
		    }
		}
        ADGUnitySDK_RC.Horizontal = "CENTER";
        ADGUnitySDK_RC.Vertical = "BOTTOM";
        ADGUnitySDK_RC.IsExpandFrame = false;
        ADGUnitySDK_RC.Hidden = true;
		ADGUnitySDK_RC.MessageObjName = name;
        ADGUnitySDK_RC.initADG();


        
        ADGUnitySDK_IS.AndroidInterLocationID = "YOUR_ADG_INTERSTITIAL_ANDROID_LOCATION_ID";
        ADGUnitySDK_IS.IOSInterLocationID = "YOUR_ADG_INTERSTITIAL_IOS_LOCATION_ID";
        ADGUnitySDK_IS.BackgroundType = 0;
        ADGUnitySDK_IS.CloseButtonType = 1;
        ADGUnitySDK_IS.Span = 100;
        ADGUnitySDK_IS.IsPercentage = true;
        ADGUnitySDK_IS.IsPreventAccidentClick = false;
        ADGUnitySDK_IS.IsInterstitialFullScreen = true;
		ADGUnitySDK_IS.MessageObjName = name;
        ADGUnitySDK_IS.initInterADG();


		// Polls once per frame until the interstitial SDK accepts calls, then preloads the first
		// interstitial.
		while (true) {
			if (ADGUnitySDK_IS.canCallADG()) {
				break;
			}
			yield return null;
		}
        ADGUnitySDK_IS.loadInterADG();
	}
	/** 広告を受け取った場合のイベント */
	void ADGReceiveAd(string msg){
		Debug.Log("ADGReceiveAd: "+msg);
	}
	/** 通信エラー */
	void ADGFailedToReceiveAd(string msg){
		// The failed unit is found by searching the message for location IDs, checked in the order
		// banner, rectangle, interstitial, and only the first match is reloaded; a message
		// matching none is just logged.
		Debug.Log("ADGFailedToReceiveAd msg: "+msg);
        if (msg.IndexOf(ADGUnitySDK_BN.IOSLocationID) != -1 || msg.IndexOf(ADGUnitySDK_BN.AndroidLocationID) != -1)
        {
            ADGUnitySDK_BN.loadADG();
        }
        else if (msg.IndexOf(ADGUnitySDK_RC.AndroidLocationID) != -1 || msg.IndexOf(ADGUnitySDK_RC.IOSLocationID) != -1)
        {
            ADGUnitySDK_RC.loadADG();
        }
        else if (msg.IndexOf(ADGUnitySDK_IS.AndroidInterLocationID) != -1 || msg.IndexOf(ADGUnitySDK_IS.IOSInterLocationID) != -1)
        {
			ADGUnitySDK_IS.loadInterADG();
		}
	}
	/** エラー */
    void ADGExceedErrorLimit(string msg)
    {
		Debug.Log(msg);
    }
	/** エラー */
	void ADGNeedConnection(string msg){
		Debug.Log(msg);
	}
	/** 広告を受け取れなかった場合 */
	void ADGReceiveFiller(string msg) {
		Debug.Log("ADGFailedToReceiveAd msg: " + msg);
        // Same reload routing as ADGFailedToReceiveAd.
        if (msg.IndexOf(ADGUnitySDK_BN.IOSLocationID) != -1 || msg.IndexOf(ADGUnitySDK_BN.AndroidLocationID) != -1)
        {
            ADGUnitySDK_BN.loadADG();
        }
        else if (msg.IndexOf(ADGUnitySDK_RC.AndroidLocationID) != -1 || msg.IndexOf(ADGUnitySDK_RC.IOSLocationID) != -1)
        {
            ADGUnitySDK_RC.loadADG();
        }
        else if (msg.IndexOf(ADGUnitySDK_IS.AndroidInterLocationID) != -1 || msg.IndexOf(ADGUnitySDK_IS.IOSInterLocationID) != -1)
        {
			ADGUnitySDK_IS.loadInterADG();
		}
	}
	/** インターステシャルの広告が閉じられた場合 */
	void ADGInterstitialClose(string msg) {
		Debug.Log(msg);
        // A closed interstitial is reloaded so the next showInterADG has one ready.
        if (msg.IndexOf(ADGUnitySDK_IS.AndroidInterLocationID) != -1 || msg.IndexOf(ADGUnitySDK_IS.IOSInterLocationID) != -1)
        {
			ADGUnitySDK_IS.loadInterADG();
		}
	}

	public void VampInit(){
        // This object is registered for both listener interfaces before the first load starts.
        VAMPUnitySDK.initialize("YOUR_VAMP_PLACEMENT_ID");
        VAMPUnitySDK.setVAMPListener(this);
        VAMPUnitySDK.setAdvancedListener(this);
        VAMPUnitySDK.load();
	}

    /** バンプの広告データの読み込みが完了した場合 */
	public void VAMPDidReceive(string placementId, string adnwName)
	{
		Debug.LogFormat("[VAMPUnitySDK] VAMPDidReceive: {0} {1}", placementId, adnwName);

		// Marks a video as ready, which the portal's next login URL reports.
		RedPointSDK.rewardVideoFlag = true;
	}

    /** 広告データの読み込みに失敗した場合 */
	public void VAMPDidFailToLoad(VAMPUnitySDK.VAMPError error, string placementId)
	{
		// Failed loads, and failed shows below, retry at once with no delay.
		Debug.LogFormat("[VAMPUnitySDK] VAMPDidFailToLoad: {0} {1}", error, placementId);
		// 広告取得失敗
		VAMPUnitySDK.load ();
	}

    /** 広告が再生できなかった場合 */
	public void VAMPDidFailToShow(VAMPUnitySDK.VAMPError error, string placementId)
	{
		Debug.LogFormat("[VAMPUnitySDK] VAMPDidFailToShow: {0} {1}", error, placementId);
		VAMPUnitySDK.load ();
	}

    /** 広告の再生が完了した場合 */
	public void VAMPDidComplete(string placementId, string adnwName)
	{
		Debug.LogFormat("[VAMPUnitySDK] VAMPDidComplete: {0} {1}", placementId, adnwName);
		//処理重いのでこっちでロード
		RedPointSDK.rewardVideoFlag = false;
        VAMPUnitySDK.load();
	
		// The reward is granted only on completion, after the flag is cleared and the next load
		// has started.
		GetReward();
	}

	/** 広告を閉じた場合 */
	public void VAMPDidClose(string placementId, string adnwName)
	{
		Debug.LogFormat("[VAMPUnitySDK] VAMPDidClose: {0} {1}", placementId, adnwName);

		// Reloads on close only if no ad is ready, since completion has already started a load.
		if (!VAMPUnitySDK.isReady()){
            VAMPUnitySDK.load();
		}    
	}
	
    /** データ有効期限が切れた際 */
	public void VAMPDidExpired(string placementId)
	{
		Debug.LogFormat("[VAMPUnitySDK] VAMPDidExpired: {0}", placementId);
		// データの有効期限が切れるので再度読み込む
        VAMPUnitySDK.load();
	}

    /** プリフェッチ実行時 */
	public void VAMPLoadStart(string placementId, string adnwName)
	{
		Debug.LogFormat("[VAMPUnitySDK] VAMPLoadStart: {0} {1}", placementId, adnwName);
	}
    /** プリフェッチ結果 */
	public void VAMPLoadResult(string placementId, bool success, string adnwName, string message)
	{
		Debug.LogFormat("[VAMPUnitySDK] VAMPLoadResult: {0} {1} {2} {3}", placementId, success, adnwName, message);
	}


	public void GetReward()
    {
		// RedPointVideo counts one action for MissionSecret[1]; RedPointDouble reports success to
		// the open portal page.
		if(RewardType == "RedPointVideo"){
         	RedPointSDK.mng.postActionData(RedPointSDK.MissionSecret[1], 1);
		}else if(RewardType == "RedPointDouble"){
			RedPointSdk.videoResult(true);		
		}
    }

	public void RedPointInit(){
		// Secrets and CallbackScript must be set before Initialize, which may fetch mission state
		// at once; the order of the adds matters because index 1 is the video mission.
		RedPointSDK.AppSecret = "YOUR_REDPOINT_APP_SECRET";
		RedPointSDK.MissionSecret.Add("YOUR_REDPOINT_MISSION_SECRET_1");
		RedPointSDK.MissionSecret.Add("YOUR_REDPOINT_MISSION_SECRET_2");
		RedPointSDK.MissionSecret.Add("YOUR_REDPOINT_MISSION_SECRET_3");

		RedPointSDK.CallbackScript = this;
		RedPointSdk.Initialize();

		UiMng.mng.startMng.RedPointBtn.SetActive(true);

	}

	/** RedPointのコールバック */
	private void RPPortalOpen()
	{
		// The banner is hidden for as long as the portal is open.
		ADGUnitySDK_BN.hideADG();
	}
	private void RPLoginComplete()
	{
		redpointMng.ObjectControl();
	}
	private void RPMissionComplete(string missionSecret)
	{
		// Only the video mission at index 1 refreshes the portal UI objects.
		if(missionSecret == RedPointSDK.MissionSecret[1]){
			redpointMng.ObjectControl();
		}
	}
	private void RPPlayVideo()
	{
		// RewardType is set before showing so VAMPDidComplete sends the result back through
		// videoResult.
		CmnMng.RewardType = "RedPointDouble";
        VAMPUnitySDK.show();
	}
	private void RPCloseComplete()
	{
		// On close the UI objects refresh, an interstitial is shown and the banner comes back.
		redpointMng.ObjectControl();
		ADGUnitySDK_IS.showInterADG();
		ADGUnitySDK_BN.showADG();
	}
}
