/*
 * Runs the game client's main loop as one Unity component that other code reaches through
 * Engine.Main. It loads localized text and the additive interface scenes, opens a WebSocket to the
 * game server, and starts a new attempt after the connection drops. Each received frame names a
 * message type and carries JSON, and that type picks a handler that updates the shared Account,
 * the interface canvas and the characters, pets and items in the loaded room. Outgoing requests go
 * through SendClass, which numbers each frame with a counter that the server's security key
 * message sets. Room changes unload the old room scene, load the new one, register the player with
 * the server and respawn the player's character, while coroutines regenerate HP and energy and
 * animate the zoom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cursor = UnityEngine.Cursor;
using Image = UnityEngine.UI.Image;

/// <summary>
/// Holds all client state in one instance. Start stores it in Main, which GetAccount and
/// GetMyPlayername read, so those calls need Start to have run first.
/// </summary>
public class Engine : MonoBehaviour
{
    /// <summary>
    /// Set in Start. GetAccount reads it without a null check, while GetMyPlayername checks it.
    /// </summary>
    public static Engine Main;

    private const string SOCKET_SYSTEM_USED_WEBSOCKETSHARP = "socketSharp"; // websocket
    private const string SOCKET_SYSTEM_USED_NATIVEWEBSOCKET = "nativeWebSocket"; // websocket
    private const string SOCKET_SYSTEM_USED_UNITYWEBSOCKET = "unityWebSocket"; // websocket
    private const string currentSocketSystemUsed = SOCKET_SYSTEM_USED_WEBSOCKETSHARP; // This is the one you choose


    /// <summary>
    /// IsZoomEnabled gates only the mouse-wheel zoom in Update. SetGameAreaZoomPixelsPerUnit clamps
    /// every request between MIN and MAX, but on screens wider than 1024 pixels it replaces the
    /// minimum with a value based on the width.
    /// </summary>
    public bool IsZoomEnabled = true;
    public float MAX_ZOOM_PIXELS_PER_UNIT = 200f;
    public float MIN_ZOOM_PIXELS_PER_UNIT = 100f;
    /// <summary>
    /// RealZoomPixelsPerUnit keeps the last non-temporary zoom, so
    /// ResetRealGameAreaZoomPixelsPerUnit can go back to it after a temporary zoom. The temporary
    /// zoom is stored in TemporaryZoomPixelsPerUnit.
    /// </summary>
    public float RealZoomPixelsPerUnit = 100f;
    public float TemporaryZoomPixelsPerUnit = 100f;
    public GameObject canvasLoading;


    /// <summary>
    /// Handles to running coroutines. Each method that starts one of these stops the previous
    /// handle first, so at most one coroutine of each kind runs at a time.
    /// </summary>
    Coroutine CIERegenEnergy, CIERegenHP, CGoToRoom, CIESetChestAvailable;
    /// <summary>
    /// Set while IEHighLightButtonLogin is animating, so repeated guest refusals do not stack
    /// bounces on the login button.
    /// </summary>
    private bool _isAnimatingLoginButton;

    /// <summary>
    /// The current zoom animation. SetGameAreaZoomPixelsPerUnit stops it before starting another,
    /// so two animations never add their steps to the camera at once.
    /// </summary>
    public Coroutine coIEZoomAnimation;


    private float lastDist;
    private float touchDist;
    /// <summary>
    /// The screen size seen last frame. Awake fills it, so Update calls onResizeWindow only after a
    /// real change in width or height.
    /// </summary>
    private Vector2 resolution;

    /// <summary>
    /// Static and shared by all callers. SendSocket00 and SendClass send on it, DisconnectSocket
    /// closes it and sets it to null, and the receive loop ends once it is null.
    /// </summary>
    private static WebSocket websocketSharpClient;
    /// <summary>
    /// Built again by handleSocketStringMessage for every received frame, and read by
    /// CheckTypeAction.
    /// </summary>
    private Dictionary<Type, Action<object>> typeTests;
    /// <summary>
    /// Outgoing message counter. STCSendSecurityKey sets it to the server's InitialKey, and
    /// SendClass increments it before every frame, so after a key of 41 the next frame carries 42.
    /// </summary>
    private int socketKey;
    private int SID;
    /// <summary>
    /// Replaced on each STCSendWorldPlayersCounter, just before the world map panel is refreshed.
    /// </summary>
    public List<SkMapPlayersCounter> mapPlayersCounters;
    public string jwt;
    public bool isCursorHitEnabled;
    public static bool mustNotTryAutoLoginAnymore;
    public const string HEAVEN_MAP_NAME = "Map_0_3";
    private bool isNotAbleToConnect;
    /// <summary>
    /// The local copy of the player's state. The login message fills it, and later messages and the
    /// regen timers keep changing it.
    /// </summary>
    private Account account = new Account();

    /// <summary>
    /// Detects window resizes by comparing the screen with the stored size every frame, then
    /// applies any mouse-wheel zoom.
    /// </summary>
    void Update()
    {
        if ((this.resolution.x != (float)Screen.width) || (this.resolution.y != (float)Screen.height))
        {
            onResizeWindow();
            this.resolution.x = (float)Screen.width;
            this.resolution.y = (float)Screen.height;
        }

        // Wheel zoom runs only while zoom is enabled and CanvasInterface.IsUserPointerOverUI()
        // returns true.
        if (this.IsZoomEnabled && CanvasInterface.IsUserPointerOverUI())
        {
            // Both branches use the same formula, and the sign of the axis picks the direction. An
            // axis value of 0.1 gives 25 × 0.1 × 10 = +25 pixels per unit and −0.1 gives −25; the
            // setter then clamps the result and animates to it.
            if (Input.GetAxis("Mouse ScrollWheel") > 0 /* forward */)
            {
                SetGameAreaZoomPixelsPerUnit(GetGameAreaZoomPixelsPerUnit() + 25f * Input.GetAxis("Mouse ScrollWheel") * 10,
                    false, false);
            }

            if (Input.GetAxis("Mouse ScrollWheel") < 0 /* back */)
            {
                SetGameAreaZoomPixelsPerUnit(GetGameAreaZoomPixelsPerUnit() + 25f * Input.GetAxis("Mouse ScrollWheel") * 10,
                    false, false);
            }
        }
    }

    public void PlayGeneralSound(AudioClip audioClip)
    {
        // The effect volume is applied before each one-shot, so a volume change in
        // RessourcesManager takes effect on the next sound. This needs an AudioSource on the same
        // object.
        this.GetComponent<AudioSource>().volume = RessourcesManager.Main.VolumeEffect;
        this.GetComponent<AudioSource>().PlayOneShot(audioClip);
    }

    // When the client open the game:
    void Start()
    {
        // Main is set first because the coroutines and socket handlers started below reach the
        // engine through it.
        Main = this;

        CanvasLoading.Instance.SetText("Loading Tweens...");

        DG.Tweening.DOTween.Init();

        // Reserves room for 200 tweeners and 10 sequences up front.
        DG.Tweening.DOTween.SetTweensCapacity(200,10);
        
        Application.targetFrameRate = 60;
        
        CanvasLoading.Instance.SetText("Starting Engine...");

        Debug.Log(GetClientLanguage());

        // The boot steps that must wait for frames or for loading run in IStart.
        StartCoroutine(IStart());
    }

    public void FocusGameView()
    {
        // Clears the EventSystem selection, so no UI element is left focused.
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Returns null until the login message has set account.playername. Because of this,
    /// IsMyPlayername(null) returns true before login.
    /// </summary>
    public static string GetMyPlayername()
    {
        if (Main != null && Main.account != null && Main.account.playername != null)
        {
            return Main.account.playername;
        }
        else
        {
            return null;
        }
    }

    public static bool IsMyPlayername(string playername)
    {
        return playername == GetMyPlayername();
    }

    /**
     *   Zoom (Start)
     */
    public float GetGameAreaZoomPixelsPerUnit()
    {
        // Reads the live value from the PixelPerfectCamera on the main camera. During an animation
        // this can differ from the target stored in RealZoomPixelsPerUnit.
        return Camera.main.gameObject.GetComponent<PixelPerfectCamera>()
            .assetsPixelsPerUnit;
    }

    public void ResetRealGameAreaZoomPixelsPerUnit()
    {
        SetGameAreaZoomPixelsPerUnit(RealZoomPixelsPerUnit, false, false);
    }

    /// <summary>
    /// Clamps the request, records it as real or temporary, then applies it at once or animates
    /// from the camera's current value. At width 2560 the minimum becomes 150, so a request of 120
    /// is stored and animated as 150. At width 800 the MIN_ZOOM_PIXELS_PER_UNIT field is used.
    /// </summary>
    public void SetGameAreaZoomPixelsPerUnit(float assetsPixelsPerUnit, bool IsTemporary = false, bool IsInstant = false)
    {
        var tMAX_ZOOM_PIXELS_PER_UNIT = this.MAX_ZOOM_PIXELS_PER_UNIT;
        var tMIN_ZOOM_PIXELS_PER_UNIT = this.MIN_ZOOM_PIXELS_PER_UNIT;
        // Minimum by screen width: above 1024 it is 100, and above 1920 it is 150. The innermost
        // branch, above 2880, keeps 150.
        if (Screen.width > 1024f)
        {
            tMIN_ZOOM_PIXELS_PER_UNIT = 100f;
            if (Screen.width > 1920f)
            {
                tMIN_ZOOM_PIXELS_PER_UNIT = 150f;
                if (Screen.width > 2880f)
                {
                    tMIN_ZOOM_PIXELS_PER_UNIT = 150f;
                }
            }
        }

        if (assetsPixelsPerUnit > tMAX_ZOOM_PIXELS_PER_UNIT)

        {
            assetsPixelsPerUnit = tMAX_ZOOM_PIXELS_PER_UNIT;
        }

        if (assetsPixelsPerUnit < tMIN_ZOOM_PIXELS_PER_UNIT)
        {
            assetsPixelsPerUnit = tMIN_ZOOM_PIXELS_PER_UNIT;
        }

        if (IsTemporary)
        {
            TemporaryZoomPixelsPerUnit = assetsPixelsPerUnit;
        }
        else
        {
            RealZoomPixelsPerUnit = assetsPixelsPerUnit;
        }

        // An instant change sets the camera value and recomputes its field of view in one step.
        // Otherwise any running animation is stopped first, so the new one starts from the
        // camera's present value.
        if (IsInstant)
        {
            Camera.main.gameObject.GetComponent<PixelPerfectCamera>().assetsPixelsPerUnit = assetsPixelsPerUnit;
            Camera.main.gameObject.GetComponent<PixelPerfectCamera>().adjustCameraFOV();
        }
        else
        {
            if (this.coIEZoomAnimation != null)
            {
                StopCoroutine(this.coIEZoomAnimation);
            }

            this.coIEZoomAnimation = StartCoroutine(this.IEZoomAnimation(this.GetGameAreaZoomPixelsPerUnit(), assetsPixelsPerUnit));
        }
    }

    /// <summary>
    /// Moves the camera in 5 equal steps, one per fixed update. Going from 100 to 150, each step
    /// adds (150 − 100) / 5 = 10, giving 110, 120, 130, 140 and 150. Each step adds to the camera's
    /// current value, so the end point matches the target only if nothing else changes the zoom in
    /// between.
    /// </summary>
    private IEnumerator IEZoomAnimation(float from, float to)
    {
        var totalIteration = 5;

        var valuePerIteration = (to - from) / totalIteration;

        for (int i = 0; i < totalIteration; i++)
        {
            yield return new WaitForFixedUpdate();

            Camera.main.gameObject.GetComponent<PixelPerfectCamera>().assetsPixelsPerUnit =
                this.GetGameAreaZoomPixelsPerUnit() + valuePerIteration;
            Camera.main.gameObject.GetComponent<PixelPerfectCamera>().adjustCameraFOV();
        }
    }

    /**
     *   Zoom (End)
     */


    void Awake()
    {
        // Recording the start size here keeps the first Update from seeing a change. IStart calls
        // onResizeWindow itself once the scenes are loaded.
        resolution = new Vector2(Screen.width, Screen.height);
    }

    /// <summary>
    /// Picks the game zoom and the interface scale from the screen width. Width 1600 gives zoom 125
    /// and scale 1.2. Width 2560 gives zoom 150 and scale 1.4. Width 1000 leaves the zoom as it was
    /// and sets scale 1.
    /// </summary>
    public void onResizeWindow()
    {
        Debug.Log("DebugStep5122121 Screen.width");
        Debug.Log(Screen.width);
        if (Screen.width > 1920)
        {
            SetGameAreaZoomPixelsPerUnit(150, false, false);
        }
        else if (Screen.width > 1024)
        {
            SetGameAreaZoomPixelsPerUnit(125, false, false);
        }

        // Reset to 1 before the width checks, so shrinking the window lowers the scale again.
        CanvasInterface.Instance.gameObject.GetComponent<CanvasScaler>().scaleFactor = 1f;

        if (Screen.width > 1080)
        {
            CanvasInterface.Instance.gameObject.GetComponent<CanvasScaler>().scaleFactor = 1.2f;
        }

        if (Screen.width > 1920)
        {
            CanvasInterface.Instance.gameObject.GetComponent<CanvasScaler>().scaleFactor = 1.4f;
        }
    }


    private SystemLanguage GetClientLanguage()
    {
        return Application.systemLanguage;
    }

    /// <summary>
    /// Boot sequence: loads the localized text and waits until it is ready, sets up notifications,
    /// then loads the interface and atmosphere scenes additively. It then sizes the view and starts
    /// the first connection.
    /// </summary>
    private IEnumerator IStart()
    {
        SystemLanguage systemLanguage = this.GetClientLanguage();

        CanvasLoading.Instance.SetText($"Loading Language ({systemLanguage})...");

        // French and Portuguese clients get their own file, and every other language gets English.
        // GetLanguageString uses the same mapping.
        switch (systemLanguage)
        {
            case SystemLanguage.French:
                LocalizationManager.instance.LoadLocalizedText("localizedText_fr.json");
                break;
            case SystemLanguage.Portuguese:
                LocalizationManager.instance.LoadLocalizedText("localizedText_pt.json");
                break;
            default:
                LocalizationManager.instance.LoadLocalizedText("localizedText_en.json");
                break;
        }

        CanvasLoading.Instance.SetText($"Loading Localization Manager...");

        // Polls once per frame until LocalizationManager reports ready, so the localized text is
        // loaded before the later steps run.
        while (!LocalizationManager.instance.GetIsReady())
        {
            yield return null;
        }
        
        GetComponent<AndroidCustomNotificationsManager>().SetupAllNotifications();

        CanvasLoading.Instance.SetText($"Loading Canvas...");

        while (CanvasLoading.Instance == null) {
            yield return null;
        }

        Debug.Log("Missing translations: " + Translate.GetMissingTranslations());

        /*
         * Load scenes (UI and AtmosphereMapLayer)
         */
        SceneManager.LoadScene("#InterfaceComputer", LoadSceneMode.Additive);
        // An end-of-frame wait, one second, and another end-of-frame wait separate the two
        // additive scene loads.
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(1.0f);
        yield return new WaitForEndOfFrame();

        SceneManager.LoadScene("#AtmosphereMapLayer", LoadSceneMode.Additive);

        onResizeWindow();


        CanvasLoading.Instance.SetText($"Initial Connection...");
        // Starts the socket coroutine. From here on, the coroutine starts later attempts itself.
        this.RestartConnectionWebSocketSharp();
    }

    private string GetServerUrl()
    {
        string ip;

        if (this.reconnectTime == 0)
        {
            ip = CommonSettings.EXTERNAL_ADRESS;
        }
        else
        {
            ip = CommonSettings.EXTERNAL_ADRESS_2;
        }

        var URL = "wss://" + ip + ":" + CommonSettings.SOCKET_SERVER_PORT.ToString() + "/MonstiaSocketService";
        Debug.Log("Env is " + CommonSettings.ENV + " - IP server: " + ip);
        return URL;
    }

    public int GetSocketUID()
    {
        return this.SID;
    }


    /// <summary>
    /// Throws a NullReferenceException if called before Start has set Main.
    /// </summary>
    public static Account GetAccount()
    {
        return Main.account;
    }
    /*
     *
     *   SOCKETS
     *
     */

    public bool MyRemoteCertificateValidationCallback(System.Object sender,
        X509Certificate certificate,
        X509Chain chain,
        SslPolicyErrors sslPolicyErrors)
    {
        Debug.Log("DebugStep6 ");

        Debug.Log("DebugStep6 MyRemoteCertificateValidationCallback");

        // Accepts the server certificate only when SslPolicyErrors is None. The socket coroutine
        // installs this callback globally on ServicePointManager.
        return sslPolicyErrors == SslPolicyErrors.None;
    }


    /// <summary>
    /// The language code sent in CTSSendClientInfo: "fr", "pt", or otherwise "en", matching the
    /// localization file picked in IStart.
    /// </summary>
    public string GetLanguageString()
    {
        string currentLang = "en";
        if (GetClientLanguage() == SystemLanguage.French)
        {
            currentLang = "fr";
        }
        else if (GetClientLanguage() == SystemLanguage.Portuguese)
        {
            currentLang = "pt";
        }

        return currentLang;
    }

    public string GetNetworkInterfacesMacAddresses()
    {
        return "";
    }

    /// <summary>
    /// The frame rate from the last frame alone. A deltaTime of 0.25 s gives 4, which HasGameLowFPS
    /// counts as low (5 or less). Time.deltaTime follows Time.timeScale;
    /// GetCurrentFPSUnscaledDeltaTime uses the unscaled time instead.
    /// </summary>
    public static float GetCurrentFPS()
    {
        return 1 / Time.deltaTime;
    }

    public static bool HasGameLowFPS()
    {
        if (GetCurrentFPS() <= 5) return true;
        return false;
    }

    public static bool HasGameGoodFPS()
    {
        return !HasGameLowFPS();
    }

    public static float GetAverageFPSSinceGameStart()
    {
        // The average since start: frames rendered divided by seconds elapsed, so 1800 frames in
        // 60 s gives 30.
        return Time.frameCount / Time.time;
    }

    public static float GetCurrentFPSUnscaledDeltaTime()
    {
        // teste si jeu a des lags au lancement ..
        return 1 / Time.unscaledDeltaTime;
    }


    /**
     *
     *   Sockets WebSocketSharp client START
     *
     */
    private int reconnectTime;
    /// <summary>
    /// One connection attempt. It updates the loading text, picks the address, replaces any old
    /// client, connects, then polls for frames about every millisecond until the loop is stopped or
    /// an error appears. On exit it disconnects and, if retries are still allowed, starts a new
    /// attempt after 2 seconds.
    /// </summary>
    private IEnumerator ISocketClientWebSocketSharp()
    {
        if (this.reconnectTime == 0)
        {
            CanvasLoading.Instance.SetText($"Connection...");
        }
        else
        {
            CanvasLoading.Instance.SetText($"Trying to connect... (" + this.reconnectTime.ToString() + ")");
        }

        // Trace: the first call has 0, stays 0, uses address 1, then ++ makes it 1. The next call
        // shows "(1)", 1 % 2 = 1, uses address 2, and ++ makes it 2. The call after that shows
        // "(2)", 2 % 2 = 0, and uses address 1 again. The number in the text is read before this
        // reduction.
        this.reconnectTime %= 2;

        // These ServicePointManager values are static settings for the whole process, not tied to
        // this client.
        System.Net.ServicePointManager.ServerCertificateValidationCallback =
            new System.Net.Security.RemoteCertificateValidationCallback(this.MyRemoteCertificateValidationCallback);

        // Needed?
        System.Net.ServicePointManager.Expect100Continue = true;
        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;


        // Closes and clears any previous client before a new one is made, so the static field only
        // ever holds one client.
        this.DisconnectSocket();


        var URL = this.GetServerUrl();

        websocketSharpClient = new WebSocket(new Uri(URL));


        Log.show("Try to connect to " + URL, EnumLogLevel.MAIN_FUNCTION);

        // Counted before connecting, so even a failed attempt moves the next call to the other
        // address.
        this.reconnectTime++;

        // Wait for socket to connect
        yield return StartCoroutine(websocketSharpClient.Connect());

        // The outer loop ends when isWaitingForSocketIncoming turns false, when DisconnectSocket
        // sets the client to null, or at the first error.
        while (this.isWaitingForSocketIncoming)
        {
            if (websocketSharpClient == null)
            {
                this.isWaitingForSocketIncoming = false; // socket has been destroyed from the code, break the loop..
                break;
            }


            string reply;

            // Drains every queued frame before yielding, until RecvString returns null. The
            // null-conditional also ends the loop if a handler set the client to null in the
            // middle of draining.
            while ((reply = websocketSharpClient?.RecvString()) != null)
            {
                this.handleSocketStringMessage(reply);
            }

            // Errors are matched by their exact text. A failed connect stops without reloading. A
            // lost or closed connection, or any other error, loads the #Reload scene. All three
            // cases leave the loop.
            if (websocketSharpClient != null && websocketSharpClient.error != null)
            {
                if (websocketSharpClient.error == "An exception has occurred while connecting.")
                {
                    Debug.LogWarning("Can't connect to server, server maybe unavailable: " + websocketSharpClient.error);
                    this.isNotAbleToConnect = true;
                    break;
                }
                else if (websocketSharpClient.error == "A WebSocket connection isn't established." || websocketSharpClient.error == "The WebSocket connection has already been closed.")
                {
                    Debug.LogWarning("Not connected to server anymore: " + websocketSharpClient.error);
                    this.isNotAbleToConnect = true;
                    SceneManager.LoadScene("#Reload");
                    break;
                }
                else
                {
                    Debug.LogError("Error: " + websocketSharpClient.error);
                    SceneManager.LoadScene("#Reload");
                    break;
                }
            }

            // A realtime wait, so polling goes on even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.001f);
        }

        if (CanvasLoading.Instance != null)
        {
            CanvasLoading.Instance.Show("", false);
            CanvasLoading.Instance.SetText($"Trying to reconnect...");
        }


        if (!this.isNotAbleToConnect && !this.isNotAbleToConnect)
        {
            Debug.Log("DisconnectSocket(); because isWaitingForSocketIncoming got stopped from the code.");
            this.DisconnectSocket();
        }

        // Only the old-version check clears this flag. Otherwise every exit from the loop leads to
        // a new attempt 2 seconds later through RestartConnectionWebSocketSharp, which starts a
        // new coroutine instead of looping here.
        if (this.isAllowedToRetryConnection)
        {
            yield return new WaitForSeconds(2);
            this.RestartConnectionWebSocketSharp(); // We let's say we always try to reconnect
        }
    }

    /// <summary>
    /// Decodes one frame of the form TypeName|||json and runs the handler for that type. For
    /// "STCAddXP|||{...}", it resolves STCAddXP, fills an instance with JsonUtility.FromJson and
    /// calls that type's entry in typeTests. Only the part after the first separator is parsed, so
    /// any text after a second separator is dropped.
    /// </summary>
    private void handleSocketStringMessage(string reply)
    {
        if (reply == null) return;

        Log.show("RECV: " + reply, EnumLogLevel.DATA_RECEIVED);
        var explode = reply.Split(new string[] { "|||" }, StringSplitOptions.None);
        // A frame without the separator, or whose name does not resolve, is logged and skipped so
        // the socket coroutine goes on with the next frames.
        var type = explode.Length > 1 ? System.Type.GetType(explode[0], false) : null;
        if (type == null)
        {
            Debug.LogWarning("Unknown message: " + reply);
            return;
        }
        // JsonUtility fills the serializable fields of the resolved type. JSON keys with no
        // matching field are ignored.
        var obj = JsonUtility.FromJson(explode[1], type);
        // The handler table is built again for every frame, each entry a closure over this engine.
        // CheckTypeAction reads the copy built here.
        typeTests = new Dictionary<Type, Action<object>>()
        {
            {
                typeof(STCSendSecurityKey), (object sObj) =>
                {
                    // The first message of a session. It checks the client version, then stores
                    // the key and socket id, sets the server time, atmosphere, quests and NPC
                    // data, and answers with the client info. The reply goes through SendClass, so
                    // it carries the key just stored plus one.
                    var myObj = (STCSendSecurityKey)sObj;

                    // When the client is too old, retries stop, the old-version scene loads and
                    // nothing more is sent on the closed socket.
                    if (CommonSettings.VERSION < myObj.MinimumRequiredClientVersion)
                    {
                        isAllowedToRetryConnection = false;
                        isWaitingForSocketIncoming = false;
                        this.DisconnectSocket();
                        SceneManager.LoadScene("#OldVersion", LoadSceneMode.Single);
                        return;
                    }

                    this.socketKey = myObj.InitialKey;
                    this.SID = myObj.SID;

                    TimeServer.SetTimeServer(myObj.TimestampServer);
                    AtmosphereBox.SetGlobalAtmosphere(myObj.Atmosphere);
                    QuestsManager.SetQuests(myObj.Quests);

                    GameManager.SetNPCS(myObj.Npcs);

                    Engine.Main.SendClass(new CTSSendClientInfo()
                    {
                        ClientVersion = CommonSettings.VERSION,
                        MacAddressList = this.GetNetworkInterfacesMacAddresses(),
                        ClientLanguage = this.GetLanguageString(),
                        OperatingSystem = SystemInfo.operatingSystem,
                    });
                }
            },
            {
                typeof(STCSendLoginInfo), (object sObj) =>
                {
                    // This case will be triggered at the lauching of the game

                    string jwtToken = null;

                    if (jwtToken != null && mustNotTryAutoLoginAnymore == false)
                    {
                        Main.jwt = jwtToken;
                        Main.SendClass(new CTSLoginFromJWT()
                        {
                            Jwt = this.jwt
                        });

                        mustNotTryAutoLoginAnymore = true;
                        return;
                    }

                    // Fills the shared Account from the login payload and refreshes the interface.
                    // It then starts the regen timers and enters the last room at the saved
                    // position. IGoToRoom builds the player's character from the account fields
                    // set here.
                    var myObj = (STCSendLoginInfo)sObj;

                    var myUser = myObj.User;

                    Debug.Log(myUser.Username);
                    Debug.Log(myUser.Wardrobe);
                    account.playername = myUser.Username;
                    account.gender = myUser.Gender;
                    account.money = myUser.Money;
                    account.techtron = myUser.Techtron;
                    account.role = myUser.Role;
                    account.ColorEventTeam = myUser.TeamColor;
                    account.XP = myUser.XP;
                    account.HP = myUser.HP;
                    account.Energy = myUser.Energy;
                    account.IsPVPMode = myUser.IsPVPMode;
                    account.PremiumType = myUser.PremiumType;
                    account.SkinConfig = myUser.SkinConfig;
                    account.Wardrobe = myUser.Wardrobe;
                    account.StacksInventory = myObj.Inventory;
                    account.ItemsInventory = myObj.ItemsInventory;
                    account.SetQuestsProgress(myObj.QuestsProgress);
                    account.Level = myUser.Level;
                    account.NextLevelXP = myUser.NextLevelXP;
                    account.PreviousLevelXP = myUser.PreviousLevelXP;

                    Debug.Log(sObj);
                    Debug.Log("Username got:" + account.playername);

                    CanvasLoading.Instance.Show(account.playername);
                    CanvasInterface.Instance.AddXPAndRefreshLabels(account.XP);
                    CanvasInterface.Instance.SetTechtron(account.techtron);
                    CanvasInterface.Instance.SetModeRole(account.role);

                    CanvasInterface.Instance.AddCanalMessage(string.Format(Translate.Get("Welcome to you <b>{0}</b> !"), account.playername), EnumCanalMessageType.INFO_GAME);

                    CanvasInterface.Instance.RefreshInventory();

                    CanvasInterface.Instance.RefreshGameEventInfoContainer(myObj.NextGameEventSettings);

                    Debug.Log("room got:" + myUser.LastRoom);

                    // StartTimers stops any previous pair of loops, so a second login message does
                    // not double the regeneration.
                    this.StartTimers();
                    this.GoToRoom(myUser.LastRoom, myUser.LastX, myUser.LastY);
                    CanvasInterface.Instance.Refresh();
                }
            },
            {
                typeof(STCSendRoomMessage), (object sObj) =>
                {
                    var myObj = (STCSendRoomMessage)sObj;
                    var myCharacter = CharacterContainer.Find(myObj.Username);
                    if (myCharacter)
                    {
                        CanvasInterface.Instance.AddCanalMessage("<color=" + myCharacter.GetColorUsername() + "><b>" +
                                                                 EscapeRichText(myObj.Username) + "</b></color>: " + EscapeRichText(myObj.Message),
                            EnumCanalMessageType.ROOM);
                        // A received message clears the typing indicator and wakes the character
                        // before the speech bubble shows.
                        myCharacter.SetIsWriting(false);
                        myCharacter.FallAsleep(false);
                        myCharacter.Say(myObj.Message);
                    }
                }
            },
            {
                typeof(STCSendPlayerSmiley), (object sObj) =>
                {
                    var myObj = (STCSendPlayerSmiley)sObj;
                    var myCharacter = CharacterContainer.Find(myObj.From);
                    if (myCharacter)
                    {
                        myCharacter.SetIsWriting(false);
                        myCharacter.FallAsleep(false);
                        myCharacter.ShowSmiley(myObj.IndexSmiley);
                    }
                }
            },
            {
                typeof(STCSendPrivateMessage), (object sObj) =>
                {
                    var myObj = (STCSendPrivateMessage)sObj;

                    var myCharacter = CharacterContainer.Find(myObj.From);
                    CanvasInterface.Instance.AddCanalMessage("From <b>" + EscapeRichText(myObj.From) + "</b>: " + EscapeRichText(myObj.Message),
                        EnumCanalMessageType.PRIVATE_MESSAGE);
                }
            },
            {
                typeof(STCSendWorldPlayersCounter), (object sObj) =>
                {
                    var myObj = (STCSendWorldPlayersCounter)sObj;

                    // ToList copies the received array into a new list.
                    this.mapPlayersCounters = myObj.MapPlayersCounter.ToList();

                    Debug.Log("DebugStep5555 ");
                    Debug.Log(myObj.MapPlayersCounter);

                    Debug.Log(this.mapPlayersCounters);

                    CanvasInterface.Instance.SetGameCounterTotalOnlinePlayers(myObj.GameTotalPlayers);
                    if (PanelWorldMap.Instance) PanelWorldMap.Instance.Refresh();
                }
            },
            {
                typeof(STCApplyEffect), (object sObj) =>
                {
                    // Applies the effect to the target's character. When IsMine() is true, it also
                    // updates account.Effects, which IGoToRoom reapplies to the new character
                    // after every room change. SET_RESET replaces the list with an empty one, and
                    // any other type appends to it.
                    var myObj = (STCApplyEffect)sObj;
                    var myCharacter = CharacterContainer.Find(myObj.To);
                    myCharacter.ApplyEffect(myObj.characterEffect);
                    if (myCharacter.IsMine())
                    {
                        if (myObj.characterEffect.EffectType == ApplyEffectType.SET_RESET)
                        {
                            account.Effects = new List<STCApplyEffect>();
                        }
                        else
                        {
                            account.Effects.Add(myObj);
                        }
                    }
                }
            },
            {
                typeof(STCSendNextSpecialGameEventSettings), (object sObj) =>
                {
                    var myObj = (STCSendNextSpecialGameEventSettings)sObj;

                    CanvasInterface.Instance.RefreshGameEventInfoContainer(myObj.NextGameEventSettings);
                }
            },
            {
                typeof(STCRoomServerPrefabCreate), (object sObj) =>
                {
                    var myObj = (STCRoomServerPrefabCreate)sObj;
                    this.CreateServerPrefab(myObj);
                }
            },
            {
                typeof(STCRoomServerPrefabDestroy), (object sObj) =>
                {
                    // Destroys every RoomServerPrefab whose GOSID matches. Any gains are credited,
                    // but to the account only when the name is the player's own, and are animated
                    // flying toward the named player's character before the object goes.
                    var myObj = (STCRoomServerPrefabDestroy)sObj;

                    var objects = FindObjectsOfType<RoomServerPrefab>();
                    foreach (var item in objects)
                    {
                        if (item.GetGOSID() == myObj.GOSID)
                        {
                            if (myObj.Gains?.Length > 0)
                            {
                                this.AddPlayerGainFrontendOnly(myObj.Gains, myObj.playername);
                                this.DisplayUIGainsFrontendOnly(item.gameObject.transform, myObj.Gains,
                                    CharacterContainer.Find(myObj.playername).gameObject.transform,
                                    myObj.playername);
                            }

                            Destroy(item.gameObject);
                        }
                    }
                }
            },
            {
                typeof(STCDecors_PlantSeedOnInteractiveDecor), (object sObj) =>
                {
                    // Sets up the plant on the decor found by IDSID. The planter's own inventory
                    // drops by one of that resource locally, without waiting for a server
                    // inventory update.
                    var myObj = (STCDecors_PlantSeedOnInteractiveDecor)sObj;
                    var myCharacter =
                        InteractiveDecorSID.Find(myObj.IDSID).gameObject;

                    myCharacter.GetComponentInChildren<PlayerPlant>().Setup(myObj.RessourceSpriteId, myObj.PlantedAt, myObj.Username);
                    
                    if (myObj.Username == GetAccount().playername)
                    {
                        account.RemoveInventoryItemFrontendOnly(myObj.RessourceSpriteId, 1);
                    }
                }
            },
            {
                typeof(STCDecors_HarvestInteractiveDecor), (object sObj) =>
                {
                    // Resets the plant. When there are rewards, they are credited only to the
                    // harvester's own account, but shown flying here whoever harvested.
                    var myObj = (STCDecors_HarvestInteractiveDecor)sObj;
                    var myCharacter =
                        InteractiveDecorSID.Find(myObj.IDSID).gameObject;

                    myCharacter.GetComponentInChildren<PlayerPlant>().HarvestOrResetFrontendOnly();

                    if (myObj.Rewards?.Length > 0)
                    {
                        if (myObj.Playername == GetAccount().playername)
                        {
                            this.AddPlayerGainFrontendOnly(myObj.Rewards, myObj.Playername);
                        }
                        
                        this.DisplayUIGainsFrontendOnly(myCharacter.transform, myObj.Rewards,
                            CharacterContainer.Find(myObj.Playername).gameObject.transform,
                            myObj.Playername);
                    }
                }
            },
            {
                typeof(STCSendSystemMessage), (object sObj) =>
                {
                    var myObj = (STCSendSystemMessage)sObj;
                    CanvasInterface.Instance.AddCanalMessage(myObj.Message ?? "", EnumCanalMessageType.SYSTEM);
                }
            },
            {
                typeof(STCSendStaffMessage), (object sObj) =>
                {
                    var myObj = (STCSendStaffMessage)sObj;
                    CanvasInterface.Instance.AddCanalMessage("[Staff] <b>" + myObj.From + "</b>: " + myObj.Message,
                        EnumCanalMessageType.STAFF);
                }
            },
            {
                typeof(STCSendGlobalMessage), (object sObj) =>
                {
                    var myObj = (STCSendGlobalMessage)sObj;
                    CanvasInterface.Instance.AddCanalMessage("[Global] <b>" + EscapeRichText(myObj.From) + ": " + EscapeRichText(myObj.Message) + "</b>",
                        EnumCanalMessageType.GLOBAL);
                }
            },
            {
                typeof(STCSetPosture), (object sObj) =>
                {
                    // Sets sleep for "sleep" and wakes the character for any other posture, and
                    // sets sitting for "sit". No branch here makes a sitting character stand. A
                    // missing character throws inside the try and is only logged.
                    var myObj = (STCSetPosture)sObj;
                    try
                    {
                        var myCharacter = CharacterContainer.Find(myObj.Playername);

                        if (myObj.PostureId == "sleep")
                        {
                            myCharacter.FallAsleep(true);
                        }
                        else
                        {
                            myCharacter.FallAsleep(false);
                        }

                        if (myObj.PostureId == "sit")
                        {
                            myCharacter.SetIsSit(true);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(
                            "Try to set destination posture on character doesnt exist. maybe character didn't appear yet?");
                        return;
                    }
                }
            },
            {
                typeof(STCJoinRoom), (object sObj) =>
                {
                    var myObj = (STCJoinRoom)sObj;
                    // Ignores joins for other rooms. account.roomName is null while CleanRoomView
                    // runs, so a join that names a room and arrives during a room change is
                    // dropped, while one with no room name is accepted. Creates the other player's
                    // character at the given point with its effects, team colour and posture.
                    if (myObj.RoomName == null || myObj.RoomName == "" || myObj.RoomName == account.roomName)
                    {
                        var myCharacter = Instantiate(RessourcesManager.Main.CharacterContainerPrefab)
                            .GetComponent<CharacterContainer>();
                        myCharacter.Setup(false, false, myObj.Money, myObj.Gender, myObj.Role, myObj.Level, myObj.Username, myObj.SkinConfig, new Vector2(myObj.X, myObj.Y),
                            Vector3.zero, myObj.IsRight, myObj.PremiumType);
                        myCharacter.SetNextDestination(myObj.X, myObj.Y);
                        myCharacter.SetEffects(myObj.Effects);
                        myCharacter.SetTeamColor(myObj.ColorEventTeam);

                        if (myObj.PostureId == "sleep" || myObj.IsSleeping)
                        {
                            myCharacter.FallAsleep(true);
                        }
                        else
                        {
                            myCharacter.FallAsleep(false);
                        }

                        if (myObj.PostureId == "sit" || myObj.IsSitting)
                        {
                            myCharacter.SetIsSit(true);
                        }
                    }

                    if (PanelPlayersList.Instance) PanelPlayersList.Instance.Refresh();
                }
            },
            {
                typeof(STCSendInfoRoom), (object sObj) =>
                {
                    var myObj = (STCSendInfoRoom)sObj;
                    // Applies the same room filter as STCJoinRoom, to the message and again to
                    // each pet. It then restores the server prefabs, the public chest state and
                    // the room's interactive decors.
                    if (myObj.RoomName == null || myObj.RoomName == "" || myObj.RoomName == account.roomName)
                    {
                        foreach (var item in myObj.Pets)
                        {
                            if (item.RoomName == null || item.RoomName == "" || item.RoomName == account.roomName)
                            {
                                GeneratePet(item);
                            }
                        }

                        foreach (var item in myObj.ServerPrefabs)
                        {
                            this.CreateServerPrefab(item);
                        }

                        this.SetChestAvailable("public", myObj.isPublicChestAvailable);
                        PlantsManager.SetInteractiveDecorsInRoom(myObj.InteractiveDecors);
                    }
                }
            },
            {
                typeof(STCLeaveRoom), (object sObj) =>
                {
                    var myObj = (STCLeaveRoom)sObj;

                    // Runs as a coroutine, so the players list refreshes only after the character
                    // is removed.
                    StartCoroutine(this.IERemoveCharacterFromRoom(myObj.Username));
                }
            },
            {
                typeof(STCSendSkinConfigUpdate), (object sObj) =>
                {
                    var myObj = (STCSendSkinConfigUpdate)sObj;
                    CharacterContainer.Find(myObj.Playername).UpdateSkinConfig(myObj.SkinConfig);
                }
            },
            {
                typeof(STCLoginFail), (object sObj) =>
                {
                    var myObj = (STCLoginFail)sObj;
                    CanvasInterface.Instance.AddCanalMessage("Login fail, please try again! " + myObj.Message,
                        EnumCanalMessageType.ERROR);
                }
            },
            {
                typeof(STCChangeAtmosphere), (object sObj) =>
                {
                    var myObj = (STCChangeAtmosphere)sObj;
                    // Only admins see the chat notice, which uses a translated generic text when
                    // From is empty. The atmosphere itself changes for everyone who receives this
                    // message.
                    if (GetAccount().role == EnumUserRole.ADMIN)
                    {
                        if (myObj.From != "")
                        {
                            CanvasInterface.Instance.AddCanalMessage(
                                myObj.From + " modified weather to " + myObj.AtmosphereMode.ToString() + " !",
                                EnumCanalMessageType.INFO_GAME);
                        }
                        else
                        {
                            CanvasInterface.Instance.AddCanalMessage(
                                string.Format(Translate.Get("Weather change to {0} !"), myObj.AtmosphereMode),
                                EnumCanalMessageType.INFO_GAME);
                        }
                    }

                    AtmosphereBox.Main.SetAtmosphere((int)myObj.AtmosphereMode);
                }
            },
            {
                typeof(STCUpdatePosition), (object sObj) =>
                {
                    var myObj = (STCUpdatePosition)sObj;
                    // Position updates for characters not yet in this room throw inside the try
                    // and are logged here instead of reaching the outer catch.
                    try
                    {
                        var myCharacter = CharacterContainer.Find(myObj.Username);
                        myCharacter.SetNextDestination(myObj.X, myObj.Y, myObj.Speed, myObj.vSpeed, true);
                        myCharacter.SetAnimatorParams(myObj.Ground, myObj.Speed, myObj.vSpeed, false, false, false);
                        myCharacter.UpdateSide(myObj.isRight);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(
                            "Try to set destination position on character doesnt exist. maybe character didn't appear yet? Or you changed room too quickly?");
                        return;
                    }
                }
            },
            {
                typeof(STCSendSequencePositions), (object sObj) =>
                {
                    var myObj = (STCSendSequencePositions)sObj;
                    try
                    {
                        var myCharacter = CharacterContainer.Find(myObj.Username);
                        myCharacter.SetSequencePositionsToPlay(myObj.Sequence);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(
                            "Try to set destination position on character doesnt exist. maybe character didn't appear yet? Or you changed room too quickly?");
                        return;
                    }
                }
            },
            {
                typeof(STCWritingRoomMessage), (object sObj) =>
                {
                    var myObj = (STCWritingRoomMessage)sObj;
                    try
                    {
                        var myCharacter = CharacterContainer.Find(myObj.From);
                        myCharacter.SetIsWriting(myObj.IsWriting);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(
                            "Try to set IsWriting on character doesnt exist. maybe character didn't appear yet? Or you changed room too quickly?");
                        return;
                    }
                }
            },
            {
                typeof(STCTeleportMapCommand), (object sObj) =>
                {
                    var myObj = (STCTeleportMapCommand)sObj;
                    CanvasInterface.Instance.AddCanalMessage("You have been teleported you to " + myObj.Map + " !",
                        EnumCanalMessageType.INFO_GAME);
                    CanvasInterface.Instance.panelSpecialMapInfo.StopJail();

                    this.GoToRoom(myObj.Map, myObj.X, myObj.Y);
                }
            },
            {
                typeof(STCTeleportP2PCommand), (object sObj) =>
                {
                    var myObj = (STCTeleportP2PCommand)sObj;
                    CanvasInterface.Instance.AddCanalMessage(
                        myObj.UsernameStaff + " teleported you to " + myObj.UsernameTo + " !",
                        EnumCanalMessageType.INFO_GAME);
                    this.GoToRoom(myObj.Map, myObj.X, myObj.Y);
                }
            },
            {
                typeof(STCKickCommand), (object sObj) =>
                {
                    var myObj = (STCKickCommand)sObj;
                    CanvasInterface.Instance.AddCanalMessage(
                        myObj.From + " disconnected you for " + myObj.Message + " !", EnumCanalMessageType.INFO_GAME);
                    // Closes the socket before loading the kick scene. IEKickScene then waits for
                    // the kick panel to appear and shows the reason.
                    this.DisconnectSocket();

                    SceneManager.LoadScene("#KickScene", LoadSceneMode.Single);
                    StartCoroutine(this.IEKickScene(myObj.Message));
                }
            },
            {
                typeof(STCMuteCommand), (object sObj) =>
                {
                    var myObj = (STCMuteCommand)sObj;

                    CanvasInterface.Instance.AddCanalMessage(
                        myObj.From + " muted you for " + myObj.TimeSeconds.ToString() + " seconds !",
                        EnumCanalMessageType.INFO_GAME);
                }
            },
            {
                typeof(STCThrowBall), (object sObj) =>
                {
                    var myObj = (STCThrowBall)sObj;

                    var character = CharacterContainer.Find(myObj.Username);
                    character.ThrowBallAnim(myObj.X, myObj.Y, myObj.IsRightDirection, myObj.DirX, myObj.DirY);
                }
            },
            {
                typeof(STCAddXP), (object sObj) =>
                {
                    var myObj = (STCAddXP)sObj;

                    CanvasInterface.Instance.AddXPAndRefreshLabels(myObj.XPTotal, myObj.XPAdded);
                }
            },
            {
                typeof(STCLevelUp), (object sObj) =>
                {
                    var myObj = (STCLevelUp)sObj;

                    var myCharacter = CharacterContainer.Find(myObj.Playername);
                    if (myCharacter != null)
                    {
                        myCharacter.SetLevelUp(myObj.Level);
                    }

                    CanvasInterface.Instance.LevelUpFromSTCLevelUp(myObj);

                    if (myObj.Playername == account.playername)
                    {
                        // Review prompts appear when a non-guest crosses level 1 or level 3, so
                        // the old level must be compared before it is overwritten below. Going
                        // from level 1 to 4 triggers both prompts.
                        if (!account.hasRole(EnumUserRole.GUEST))
                        {
                            if (account.Level <= 1 && myObj.Level > 1)
                            {
                                PlayInAppReview.GetInstance().DisplayReviewRequestFlow();
                            }

                            if (account.Level <= 3 && myObj.Level > 3)
                            {
                                PlayInAppReview.GetInstance().DisplayReviewRequestFlow();
                            }
                        }

                        account.Level = myObj.Level;
                        account.NextLevelXP = myObj.NextLevelXP;
                        account.PreviousLevelXP = myObj.PreviousLevelXP;

                        CanvasInterface.Instance.RefreshLevelExpInfos();
                    }
                }
            },
            {
                typeof(STCSocketViewPlantGeneratingPetTriggerEnter), (object sObj) =>
                {
                    var myObj = (STCSocketViewPlantGeneratingPetTriggerEnter)sObj;

                    GeneratePet(myObj.Pet);
                }
            },
            {
                typeof(STCWildPetForceDisappears), (object sObj) =>
                {
                    var myObj = (STCWildPetForceDisappears)sObj;

                    try
                    {
                        var petContainer = PetContainer.Find(myObj.ServerDBPetId);
                        if (petContainer != null)
                            petContainer.ForceDisappears();
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e);
                        Debug.LogWarning("Can't find pet with ID " + myObj.ServerDBPetId);
                    }
                }
            },
            {
                typeof(STCStartEvent), (object sObj) =>
                {
                    var myObj = (STCStartEvent)sObj;
                    CanvasInterface.Instance.AddCanalMessage(
                        myObj.From + " started event " + myObj.Name + " in map " + myObj.MapName + " for " +
                        myObj.DurationMinutes.ToString() + " minutes !", EnumCanalMessageType.INFO_GAME);
                }
            },
            {
                typeof(STCEndEvent), (object sObj) =>
                {
                    var myObj = (STCEndEvent)sObj;
                    CanvasInterface.Instance.AddCanalMessage(myObj.From + " stoped event " + myObj.Name + " ! ",
                        EnumCanalMessageType.INFO_GAME);
                }
            },
            {
                typeof(STCScoreEvent), (object sObj) =>
                {
                    var myObj = (STCScoreEvent)sObj;
                    // Decomposition des etquipes
                    var teamSplitted = myObj.DataScore.Split("&".ToCharArray());

                    CanvasInterface.Instance.AddCanalMessage("Scores for event: " + myObj.Name,
                        EnumCanalMessageType.INFO_GAME);

                    foreach (var team in teamSplitted)
                    {
                        // DataScore holds teams split by &, each written as
                        // team+captain+score+players, with the players split by $.
                        // "red+cap1+12+p1$p2&blue+cap2+8+p3" gives one chat line per team, two in
                        // all. A team with fewer than four parts throws, and the outer catch logs
                        // it.
                        var captainSplittedAndScore = team.Split("+".ToCharArray());
                        CanvasInterface.Instance.AddCanalMessage("Team <b>" + captainSplittedAndScore[0] +
                                                                 "</b> with captain <b>" + captainSplittedAndScore[1] +
                                                                 "</b> got <b>" + captainSplittedAndScore[2] + "</b> !",
                            EnumCanalMessageType.INFO_GAME);
                        var players = captainSplittedAndScore[3];
                        var splittedPlayers = players.Split("$".ToCharArray());
                    }
                }
            },
            {
                typeof(STCSetPlayerTeam), (object sObj) =>
                {
                    var myObj = (STCSetPlayerTeam)sObj;
                    CanvasInterface.Instance.AddCanalMessage(myObj.From + " changed team of " + myObj.To + " to " +
                                                             myObj.ColorTeam + " !", EnumCanalMessageType.INFO_GAME);
                    // Updates the character's team colour. For the player's own character, the
                    // account colour changes too, so IGoToRoom applies it to the next character.
                    var thePlayer = CharacterContainer.Find(myObj.To);
                    thePlayer.SetTeamColor(myObj.ColorTeam);

                    if (myObj.To == account.playername)
                    {
                        account.ColorEventTeam = myObj.ColorTeam;
                    }
                }
            },
            {
                typeof(STCAddPointsEvent), (object sObj) =>
                {
                    var myObj = (STCAddPointsEvent)sObj;
                    CanvasInterface.Instance.AddCanalMessage("<b>" + myObj.From + "</b> added <b>" +
                                                             myObj.AddedPoints.ToString() + "</b> points to team <b>" +
                                                             myObj.TeamColor + "</b> (" +
                                                             myObj.TotalPoints.ToString() + " points)",
                        EnumCanalMessageType.INFO_GAME);
                }
            },
            {
                typeof(STCSendChestAvailable), (object sObj) =>
                {
                    var myObj = (STCSendChestAvailable)sObj;
                    this.SetChestAvailable(myObj.StringId, true);
                }
            },
            {
                typeof(STCOpenChest), (object sObj) =>
                {
                    var myObj = (STCOpenChest)sObj;
                    // Marks the public chest as used and credits the gains to the opener's account
                    // only. The gains are animated from the chest when one is in the scene.
                    this.SetChestAvailable("public", false);
                    
                    this.AddPlayerGainFrontendOnly(myObj.Gains, myObj.Username);

                    InteractivePublicChest chest = FindObjectOfType<InteractivePublicChest>();

                    if (chest != null)
                        this.DisplayUIGainsFrontendOnly(chest.gameObject.transform, myObj.Gains,
                            CharacterContainer.Find(myObj.Username).gameObject.transform, myObj.Username);
                }
            },
            {
                typeof(STCWinGain), (object sObj) =>
                {
                    var myObj = (STCWinGain)sObj;
                    
                    this.AddPlayerGainFrontendOnly(myObj.Gains, myObj.Username);

                    // A pet id of 0 or less means the gains are credited with no animation.
                    if (myObj.DbIdPet > 0)
                    {
                        var petContainer = PetContainer.Find(myObj.DbIdPet);

                        if (petContainer)
                            this.DisplayUIGainsFrontendOnly(petContainer.gameObject.transform, myObj.Gains,
                                CharacterContainer.Find(myObj.Username).gameObject.transform, myObj.Username);
                    }
                }
            },
            {
                typeof(STCSocketViewPlantTriggerEnter), (object sObj) =>
                {
                    var myObj = (STCSocketViewPlantTriggerEnter)sObj;

                    var plant = SocketView.FindGameObjectById(myObj.ViewId);

                    // Animation only; this handler does not credit the gains to the account.
                    this.DisplayUIGainsFrontendOnly(plant.transform,
                        myObj.Gains,
                        CharacterContainer.Find(myObj.Playername).gameObject.transform,
                        myObj.Playername);
                }
            },
            {
                typeof(STCSendPetGotHit), (object sObj) =>
                {
                    var myObj = (STCSendPetGotHit)sObj;

                    var petContainer = PetContainer.Find(myObj.DbID);
                    petContainer.SetCurrentLife(myObj.HPLeft);
                    petContainer.DisplayDamage(myObj.HPDamage);
                    petContainer.SetCurrentPlayernameTarget(myObj.CurrentPlayernamePetTarget);
                }
            },
            {
                typeof(STCSendPlayerGotHit), (object sObj) =>
                {
                    var myObj = (STCSendPlayerGotHit)sObj;

                    var character = CharacterContainer.Find(myObj.HittenPlayername);
                    if (character)
                    {
                        // A hit on the player's own character also lowers the account HP, which
                        // can send the player to the heaven map. Every hit shows its damage number
                        // on the character.
                        if (IsMyPlayername(myObj.HittenPlayername))
                        {
                            this.RemoveMyHPFullFlow(myObj.HPDamage);
                        }

                        character.DisplayDamage(myObj.HPDamage);
                    }
                }
            },
            {
                typeof(STCPetAttackAction), (object sObj) =>
                {
                    var myObj = (STCPetAttackAction)sObj;

                    var serverDBPetId = myObj.PetDbId;

                    var petContainer = PetContainer.Find(serverDBPetId);

                    petContainer.ThrowBallAnim(myObj);
                }
            },
            {
                typeof(STCModuleQuests_UpdatePlayerQuestsProgress), (object sObj) =>
                {
                    var myObj = (STCModuleQuests_UpdatePlayerQuestsProgress)sObj;

                    GetAccount().SetQuestsProgress(myObj.QuestsProgress);
                }
            },
            {
                typeof(STCModuleQuests_UpdatePlayerQuestFinished), (object sObj) =>
                {
                    var myObj = (STCModuleQuests_UpdatePlayerQuestFinished)sObj;

                    GetAccount().SetQuestsProgress(myObj.QuestsProgress);
                    AddAndDisplayQuestRewards(myObj.xpTotal, myObj.xpAdded);
                }
            },
            {
                typeof(STCBuyAndPlaceCraftableItem), (object sObj) =>
                {
                    var myObj = (STCBuyAndPlaceCraftableItem)sObj;

                    // Bombs are spawned in the scene and cost the buyer techtron. An energy
                    // purchase changes only the buyer, who pays and gains 100 energy. Unknown
                    // types do nothing.
                    switch (myObj.Type)
                    {
                        case "bomb":
                            var gameObjectBomb = Instantiate(RessourcesManager.Main.BombPrefab);
                            gameObjectBomb.transform.position = (Vector2)new Vector2(myObj.Position.x, myObj.Position.y);
                            if (myObj.Playername == account.playername)
                            {
                                account.RemoveTechtron(myObj.PriceTechtron);
                            }

                            break;

                        case "energy":
                            if (myObj.Playername == account.playername)
                            {
                                account.RemoveTechtron(myObj.PriceTechtron);
                                Main.AddMyEnergyFullFlow(100);
                            }

                            break;
                    }
                }
            },
        };


        // CheckTypeAction returns null for a type with no entry, and calling null throws. This
        // catch logs the exception, type and object, as it does for any handler failure, so a
        // failing handler does not reach the receive loop.
        try
        {
            CheckTypeAction(type)(obj);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
            Debug.LogWarning(type);
            Debug.LogWarning(obj);
        }
    }

    /// <summary>
    /// Wraps each &lt; in a noparse block so TextMeshPro shows tags as text: "&lt;b&gt;hi" becomes
    /// "&lt;noparse&gt;&lt;&lt;/noparse&gt;b&gt;hi". Null or empty input is returned as is.
    /// </summary>
    private static string EscapeRichText(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        return text.Replace("<", "<noparse><</noparse>");
    }

    /// <summary>
    /// Closes the client and clears the static field. Setting the field to null also ends the
    /// receive loop, which then follows its normal exit and retry path.
    /// </summary>
    public void DisconnectSocket()
    {
        if (websocketSharpClient != null)
        {
            UnityEngine.Debug.Log("DisconnectSocket from Client");
            websocketSharpClient.Close();
            websocketSharpClient = null;
        }
    }

    void OnApplicationQuit()
    {
        this.DisconnectSocket();

        Debug.Log("OnApplicationQuit");
    }

    /// <summary>
    /// Shows or hides the action button for goTarget based on distance and the condition.
    /// Input.GetKeyDown is true only in the frame the key goes down, so the E shortcut works only
    /// if this runs every frame. The shortcut is skipped while IsSelectedInWritableArea reports
    /// true.
    /// </summary>
    internal static void DisplayActionButtonIfNearby(GameObject goTarget, Transform transform, float distanceMax, bool condition, Func<bool> funcAction, Sprite RessourcesManager_SPRITE_ = null)
    {
        if (UtilsUnity.IsMyCharacterNearByChest(transform.position, distanceMax) && condition)
        {
            var buttonShowed = UIMapElementActionButton.FindOrCreate(goTarget, true);
            buttonShowed.SetActionAndShow(funcAction, transform, RessourcesManager_SPRITE_);

            if (CanvasInterface.IsSelectedInWritableArea() == false && Input.GetKeyDown(KeyCode.E))
            {
                buttonShowed.TriggerAction();
            }
        }
        else
        {
            // Out of range, the touch button is hidden and this element's button, if any, is
            // removed.
            ButtonTouchMainAction.Instance?.Hide();

            var button = UIMapElementActionButton.FindOrCreate(goTarget, false);
            button?.HideDelete();
        }
    }

    private bool isAllowedToRetryConnection = true;
    private bool isWaitingForSocketIncoming = true;

    /// <summary>
    /// Returns true for guests, after posting a translated refusal and bouncing the login button,
    /// so the caller can stop its action.
    /// </summary>
    public bool IsMyPlayerGuestAndTriggerRestrictedFlowIfTrue()
    {

        var isGuest = Engine.GetAccount().hasRole(EnumUserRole.GUEST);
        
        if (isGuest == true)
        {
            var msg = string.Format(Translate.Get("Sorry <b>{0}</b>, you must be logged in to make this action!"), Engine.GetAccount().playername);
            CanvasInterface.Instance.AddCanalMessage(msg, EnumCanalMessageType.ERROR);
            StartCoroutine(this.IEHighLightButtonLogin(this.gameObject));
        }

        return isGuest;
    }
    
    /// <summary>
    /// Two bounces, each moving down 50 units and scaling to 1.2, then back. That is four 0.2 s
    /// moves, 0.8 s in all. The flag makes further calls return at once during that time.
    /// </summary>
    private IEnumerator IEHighLightButtonLogin(GameObject go)
    {
        if (this._isAnimatingLoginButton == false)
        {
            this._isAnimatingLoginButton = true;
            var goBtnLogin = CanvasInterface.Instance.goButtonLogin;
            Vector3 initialVec3 = goBtnLogin.transform.localScale;
            Vector3 initialVec3Pos = goBtnLogin.transform.localPosition;
            float duration = 0.2f;

            var distanceY = 50f;
            LeanTween.moveLocalY(goBtnLogin, initialVec3Pos.y - distanceY, duration);
            LeanTween.scale(goBtnLogin, new Vector2(1.2f, 1.2f), duration);
            yield return new WaitForSeconds(duration);

            LeanTween.moveLocalY(goBtnLogin, initialVec3Pos.y, duration);
            LeanTween.scale(goBtnLogin, initialVec3, duration);
            yield return new WaitForSeconds(duration);

            LeanTween.moveLocalY(goBtnLogin, initialVec3Pos.y - distanceY, duration);
            LeanTween.scale(goBtnLogin, new Vector2(1.2f, 1.2f), duration);
            yield return new WaitForSeconds(duration);

            LeanTween.moveLocalY(goBtnLogin, initialVec3Pos.y, duration);
            LeanTween.scale(goBtnLogin, initialVec3, duration);
            yield return new WaitForSeconds(duration);
            this._isAnimatingLoginButton = false;
        }
    }

    /**
     * Add and show quests rewards
     */
    public static void AddAndDisplayQuestRewards(int xpTotal, int xpAdded)
    {
        CanvasInterface.Instance.AddXPAndRefreshLabels(xpTotal, xpAdded);
    }

    /// <summary>
    /// Builds only GIFT_FROM_SKY prefabs. The server's RandIndex picks a tagged spawn point modulo
    /// their count, so 7 with 3 points gives point 1, and the gift appears 2 units above it. With
    /// no tagged points, the modulo divides by zero and the handler's catch logs it.
    /// </summary>
    private void CreateServerPrefab(STCRoomServerPrefabCreate sData)
    {
        if (sData.ItemMapTypeId == SkRoomServerPrefabTypeId.GIFT_FROM_SKY)
        {
            var giftSpawnPositions =
                GameObject.FindGameObjectsWithTag("ItemSpawnPoint");

            var spawnPosition =
                giftSpawnPositions[sData.RandIndex % giftSpawnPositions.Length];

            if (spawnPosition)
            {
                var gameObjectBox = (GameObject)Instantiate(
                    RessourcesManager.Main.GiftInteractiveMapItemPrefab);
                gameObjectBox.transform.position = new Vector3(spawnPosition.transform.position.x,
                    spawnPosition.transform.position.y + 2);

                var box = gameObjectBox.GetComponentInChildren<RoomServerPrefab>();

                box?.SetEssentialsInfos(sData.GOSID, sData.ItemMapTypeId);
            }
        }
    }


    /// <summary>
    /// Credits gains to the local account only when username is the player's own, but always builds
    /// the summary text. Clothing values go through int.Parse, so a non-numeric value throws.
    /// Gloves and shoes map to the left piece. Techtron is not handled here;
    /// IEDisplayUIGainsFrontendOnly adds it one unit per animated item.
    /// </summary>
    private object AddPlayerGainFrontendOnly(SkChestGain[] Gains, string username)
    {
        Debug.Log("DebugStep9 !(Gains?.Length > 0) ");
        Debug.Log(Gains?.Length > 0);
        Debug.Log(!(Gains?.Length > 0));
        // Null or empty gains return null without refreshing the wardrobe panel.
        if (Gains == null || Gains.Length == 0)
        {
            Debug.Log("DebugStep10 ");
            return null;
        }

        var str = "";
        foreach (var item in Gains)
        {
            var valueItem = item.Value;

            switch (item.Type)
            {
                case "hat":
                    if (username == account.playername)
                        account.Wardrobe.AddIfNotExistsFrontendOnly(EnumClothType.HAT, int.Parse(valueItem));
                    str += "\n- 1 hat !";
                    break;
                case "haircup":
                    if (username == account.playername)
                        account.Wardrobe.AddIfNotExistsFrontendOnly(EnumClothType.HAIRCUP, int.Parse(valueItem));
                    str += "\n- 1 haircup !";
                    break;
                case "glasses":
                    if (username == account.playername)
                        account.Wardrobe.AddIfNotExistsFrontendOnly(EnumClothType.GLASSES, int.Parse(valueItem));
                    str += "\n- 1 glasses !";
                    break;
                case "cape":
                    if (username == account.playername)
                        account.Wardrobe.AddIfNotExistsFrontendOnly(EnumClothType.CAPE, int.Parse(valueItem));
                    str += "\n- 1 cape !";
                    break;
                case "tshirt":
                    if (username == account.playername)
                        account.Wardrobe.AddIfNotExistsFrontendOnly(EnumClothType.TSHIRT, int.Parse(valueItem));
                    str += "\n- 1 tshirt !";
                    break;
                case "gloves":
                    if (username == account.playername)
                        account.Wardrobe.AddIfNotExistsFrontendOnly(EnumClothType.LEFT_GLOVE, int.Parse(valueItem));
                    str += "\n- 1 gloves !";
                    break;
                case "pant":
                    if (username == account.playername)
                        account.Wardrobe.AddIfNotExistsFrontendOnly(EnumClothType.PANTS, int.Parse(valueItem));
                    str += "\n- 1 pants !";
                    break;
                case "shoes":
                    if (username == account.playername)
                    {
                        account.Wardrobe.AddIfNotExistsFrontendOnly(EnumClothType.LEFT_SHOE, int.Parse(valueItem));
                    }

                    str += "\n- 1 shoes !";
                    break;
                case "resource":
                    if (username == account.playername)
                        account.AddInventoryResourceItemFrontendOnly(new[] { item });
                    str += "\n- 1 ressource !";
                    break;
                case "money":
                    if (username == account.playername) account.AddMoneyFrontendOnly(item.Quantity);
                    str += "\n- 1 money !";
                    break;
            }
        }

        // Refreshes the wardrobe panel when it exists, so newly gained clothes show in it.
        CanvasInterface.Instance?.goPanelWardrobe?.GetComponent<PanelWardrobe>().Refresh();

        return new { Message = str };
    }

    private void DisplayUIGainsFrontendOnly(Transform transformFrom, SkChestGain[] gains, Transform transformTo, string playername)
    {
        StartCoroutine(this.IEDisplayUIGainsFrontendOnly(transformFrom, gains, transformTo, playername));
    }

    /// <summary>
    /// Polls once a second until the kick scene's panel exists, then shows the reason.
    /// </summary>
    public IEnumerator IEKickScene(string message = null)
    {
        while (PanelKickMessage.Instance == null)
        {
            yield return new WaitForSeconds(1f);
        }

        PanelKickMessage.Instance.SetMessage(message);

        yield return null;
    }

    /// <summary>
    /// Waits frame by frame while the value returned by RemoveFromRoom is non-null, then refreshes
    /// the players list.
    /// </summary>
    public IEnumerator IERemoveCharacterFromRoom(string playername)
    {
        var characterContainer = CharacterContainer.Find(playername).RemoveFromRoom();

        while (characterContainer != null)
        {
            yield return new WaitForEndOfFrame();
        }

        if (PanelPlayersList.Instance) PanelPlayersList.Instance.Refresh();

        yield return null;
    }


    /// <summary>
    /// Spawns one flying item per unit of each gain, 0.01 s apart. Both OrderBy calls are stable,
    /// so the second keeps the first one's order within each group: [resource, hat, techtron]
    /// becomes [techtron, hat, resource]. For the player's own gains, each techtron item adds 1
    /// techtron, so 3 techtron arrive as three +1 steps.
    /// </summary>
    private IEnumerator IEDisplayUIGainsFrontendOnly(Transform transformFrom, SkChestGain[] gains, Transform transformTo, string playername)
    {
        gains = gains
            .OrderBy(gain => (gain.Type == "techtron") ? 0 : 1)
            .OrderBy(gain => (gain.Type == "resource") ? 1 : 0)
            .ToArray();

        Vector2 positionFrom = transformFrom.position;

        foreach (var item in gains)
        {
            // A quantity of 0 or less is raised to 1 on the gain itself, so at least one item
            // always flies.
            if (item.Quantity <= 0) item.Quantity = 1;

            for (int i = 0; i < item.Quantity; i++)
            {
                Instantiate(RessourcesManager.Main.UICanvasGainItem)
                    .GetComponent<UICanvasGainItem>()
                    .Setup(item.Type, item.Value, positionFrom, transformTo);

                if (item.Type == "techtron" && account.playername == playername)
                {
                    account.AddTechtron(1);
                }

                yield return new WaitForSeconds(0.01f);
            }

            yield return new WaitForSeconds(0.01f);
        }

        yield return null;
    }


    #region SomeFrequentFunctionalities

    /// <summary>
    /// Restarts the availability coroutine, so only the latest request applies.
    /// </summary>
    private void SetChestAvailable(string stringChestId, bool isPublicChestAvailable)
    {
        if (this.CIESetChestAvailable != null)
        {
            StopCoroutine(this.CIESetChestAvailable);
        }

        this.CIESetChestAvailable = StartCoroutine(this.IESetChestAvailable(isPublicChestAvailable));
    }

    /// <summary>
    /// Polls at every end of frame until an InteractivePublicChest exists. This lets the chest
    /// state arrive before the room scene has spawned its chest.
    /// </summary>
    private IEnumerator IESetChestAvailable(bool isPublicChestAvailable)
    {
        var interactiveChest = (InteractivePublicChest)null;

        while (interactiveChest == null)
        {
            interactiveChest =
                FindObjectOfType<InteractivePublicChest>();

            yield return new WaitForEndOfFrame();
        }

        Debug.Log(interactiveChest);
        interactiveChest.SetAvailability(isPublicChestAvailable);

        yield return null;
    }

    /// <summary>
    /// Toggles a software cursor whose hotspot is the texture's centre: a 32×32 texture gets a
    /// hotspot at (16, 16). Turning it off restores the default cursor.
    /// </summary>
    public void ToggleCursorHit()
    {
        this.isCursorHitEnabled = !this.isCursorHitEnabled;

        if (this.isCursorHitEnabled)
        {
            var cursorTexture = RessourcesManager.Main.CursorShotTexture2D;
            Cursor.SetCursor(cursorTexture,
                new Vector2(cursorTexture.width / 2f, cursorTexture.height / 2f),
                CursorMode.ForceSoftware);
        }
        else
        {
            Cursor.SetCursor(null, Vector2.zero,
                CursorMode.Auto);
        }
    }

    #endregion

    /* [Timers: Energy, HP, ...] */
    #region Timers

    private void StartTimers()
    {
        // Restarts both regeneration loops, stopping any running ones first, so repeated logins
        // never run two pairs.
        if (this.CIERegenEnergy != null)
        {
            StopCoroutine(this.CIERegenEnergy);
        }

        this.CIERegenEnergy = StartCoroutine(this.IERegenEnergy());
        
        if (this.CIERegenHP != null)
        {
            StopCoroutine(this.CIERegenHP);
        }

        this.CIERegenHP = StartCoroutine(this.IERegenHP());
    }

    /// <summary>
    /// Adds AMOUNT_HP_GAIN_PER_LOOP at once, then again every TIME_BETWEEN_EACH_HP_GAIN_LOOP
    /// seconds until stopped. IERegenEnergy follows the same pattern for energy.
    /// </summary>
    private IEnumerator IERegenHP()
    {
        while (true)
        {
            this.AddMyHPFullFlow(CommonSettings.AMOUNT_HP_GAIN_PER_LOOP);
            yield return new WaitForSeconds(CommonSettings.TIME_BETWEEN_EACH_HP_GAIN_LOOP);
        }
    }

    private IEnumerator IERegenEnergy()
    {
        while (true)
        {
            this.AddMyEnergyFullFlow(CommonSettings.AMOUNT_ENERGY_GAIN_PER_LOOP);
            yield return new WaitForSeconds(CommonSettings.TIME_BETWEEN_EACH_ENERGY_GAIN_LOOP);
        }
    }

    public void AddMyEnergyFullFlow(float e)
    {
        // Account.AddEnergy returns the stored value after its own limits. The bar takes that
        // value as a fraction of 100, so 75 becomes 0.75.
        var constrainedE = this.account.AddEnergy(e);

        CanvasInterface.Instance.SetEnergyBar((float)(constrainedE / 100));
    }

    public bool RemoveMyEnergyFullFlow(float e)
    {
        // Refuses when the cost is more than the current energy and leaves it unchanged. With 10
        // energy, a cost of 15 returns false; a cost equal to the energy is allowed.
        if (this.account.Energy - e < 0) return false;

        var constrainedE = this.account.RemoveEnergy(e);

        CanvasInterface.Instance.SetEnergyBar((float)(constrainedE / 100));

        return true;
    }

    public void BuyRechargeEnergyByTechtron()
    {
        // Only sends the request. Energy and techtron change when the server's
        // STCBuyAndPlaceCraftableItem answer arrives. Does nothing while the player has no
        // character.
        if (CharacterContainer.Mine)
        {
            Engine.Main.SendClass(new CTSBuyAndPlaceCraftableItem()
            {
                Type = "energy",
                Position = new SPosition(CharacterContainer.Mine.transform.position.x,
                    CharacterContainer.Mine.transform.position.y),
            });
        }
    }

    public void BuyBombByTechtron()
    {
        if (CharacterContainer.Mine)
        {
            Engine.Main.SendClass(new CTSBuyAndPlaceCraftableItem()
            {
                Type = "bomb",
                Position = new SPosition(CharacterContainer.Mine.transform.position.x,
                    CharacterContainer.Mine.transform.position.y),
            });
        }
    }

    public float GetEnergy()
    {
        return this.account.Energy;
    }

    public void AddMyHPFullFlow(float e)
    {
        var constrainedE = this.account.AddHP(e);

        CanvasInterface.Instance.SetLifeBar((float)(constrainedE / 100));
    }

    public bool RemoveMyHPFullFlow(float e)
    {
        // Always returns true. When HP reaches 0 or less, the player is sent to the heaven map at
        // (0, 0), and the bar is updated after that room change has started.
        var constrainedE = this.account.RemoveHP(e);

        if (this.account.HP <= 0)
        {
            GoToRoom(Engine.HEAVEN_MAP_NAME, 0, 0);
        }

        CanvasInterface.Instance.SetLifeBar((float)(constrainedE / 100));

        return true;
    }

    public float GetHP()
    {
        return this.account.HP;
    }


    #endregion

    private void GeneratePet(STCSendInfoRoom_WildPets item)
    {
        GeneratePet(item.InitialX, item.InitialY, item.Race, item.SkinSettings, item.Seed, item.CreatedAt,
            item.XP, item.HP, item.IdDb);
    }

    private void GeneratePet(float x, float y, string race, string skinSettings, int seed, DateTime createdAt,
        int XP,
        float HP, int dbId = -1)
    {
        // Reuses the pet with the same database id if one exists, else spawns a new one. Unity's
        // bool test treats a destroyed pet the same as a missing one. It then resets the seed, id,
        // position, movement, XP-based level, life and colours.
        var petContainer = PetContainer.Find(dbId);
        GameObject petGameObject;

        if (petContainer == false)
        {
            petGameObject = Instantiate(
                    RessourcesManager.Main.PetContainerPrefab)
                ;
        }
        else
        {
            petGameObject = petContainer.gameObject;
        }

        if (petGameObject)
        {
            petGameObject.GetComponent<PetContainer>().Init(seed, createdAt);
            petGameObject.GetComponent<PetContainer>().SetDBId(dbId);
            petGameObject.GetComponent<PetContainer>().SetInitialPosition(new Vector2(x, y));
            petGameObject.GetComponent<PetContainer>().StartAutoMoving();
            petGameObject.GetComponent<PetContainer>().SetXPAndAutoCalculateLifeAndLevel(XP);
            petGameObject.GetComponent<PetContainer>().SetCurrentLife(HP);
            petGameObject.GetComponentInChildren<SkinManager>().SetColorsFromString(skinSettings, true);
        }
    }


    /**
     *
     *   Sockets WebSocketSharp client END
     *
     */
    //

    /**
     *   Shortcut - Auto connection
     */
    private void RestartConnectionWebSocketSharp()
    {
        // Each call starts a new connection coroutine. When called from the socket coroutine, the
        // previous attempt is already at its end.
        StartCoroutine(this.ISocketClientWebSocketSharp());
    }

    /**
     *   Move the character to the left map
     */
    internal void GoToLeftMap()
    {
        // Left neighbour: tile x − 1 with the same y. The character enters near the right edge, at
        // the maximum X minus the margin, at its current height. From Map_2_3 this loads Map_1_3.
        var mapManager = FindObjectOfType<MapManager>();

        var tileX = mapManager.TileX - 1;
        var tileY = mapManager.TileY;

        this.GoToRoom("Map_" + tileX + "_" + tileY, this.GetMaxMapLimitX() - CommonSettings.MARGIN_WHEN_CHARACTER_APPEARS_ON_MAP,
            CharacterContainer.Mine.transform.position.y);
    }

    internal void GoToRightMap()
    {
        // Right neighbour: tile x + 1, entering near the left edge at the minimum X plus the
        // margin.
        var mapManager = FindObjectOfType<MapManager>();

        var tileX = mapManager.TileX + 1;
        var tileY = mapManager.TileY;

        this.GoToRoom("Map_" + tileX + "_" + tileY, this.GetMinMapLimitX() + CommonSettings.MARGIN_WHEN_CHARACTER_APPEARS_ON_MAP,
            CharacterContainer.Mine.transform.position.y);
    }

    internal void GoToDownMap()
    {
        // Tile y − 1, entering near the top edge at the maximum Y minus the margin, at the current
        // X.
        var mapManager = FindObjectOfType<MapManager>();

        var tileX = mapManager.TileX;
        var tileY = mapManager.TileY - 1;

        this.GoToRoom("Map_" + tileX + "_" + tileY, CharacterContainer.Mine.transform.position.x,
            this.GetMaxMapLimitY() - CommonSettings.MARGIN_WHEN_CHARACTER_APPEARS_ON_MAP);
    }

    internal void GoToUpMap()
    {
        // Tile y + 1, entering near the bottom edge at the minimum Y plus the margin.
        var mapManager = FindObjectOfType<MapManager>();

        var tileX = mapManager.TileX;
        var tileY = mapManager.TileY + 1;

        this.GoToRoom("Map_" + tileX + "_" + tileY, CharacterContainer.Mine.transform.position.x,
            this.GetMinMapLimitY() + CommonSettings.MARGIN_WHEN_CHARACTER_APPEARS_ON_MAP);
    }


    internal float GetMinMapLimitX()
    {
        // Maps are centred on the origin, so a MAP_X_SIZE_FLOAT of 40 gives limits of −20 and 20.
        // The Y limits work the same way.
        return 0 - (CommonSettings.MAP_X_SIZE_FLOAT / 2);
    }

    internal float GetMaxMapLimitX()
    {
        return (CommonSettings.MAP_X_SIZE_FLOAT / 2);
    }

    internal float GetMinMapLimitY()
    {
        return 0 - (CommonSettings.MAP_Y_SIZE_FLOAT / 2);
    }

    internal float GetMaxMapLimitY()
    {
        return (CommonSettings.MAP_Y_SIZE_FLOAT / 2);
    }

    public Action<object> CheckTypeAction(Type TypeToTest)
    {
        // Needs typeTests, which exists only after handleSocketStringMessage has run once. Returns
        // null for a type with no handler.
        if (typeTests.Keys.Contains(TypeToTest))
        {
            return typeTests[TypeToTest];
        }
        else
        {
            return null; // Type not found ..
        }
    }

    public static void SendSocket00(EnumSocketRequestType socketRequestType, string[] data)
    {
        // Joins the fields with |+| and sends raw UTF-8, without the key counter or the Base64
        // step used by SendClass.
        var StrData = string.Join("|+|", data);
        UnityEngine.Debug.Log("SENT: " + StrData);


        var mydata = Encoding.UTF8.GetBytes(StrData);
        websocketSharpClient.Send(mydata);
    }

    public bool SendClass(object InstanceClass)
    {
        // The frame before encoding has the form key|||TypeName|||json. Its UTF-8 bytes are
        // Base64-encoded, and the Base64 text is sent as UTF-8 bytes. The key rises on every call,
        // starting from 0 if the server has not set it yet. If websocketSharpClient is null, Send
        // throws.
        var json = JsonUtility.ToJson(InstanceClass);
        this.socketKey++;
        var data = this.socketKey + "|||" + InstanceClass.GetType().Name + "|||"
                   + json;
        Log.show("SENT: " + InstanceClass.GetType().Name, EnumLogLevel.DATA_SENT);
        var bytes = Encoding.UTF8.GetBytes(data);
        bytes = Encoding.UTF8.GetBytes(Convert.ToBase64String(bytes));
        websocketSharpClient.Send(bytes);

        return true;
    }
    
    #region "GotoRoom"


    //
    // Room manager START
    //
    public void GoToRoom(string name, float defaultPositionX, float defaultPositionY)
    {
        // Stops any room change still in progress before starting the new one, so the last request
        // wins.
        if (this.CGoToRoom != null)
        {
            StopCoroutine(this.CGoToRoom);
        }

        this.CGoToRoom = StartCoroutine(this.IGoToRoom(name, defaultPositionX, defaultPositionY));
    }

    /// <summary>
    /// Room change: sends the player's last positions, clears the old room, loads the new scene
    /// additively and makes it active, and tells the server. It then spawns the player's character
    /// with its previous velocity, effects and team, along with the room's NPCs.
    /// </summary>
    private IEnumerator IGoToRoom(string roomKeyName, float defaultPositionX, float defaultPositionY)
    {
        var roomInfoData = new RoomNameInfoData(roomKeyName);

        var mine = CharacterContainer.Mine;

        // A name with no scene in the build only stops the character and leaves the current room
        // loaded.
        if (Application.CanStreamedLevelBeLoaded(roomInfoData.GetRoomKeyName()) == false)
        {
            Debug.LogWarning("No Map available next: " + roomInfoData.GetRoomKeyName());

            if (mine != null)
                mine.GetComponent<Rigidbody2D>().velocity = Vector3.zero;

            yield return null;
            yield break;
        }

        Debug.Log("DebugStep2 ");

        Vector3 lastVelocity = Vector3.zero;


        if (mine != null)
        {
            Debug.Log("Send the last position known ");
            // Queues and sends the current position, so the server has the exit point before the
            // character is destroyed.
            mine.AddSnapshotSequencePositionToQueue();
            mine.SendSequencePositionsQueue();
            lastVelocity = mine.GetComponent<Rigidbody2D>().velocity;
        }


        CanvasLoading.Instance.Show(Translate.Get("Loading..."), true);

        yield return StartCoroutine(CleanRoomView());


        Log.show("LoadScene() " + roomInfoData.GetRoomKeyName(), EnumLogLevel.MAIN_FUNCTION);

        AsyncOperation asyncLoadLevel = SceneManager.LoadSceneAsync(roomInfoData.GetRoomKeyName(), LoadSceneMode.Additive);
        // Wait until the level finish loading

        while (!asyncLoadLevel.isDone)
        {
            MonoBehaviour.print("Scene " + roomInfoData.GetRoomKeyName() + " is loading...");
            yield return null;
        }

        // Making the new scene active means the objects instantiated below are created in it. The
        // next CleanRoomView unload then removes them along with the room.
        SceneManager.SetActiveScene(
                SceneManager.GetSceneByName(roomInfoData.GetRoomKeyName()));

        // Set only after the scene has loaded. Until now it was null, which makes STCJoinRoom and
        // STCSendInfoRoom drop messages that name a room.
        this.account.roomName = roomInfoData.GetRoomKeyName();

        this.SendClass(new CTSJoinRoom()
        {
            Username = this.account.playername,
            Room = roomInfoData.GetRoomKeyName(),
            InitialX = defaultPositionX,
            InitialY = defaultPositionY,
        });

        var characterContainer = Instantiate(RessourcesManager.Main.CharacterContainerPrefab).GetComponent<CharacterContainer>();

        characterContainer.Setup(true, false, this.account.money, this.account.gender, (int)this.account.role, this.account.Level, account.playername, account.SkinConfig,
            new Vector2(defaultPositionX, defaultPositionY), lastVelocity, true, this.account.PremiumType);
        // This is how effects collected in account.Effects carry over the room change.
        characterContainer.SetEffects(account.Effects.ToArray());

        characterContainer.SetTeamColor(this.account.ColorEventTeam);

        if (PanelPlayersList.Instance)
            PanelPlayersList.Instance.Refresh();

        this.SetupRoom(roomInfoData);

        yield return new WaitForEndOfFrame();
        CanvasLoading.Instance.Hide();
        CanvasInterface.Instance.Refresh();
        yield return null;
    }

    private void SetupRoom(RoomNameInfoData roomInfoData)
    {
        Debug.LogWarning("DebugStep2 npcs");
        Debug.LogWarning(roomInfoData);
        this.IEGenerateNPCS(roomInfoData);
        Debug.LogWarning("DebugStep22 npcs");
    }

    private void IEGenerateNPCS(RoomNameInfoData roomInfoData)
    {
        // Spawns each NPC that GameManager lists for the tile, with role 0, no money and no
        // premium.
        var npcsInRoom = GameManager.GetNPCSForRoom(roomInfoData.tileX, roomInfoData.tileY);
        Debug.LogWarning("DebugStep1 ");
        Debug.LogWarning(npcsInRoom);
        Debug.LogWarning(roomInfoData.tileX);
        Debug.LogWarning(roomInfoData.tileY);
        foreach (var rNPC in npcsInRoom)
        {
            var characterContainer =
                Instantiate(RessourcesManager.Main.CharacterContainerPrefab)
                    .GetComponent<CharacterContainer>();
            var npcRole = 0;

            characterContainer.Setup(false, true, 0, rNPC.gender, npcRole, rNPC.level, rNPC.name,
                SkSkinConfig.Parse(rNPC.character_settings),
                new Vector2(rNPC.pos_x, rNPC.pos_y),
                Vector3.zero, rNPC.is_right_side, EnumPremiumType.NONE);
        }
    }

    private IEnumerator CleanRoomView()
    {
        // Clears the old room: stops the camera following, destroys pets, characters, flying gain
        // items and action buttons, then unloads the previous room scene and waits for it.
        // account.roomName is cleared first and stays null until IGoToRoom sets the new name.
        var finalRoomName = this.account.roomName;
        this.account.roomName = null;
        Log.show("CleanRoomView()", EnumLogLevel.MAIN_FUNCTION);


        // Stop the camera movement behind the character for now, the character is currently removed since the new room doesnt exists on client side.
        Camera.main.GetComponent<Camera2DFollowCustom>().target = null;


        // PetContainer
        foreach (PetContainer petContainer in FindObjectsOfType<PetContainer>())
        {
            Destroy(petContainer.gameObject);
        }


        // characterContainer
        foreach (CharacterContainer characterContainer in FindObjectsOfType<CharacterContainer>())
        {
            Destroy(characterContainer.gameObject);
        }


        // UiCanvasGain
        foreach (UICanvasGainItem uiCanvasGainItem in FindObjectsOfType<UICanvasGainItem>())
        {
            Destroy(uiCanvasGainItem.gameObject);
        }

        foreach (var item in FindObjectsOfType<UIMapElementActionButton>())
        {
            Destroy(item.gameObject);
        }


        // On the first room of a session there is no previous scene to unload.
        if (finalRoomName != null)
        {
            AsyncOperation AsyncOp = SceneManager.UnloadSceneAsync(finalRoomName);
            yield return new WaitUntil(() => AsyncOp.isDone);
        }


        yield return true;
    }

    //
    // Room manager END
    //

    #endregion
}
