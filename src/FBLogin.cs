/*
 * Checks network reachability by pinging a fixed address, then initializes the Facebook SDK, logs
 * the user in, fetches the profile with up to 100 friends, and downloads the profile picture.
 * Update polls the pending ping each frame, but only while no GameManagerScript instance exists. A
 * finished ping leads into the SDK path; the third timeout shows the connection popup. The login
 * chain runs through SDK callbacks in a fixed order: LoginCallback, AuthCallback, OnLoggedIn,
 * APICallback, then the picture lookup and download. Results go to SocialManager, and one retries
 * counter limits repeated profile and picture requests.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.UI;

public class FBLogin : MonoBehaviour
{
	private bool loggedFromMap = false;
    static Dictionary<string, string> profile;
    static List<Object> friends;

    /// <summary>
    /// Set by the first Awake; a later FBLogin leaves it pointing at the first one.
    /// </summary>
    static FBLogin instance = null;
    public static FBLogin Instance { get { return instance; } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Ping the IP address of Google's public DNS server
        ping = new Ping("8.8.8.8");
        pingStartTime = Time.time;
    }

    void Start()
    {
    }

    /// <summary>
    /// Restarts the reachability check with a fresh ping and a cleared failure count, so the popup
    /// again needs three timeouts; Update handles the new ping on its next frame.
    /// </summary>
    public void LoginFB()
    {
        ping = new Ping("8.8.8.8");
        pingStartTime = Time.time;

        pingCount = 0;
    }

    private float pingStartTime;
    private int pingCount;
    /// <summary>
    /// Seconds a ping may stay unfinished before Update counts it as a failure.
    /// </summary>
    private float waitingTime = 2f;
    private Ping ping;
    // Failed profile or picture requests tried again, up to MaxRetries.
    private int retries;
    private const int MaxRetries = 3;
    /// <summary>
    /// A finished or timed-out ping is handled exactly once, because the ping is then set to null;
    /// otherwise it is kept and checked again next frame. Example: a ping started at 10.0 s and
    /// still not done at 12.1 s leads to InternetIsNotAvailable.
    /// </summary>
    void Update()
    {
        if (GameManagerScript.Instance == null && ping != null)
        {
            bool completedPing = true;

            if (ping.isDone)
            {
                InternetAvailable();
            }
            else if (Time.time - pingStartTime >= waitingTime)
            {
                InternetIsNotAvailable();
            }
            else
            {
                completedPing = false;
            }
            
            if(completedPing)
            {
                ping = null;
            }
        }
    }

    /// <summary>
    /// Logs in at once when the SDK is already initialized; otherwise it initializes the SDK, and
    /// SetInit continues when that completes.
    /// </summary>
    void InternetAvailable()
    {
        if (FB.IsInitialized)
        {
            Login();
        }
        else if (GameManagerScript.Instance == null)
        {
            FB.Init(this.SetInit, this.OnHideUnity);
        }
    }
    /// <summary>
    /// Each timeout raises pingCount. The first and second timeouts schedule TryToPing after 1.5 s.
    /// The third shows the connection popup and hides the Facebook button, and no further ping is
    /// made.
    /// </summary>
    void InternetIsNotAvailable()
    {
        pingCount++;

        if(pingCount == 3)
        {
            PopupManager.Instance.ShowPopup(PopupManager.POPUP_CONNECTION);
            TipManager.Instance.HideTips();
            UIStartManager.Instance.fbBtn.gameObject.SetActive(false);
            return;
        }

        Invoke("TryToPing", 1.5f);
        print("NOT AVAILABLE");
    }

    /// <summary>
    /// Called by name through Invoke; Update handles this ping, sent to a second address, just like
    /// the first one.
    /// </summary>
    void TryToPing()
    {
        ping = new Ping("8.8.4.4");
        pingStartTime = Time.time;
    }

    /// <summary>
    /// With no existing session, only the tip is hidden; no login prompt is opened here.
    /// </summary>
    void SetInit()
    {
        enabled = true; // "enabled" is a property inherited from MonoBehaviour

        if (FB.IsLoggedIn)
        {
            FBUtil.Log("Already logged in");
            OnLoggedIn();
        }
        else
        {
            TipManager.Instance.HideTips();
            Debug.Log("Not logged in");
        }
    }

    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void Login()
    {
        TipManager.Instance.ShowTip();
        var perms = new List<string>() { "email", "user_friends", "public_profile" };
        FB.LogInWithReadPermissions(perms, this.LoginCallback);
    }

	public void LoginFromMap()
	{
		loggedFromMap = true;
		Login ();
	}

    public void Logout()
    {
        FB.LogOut();
    }

    /// <summary>
    /// Publishing permissions are requested only when the read-permission login left the user
    /// logged in; a cancelled or failed login just hides the tip.
    /// </summary>
    void LoginCallback(ILoginResult result)
    {
        FBUtil.Log("LoginCallback");

        if (FB.IsLoggedIn)
        {
            var perms = new List<string>() { "publish_actions" };
            FB.LogInWithPublishPermissions(perms, this.AuthCallback);
        }
        else
        {
            TipManager.Instance.HideTips();
        }
    }

    /// <summary>
    /// Moves on to the profile request whatever the publish-permission result holds.
    /// </summary>
    void AuthCallback(ILoginResult result)
    {
        OnLoggedIn();
    }

    // This should only be called if the user is logged in
    void OnLoggedIn()
    {
        retries = 0;
        Debug.Log("Logged in. ID: " + AccessToken.CurrentAccessToken.UserId);

        // Request player info
        FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, this.APICallback);
    }

    void APICallback(IGraphResult result)
    {
        FBUtil.Log("ApiCallback");
        // retries++ < MaxRetries compares before incrementing, so the request is repeated after
        // errors seen with retries at 0, 1 and 2, and the fourth error hides the tip.
        if (result.Error != null)
        {
            FBUtil.LogError(result.Error);
            // Let's try again a few times, then hide the loader
            if (retries++ < MaxRetries)
                FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, this.APICallback);
            else
                TipManager.Instance.HideTips();
            return;
        }

        // Profile data reaches SocialManager before retries is reset, so the picture steps get
        // their own three tries.
        SocialManager.Instance.SetParameters(result);

        // Load user profile picture
        retries = 0;
        LoadPictureAPI(FBUtil.GetPictureURL("me", 128, 128), MyPictureCallback);
    }

    delegate void LoadPictureCallback(Texture texture);

    /// <summary>
    /// Asks the Graph API for picture metadata, reads its data.url entry, stores it in
    /// SocialManager and starts the download. A Graph error is logged and the chain ends there
    /// without reaching the callback.
    /// </summary>
    void LoadPictureAPI(string url, LoadPictureCallback callback)
    {
        FB.API(url, HttpMethod.GET, result =>
        {
            if (result.Error != null)
            {
                FBUtil.LogError(result.Error);
                return;
            }

            var dict = result.ResultDictionary["data"] as IDictionary;
            string photoUrl = (string)dict["url"];
            print(photoUrl);

            SocialManager.Instance.userPictureURL = photoUrl;

            StartCoroutine(LoadPictureEnumerator(photoUrl, callback));

            return;
        }
        );
    }

    /// <summary>
    /// Waits for the download, then passes the texture to the singleton's MyPictureCallback, or
    /// null when the download failed so that method can retry.
    /// </summary>
    IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.error != null)
        {
            Debug.Log("Loading image error: " + www.error);
        }

        Instance.MyPictureCallback(www.error == null ? www.texture : null);
    }
    /// <summary>
    /// A null texture triggers a new lookup with the square type and zero size. Retries are counted
    /// from the reset in APICallback, so after three retries the picture is given up without
    /// notice.
    /// </summary>
    public void MyPictureCallback(Texture texture)
    {
        FBUtil.Log("MyPictureCallback");
        if (texture == null)
        {
            // Let's try again a few times
            if (retries++ < MaxRetries)
                LoadPictureAPI(FBUtil.GetPictureURL("me", 0, 0, "square"), MyPictureCallback);
            return;
        }

        SocialManager.Instance.SetUserPicture(texture);
    }
}
