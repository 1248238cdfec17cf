/*
 * Runs the in-game HUD. Start wires the HUD buttons once. The IsUserWant* and throw-direction
 * methods turn keyboard keys, on-screen buttons and three virtual joysticks into movement, jump,
 * throw and zoom queries that other code polls. Labels, the energy, life and experience bars, and
 * the role-dependent panels are refreshed from the account that Engine holds. Each frame, Update
 * redraws the event countdown, guesses the keyboard layout, routes Enter to chat or login, and
 * reports typing start and stop to the server. onClickSendMessage tries a chat line against staff,
 * admin, moderator, animator and player commands, and sends whatever is left as a room message
 * when energy allows, while AddCanalMessage appends coloured lines to a capped chat log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Awake and Start both set the static Instance, so other scripts reach the HUD through
/// CanvasInterface.Instance; if a scene holds several copies, the last one to wake or start is the
/// one they get.
/// </summary>
public class CanvasInterface : MonoBehaviour
{
    /// <summary>
    /// Chat log holder. The text of its child TMP_InputField is the whole history: Start replaces
    /// it with the welcome line, AddCanalMessage appends and trims it, and IEScrollMax scrolls it.
    /// </summary>
    public GameObject goScrollView;
    /// <summary>
    /// Chat entry field. Update, PrepareTemplateMessageAndFocus and onClickSendMessage read its
    /// legacy InputField with GetComponent and no null check, so it must carry one.
    /// </summary>
    public GameObject goInputMessage;
    public GameObject goButtonSendMessage;
    public GameObject goButtonTriggerMessageField;
    /// <summary>
    /// Energy gauge. Its first child Image is the fill, and its first child Text, if any, shows the
    /// ratio times 100; both are set by SetEnergyBar.
    /// </summary>
    public GameObject goEnergyBar;
    /// <summary>
    /// Life gauge with the same Image-plus-Text layout as the energy bar, set by SetLifeBar; unlike
    /// the energy bar, it is used without a null check.
    /// </summary>
    public GameObject goLifeBar;
    /// <summary>
    /// Start hides this recharge button. SetEnergyBar shows it only at low energy with enough
    /// techtron, and while it is active Update binds the R key to it.
    /// </summary>
    public GameObject goButtonRechargeEnergyTechtron;
    public GameObject goButtonLogin;
    public GameObject goTextNameMap;
    public GameObject goTextLocal;
    public GameObject goTextGameTotalPlayersOnline;
    public GameObject goTextUsername;
    public GameObject goTextExperience;
    public GameObject goTextExperienceLevel;
    public GameObject goTextLevelNumber;
    public GameObject goTextExperienceNumber;
    /// <summary>
    /// Fill image for progress from the previous level threshold to the next one, set in
    /// RefreshLevelExpInfos.
    /// </summary>
    public GameObject goImageExperienceProgress;
    public GameObject goThrowBallButton;
    public GameObject goSkillsPanel;
    public GameObject goInventoryButton;
    public GameObject goKnowledgesButton;
    public GameObject goPanelButtonsGuest;
    public GameObject goPanelLogin;
    public GameObject goPanelWardrobe;
    public GameObject goPanelTop;
    public GameObject goGameEventInfoContainer;
    public GameObject goButtonOpenWardrobe;
    public GameObject goButtonOpenWorldMap;
    public GameObject goButtonOpenLogin;
    public GameObject goButtonOpenQuests;
    public GameObject goButtonOpenInventory;
    public GameObject goButtonSoundOn;
    public GameObject goButtonSoundOff;

    /// <summary>
    /// Optional on-screen movement buttons. Each needs a UIButtonPress, whose Pressed flag the
    /// IsUserWant* methods poll along with the keyboard.
    /// </summary>
    public GameObject buttonMoveLeft;
    public GameObject buttonMoveRight;
    public GameObject buttonMoveUp;
    /// <summary>
    /// Destroyed in Start whenever it is assigned, so after the first frame this reference points
    /// at a destroyed object.
    /// </summary>
    public GameObject mobileControls;

    public PanelButtonsGuest panelButtonsGuest;
    public PanelRegister panelRegister;
    public PanelLogin panelLogin;
    public PanelAlert panelAlert;
    public PanelProfilPlayerCharacter panelCharacterProfil;
    public PanelSpecialMapInfo panelSpecialMapInfo;
    public PanelInventory panelInventory;
    public PanelSelectSeeds panelSelectSeeds;
    public PanelTop panelTop;

    /// <summary>
    /// The movement joystick's horizontal axis feeds isJoystickIsLeft and isJoystickIsRight in
    /// FixedUpdate.
    /// </summary>
    public VariableJoystick variableJoystick;
    /// <summary>
    /// Aiming joystick: FixedUpdate turns its release, or a hard push, into a one-step throw
    /// trigger.
    /// </summary>
    public VariableJoystick variableJoystickThrowBall;
    /// <summary>
    /// Zoom joystick: its vertical axis changes the game-area zoom in FixedUpdate.
    /// </summary>
    public VariableJoystick variableJoystickZoom;

    /// <summary>
    /// Rich-text colour value that GetColorCanal returns for SYSTEM messages.
    /// </summary>
    public const string COLOR_SYSTEM = "purple";
    /// <summary>
    /// onClickSendMessage's switches compare these command words exactly, and case-sensitively,
    /// with the first space-separated word of the chat line.
    /// </summary>
    public const string COMMAND_PRIVATE_MESSAGE = "/p";
    public const string COMMAND_PRIVATE_MESSAGE2 = "/message";
    public const string COMMAND_SLEEP = "/sleep";
    public const string COMMAND_DORMIR = "/dormir";
    public const string COMMAND_VERSION = "/version";
    public const string COMMAND_VERSION2 = "/v";
    public const string COMMAND_POSITION = "/pos";
    public const string COMMAND_STAFF_MESSAGE = "/staff";
    public const string COMMAND_GLOBAL_MESSAGE = "/global";
    public const string COMMAND_WORLD_MESSAGE= "/world";
    public const string COMMAND_ALL_MESSAGE = "/all";
    public const string COMMAND_KICK = "/kick";
    public const string COMMAND_TP_P2P = "/tp";
    public const string COMMAND_TP_MAP = "/tpmap";
    public const string COMMAND_JAIL = "/jail";
    public const string COMMAND_SET_COLOR = "/setcolor <playername> red";
    public const string COMMAND_SET_COLOR2 = "/color <playername> red";
    public const string COMMAND_SET_BLUE = "/setblue";
    public const string COMMAND_SET_BLUE2 = "/blue";
    public const string COMMAND_SET_RED = "/setred";
    public const string COMMAND_SET_RED2 = "/red";
    public const string COMMAND_SET_GREEN = "/setgreen";
    public const string COMMAND_SET_GREEN2 = "/green";
    public const string COMMAND_SET_YELLOW = "/setyellow";
    public const string COMMAND_SET_YELLOW2 = "/yellow";
    public const string COMMAND_SET_MAGIC_INSECT = "/setmagicinsect";
    public const string COMMAND_SET_SIZE_BIG = "/big";
    public const string COMMAND_SET_SIZE_SMALL = "/small";
    public const string COMMAND_SET_SIZE = "/setsize <playername> 0.5";
    public const string COMMAND_SET_SIZE2 = "/size <playername> 0.5";
    public const string COMMAND_SET_OPACITY = "/setopacity <playername> 0.5";
    public const string COMMAND_SET_OPACITY2 = "/opacity <playername> 0.5";
    public const string COMMAND_SET_FLIP = "/setflip";
    public const string COMMAND_SET_FLIP2 = "/flip";
    public const string COMMAND_ADD_RPC = "/addrpc";
    public const string COMMAND_ADD_PNJ = "/addpnj";
    public const string COMMAND_ADD_BOT = "/addbot";
    public const string COMMAND_REMOVE_BOT = "/delbot";
    public const string COMMAND_RECORD_BOT = "/recordbot";
    public const string COMMAND_END_RECORD_BOT = "/endrecordbot";
    public const string COMMAND_PLAY_RECORD_BOT = "/playbot";
    public const string COMMAND_STOP_RECORD_BOT = "/stopbot";
    public const string COMMAND_SET_PLAYER_TEAM_COLOR = "/team";
    public const string COMMAND_START_EVENT = "/startevent";
    public const string COMMAND_END_EVENT = "/endevent";
    public const string COMMAND_STOP_EVENT = "/stopevent";
    public const string COMMAND_SHOW_EVENT_SCORE = "/showscore";
    public const string COMMAND_ADD_POINTS_EVENT = "/addpoints";
    public const string COMMAND_TESTING_DISCUSSION = "/testtext";
    public const string COMMAND_TESTING_XP = "/testxp";
    public const string COMMAND_TESTING_METEO = "/testmeteo";
    public const string COMMAND_RAIN_GIFT = "/raingift";
    public const string COMMAND_TRIGGER_PLAY_REVIEW = "/triggerplayreview";
    public const string COMMAND_TRIGGER_ANDROID_NOTIF = "/triggerandroidnotif";
    public const string COMMAND_GET_SKIN_SETTINGS = "/getskinsettings";
    public const string COMMAND_GET_SKIN_CONFIG = "/getskinconfig";


    /// <summary>
    /// Mirrors the touch keyboard's text while it is open, and is passed back as the starting text
    /// when the keyboard is reopened; Update clears it after a successful send.
    /// </summary>
    public string currentMobileTabletMessage = "";

    /// <summary>
    /// Character cap on the chat log text, colour markup included, enforced in AddCanalMessage by
    /// dropping the oldest lines.
    /// </summary>
    private const int MaxLength = 2000;

    /// <summary>
    /// The setter is internal, so code outside the assembly can only read the shared HUD reference.
    /// </summary>
    public static CanvasInterface Instance
    {
        get; internal set;
    }
    /// <summary>
    /// Chat field text as it was at the end of the previous Update. Update compares it with the
    /// current text to detect empty-to-typed and typed-to-empty changes.
    /// </summary>
    private string previousMessageUpdate = "";


    /// <summary>
    /// Touch keyboard opened by onClickTriggerMessageField. It is non-null while a mobile message
    /// is being composed, and Update polls it and drops it after a send.
    /// </summary>
    private TouchScreenKeyboard keyboard;

    private void Awake()
    {
        // Set here, before any Start runs, so other scripts can use CanvasInterface.Instance in
        // their own Start.
        Instance = this;
    }
    
    /// <summary>
    /// Display an alert
    /// </summary>
    /// <param name="message"></param>
    public void Alert(string message)
    {
        // With no alert panel assigned, the message is silently dropped.
        if (panelAlert)
        {
            panelAlert.ShowWithMessage(message);
        }
    }
    

    // Start is called before the first frame update
    void Start()
    {
        // SetEnergyBar(0) reads the account's techtron, so Engine's account must already exist
        // when Start runs. If it shows the recharge button, the button is hidden again further
        // down.
        Instance = this;

        // Initially disabled
        SetEnergyBar(0);
        // Replaces any text already in the chat log with the translated welcome line.
        goScrollView.GetComponentInChildren<TMP_InputField>().text = Translate.Get("Welcome");

        // Send message to server
        goButtonSendMessage.GetComponent<Button>().onClick.AddListener(() => onClickSendMessage());

        // Open the mobile keyboard for the message field
        if (goButtonTriggerMessageField)
        {
            // The button only opens the native touch keyboard; Update sends what is typed once the
            // keyboard reports Done.
            goButtonTriggerMessageField.GetComponentInChildren<Button>().onClick.AddListener(() => onClickTriggerMessageField());
        }
        

        // Trigger throw ball
        goThrowBallButton.GetComponentInChildren<Button>().onClick.AddListener(() => Engine.Main.ToggleCursorHit());

        // Guests get the login panel instead of the wardrobe. For other roles the wardrobe is
        // toggled first, and its state after the toggle picks the zoom: hidden restores the normal
        // zoom, shown refreshes its contents and zooms to the maximum.
        goButtonOpenWardrobe.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            if (Engine.GetAccount().hasRole(EnumUserRole.GUEST))
            {
                goPanelLogin.GetComponent<PanelBase>().Toggle();
            }
            else
            {
                goPanelWardrobe.GetComponentInChildren<PanelWardrobe>().Toggle();
                if (goPanelWardrobe.GetComponent<PanelWardrobe>().IsHidden())
                {
                    Engine.Main.ResetRealGameAreaZoomPixelsPerUnit();
                }
                else
                {
                    goPanelWardrobe.GetComponentInChildren<PanelWardrobe>().Refresh();
                    // Zooming to MAX_ZOOM_PIXELS_PER_UNIT while the wardrobe is open is undone by
                    // ResetRealGameAreaZoomPixelsPerUnit when it closes.
                    Engine.Main.SetGameAreaZoomPixelsPerUnit(Engine.Main.MAX_ZOOM_PIXELS_PER_UNIT, true, false);
                }
            }
        });

        // The world map, quests and inventory buttons are optional, and they reach their panels
        // through static Instance properties. Each click toggles the panel and then refreshes it,
        // whether it ended up shown or hidden.
        if (goButtonOpenWorldMap)
        {
            goButtonOpenWorldMap.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                if (PanelWorldMap.Instance)
                {
                    PanelWorldMap.Instance.Toggle();
                    PanelWorldMap.Instance.Refresh();
                }
            });
        }


        if (goButtonOpenQuests)
        {
            goButtonOpenQuests.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                if (PanelQuests.Instance)
                {
                    PanelQuests.Instance.Toggle();
                    PanelQuests.Instance.Refresh();
                }
            });
        }

        if (goButtonOpenInventory)
        {
            goButtonOpenInventory.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                if (PanelInventory.Instance)
                {
                    PanelInventory.Instance.Toggle();
                    PanelInventory.Instance.Refresh();
                }
            });
        }
        if (goButtonOpenLogin)
        {
            goButtonOpenLogin.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                Instance.panelLogin.Toggle();
            });
        }

        // The two sound buttons act as one switch that shows the action still available. SoundOn
        // sets the global listener volume to 1 and swaps to SoundOff; SoundOff sets it to 0 and
        // swaps back.
        if (goButtonSoundOn)
        {
             goButtonSoundOn?.GetComponentInChildren<Button>().onClick.AddListener( () => {
                AudioListener.volume = 1;
                goButtonSoundOn?.SetActive(false);
                goButtonSoundOff?.SetActive(true);
            });
        }

        if (goButtonSoundOff)
        {
            goButtonSoundOff?.GetComponentInChildren<Button>().onClick.AddListener( () => {
                AudioListener.volume = 0;
                goButtonSoundOn?.SetActive(true);
                goButtonSoundOff?.SetActive(false);
            });
        }

        if (goButtonRechargeEnergyTechtron)
        {
            // Passing true also searches inactive children, so the Button is found even when it
            // sits inside an inactive part of the hierarchy.
            goButtonRechargeEnergyTechtron.GetComponentInChildren<Button>(true).onClick.AddListener(() =>
            {
                Engine.Main.BuyRechargeEnergyByTechtron();
            });
            // Starts hidden; only SetEnergyBar makes it visible, once energy is low enough.
            goButtonRechargeEnergyTechtron.SetActive(false);
        }

        if (mobileControls)
        {
            // Destroying the GameObject also removes any mobile button children it holds, leaving
            // the joysticks and keyboard as the input sources.
            Destroy(mobileControls.gameObject);
        }

        // Local refresh
        Refresh();
    }

    /// <summary>
    /// Hints at the joysticks by blinking them; all three joystick fields must be assigned.
    /// </summary>
    public void startJoysticksAnimation()
    {
        StartCoroutine(IEAnimationJoysticks());
    }

    /// <summary>
    /// Toggles the first child of each joystick three times, 0.5 s on and 0.5 s off, so the blink
    /// lasts 3 seconds and ends with those children inactive.
    /// </summary>
    IEnumerator IEAnimationJoysticks()
    {
        var tj1 = variableJoystick.GetComponent<VariableJoystick>().transform.GetChild(0);
        var tj2 = variableJoystickThrowBall.GetComponent<VariableJoystick>().transform.GetChild(0);
        var tj3 = variableJoystickZoom.GetComponent<VariableJoystick>().transform.GetChild(0);
        for (int i = 0; i < 3; i++)
        {
            tj1.gameObject.SetActive(true);
            tj2.gameObject.SetActive(true);
            tj3.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            tj1.gameObject.SetActive(false);
            tj2.gameObject.SetActive(false);
            tj3.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Returns KeyCode.None until Update has guessed the layout, so Input.GetKey(None) keeps
    /// keyboard movement off until the first A, W, Q or Z press. Once detected, AZERTY gives Q for
    /// left and QWERTY gives A.
    /// </summary>
    public KeyCode getCharKeyLeft()
    {
        if (!isKeyboardTypeDetectedYet)
        {
            return KeyCode.None;
        }
        else
        {
            if (isKeyboardQwerty == false)
            {
                return KeyCode.Q;
            }
            else
            {
                return KeyCode.A;
            }
        }
    }

    /// <summary>
    /// Right is D in both layouts; the layout check only matters for whether detection has happened
    /// yet.
    /// </summary>
    public KeyCode getCharKeyRight()
    {
        if (!isKeyboardTypeDetectedYet)
        {
            return KeyCode.None;
        }
        else
        {
            if (isKeyboardQwerty == false)
            {
                return KeyCode.D;
            }
            else
            {
                return KeyCode.D;
            }
        }
    }

    /// <summary>
    /// Up, which also means jump, is Z on AZERTY and W on QWERTY, matching the keys that Update
    /// uses to detect each layout.
    /// </summary>
    public KeyCode getCharKeyUp()
    {
        if (!isKeyboardTypeDetectedYet)
        {
            return KeyCode.None;
        }
        else
        {
            if (isKeyboardQwerty == false)
            {
                return KeyCode.Z;
            }
            else
            {
                return KeyCode.W;
            }
        }
    }

    /// <summary>
    /// Down is S on both layouts, and like the others it stays None until the layout is known.
    /// </summary>
    public KeyCode getCharKeyDown()
    {
        if (!isKeyboardTypeDetectedYet)
        {
            return KeyCode.None;
        }
        else
        {
            if (isKeyboardQwerty == false)
            {
                return KeyCode.S;
            }
            else
            {
                return KeyCode.S;
            }
        }
    }

    /// <summary>
    /// Public flag that IsUserWantJump sets back to false each time it reports an on-screen jump
    /// press.
    /// </summary>
    public bool isUserRequestToJump = false;

    /// <summary>
    /// Normalized throw-stick direction from the previous FixedUpdate; Vector2.zero means the stick
    /// was at rest.
    /// </summary>
    Vector2 lastFrameThrowBallDirection = Vector2.zero;
    /// <summary>
    /// Direction captured at the most recent throw trigger, returned by
    /// GetThrowBallInterfaceDirection.
    /// </summary>
    Vector2 lastTriggerThrowBallDirection = Vector2.zero;

    /// <summary>
    /// True if any source asks for left: the layout's keyboard key, a held on-screen left button,
    /// or the movement stick past its dead zone.
    /// </summary>
    public bool IsUserWantGoLeft()
    {
        return Input.GetKey(getCharKeyLeft()) || 
        (buttonMoveLeft != null && buttonMoveLeft.GetComponent<UIButtonPress>().Pressed) || 
        isJoystickIsLeft;
    }

    /// <summary>
    /// Mirror of IsUserWantGoLeft for the right key, the right button and the stick's right side.
    /// </summary>
    public bool IsUserWantGoRight()
    {
        return Input.GetKey(getCharKeyRight()) ||
        (buttonMoveRight != null && buttonMoveRight.GetComponent<UIButtonPress>().Pressed)||
        isJoystickIsRight;
    }

    /// <summary>
    /// Only the keyboard can request dropping below; there is no button or joystick path for it.
    /// </summary>
    public bool IsUserWantPassBelow()
    {
        return Input.GetKey(getCharKeyDown());
    }

    /// <summary>
    /// A held on-screen up button wins and clears isUserRequestToJump. Otherwise the layout's up
    /// key decides, which is None, and so never pressed, before layout detection.
    /// </summary>
    public bool IsUserWantJump()
    {
        if (buttonMoveUp != null && buttonMoveUp.GetComponent<UIButtonPress>().Pressed)
        {
            isUserRequestToJump = false;
            return true;
        }
        return Input.GetKey(getCharKeyUp());
    }

    /// <summary>
    /// The joystick flag lasts a single FixedUpdate step, while Space counts for as long as it is
    /// held.
    /// </summary>
    public bool IsUserWantThrowBall()
    {
        return isJoystickThrowBallTriggerLastUpdate || Input.GetKey(KeyCode.Space);
    }

    /// <summary>
    /// Valid after IsUserWantThrowBall reports a joystick trigger. It keeps the last trigger
    /// direction until the next one, and stays zero before the first.
    /// </summary>
    public Vector2 GetThrowBallInterfaceDirection()
    {
        return lastTriggerThrowBallDirection;
    }

    /// <summary>
    /// Both flags are set together in Update by the first layout key press, and never reset
    /// afterwards.
    /// </summary>
    public bool isKeyboardQwerty = false;
    public bool isKeyboardTypeDetectedYet = false;

    /// <summary>
    /// Set each physics step from the movement stick with a 0.05 dead zone on either side of
    /// centre.
    /// </summary>
    bool isJoystickIsLeft = false;
    bool isJoystickIsRight = false;
    /// <summary>
    /// True for exactly the one FixedUpdate step in which a throw trigger happened.
    /// </summary>
    bool isJoystickThrowBallTriggerLastUpdate = false;

    /// <summary>
    /// Samples the joysticks at physics rate so triggers line up with physics steps. For the throw
    /// stick, releasing it after any non-zero aim, or holding it past 0.5 on either axis, fires a
    /// trigger with the previous step's direction.
    /// </summary>
    public void FixedUpdate()
    {
        if (variableJoystick != null)
        {
            // Only the horizontal axis counts; vertical movement of this stick is ignored here.
            isJoystickIsLeft = variableJoystick.Horizontal < -0.05f;
            isJoystickIsRight = variableJoystick.Horizontal > 0.05f;
        }

        if (variableJoystickThrowBall != null)
        {
            // Clears the previous step's trigger so that each trigger is seen for one step only.
            if (isJoystickThrowBallTriggerLastUpdate)
            {
                isJoystickThrowBallTriggerLastUpdate = false;
            }
            // Release case, as in this example. Step one, the stick is at (0.3, 0.2): neither axis
            // passes 0.5, so nothing fires, and (0.832, 0.555) is stored. Step two, the stick is
            // back at zero: the trigger fires with (0.832, 0.555).
            if (variableJoystickThrowBall.Direction == Vector2.zero && lastFrameThrowBallDirection != Vector2.zero)
            {
                isJoystickThrowBallTriggerLastUpdate = true;
                lastTriggerThrowBallDirection = lastFrameThrowBallDirection;
            }
            else if (Math.Abs(variableJoystickThrowBall.Direction.x) > 0.5f || Math.Abs(variableJoystickThrowBall.Direction.y) > 0.5f)
            {
                // With the stick pushed past 0.5, a trigger fires on every step after the first
                // one in which the stick was off-centre, with that previous step's direction.
                if (lastFrameThrowBallDirection != Vector2.zero)
                {
                    isJoystickThrowBallTriggerLastUpdate = true;
                    lastTriggerThrowBallDirection = lastFrameThrowBallDirection;
                }
            }

            // Stored normalized, so triggers carry a unit direction whatever the stick's
            // magnitude; a zero vector stays zero.
            lastFrameThrowBallDirection = variableJoystickThrowBall.Direction.normalized;
        }

        // Outside the 0.05 dead zone, zoom changes by 20 times the vertical value each physics
        // step. For example, Vertical 0.5 adds 10 pixels per unit per step and -1 removes 20, so
        // speed follows tilt.
        if (variableJoystickZoom != null)
        {
            if (variableJoystickZoom.Vertical < -0.05f)
            {
                Engine.Main.SetGameAreaZoomPixelsPerUnit(Engine.Main.GetGameAreaZoomPixelsPerUnit() + 20 * variableJoystickZoom.Vertical);
            }
            else if (variableJoystickZoom.Vertical > 0.05f)
            {
                Engine.Main.SetGameAreaZoomPixelsPerUnit(Engine.Main.GetGameAreaZoomPixelsPerUnit() + 20 * variableJoystickZoom.Vertical);
            }
        }
    }

    /// <summary>
    /// Only a legacy InputField counts as writable; a TMP_InputField, such as the chat log's, does
    /// not.
    /// </summary>
    public static bool IsSelectedInWritableArea()
    {
        var s = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        var result = false;
        if (s)
        {
            if (s.GetComponent<InputField>())
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Picks the format by size. 26.5 h gives "1d 2h 30m", 1.5 h gives "1h 30m 0s", and 45 min
    /// gives "45m 0s". Components are passed to Translate.Get as strings.
    /// </summary>
    public string GetCountdownTimeString(TimeSpan timeSpanCountdown)
    {
        var countdownTimeString = "";

        if (timeSpanCountdown.TotalHours > 24)
        {
            countdownTimeString = Translate.Get("{0}d {1}h {2}m", timeSpanCountdown.Days + "", timeSpanCountdown.Hours + "", timeSpanCountdown.Minutes + "", timeSpanCountdown.Seconds + "");
        }
        else if (timeSpanCountdown.TotalHours > 1)
        {
            countdownTimeString = Translate.Get("{0}h {1}m {2}s", timeSpanCountdown.Hours + "", timeSpanCountdown.Minutes + "", timeSpanCountdown.Seconds + "");
        }
        else
        {
            // Anything up to one hour lands here, and whole days and hours are not shown.
            countdownTimeString = Translate.Get("{0}m {1}s", timeSpanCountdown.Minutes + "", timeSpanCountdown.Seconds + "");
        }
        return countdownTimeString;
    }

    /// <summary>
    /// These status strings only serve to show each event banner alert once per transition in
    /// RefreshGameEventInfoContainer.
    /// </summary>
    string EVENT_STATUS_STARTING = "starting";
    string EVENT_STATUS_IN_PROGRESS = "inprogress";
    string EVENT_STATUS_ENDING = "ending";
    string EVENT_STATUS_ENDED = "ended";

    /// <summary>
    /// Last status reached; null before the event starts, so a start after the countdown raises the
    /// alert.
    /// </summary>
    string gameEventCurrentStatus = null;

    /// <summary>
    /// Cached settings. RefreshGameEventInfoContainer keeps the last non-null value passed in, and
    /// every later call without an argument reuses it.
    /// </summary>
    RaNextGameEventSettings NextEventGameSettings = null;

    /// <summary>
    /// Update calls this every frame without arguments so the countdown ticks, while callers with
    /// fresh settings pass them in to replace the cache.
    /// </summary>
    public void RefreshGameEventInfoContainer(RaNextGameEventSettings eventGameSettings = null)
    {
        if (eventGameSettings != null)
        {
            this.NextEventGameSettings = eventGameSettings;
        }

        // Fallback text, shown with no settings, with no start date, or when parsing throws before
        // any event text is chosen.
        string gameEventText = string.Format(Translate.Get("In-game events coming soon, please be patient!"));

        if (NextEventGameSettings != null)
        {
            if (NextEventGameSettings.startDateTimeStringISO8601 != null)
            {
                // Only French gets title_fr; every other language uses title_en.
                string eventTitle = (Engine.Main.GetLanguageString() == "fr") ?
                                        NextEventGameSettings.title_fr :
                                        NextEventGameSettings.title_en
                                        ;

                try
                {
                    // Both the parsed start and DateTime.Now are used as local times in all
                    // comparisons below.
                    DateTime startAt = CommonUtility.ParseStringISO8601ToDateTime(this.NextEventGameSettings.startDateTimeStringISO8601);
                    // Positive before the start and negative after it; the branches below compare
                    // it with 0, -30 and minus the duration.
                    TimeSpan TimeRemaining = startAt - DateTime.Now;
                    string countdownTimeString = GetCountdownTimeString(TimeRemaining);

                    // Default wording for starts further away, such as "<weekday> at 18:00"; the
                    // checks below replace it with the Tomorrow or Today forms.
                    string startsAtTimeString = Translate.Get("{0} at {1}", startAt.ToString("dddd"), startAt.ToString("HH:mm"));

                    // Same value as TimeRemaining, used only for the under-24-hour check.
                    TimeSpan dateDiff = startAt - DateTime.Now;
                    // A start today or tomorrow falls in here first as "Tomorrow". It becomes
                    // "Today" only when it is also under 24 hours and on the same day of the year.
                    if (startAt.Date >= DateTime.Now.Date && startAt.Date <= DateTime.Now.Date.AddDays(1))
                    {
                        startsAtTimeString = Translate.Get("Tomorrow at {0}", startAt.ToString("HH:mm"));
                        if (dateDiff.TotalHours < 24)
                        {
                            if (startAt.DayOfYear == DateTime.Now.DayOfYear)
                            {
                                startsAtTimeString = Translate.Get("Today at {0}", startAt.ToString("HH:mm"));
                            }
                        }
                    }

                    // Equals now minus the event's end, so it is negative while the event runs;
                    // Duration() below turns it into the positive time left. For example, with a
                    // 600 s event started 100 s ago, it is -500 s, shown as "8m 20s".
                    var eventNotYetEndedRemaining = DateTime.Now - startAt.AddSeconds (this.NextEventGameSettings.durationSeconds);

                    
                    // Text and status change only when the container is assigned.
                    if (goGameEventInfoContainer)
                    {
                        //starting
                        if (TimeRemaining.TotalSeconds < 0 && TimeRemaining.TotalSeconds > -this.NextEventGameSettings.durationSeconds)
                        {
                            // Example with durationSeconds = 600. TimeRemaining -10 s gives
                            // "starting" (first 30 s); -580 s is below -570, which gives "ending"
                            // (last 30 s); -300 s gives "in progress"; and -700 s falls to
                            // "finished".
                            if (TimeRemaining.TotalSeconds > -30)
                            {
                                gameEventText = string.Format(Translate.Get("<b>{0}</b> is starting!"), eventTitle, startsAtTimeString, countdownTimeString);
                                Debug.Log("DebugStep1 TimeRemaining.TotalSeconds");
                                Debug.Log(TimeRemaining.TotalSeconds);
                                // This runs every frame, so the banner alert fires only when the
                                // status changes into STARTING; the ending branch below works the
                                // same way.
                                if (gameEventCurrentStatus != EVENT_STATUS_STARTING)
                                {
                                    PanelGameSentenceAlert.Instance?.DisplayText(gameEventText);
                                }
                                gameEventCurrentStatus = EVENT_STATUS_STARTING;
                            }
                            else if (TimeRemaining.TotalSeconds < -(this.NextEventGameSettings.durationSeconds - 30))
                            {
                                //ending
                                gameEventText = string.Format(Translate.Get("<b>{0}</b> is ending!"), eventTitle, startsAtTimeString, countdownTimeString);
                                if (gameEventCurrentStatus != EVENT_STATUS_ENDING)
                                {
                                    PanelGameSentenceAlert.Instance?.DisplayText(gameEventText);
                                }
                                gameEventCurrentStatus = EVENT_STATUS_ENDING;
                            }
                            else
                            {
                                //inprogress
                                gameEventText = string.Format(Translate.Get("<b>{0}</b> is in progress, <b>{1}</b> left!"), eventTitle, GetCountdownTimeString(eventNotYetEndedRemaining.Duration()));

                                // No banner alert is raised for the in-progress phase; only the
                                // container text changes.
                                gameEventCurrentStatus = EVENT_STATUS_IN_PROGRESS;
                            }
                        }
                        else if (TimeRemaining.TotalSeconds < 0)
                        {
                            // Once past the end, the status stays ENDED until new settings move
                            // the start into the future again.
                            gameEventText = string.Format(Translate.Get("<b>{0}</b> is finished!"), eventTitle, startsAtTimeString, countdownTimeString);


                            gameEventCurrentStatus = EVENT_STATUS_ENDED;
                        }
                        else
                        {
                            // Before the start, the status goes back to null, so a later start
                            // will raise the alert again.
                            gameEventText = string.Format(Translate.Get("<b>{0}</b> - {1}, starts in <b>{2}</b>"), eventTitle, startsAtTimeString, countdownTimeString);

                            // Resetting to null is what lets STARTING count as a change once the
                            // start time passes.
                            gameEventCurrentStatus = null;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Parsing or formatting failures are logged along with the raw date string,
                    // and the text keeps whatever was set before the failure.
                    Debug.LogError(ex);
                    Debug.LogError(NextEventGameSettings?.startDateTimeStringISO8601 ?? "");
                }
            }
        }

        // Written on every call, so the container must be assigned even though the status logic
        // above checks it.
        goGameEventInfoContainer.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = gameEventText;
    }



    // Update is called once per frame
    void Update()
    {
        // Runs first each frame, so the event text and countdown are updated whether or not the
        // user is typing.
        RefreshGameEventInfoContainer();
        // Keyboard type detection
        if (!isKeyboardTypeDetectedYet)
        {
            // The first press of A or W means QWERTY, and Q or Z means AZERTY; if one frame holds
            // both kinds of key, QWERTY wins. After detection this block never runs again.
            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.W))
            {
                isKeyboardQwerty = true;
                isKeyboardTypeDetectedYet = true;
            }
            else if (Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.Z))
            {
                isKeyboardQwerty = false;
                isKeyboardTypeDetectedYet = true;
            }
        }


        // Captured before the deselection below, so the Enter handling later in this frame still
        // sees what was focused when the frame began.
        var s = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

        // When focus is not in a legacy InputField, the selection is cleared every frame so
        // buttons never hold focus, and global shortcuts are polled only then.
        if (!IsSelectedInWritableArea())
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            // Trigger recharge energy shortcut
            if (goButtonRechargeEnergyTechtron && goButtonRechargeEnergyTechtron.activeSelf)
            {
                // R clicks the recharge button, but only while the button is visible.
                ShortcutManager.ListenForShortcutOnClick(goButtonRechargeEnergyTechtron, KeyCode.R);
            }

            // Runs only outside text fields, so typed letters do not trigger shortcut tooltips.
            ShortcutManager.ListenForShortcutTooltipSourceHandler();
        }


        // Validate chat by Enter on focus
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Enter in the chat field sends the line and hands focus back to the game view, so
            // movement keys work again.
            if (s == goInputMessage)
            {
                onClickSendMessage();
                // Enter in the login fields submits the login the same way; Enter anywhere else
                // focuses the chat field so the next Enter sends.
                Engine.Main.FocusGameView(); // Switch focus to Engine
            }
            else if (s == panelLogin.goInputUsername || s == panelLogin.goInputPassword)
            {
                // Submit login
                panelLogin.ClickLogin();
                Engine.Main.FocusGameView(); // Switch focus to Engine
            }
            else
            {
                // Force focus
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(goInputMessage.gameObject, null);
            }
        }

        // Typing notifications are sent only on changes between empty and non-empty text, not on
        // every keystroke, and only once the local character exists; IsMobile is always false on
        // this path.
        if (CharacterContainer.Mine != null)
        {
            // Typing the first character: mark our character as writing and tell the room.
            if (previousMessageUpdate.Length <= 0 && goInputMessage.GetComponent<InputField>().text.Length > 0)
            {
                CharacterContainer.Mine.SetIsWriting(true);

                var o = new CTSWritingRoomMessage
                {
                    IsMobile = false,
                    IsWriting = true
                };
                Engine.Main.SendClass(o);
            }
            else if (previousMessageUpdate.Length > 0 && goInputMessage.GetComponent<InputField>().text.Length <= 0)
            {
                // Field emptied, by deleting or by a send clearing it: clear the writing mark and
                // tell the room.
                CharacterContainer.Mine.SetIsWriting(false);

                var o = new CTSWritingRoomMessage
                {
                    IsMobile = false,
                    IsWriting = false
                };
                Engine.Main.SendClass(o);
            }
        }

        // Polls the touch keyboard. When it reports Done with text, the text is sent as an
        // override and the keyboard reference is dropped; if it reports Done with empty text, the
        // reference stays and is still mirrored.
        if (keyboard != null)
        {
            // The override path bypasses the chat field's own text but still clears that field
            // when the send succeeds.
            if (keyboard.status == TouchScreenKeyboard.Status.Done && keyboard.text != "")
            {
                currentMobileTabletMessage = keyboard.text;
                onClickSendMessage(currentMobileTabletMessage);
                keyboard.text = "";
                currentMobileTabletMessage = "";
                keyboard = null;
            }
            else
            {
                // While composing, the text is mirrored so a reopened keyboard starts from it.
                currentMobileTabletMessage = keyboard.text;
            }
        }


        // Must stay after the typing check above, so that the next frame compares against this
        // frame's text.
        if (goInputMessage && goInputMessage.GetComponent<InputField>())
        {
            // The value saved here becomes previousMessageUpdate for the next frame's typing
            // transition check.
            previousMessageUpdate = goInputMessage.GetComponent<InputField>().text;
        }

    }

    /// <summary>
    /// Puts a template in the chat field and prepares it for typing. ActivateInputField and Select
    /// give focus, and MoveTextEnd(false) places the caret after the text without selecting it.
    /// </summary>
    public void PrepareTemplateMessageAndFocus (string templateMessage)
    {
        goInputMessage.GetComponent<InputField>().text = templateMessage;
        goInputMessage.GetComponent<InputField>().ActivateInputField();
        goInputMessage.GetComponent<InputField>().Select();
        // Passing false moves the caret without extending a selection, so the typed text follows
        // the template.
        goInputMessage.GetComponent<InputField>().MoveTextEnd(false);
    }

    /// <summary>
    /// Expects a ratio from 0 to 1. For example, 0.35 fills 35 percent, writes "35", and shows the
    /// recharge button if the account has at least 10 techtron.
    /// </summary>
    public void SetEnergyBar(float ratio)
    {
        if (goEnergyBar)
        {
            goEnergyBar.GetComponentInChildren<Image>().fillAmount = ratio;
            // The empty catch keeps the gauge working when the bar has no Text child; the label is
            // then simply skipped.
            try
            {
                goEnergyBar.GetComponentInChildren<Text>().text = (ratio * 100).ToString();
            }
            catch
            {

            }

            if (goButtonRechargeEnergyTechtron != null)
            {
                // The button shows at or below 40 percent energy and only with 10 or more
                // techtron; in every other case it is hidden.
                if (ratio <= 0.4f && Engine.GetAccount().techtron >= 10)
                {
                    goButtonRechargeEnergyTechtron.SetActive(true);
                }
                else
                {
                    goButtonRechargeEnergyTechtron.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Same gauge-and-label update as SetEnergyBar, without the recharge logic.
    /// </summary>
    public void SetLifeBar(float ratio)
    {
        goLifeBar.GetComponentInChildren<Image>().fillAmount = ratio;
        try
        {
            goLifeBar.GetComponentInChildren<Text>().text = (ratio * 100).ToString();
        }
        catch
        {

        }
    }

    /// <summary>
    /// Opens the native keyboard prefilled with the pending text. The arguments set autocorrection
    /// on, single line, not secure, alert style, a translated placeholder, and a 500-character
    /// limit. It always returns true.
    /// </summary>
    public bool onClickTriggerMessageField()
    {
        keyboard = TouchScreenKeyboard.Open(currentMobileTabletMessage, TouchScreenKeyboardType.Default, true, false, false, true, Translate.Get("Write your message here"), 500);
        return true;
    }

    /// <summary>
    /// Sends a map teleport for the named player to a fixed map name and coordinates; the server
    /// decides whether to carry it out.
    /// </summary>
    public void FreeSomeone(string username)
    {
        var o = new CTSTeleportMapCommand
        {
            Username = username,
            Map = "Map_-2_0",
            X = 7.106f,
            Y = 0.714f
        };
        Engine.Main.SendClass(o);
    }

    /// <summary>
    /// Reads or takes a line, strips tags, and then tries each command group in turn. Staff-only
    /// commands, template chat commands and admin, moderator, animator and player switches can each
    /// set actionDoneByCommand. It returns true when a command ran or the line was sent.
    /// </summary>
    public bool onClickSendMessage(string optionalOverrideMessage = null)
    {
        // The field text is read even when an override is given, and the override then replaces it
        // completely.
        string message = goInputMessage.GetComponent<InputField>().text.Trim();


        if (optionalOverrideMessage != null)
        {
            message = optionalOverrideMessage.Trim();
        }

        // Enlever les balises html
        message = Regex.Replace(message, "<[^>]*>", string.Empty);

        // A line that is empty after trimming and tag stripping, such as "<b></b>", returns false,
        // sends nothing, and leaves the field as it was.
        if (message.Length == 0)
        {
            return false;
        }

        bool actionDoneByCommand = false;

        // Splits on single spaces, so double spaces produce empty words; for example, "/p  bob hi"
        // gives args[1] = "". Split always returns at least one element, so args[0] exists.
        var args = message.Split(' ').ToList();

        var command = "";
        if (args.Count > 0)
        {
            command = args[0];
        }

        string textMessage;
        // Animator, moderator, super-moderator and admin accounts reach these staff-only commands.
        var role = Engine.GetAccount().role;
        if (role == EnumUserRole.ANIMATOR || role == EnumUserRole.MODO || role == EnumUserRole.SUPERMODO || role == EnumUserRole.ADMIN)
        {
            switch (args[0])
            {
                case COMMAND_STAFF_MESSAGE:
                    // The text after the command word is taken with Replace; for example, "/staff
                    // meeting now" sends "meeting now".
                    textMessage = message.Replace(args[0] + " ", "");
                    Engine.Main.SendClass(new CTSSendStaffMessage() { Message = textMessage });
                    actionDoneByCommand = true;
                    break;
                case COMMAND_ADD_BOT:
                    textMessage = message.Replace(args[0] + " ", "");
                    Engine.Main.SendClass(new CTSAddBotRoom() { Playername = textMessage });
                    actionDoneByCommand = true;
                    break;
                case COMMAND_REMOVE_BOT:
                    textMessage = message.Replace(args[0] + " ", "");
                    Engine.Main.SendClass(new CTSRemoveBotRoom() { Playername = textMessage });
                    actionDoneByCommand = true;
                    break;
                // Both words only log the account's skin config as JSON and count as handled, so
                // nothing goes to the room.
                case COMMAND_ADD_RPC:
                case COMMAND_ADD_PNJ:
                    Debug.Log(JsonConvert.SerializeObject(Engine.GetAccount().SkinConfig));

                    actionDoneByCommand = true;

                    break;
                case COMMAND_RECORD_BOT:
                    textMessage = message.Replace(args[0] + " ", "");
                    Engine.Main.SendClass(new CTSRemoveBotRoom() { Playername = textMessage });
                    actionDoneByCommand = true;
                    break;
                case COMMAND_END_RECORD_BOT:
                    textMessage = message.Replace(args[0] + " ", "");
                    Engine.Main.SendClass(new CTSRemoveBotRoom() { Playername = textMessage });
                    actionDoneByCommand = true;
                    break;
                case COMMAND_PLAY_RECORD_BOT:
                    textMessage = message.Replace(args[0] + " ", "");
                    Engine.Main.SendClass(new CTSRemoveBotRoom() { Playername = textMessage });
                    actionDoneByCommand = true;
                    break;
                case COMMAND_STOP_RECORD_BOT:
                    textMessage = message.Replace(args[0] + " ", "");
                    Engine.Main.SendClass(new CTSRemoveBotRoom() { Playername = textMessage });
                    actionDoneByCommand = true;
                    break;
            }
        }



        // Argument positions for the effect commands: the target name at 1, and a numeric value at
        // 2 for opacity.
        var argIndex_UsernameTo = 1;
        var argIndex_UsernameCharacterEffectType = 2;


        // CHAT COMMAND
        ChatCommandSettings.SetCurrentUserCommand(message);
        // Keeps a staff command result set in the switch above; a matching template command also
        // counts as done.
        actionDoneByCommand |= ChatCommandSettings.TryExecuteAnyMatchingCommand(command, Engine.GetAccount().role) != null;

        // DEBUG COMMAND
        role = Engine.GetAccount().role;
        // The role sets nest: an admin is also a moderator and an animator, and a moderator is
        // also an animator, so higher roles run every lower group's switch.
        var isAdmin = role == EnumUserRole.ADMIN;
        var isModerator = isAdmin || role == EnumUserRole.MODO || role == EnumUserRole.SUPERMODO;
        var isAnimator = isModerator || role == EnumUserRole.ANIMATOR;

        // Admin-only test and diagnostic commands, none of which send anything to the server.
        if (isAdmin)
        {
                switch (args[0])
                {
                    case COMMAND_TRIGGER_ANDROID_NOTIF:
                        AndroidCustomNotificationsManager.TriggerTestNotification();
                        actionDoneByCommand = true;
                        break;
                    case COMMAND_TRIGGER_PLAY_REVIEW:
                        PlayInAppReview.GetInstance().DisplayReviewRequestFlow();
                        actionDoneByCommand = true;
                        break;
                    case COMMAND_GET_SKIN_SETTINGS:
                    case COMMAND_GET_SKIN_CONFIG:
                        // Dumps the account's skin config as JSON to the Unity log, not to the
                        // chat.
                        var skinSettingsString = JsonConvert.SerializeObject(Engine.GetAccount().SkinConfig);
                        Debug.Log("Skin Settings JSON below:");
                        Debug.Log(skinSettingsString);
                        actionDoneByCommand = true;
                        break;
                }
        }


        // Moderator commands: teleports and character effects, each sent to the server as one
        // command object.
        if (isModerator)
        {
        switch (args[0])
        {
            // "/tp alice bob" asks the server to move alice to bob.
            case COMMAND_TP_P2P:
                {
                    // Without both names it is no command: the line goes to the room.
                    if (args.Count < 3)
                    {
                        break;
                    }
                    Engine.Main.SendClass(new CTSTeleportP2PCommand() { UsernameFrom = args[1], UsernameTo = args[2] });
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_TP_MAP:
                {
                    if (args.Count < 3)
                    {
                        break;
                    }
                    // Map teleports always land at coordinates 0, 0 on the named map.
                    Engine.Main.SendClass(new CTSTeleportMapCommand() { Username = args[1], Map = args[2], X = 0, Y = 0 });
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_SET_BLUE:
            case COMMAND_SET_BLUE2:
                {
                    // With no target name, the own player name is inserted, so "/blue" colours
                    // yourself and "/blue bob" colours bob; every colour, size, insect and flip
                    // case works this way.
                    if (args.Count < 2)
                    {
                        args.Insert(1, Engine.GetAccount().playername);
                    }
                    var characterEffect = new CharacterEffect();
                    characterEffect.EffectType = ApplyEffectType.SET_COLOR;
                    characterEffect.stringValue = "#0000FF";
                    var ctsApplyEffect = new CTSApplyEffect();
                    ctsApplyEffect.Username = args[argIndex_UsernameTo];
                    ctsApplyEffect.characterEffect = characterEffect;
                    Engine.Main.SendClass(ctsApplyEffect);
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_SET_RED:
            case COMMAND_SET_RED2:
                {
                    if (args.Count < 2)
                    {
                        args.Insert(1, Engine.GetAccount().playername);
                    }
                    var characterEffect = new CharacterEffect();
                    characterEffect.EffectType = ApplyEffectType.SET_COLOR;
                    characterEffect.stringValue = "#FF0000";
                    var ctsApplyEffect = new CTSApplyEffect();
                    ctsApplyEffect.Username = args[argIndex_UsernameTo];
                    ctsApplyEffect.characterEffect = characterEffect;
                    Engine.Main.SendClass(ctsApplyEffect);
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_SET_GREEN:
            case COMMAND_SET_GREEN2:
                {
                    if (args.Count < 2)
                    {
                        args.Insert(1, Engine.GetAccount().playername);
                    }
                    var characterEffect = new CharacterEffect();
                    characterEffect.EffectType = ApplyEffectType.SET_COLOR;
                    characterEffect.stringValue = "#00FF00";
                    var ctsApplyEffect = new CTSApplyEffect();
                    ctsApplyEffect.Username = args[argIndex_UsernameTo];
                    ctsApplyEffect.characterEffect = characterEffect;
                    Engine.Main.SendClass(ctsApplyEffect);
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_SET_YELLOW:
            case COMMAND_SET_YELLOW2:
                {
                    if (args.Count < 2)
                    {
                        args.Insert(1, Engine.GetAccount().playername);
                    }
                    var characterEffect = new CharacterEffect();
                    characterEffect.EffectType = ApplyEffectType.SET_COLOR;
                    characterEffect.stringValue = "#FFFF00";
                    var ctsApplyEffect = new CTSApplyEffect();
                    ctsApplyEffect.Username = args[argIndex_UsernameTo];
                    ctsApplyEffect.characterEffect = characterEffect;
                    Engine.Main.SendClass(ctsApplyEffect);
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_SET_MAGIC_INSECT:
                {
                    if (args.Count < 2)
                    {
                        args.Insert(1, Engine.GetAccount().playername);
                    }
                    var characterEffect = new CharacterEffect();
                    characterEffect.EffectType = ApplyEffectType.SET_MAGIC_INSECT;
                    var ctsApplyEffect = new CTSApplyEffect();
                    ctsApplyEffect.Username = args[argIndex_UsernameTo];
                    ctsApplyEffect.characterEffect = characterEffect;
                    Engine.Main.SendClass(ctsApplyEffect);
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_SET_SIZE_BIG:
                {
                    if (args.Count < 2)
                    {
                        args.Insert(1, Engine.GetAccount().playername);
                    }
                    var characterEffect = new CharacterEffect();
                    characterEffect.EffectType = ApplyEffectType.SET_SIZE;
                    // The big and small sizes are fixed multipliers, 2 and 0.25, sent as the
                    // effect's floatValue.
                    characterEffect.floatValue = 2;
                    var ctsApplyEffect = new CTSApplyEffect();
                    ctsApplyEffect.Username = args[argIndex_UsernameTo];
                    ctsApplyEffect.characterEffect = characterEffect;
                    Engine.Main.SendClass(ctsApplyEffect);
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_SET_SIZE_SMALL:
                {
                    if (args.Count < 2)
                    {
                        args.Insert(1, Engine.GetAccount().playername);
                    }
                    var characterEffect = new CharacterEffect();
                    characterEffect.EffectType = ApplyEffectType.SET_SIZE;
                    characterEffect.floatValue = 0.25f;
                    var ctsApplyEffect = new CTSApplyEffect();
                    ctsApplyEffect.Username = args[argIndex_UsernameTo];
                    ctsApplyEffect.characterEffect = characterEffect;
                    Engine.Main.SendClass(ctsApplyEffect);
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_SET_OPACITY:
            case COMMAND_SET_OPACITY2:
                {
                    // Opacity takes the value at position 2. With fewer than three words, the own
                    // name is inserted, so "/opacity 0.5" applies 0.5 to yourself and "/opacity
                    // bob 0.5" applies it to bob.
                    if (args.Count < 3)
                    {
                        args.Insert(1, Engine.GetAccount().playername);
                    }
                    var characterEffect = new CharacterEffect();
                    characterEffect.EffectType = ApplyEffectType.SET_OPACITY;
                    // float.Parse follows the current culture's number format.
                    characterEffect.floatValue = float.Parse(args[argIndex_UsernameCharacterEffectType]);
                    var ctsApplyEffect = new CTSApplyEffect();
                    ctsApplyEffect.Username = args[argIndex_UsernameTo];
                    ctsApplyEffect.characterEffect = characterEffect;
                    Engine.Main.SendClass(ctsApplyEffect);
                    actionDoneByCommand = true;
                }
                break;
            case COMMAND_SET_FLIP:
            case COMMAND_SET_FLIP2:
                {
                    if (args.Count < 2)
                    {
                        args.Insert(1, Engine.GetAccount().playername);
                    }
                    var characterEffect = new CharacterEffect();
                    // Flip sends no value; it only names the effect and the target.
                    characterEffect.EffectType = ApplyEffectType.SET_FLIP_VERTICAL;
                    var ctsApplyEffect = new CTSApplyEffect();
                    ctsApplyEffect.Username = args[argIndex_UsernameTo];
                    ctsApplyEffect.characterEffect = characterEffect;
                    Engine.Main.SendClass(ctsApplyEffect);
                    actionDoneByCommand = true;
                }
                break;
        }
        }

        // Animator commands for global messages, kicks, teams and event control.
        if (isAnimator)
        {
        switch (args[0])
        {
            case COMMAND_ALL_MESSAGE:
            case COMMAND_WORLD_MESSAGE:
            case COMMAND_GLOBAL_MESSAGE:
                // The three aliases all send the rest of the line as one global message.
                textMessage = message.Replace(args[0] + " ", "");
                Engine.Main.SendClass(new CTSSendGlobalMessage() { Message = textMessage });
                actionDoneByCommand = true;
                break;
            case COMMAND_KICK:
                if (args.Count < 2)
                {
                    break;
                }
                // Removes the command word and the target name, so "/kick bob spam" sends "spam"
                // to bob.
                textMessage = message.Replace(args[0] + " " + args[1] + " ", "");
                Engine.Main.SendClass(new CTSKickCommand() { To = args[1], Message = textMessage});
                actionDoneByCommand = true;
                break;
            // "/team bob red" sends bob and "red" as the team colour, without checking the colour
            // text on the client.
            case COMMAND_SET_PLAYER_TEAM_COLOR:
                if (args.Count < 3)
                {
                    break;
                }
                Engine.Main.SendClass(new CTSSetPlayerTeam() { To = args[1], ColorTeam = args[2] });
                actionDoneByCommand = true;
                break;
            // Both aliases end the running event, with no arguments.
            case COMMAND_STOP_EVENT:
            case COMMAND_END_EVENT:
                Engine.Main.SendClass(new CTSEndEvent());
                actionDoneByCommand = true;
                break;
            case COMMAND_START_EVENT:
                if (args.Count < 3)
                {
                    break;
                }
                // "/startevent race 10" starts an event called race for 10 minutes; the duration
                // must be an integer string for Convert.ToInt32.
                Engine.Main.SendClass(new CTSStartEvent() { Name = args[1], DurationMinutes = System.Convert.ToInt32(args[2]) });
                actionDoneByCommand = true;
                break;
            case COMMAND_SHOW_EVENT_SCORE:
                Engine.Main.SendClass(new CTSScoreEvent());
                actionDoneByCommand = true;
                break;
            case COMMAND_ADD_POINTS_EVENT:
                if (args.Count < 3)
                {
                    break;
                }
                // Note the argument order: "/addpoints red 5" adds 5 points to the red team.
                Engine.Main.SendClass(new CTSAddPointsEvent() { AddedPoints = System.Convert.ToInt32(args[2]), ToTeamColor = args[1] });
                actionDoneByCommand = true;
                break;
        }
        }

        // Commands available to every player
        {

            // Commands open to every role. A match here still costs energy below, like any other
            // line.
            switch (args[0])
            {
                case COMMAND_PRIVATE_MESSAGE:
                case COMMAND_PRIVATE_MESSAGE2:
                    {
                        // Without a recipient it is no command: the line goes to the room.
                        if (args.Count < 2)
                        {
                            break;
                        }
                        // "/p bob see you" sends "see you" to bob and echoes it locally in the
                        // private-message colour, since the server is not relied on to echo it
                        // back.
                        textMessage = message.Trim().Replace(args[0] + " " + args[1] + " ", "");
                        Engine.Main.SendClass(new CTSSendPrivateMessage() { To = args[1], Message = textMessage });
                        AddCanalMessage("To <b>" + args[1] + "</b>: " + textMessage, EnumCanalMessageType.PRIVATE_MESSAGE);
                        actionDoneByCommand = true;
                    }
                    break;
                // Sleep aliases match only the whole first word, exactly and case-sensitively.
                // "zzz later" still triggers sleep, and the words after it are not sent.
                case COMMAND_SLEEP:
                case COMMAND_DORMIR:
                case "/zzzzzzz":
                case "/zzzzzz":
                case "/zzzzz":
                case "/zzzz":
                case "/zzz":
                case "!zzzzz":
                case "!zzzz":
                case "!zzz":
                case "Zzz":
                case "ZZz":
                case "ZZzz":
                case "zz":
                case "zzz":
                case "zzzz":
                case "zzzzz":
                case "zzzzzz":
                case "zzzzzzz":
                case "zzzzzzzz":
                case "zzzzzzzzz":
                case "zzzzzzzzzz":
                case "zzzzzzzzzzz":
                case "zzzzzzzzzzzz":
                case "zzzzzzzzzzzzz":
                case "zzzzzzzzzzzzzz":
                case "ZZ":
                case "ZZZ":
                case "ZZZZ":
                    Engine.Main.SendClass(new CTSSetPosture() { PostureId = "sleep" });
                    actionDoneByCommand = true;
                    break;
                // Sit aliases send the "sit" posture id, the same way the sleep aliases send
                // "sleep".
                case "/assis":
                case "/assi":
                case "/sasseoir":
                case "/asseoir":
                case "/sit":
                    Engine.Main.SendClass(new CTSSetPosture() { PostureId = "sit" });
                    actionDoneByCommand = true;
                    break;
                case COMMAND_VERSION:
                case COMMAND_VERSION2:
                    // Shown only in the local chat log; nothing is sent.
                    AddCanalMessage("Client Version: " + CommonSettings.VERSION.ToString(), EnumCanalMessageType.INFO_GAME);
                    actionDoneByCommand = true;
                    break;
                case COMMAND_POSITION:
                    // Needs the local character to exist; prints its world x and y to three
                    // decimals.
                    AddCanalMessage("Character Position: " + CharacterContainer.Mine.transform.position.x.ToString("0.000")
                        + " " + CharacterContainer.Mine.transform.position.y.ToString("0.000"),
                        EnumCanalMessageType.INFO_GAME
                    );
                    actionDoneByCommand = true;
                    break;
            }

        }


        // Every line, including handled commands, costs AMOUNT_ENERGY_SEND_MESSAGE. If
        // RemoveMyEnergyFullFlow refuses, the room message is not sent and the field is kept, but
        // commands already sent above stay sent.
        if (Engine.Main.RemoveMyEnergyFullFlow(CommonSettings.AMOUNT_ENERGY_SEND_MESSAGE))
        {
            if (!actionDoneByCommand)
            {
                // Send message to server
                Engine.Main.SendClass(new CTSSendRoomMessage() { Message = message });
                // Set so that the check below clears the field for plain messages too.
                actionDoneByCommand = true;
            }
            if (actionDoneByCommand)
            {
                goInputMessage.GetComponent<InputField>().text = "";
            }
        }
		// True when any command ran or the room message went out, regardless of whether energy was
		// available for a handled command.
		return actionDoneByCommand;
    }

    /// <summary>
    /// Does nothing when no counter label is assigned.
    /// </summary>
    public void SetGameCounterTotalOnlinePlayers(int gameTotalPlayers)
    {
        if (goTextGameTotalPlayersOnline)
        {
            goTextGameTotalPlayersOnline.GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0}", gameTotalPlayers);
        }
    }

    /// <summary>
    /// Forwards to the top panel, which must be assigned.
    /// </summary>
    internal void SetTechtron(int techtron)
    {
		panelTop.SetTechtron(techtron);
    }




    /// <summary>
    /// Decides whether to auto-scroll before appending, then appends the line wrapped in colour
    /// tags and trims the log to MaxLength from the front.
    /// </summary>
    public void AddCanalMessage(string str, EnumCanalMessageType canal = EnumCanalMessageType.ROOM)
    {
        // True when the reader is at the bottom within a tolerance, or the log still fits the
        // viewport; only then does a new line scroll the view.
        var isFrontImportantMsg = false;
        var centerTxField = goScrollView.GetComponentInChildren<TMP_InputField>();

        var txField = centerTxField.textComponent;
        var viewportF = centerTxField.textViewport;
        Debug.Log("DebugStep1 ");
        Debug.Log(txField.rectTransform.anchoredPosition.y);
        Debug.Log(txField.preferredHeight - viewportF.rect.height);
        Debug.Log(txField.preferredHeight);
        Debug.Log(viewportF.rect.height);
        // A 5-unit tolerance, so a view left a few units above the bottom still counts as
        // following the latest line.
        var dragOffsetToRight = 5f;
        if (
            (txField.rectTransform.anchoredPosition.y + dragOffsetToRight >= txField.preferredHeight - viewportF.rect.height) ||
            txField.preferredHeight < viewportF.rect.height
            )
        {
            isFrontImportantMsg = true;
        }

        // Each line starts with a newline and ends with "</color>", so one line's close followed
        // by the next line's newline marks a line boundary.
        string newMsg = goScrollView.GetComponentInChildren<TMP_InputField>().text + "\n<color=" + GetColorCanal(canal) + ">" + str + "</color>";


        // Number of leading characters to drop; for example, a 2100-character log gives 100.
        var deleteMessageTextLength = newMsg.Length - MaxLength;

        if (newMsg.Length > MaxLength)
        {
            // Keeps the last MaxLength characters, which can cut through the first line.
            newMsg = newMsg.Substring(deleteMessageTextLength, MaxLength);

            var closeCanalTextToStr = "</color>\n";
            // The first "</color>\n" ends the partly cut line, and everything up to and including
            // it is removed, so the log starts on a whole line.
            var indexEndCanalPreviousText = newMsg.IndexOf(closeCanalTextToStr);
            var newMsgWithoutFirstMsg = newMsg.Substring(indexEndCanalPreviousText + closeCanalTextToStr.Length, newMsg.Length - indexEndCanalPreviousText - closeCanalTextToStr.Length);


            newMsg = newMsgWithoutFirstMsg;
        }

        // Written back through the input field, so its text component recomputes its preferred
        // height for IEScrollMax.
        goScrollView.GetComponentInChildren<TMP_InputField>().text = newMsg;

        if (isFrontImportantMsg)
        {
            StartCoroutine(IEScrollMax());
        }
    }

    /// <summary>
    /// Maps a channel to a rich-text colour value. ROOM and any channel not listed get white
    /// "#FFF".
    /// </summary>
    private string GetColorCanal(EnumCanalMessageType canal)
    {
        var couleur = "#FFF";
        switch (canal)
        {
            case EnumCanalMessageType.ROOM:
                couleur = "#FFF";
                break;
            case EnumCanalMessageType.GLOBAL:
                couleur = "orange";
                break;
            case EnumCanalMessageType.INFO_GAME:
                couleur = "green";
                couleur = "#0075A0";
                break;
            case EnumCanalMessageType.PRIVATE_MESSAGE:
                couleur = "blue";
                couleur = "#00A7E5";
                break;
            case EnumCanalMessageType.ERROR:
                couleur = "red";
                break;
            case EnumCanalMessageType.SYSTEM:
                couleur = COLOR_SYSTEM;
                break;
            default:
                break;
        }
        return couleur;
    }

    /// <summary>
    /// Scrolls the chat log to its last line by moving the text up by its overflow. For example,
    /// content 500 high in a 200-high viewport gives y = 300.
    /// </summary>
    IEnumerator IEScrollMax()
    {
        // Waits one fixed update so the text layout has caught up with the new text before
        // preferredHeight is read.
        yield return new WaitForFixedUpdate();
        var centerTxField = goScrollView.GetComponentInChildren<TMP_InputField>();
        var txField = centerTxField.textComponent;
        var viewportF = centerTxField.textViewport;
        txField.rectTransform.anchoredPosition = new Vector2(txField.rectTransform.anchoredPosition.x, (txField.preferredHeight - viewportF.rect.height) * 1);
    }

    // Update information from account
    public void Refresh()
    {
        // Set map name
        goTextNameMap.GetComponent<Text>().text = GenerateMapLabel (Engine.GetAccount().roomName);

        // Player setting
        goTextUsername.GetComponent<Text>().text = Engine.GetAccount().playername;

        // The placeholder is optional; the map and name labels above are required.
        if (goInputMessage)
        {
            goInputMessage.GetComponent<InputField>().placeholder.GetComponent<Text>().text = Translate.Get("Press Enter to write your message, then Enter again to send it...");
        }

        // Also redraws the experience labels and progress bar from the account.
        RefreshLevelExpInfos();

        // FeaturesManager.Instance must exist before Start runs; its flags switch the inventory,
        // knowledges and skills UI on or off.
        goInventoryButton.SetActive(FeaturesManager.Instance.InventoryEnabled);
        goKnowledgesButton.SetActive(FeaturesManager.Instance.KnowledgesPanelEnabled);
        goSkillsPanel.SetActive(FeaturesManager.Instance.SkillsBarEnabled);
    // Activated regardless of role; SetModeRole is where the guest buttons and login panel are
    // shown or hidden by role.
    goPanelButtonsGuest.SetActive(true);
    goPanelLogin.SetActive(true);

        goTextLocal.SetActive(false);
    }

    /// <summary>
    /// Turns a room name of the form name_x_y into the translated name followed by " [x, y]". For
    /// example, "Forest_3_1" gives "&lt;translated Forest&gt; [3, 1]". A non-null name needs at
    /// least three parts.
    /// </summary>
    private string GenerateMapLabel(string roomName)
    {
        // A null room name gives an empty label.
        if(roomName == null) return "";
        var arr = roomName.Split('_');
        var localTranslate = "";
        localTranslate = Translate.Get(arr[0]);
        localTranslate = localTranslate + " [" + arr[1] + ", " + arr[2] + "]";
        
        return localTranslate;
    }

    /// <summary>
    /// Always shows the top panel, then shows the guest buttons and login button only for GUEST.
    /// </summary>
    internal void SetModeRole(EnumUserRole role)
    {
        panelTop.Show();
        switch (role)
        {
            case EnumUserRole.GUEST:
                panelButtonsGuest.Show();
                if (goButtonOpenLogin)
                {
                    goButtonOpenLogin.SetActive(true);
                }
                break;
            case EnumUserRole.MEMBER:
            case EnumUserRole.ANIMATOR:
            case EnumUserRole.MODO:
            case EnumUserRole.SUPERMODO:
            case EnumUserRole.ADMIN:
            // Members, staff and any unlisted role share this branch, which hides the guest
            // buttons, the login panel and the login button.
            default:
                panelButtonsGuest.Hide();
                panelLogin.Hide();
                if (goButtonOpenLogin)
                {
                    goButtonOpenLogin.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Stores xPTotal as the account's new XP; it is a total, not an increment. xPAdded is used
    /// only for the chat notice, and 0 skips the notice.
    /// </summary>
    internal void AddXPAndRefreshLabels(int xPTotal, int xPAdded = 0)
    {
        if (xPAdded != 0)
        {
            AddCanalMessage(string.Format(Translate.Get("You just received {0} XP"), xPAdded), EnumCanalMessageType.INFO_GAME);
        }

        Engine.GetAccount().XP = xPTotal;

        RefreshLevelExpInfos();
    }

    /// <summary>
    /// Redraws the experience text, the level text and the progress bar from the account; the
    /// optional number-only labels are updated when assigned.
    /// </summary>
    internal void RefreshLevelExpInfos()
    {
        //// Local refresh
        goTextExperience.GetComponent<Text>().text = Engine.GetAccount().XP + " Exp.";
        if (goTextExperienceNumber)
        {
            goTextExperienceNumber.GetComponent<Text>().text = Engine.GetAccount().XP.ToString();
        }
        goTextExperienceLevel.GetComponent<Text>().text = string.Format(Translate.Get("Level {0}"), Engine.GetAccount().Level);
        if (goTextLevelNumber)
        {
            goTextLevelNumber.GetComponent<Text>().text = Engine.GetAccount().Level.ToString();
        }


        float ratioforBar = 0;
        try
        {
            // Progress within the level. For example, previous 100, next 300 and XP 250 give 150 /
            // 200 = 0.75.
            ratioforBar = (Engine.GetAccount().XP * 1f - Engine.GetAccount().PreviousLevelXP * 1f) / (Engine.GetAccount().NextLevelXP * 1f - Engine.GetAccount().PreviousLevelXP * 1f);
        }
        catch
        {
        }
        // The fill is set even if the division above failed, in which case it falls back to 0.
        goImageExperienceProgress.GetComponent<Image>().fillAmount = ratioforBar;
    }

    /// <summary>
    /// A level of 0 is not announced; any other level adds a chat line naming the player.
    /// </summary>
    internal void LevelUpFromSTCLevelUp(STCLevelUp sData)
    {
        if (sData.Level != 0)
        {
            AddCanalMessage(string.Format(Translate.Get("Player {0} just reached the level {1}!"), sData.Playername, sData.Level), EnumCanalMessageType.INFO_GAME);
        }
    }

    /// <summary>
    /// Same test as IsSelectedInWritableArea: true only when a legacy InputField holds the current
    /// selection.
    /// </summary>
    public static bool IsUserBusyWithInterfaceInputfield()
    {
        var s = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;


        if (s != null && s.GetComponent<InputField>() != null)
        {
            return true;
        }

        return false;
    }

    public static bool IsUserPointerOverUI()
    {
        return !(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject());
    }

    /// <summary>
    /// Goes through the static PanelInventory.Instance rather than the panelInventory field, so
    /// that instance must exist.
    /// </summary>
    internal void RefreshInventory()
    {
        PanelInventory.Instance.Refresh();
    }

}
