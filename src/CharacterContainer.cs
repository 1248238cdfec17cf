using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterContainer : MonoBehaviour
{
    public CharacterContainer() { }

    /// <summary>
    /// Set through SetIsNPC during Setup. NPCs get a fixed name colour, no profile menu or hover
    /// highlight, and quest markers plus a nearby action button. SetIsNPC(true) also runs
    /// SetIsMine(false).
    /// </summary>
    public bool IsNPC;

    public string ownerUsername;
    public GameObject goTextUsername;
    public GameObject goTextLevel;
    public GameObject goLevelIcon;
    public GameObject goFlagColor;
    public GameObject goFlag;
    public GameObject goZzzIcon;
    public GameObject goCanvasUsername;
    public GameObject goShadow;
    public GameObject goArrowMe;
    public GameObject goWritingText;
    public GameObject goCameraCharacter;
    public GameObject goBackgroundHoverCharacter;
    public GameObject goEmotionFaceSprite;
    public GameObject goParticlePremiumEffects;
    public GameObject goNewQuest;
    public GameObject goPendingQuest;
    public GameObject currentBubble;

    public AudioSource audioSourceMovement;
    public AudioSource audioSourceEmotion;

    /// <summary>
    /// The character this client controls. IsMine compares against it and SetIsMine(true) assigns
    /// it; nothing in this class clears it.
    /// </summary>
    public static CharacterContainer Mine;
    Animator animator;
    int orderLayerTarget;
    int money;
    int gender;
    int role;
    EnumPremiumType premiumType;
    int level;
    /// <summary>
    /// Replay buffer for remote characters. IEPlaySequence walks it with
    /// currentSequencePlayedIndex, and IERemoveFromRoom waits until the index reaches its length
    /// before destroying the object.
    /// </summary>
    SequencePosition[] sequencesToPlay;
    int currentSequencePlayedIndex = 0;
    /// <summary>
    /// Position at the start of the step now playing. NewUpdateAlgoStart1_0015 divides the distance
    /// from here to nextDestination by the step duration to get a speed.
    /// </summary>
    Vector3 currentStartPositionSequence;
    /// <summary>
    /// Server time of the last queued snapshot. It starts at the default DateTime value and is used
    /// to compute each snapshot's gap.
    /// </summary>
    DateTime datetimeLastSequenceAdded;
    Coroutine COPlaySequence;
    Vector2 nextDestination = new Vector2(0, 0);
    /// <summary>
    /// Sampling period of the local position queue, 0.1 s or 100 ms. It is also the cap on a step's
    /// duration, both when queuing and when replaying.
    /// </summary>
    float SECONDS_BETWEEN_EACH_SEQUENCE = 0.1f;
    /// <summary>
    /// Period between sends of the queued snapshots, so a batch usually holds up to about three
    /// samples taken at 0.1 s.
    /// </summary>
    float SECONDS_BETWEEN_EACH_SEQUENCE_SOCKET_QUEUE_SENT = 0.3f;
    /// <summary>
    /// Speed multipliers from the latest step. SetNextDestination replaces any value under 0.1 with
    /// 1.
    /// </summary>
    float moveXSpeedDestination = 1f;
    float moveYSpeedDestination = 1f;
    /// <summary>
    /// Duration in ms of the replay step now playing. It sets both the coroutine wait and the glide
    /// speed.
    /// </summary>
    int msDurationSequence = 100;
    /// <summary>
    /// True when the last destination came from a single-position update; Update then uses the
    /// older constant-speed glide.
    /// </summary>
    bool isOldSTCUpdatePosition;
    Vector3 previousPositionLateUpdate = Vector3.zero;
    /// <summary>
    /// Snapshots waiting for the next send. SendSequencePositionsQueue swaps in a new list after
    /// each send.
    /// </summary>
    List<SequencePosition> sequencePositionsQueue = new List<SequencePosition>();
    UICharacterPlayernamePrefab characterPlayernamePrefab;

    public const string NPC_NAME_COLOR = "#65FE98";

    public const string VIP_COLOR = "orange";

    public bool IsWriting = false;
    Coroutine COShowMessageSaid;
    Coroutine COTriggerFallAsleepAfter;

    SkinManager skinManager;
    SkSkinConfig skinConfig;
    Vector3 originalScale;
    bool isSideFollowCursor;

    /// <summary>
    /// Idle time before the local player asks the server for the sleep posture: 240 s, four
    /// minutes.
    /// </summary>
    int TIME_SECONDS_BEFORE_SLEEP = 240;
    List<PetContainer> pets = new List<PetContainer>();

    /// <summary>
    /// Compares in 2D, since both points become Vector2, so z (used for sort depth) is ignored. The
    /// bound is strict, so a distance exactly equal to maxDistance returns false.
    /// </summary>
    public bool IsNear(Vector3 position, float maxDistance)
    {
        if (Vector2.Distance(position, this.transform.position) < maxDistance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the hover highlight for players only, and only while
    /// CanvasInterface.IsUserPointerOverUI returns true.
    /// </summary>
    private void OnMouseEnter()
    {
        if (CanvasInterface.IsUserPointerOverUI())
        {
            if (!IsNPC)
            {
                goBackgroundHoverCharacter.SetActive(true);
            }
        }
    }

    private void OnMouseOver()
    {

    }

    /// <summary>
    /// Hides the highlight with no condition, so it also runs for NPCs, where the highlight was
    /// never shown.
    /// </summary>
    private void OnMouseExit()
    {
        goBackgroundHoverCharacter.SetActive(false);
    }

    /// <summary>
    /// Clicks follow the same pointer check as the hover and then open the profile menu.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if (CanvasInterface.IsUserPointerOverUI())
        {
            Debug.Log("Click on Character :" + ownerUsername);

            this.OnClickOpenCharacterMenu();
        }
    }

    /// <summary>
    /// Opens the profile panel for players only; it does nothing when the panel reference is
    /// missing.
    /// </summary>
    public void OnClickOpenCharacterMenu()
    {
        if (!IsNPC && CanvasInterface.Instance.panelCharacterProfil)
        {
            CanvasInterface.Instance.panelCharacterProfil.ShowProfile(ownerUsername);
        }
    }

    /// <summary>
    /// Linear scan over every CharacterContainer in the scene, returning the first whose username
    /// matches exactly (case-sensitive). Null input or no match gives null. FindObjectsOfType runs
    /// on every call, so the cost grows with the number of characters.
    /// </summary>
    public static CharacterContainer Find(string username)
    {
        if (username == null)
        {
            return null;
        }

        foreach (CharacterContainer cc in CharacterContainer.FindAllCharacterContainers())
        {
            if (cc.GetUsername() == username)
            {
                return cc;
            }
        }

        return null;
    }

    /// <summary>
    /// Unity's FindObjectsOfType lists only active loaded objects; inactive characters are not
    /// found by Find, FindNearestCharacter or FindAllNPCS.
    /// </summary>
    private static CharacterContainer[] FindAllCharacterContainers()
    {
        return GameObject.FindObjectsOfType(typeof(CharacterContainer)) as CharacterContainer[];
    }

    /// <summary>
    /// Skips the character whose name equals the logged-in account's playername, which is not
    /// necessarily this one. A candidate is kept only when it is closer than the current best and
    /// under maxDistance. E.g. with maxDistance 1.5, characters at 2.0 and 1.2 give the one at 1.2,
    /// and if all are at 1.5 or farther the result is null.
    /// </summary>
    public CharacterContainer FindNearestCharacter(float maxDistance)
    {
        CharacterContainer nearestCharacterContainer = null;
        float nearestDistance = Mathf.Infinity;
        Vector3 myPosition = this.transform.position;
        foreach (CharacterContainer cc in CharacterContainer.FindAllCharacterContainers())
        {
            if (cc.GetUsername() == Engine.GetAccount().playername)
            {
                continue;
            }
            float distance = Vector2.Distance(cc.transform.position, this.transform.position);
            if (nearestCharacterContainer == null || distance < nearestDistance)
            {
                if (distance < maxDistance)
                {
                    nearestDistance = distance;
                    nearestCharacterContainer = cc;
                }
            }
        }
        return nearestCharacterContainer;
    }

    /// <summary>
    /// "none" hides the flag entirely. Any other string is parsed as an HTML colour, such as a name
    /// like "red" or "#RRGGBB", and passed to the Color overload, which shows the flag.
    /// </summary>
    public void SetTeamColor(string stringColor)
    {
        if (stringColor == "none")
        {
            this.goFlag.SetActive(false);
            return;
        }
        Color newColor = new Color();
        ColorUtility.TryParseHtmlString(stringColor, out newColor);
        this.SetTeamColor(newColor);
    }

    public void SetTeamColor(Color newColor)
    {
        goFlag.SetActive(true);
        goFlagColor.GetComponent<SpriteRenderer>().color = newColor;
    }

    /// <summary>
    /// Every character starts in the remote setup (kinematic body, player input off,
    /// CharacterRemote on) until Setup says otherwise. This call also creates the name label
    /// through SetIsWriting.
    /// </summary>
    void Awake()
    {
        this.SetIsMine(false);
    }

    void Start()
    {

    }

    // player animation throwball vfx sfx
    public void ThrowBallAnim(float posX, float posY, bool isFacingRight, float dirX, float dirY, float delay = 0.2f)
    {
        // The throw animation is skipped when the frame rate is low, but the ball itself is still
        // spawned after the delay.
        if (Engine.HasGameGoodFPS())
        {
            this.GetComponent<PlatformerCharacter2DCustom>().PlayThrowBall();
        }
        // Throwing counts as activity. Waking clears the sleep icon and, for the local player,
        // restarts the sleep timer.
        this.FallAsleep(false);
        StartCoroutine(IEThrowBall(posX, posY, delay, isFacingRight, dirX, dirY));
    }

    /// <summary>
    /// Waits delay seconds (0.2 by default), then spawns the ball at the given point and direction.
    /// It tags the ball with this owner, so OnTriggerEnter2D ignores a hit from a player's ball on
    /// that same player.
    /// </summary>
    IEnumerator IEThrowBall(float posX, float posY, float delay, bool isFacingRight, float dirX, float dirY)
    {
        yield return new WaitForSeconds(delay);

        GameObject myBallThrow = GameObject.Instantiate(RessourcesManager.Main.MagicBallPrefab);

        myBallThrow.GetComponent<MagicBall>().ThrowRightSide(isFacingRight, new Vector2(posX, posY), new Vector2(dirX, dirY));
        myBallThrow.GetComponent<MagicBall>().SetOwner(ownerUsername);
        if (Engine.HasGameGoodFPS())
        {
            this.audioSourceEmotion.volume = RessourcesManager.Main.VolumeEffect;
            this.audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundThrowBall);
        }
        // For other players' throws, turns the thrower, looked up by name, toward the throw side.
        // The local player's facing is left to its own controls.
        if (ownerUsername != Engine.GetAccount().playername)
        {
            CharacterContainer.Find(ownerUsername).UpdateSide(isFacingRight);
        }
    }

    /// <summary>
    /// Replaces any sequence still playing. The index resets to 0 and the previous replay coroutine
    /// is stopped before a new one starts, so only one replay runs at a time.
    /// </summary>
    public void SetSequencePositionsToPlay(SequencePosition[] sequence)
    {
        this.sequencesToPlay = sequence;
        currentSequencePlayedIndex = 0;
        if (this.COPlaySequence != null)
        {
            StopCoroutine(this.COPlaySequence);
        }

        this.COPlaySequence = StartCoroutine(IEPlaySequence());
    }

    /// <summary>
    /// For each step, records the current position, sets the destination, animator flags and
    /// facing, then waits the step's duration before moving on. Update does the actual movement
    /// toward the destination during that wait.
    /// </summary>
    IEnumerator IEPlaySequence()
    {
        while (this.currentSequencePlayedIndex < this.sequencesToPlay.Length)
        {
            // save start position
            currentStartPositionSequence = this.transform.position;
            SequencePosition playingSequence = this.sequencesToPlay[this.currentSequencePlayedIndex];
            SetNextDestination(playingSequence.X, playingSequence.Y, playingSequence.Speed, playingSequence.vSpeed);
            SetAnimatorParams(playingSequence.Ground, playingSequence.Speed, playingSequence.vSpeed, playingSequence.isSwimming, playingSequence.isSitting, playingSequence.isSleeping);
            this.UpdateSide(playingSequence.isRight);
            // Gaps over 110 ms (the 100 ms period plus 10 ms of slack) are treated as lost samples
            // and replayed in 100 ms. E.g. a 450 ms gap plays in 100 ms, while an 80 ms gap plays
            // in 80 ms.
            if (playingSequence.millisecondsPassedSincePreviousSequence > (int)(SECONDS_BETWEEN_EACH_SEQUENCE * 1000) + 10)
            {
                // fill lost position
                msDurationSequence = (int)(SECONDS_BETWEEN_EACH_SEQUENCE * 1000);
            }
            else
            {
                msDurationSequence = playingSequence.millisecondsPassedSincePreviousSequence;
            }
            yield return new WaitForSeconds(msDurationSequence / 1000f);
            currentSequencePlayedIndex++;
        }

        yield return null;
    }

    /// <summary>
    /// Constant-speed glide. It moves at the step speed times the platformer speed times 0.99 until
    /// within 0.1 units. After that it moves 90% of the remaining distance per second, so it slows
    /// near the target instead of snapping onto it.
    /// </summary>
    void OldUpdateAlgoBefore1_0015()
    {
        float delta = 0.1f;
        float speed = moveXSpeedDestination * GetPlatformerCharacter().GetSpeed() * 0.99f;
        float distanceInUnity = Vector2.Distance(nextDestination, this.transform.position);
        if (distanceInUnity > delta)
        {
            float step = speed * Time.deltaTime;
            Vector3 target = new Vector3(nextDestination.x, nextDestination.y);
            this.transform.position = Vector3.MoveTowards(this.transform.position, target, step);
        }
        else
        {
            float step = distanceInUnity * 0.9f * Time.deltaTime;
            this.transform.position = Vector3.MoveTowards(this.transform.position, nextDestination, step);
        }
    }

    /// <summary>
    /// Timed glide: the speed is the whole step distance divided by the step duration, so the step
    /// is covered in about that time. E.g. 0.2 units over 100 ms gives 2 units per second, about
    /// 0.033 units per frame at 60 fps. Inside 0.05 units it switches to the same easing as the
    /// older glide.
    /// </summary>
    void NewUpdateAlgoStart1_0015()
    {
        float delta = 0.05f;
        float distanceInUnity = Vector2.Distance(nextDestination, this.transform.position);
        if (distanceInUnity > delta)
        {
            if (distanceInUnity > delta)
            {
                // fill with smooth animation
                float deltaSpeed = (msDurationSequence / 1000f);
                float step = Vector3.Distance(nextDestination, currentStartPositionSequence) / deltaSpeed * Time.deltaTime;
                this.transform.position = Vector3.MoveTowards(this.transform.position, nextDestination, step);
            }
        }
        else
        {
            float step = distanceInUnity * 0.9f * Time.deltaTime;
            this.transform.position = Vector3.MoveTowards(this.transform.position, nextDestination, step);
        }
    }


    /// <summary>
    /// Callback for the nearby-NPC button. It returns false when
    /// IsMyPlayerGuestAndTriggerRestrictedFlowIfTrue returns true; otherwise it opens this NPC's
    /// quest list and returns true.
    /// </summary>
    bool TryTalkWithNPC()
    {
        if (Engine.Main.IsMyPlayerGuestAndTriggerRestrictedFlowIfTrue())
        {
            return false;
        }
        PanelRPCMessage.Instance.ShowCurrentQuestsListNPC(this.GetUsername());
        return true;
    }

    /// <summary>
    /// Uses the same guest gate, then opens the merchant panel for this NPC with an empty starting
    /// item list.
    /// </summary>
    bool TryBuyOrSellNPC()
    {
        if (Engine.Main.IsMyPlayerGuestAndTriggerRestrictedFlowIfTrue())
        {
            return false;
        }
        PanelMerchant.Main.OpenShowAndSetup(this.gameObject, new List<GdbCharacterInventoryItem>());
        return true;
    }

    /// <summary>
    /// Remote characters and NPCs glide toward the replay destination each frame. The local
    /// character instead handles map edges, fall recovery, cursor facing and the nearest-player
    /// button.
    /// </summary>
    void Update()
    {
        if (!IsMine())
        {
            // The older glide is used for client versions below 1.0015, or when the destination
            // came from a single position update.
            if (CommonSettings.VERSION < 1.0015f || isOldSTCUpdatePosition)
            {
                this.OldUpdateAlgoBefore1_0015();
            }
            else
            {
                this.NewUpdateAlgoStart1_0015();
            }

            // NPCs with at least one item for sale get a buy button within 1 unit; every other NPC
            // gets a talk button.
            if (IsNPC && CommonSettings.GetNPCMerchantItemsForSale(this.GetUsername()).Count > 0)
            {
                Engine.DisplayActionButtonIfNearby(this.gameObject, this.transform, 1f, true, TryBuyOrSellNPC, RessourcesManager.Main.SPRITE_BUY);
            }
            else if (IsNPC)
            {
                Engine.DisplayActionButtonIfNearby(this.gameObject, this.transform, 1f, true, TryTalkWithNPC);
            }
        }
        else
        {
            // Restricting map because no collider in real, see "outerplatforms"
            if (this.transform.position.x > Engine.Main.GetMaxMapLimitX())
            {
                // The edges are tested right, left, up, down in an else-if chain, so at most one
                // map change is requested per frame. None is requested when multiple maps are
                // disabled.
                if (FeaturesManager.Instance.MultipleMapEnabled)
                {
                    Engine.Main.GoToRightMap();
                }
            }
            else if (this.transform.position.x < Engine.Main.GetMinMapLimitX())
            {
                if (FeaturesManager.Instance.MultipleMapEnabled)
                {
                    Engine.Main.GoToLeftMap();
                }
            }
            else if (this.transform.position.y > Engine.Main.GetMaxMapLimitY())
            {
                if (FeaturesManager.Instance.MultipleMapEnabled)
                {
                    Engine.Main.GoToUpMap();
                }
            }
            else if (this.transform.position.y < Engine.Main.GetMinMapLimitY())
            {
                if (FeaturesManager.Instance.MultipleMapEnabled)
                {
                    Engine.Main.GoToDownMap();
                }
            }

            // Fall recovery: once 5 units below the bottom limit, the player is put back at x 0 on
            // the top limit. z is kept so the sort depth stays the same.
            if (this.transform.position.y + 5 < Engine.Main.GetMinMapLimitY())
            {
                this.transform.position = new Vector3(0, Engine.Main.GetMaxMapLimitY(), this.transform.position.z);
            }

            // Cursor hit
            if (Engine.Main.isCursorHitEnabled && !this.GetComponent<PlatformerCharacter2DCustom>().IsRunning)
            {
                // While not running, faces the cursor by comparing the character's screen x with
                // the mouse x. Equal values face left.
                if (Camera.main.WorldToScreenPoint(this.transform.position).x < Input.mousePosition.x)
                {
                    UpdateSide(true);
                }
                else
                {
                    UpdateSide(false);
                }
            }

            // Touch button opening the profile of the nearest other character within reach
            CharacterContainer nearestCharacter = FindNearestCharacter(1.5f);
            // The button is refreshed every frame with the nearest character within 1.5 units, and
            // hidden when there is none.
            if (nearestCharacter)
            {
                ButtonTouchNearestPlayer.Instance.SetActionAndShow(nearestCharacter.OpenProfileFromMobile, nearestCharacter.GetUsername());
            }
            else
            {
                ButtonTouchNearestPlayer.Instance.Hide();
            }
        }
    }

    /// <summary>
    /// Returns true in every case, including NPCs, for which OnClickOpenCharacterMenu does nothing.
    /// </summary>
    bool OpenProfileFromMobile()
    {
        OnClickOpenCharacterMenu();
        return true;
    }

    /// <summary>
    /// The label refresh and quest refresh run right away, so the new name shows before the other
    /// stats are set.
    /// </summary>
    void SetProfile(string username)
    {
        this.ownerUsername = username;
        this.RefreshPlayernameText();
        this.RefreshQuestInfoIfNPC();
    }

    /// <summary>
    /// Stores the level and hides the level icon. A level above 0 appears in the name text instead,
    /// as "(12)" after the name.
    /// </summary>
    void SetLevel(int level)
    {
        this.level = level;
        goLevelIcon.SetActive(false);
        RefreshPlayernameText();
    }

    public void SetLevelUp(int currentNewLevel)
    {
        this.SetLevel(currentNewLevel);
    }

    /// <summary>
    /// Creates the floating name label on first use and links it to this character through Setup;
    /// later calls return the same instance.
    /// </summary>
    internal UICharacterPlayernamePrefab GetPlayernameContainer()
    {
        if (this.characterPlayernamePrefab == null)
        {
            GameObject go = GameObject.Instantiate(RessourcesManager.Main.UICharacterPlayername);
            this.characterPlayernamePrefab = go.GetComponent<UICharacterPlayernamePrefab>();
            this.characterPlayernamePrefab.Setup(this);
        }
        return this.characterPlayernamePrefab;
    }

    /// <summary>
    /// Renames the GameObject to "character__name__order", e.g. "character__bob__1200", then writes
    /// rich text to the label. NPCs get the bold name in the NPC colour. Players get an optional
    /// "[VIP] " prefix, the bold name in their role colour and, above level 0, the level in
    /// parentheses. The second SetText argument flags VIP.
    /// </summary>
    private void RefreshPlayernameText()
    {
        this.gameObject.name = string.Format("character__{0}__{1}", ownerUsername, orderLayerTarget);

        if (!GetPlayernameContainer())
        {
            return;
        }

        if (IsNPC)
        {
            GetPlayernameContainer().SetText("<color=" + GetColorUsername() + "><b>" + ownerUsername + "</b></color>", false);
            return;
        }


        bool isVipUser = this.premiumType != EnumPremiumType.NONE;
        string strPremiumName = "";
        if (isVipUser)
        {
            strPremiumName = "[<color=orange>VIP</color>] ";
        }
        if (level > 0)
        {
            GetPlayernameContainer().SetText(strPremiumName + string.Format("<color={0}><b>{1}</b></color> ({2})", GetColorUsername(), ownerUsername, level), isVipUser);
        }
        else
        {
            GetPlayernameContainer().SetText(strPremiumName + "<color=" + GetColorUsername() + "><b>" + ownerUsername + "</b></color>", isVipUser);
        }
    }

    /// <summary>
    /// Colour by role for players: guests "#DDD", animators "#B2E221", moderators "#FF6600", super
    /// moderators "#FFFF00", admins "#FF4542". Users go by gender: 1 gives "#84A2FF", 2 gives
    /// "#FF99CC", and 0 or any other value gives "#FFFFFF". In each case the hex code is the value
    /// returned.
    /// </summary>
    public string GetColorUsername()
    {
        if (IsNPC)
        {
            return NPC_NAME_COLOR;
        }

        string colorUsername = "#FFFFFF";

        switch ((EnumUserRole)role)
        {
            case EnumUserRole.GUEST:
                colorUsername = "gray";
                colorUsername = "#DDD";
                break;
            case EnumUserRole.USER:
                if (gender == 1)
                {
                    colorUsername = "blue";
                    colorUsername = "#84A2FF";
                }
                else if (gender == 2)
                {
                    colorUsername = "pink";
                    colorUsername = "#FF99CC";
                }
                else if (gender == 0)
                {
                    colorUsername = "white";
                    colorUsername = "#FFFFFF";
                }
                break;
            case EnumUserRole.ANIMATOR:
                colorUsername = "green";
                colorUsername = "#B2E221";
                break;
            case EnumUserRole.MODO:
                colorUsername = VIP_COLOR;
                colorUsername = "#FF6600";
                break;
            case EnumUserRole.SUPERMODO:
                colorUsername = "yellow";
                colorUsername = "#FFFF00";
                break;
            case EnumUserRole.ADMIN:
                colorUsername = "red";
                colorUsername = "#FF4542";
                break;
            default:
                colorUsername = "white";
                colorUsername = "#FFFFFF";
                break;
        }

        return colorUsername;
    }


    /// <summary>
    /// Uses the sort order both for the name canvas and for a small z offset, so a higher order
    /// sits at a more negative z; e.g. order 3000 gives z = -0.3. The value is also kept for the
    /// GameObject name.
    /// </summary>
    void SetCharacterZPosition(int sortingOrderLayer)
    {
        this.orderLayerTarget = sortingOrderLayer;

        Vector3 newPosition = this.transform.position;
        newPosition.z = -sortingOrderLayer / 10000.0f;
        this.transform.position = newPosition;

        if (this.goCanvasUsername)
        {
            this.goCanvasUsername.GetComponent<Canvas>().sortingOrder = sortingOrderLayer;
        }
    }

    /// <summary>
    /// Only the local player shows the character camera, for a single frame: it is enabled, then
    /// disabled after the end of that frame.
    /// </summary>
    internal void RefreshCameraCharacter()
    {
        if (IsMine())
        {
            StartCoroutine(IERefreshCameraCharacter());
        }
    }

    IEnumerator IERefreshCameraCharacter()
    {
        goCameraCharacter.SetActive(true);
        yield return new WaitForEndOfFrame();
        goCameraCharacter.SetActive(false);
    }

    /// <summary>
    /// Turning a character into an NPC also applies the remote component setup. Its label colour
    /// and quest markers are then refreshed.
    /// </summary>
    private void SetIsNPC(bool isNPC)
    {
        IsNPC = isNPC;

        if (isNPC)
        {
            this.SetIsMine(false);
        }

        RefreshPlayernameText();
        RefreshQuestInfoIfNPC();
    }

    /// <summary>
    /// Shows the "new" marker when this NPC holds step 1 of an unfinished quest, and the "pending"
    /// marker for later steps. Both are hidden for players, for NPCs with no quest step, and once
    /// the quest's current step is finished. A missing current step counts as not finished.
    /// </summary>
    public void RefreshQuestInfoIfNPC()
    {
        QuestState questState = IsNPC ? QuestsManager.GetCurrentQuestStepInfoOnNPC(this.GetUsername()) : null;
        bool isQuestOpen = questState != null && QuestsManager.GetQuestCurrentStep(questState.globalQuestKey)?.status != GdbCharacterQuest.STATUS_FINISHED;
        goNewQuest.SetActive(isQuestOpen && questState.playerQuestStepId == 1);
        goPendingQuest.SetActive(isQuestOpen && questState.playerQuestStepId > 1);
    }

    /// <summary>
    /// Order matters here. The name comes first so later label refreshes show it. Ownership comes
    /// before NPC state, so an NPC's components end in the remote setup. Role, gender and premium
    /// are stored before SetLevel, whose label refresh shows the final colour and VIP prefix.
    /// </summary>
    internal void Setup(bool isMine, bool isNPC, int money, int gender, int role, int level, string characterName, SkSkinConfig skinConfig, Vector2 initialPosition = new Vector2(), Vector3 initialVelocity = new Vector3(), bool isRightSide = true, EnumPremiumType premiumType = EnumPremiumType.NONE)
    {
        SetProfile(characterName);
        SetIsMine(isMine);
        SetIsNPC(isNPC);
        gameObject.transform.position = initialPosition;
        this.GetComponent<Rigidbody2D>().velocity = initialVelocity;
        this.money = money;
        this.gender = gender;
        this.role = role;
        this.premiumType = premiumType;
        // Premium particles run for any premium type except NONE.
        this.goParticlePremiumEffects.SetActive(this.premiumType != EnumPremiumType.NONE);
        SetLevel(level);
        this.SetSkinConfig(skinConfig);
        this.SetSide(isRightSide);
        // Starts grounded and idle, which also shows the shadow.
        this.SetAnimatorParams(true, 0, 0f, false, false, false);
    }

    /// <summary>
    /// For the local player, this stores it in Mine, makes the body dynamic, starts the three
    /// sending coroutines, points the main camera at it, puts it on the top sort layer and shows
    /// the "me" arrow for 5 s. For others the body is kinematic. Each call with true starts three
    /// more endless coroutines, and a later call with false does not stop them.
    /// </summary>
    private void SetIsMine(bool isMine)
    {
        SetIsWriting(false);
        if (isMine)
        {
            CharacterContainer.Mine = this;
            RefreshCameraCharacter();
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

            this.StartCoroutine(IEAutoSendUpdatePositionIntervalWorker());
            this.StartCoroutine(IEAutoPopulateSequencePositionsQueueForLaterSend());
            this.StartCoroutine(IEAutoSendSequencePositionsQueueWorker());

            Camera.main.GetComponent<Camera2DFollowCustom>().target = this.transform;

            skinManager = GetComponentInChildren<SkinManager>();
            if (this.IsMine())
            {
                int maxSortingOrderLayer = CommonSettings.MAX_ORDER_IN_LAYER;
                this.skinManager.SetGlobalLayer(maxSortingOrderLayer);
                SetCharacterZPosition(maxSortingOrderLayer);
            }
            goArrowMe.SetActive(true);
            StartCoroutine(IEAutoHideArrowMe());
        }
        else
        {
            goArrowMe.SetActive(false);
            // draw and setup remote person
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }

        // Components are switched as a set: collider, input and platformer physics only for the
        // local player, CharacterRemote only for others.
        this.GetComponent<Rigidbody2D>().simulated = true;
        GetComponent<CircleCollider2D>().enabled = isMine;
        GetComponent<Platformer2DUserControlCustom>().enabled = isMine;
        GetPlatformerCharacter().enabled = isMine;
        GetComponent<CharacterRemote>().enabled = !isMine;

    }

    IEnumerator IEAutoHideArrowMe()
    {
        yield return new WaitForSeconds(5);
        goArrowMe.SetActive(false);
    }

#region relations
    /// <summary>
    /// Updates the label's writing indicator when a label exists, then the public flag.
    /// </summary>
    public void SetIsWriting(bool isWriting = false)
    {
        GetPlayernameContainer()?.SetIsWriting(isWriting);
        IsWriting = isWriting;
    }
#endregion

    /// <summary>
    /// While grounded, any move under 0.01 units since the previous frame is undone, which pins an
    /// idle character in place. E.g. a slide of 0.004 is reverted, but a 0.02 step is kept. The
    /// stored position is then refreshed, so small drifts are cancelled frame by frame and never
    /// build up.
    /// </summary>
    private void LateUpdate()
    {
        // stop idle too much spin
        if (GetComponent<PlatformerCharacter2DCustom>().IsGrounded && Vector3.Distance(previousPositionLateUpdate, this.transform.position) < 0.01f)
        {
            this.transform.position = this.previousPositionLateUpdate;
        }
        this.previousPositionLateUpdate = this.transform.position;
    }

    /// <summary>
    /// Checks contact against the CapsuleCollider2D on this object, so a trigger event counts only
    /// when that body is actually touched.
    /// </summary>
    bool IsCollider2DTouchingCharacterBody(Collider2D other)
    {
        return other.IsTouching(GetComponent<CapsuleCollider2D>());
    }

    /// <summary>
    /// A player's ball hurts any character except its own thrower. A pet's ball hurts only when its
    /// pet is still found; the ball then disappears.
    /// </summary>
    void OnTriggerEnter2D(Collider2D externalColliderEntering)
    {
        if (this.IsCollider2DTouchingCharacterBody(externalColliderEntering))
        {
            MagicBall magicBall = externalColliderEntering.GetComponent<MagicBall>();
            if (magicBall != null)
            {
                // hurt me with player magic ball
                if (magicBall.IsPlayerOwner() && magicBall.OwnerPlayername != this.ownerUsername)
                {
                    GetComponentInChildren<Animator>().SetBool("isHurted", true);
                }

                // hurt me with pet magic ball
                if (magicBall.IsPetOwner())
                {
                    // Only the client whose own character was hit sends the hit, with the pet's
                    // id, so other clients that see the same hit do not report it.
                    PetContainer petContainer = PetContainer.Find(magicBall.OwnerPetDBId);
                    if (petContainer)
                    {
                        // server ask to hurt
                        if (Engine.GetMyPlayername() == this.ownerUsername)
                        {
                            Engine.Main.SendClass(new CTSSendPlayerGotHit()
                            {
                                FromPetDbId = petContainer.DBId,
                                Playername = Engine.GetMyPlayername(),
                            });
                        }

                        // ui small hurt
                        GetComponentInChildren<Animator>().SetBool("isHurted", true);
                        magicBall.Disappears();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the hurt flag when any collider leaves, whatever kind it was.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        GetComponentInChildren<Animator>().SetBool("isHurted", false);
    }

    /// <summary>
    /// Every 0.5 s of scaled time, sends a full position update if x or y changed at all since the
    /// last check; a still character sends nothing.
    /// </summary>
    IEnumerator IEAutoSendUpdatePositionIntervalWorker()
    {
        Vector2 previousPosition = this.transform.position;
        while (true)
        {
            if (previousPosition.x != this.transform.position.x || previousPosition.y != this.transform.position.y)
            {
                SendPosition();
            }
            previousPosition = this.transform.position;
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Every 0.1 s of real time, queues a snapshot if the character moved more than 0.008 units.
    /// The realtime wait keeps sampling at the same rate when Time.timeScale changes.
    /// </summary>
    IEnumerator IEAutoPopulateSequencePositionsQueueForLaterSend()
    {
        Vector2 previousPosition = this.transform.position;
        while (true)
        {
            if (Vector2.Distance(previousPosition, this.transform.position) > 0.008f)
            {
                AddSnapshotSequencePositionToQueue();
            }
            previousPosition = this.transform.position;
            yield return new WaitForSecondsRealtime(this.SECONDS_BETWEEN_EACH_SEQUENCE);
        }
    }

    /// <summary>
    /// The gap since the last snapshot is taken from server time and kept between 0 and 100 ms.
    /// E.g. a 250 ms gap after a pause is stored as 100, and a clock going backward gives 0.
    /// </summary>
    public void AddSnapshotSequencePositionToQueue()
    {
        DateTime tsNow = TimeServer.GetTimeServerNow();
        int durationMs = (int)(tsNow - this.datetimeLastSequenceAdded).TotalMilliseconds;
        this.datetimeLastSequenceAdded = tsNow;

        if (durationMs > this.SECONDS_BETWEEN_EACH_SEQUENCE * 1000)
        {
            // Missed time between 2 actions
            durationMs = (int)(this.SECONDS_BETWEEN_EACH_SEQUENCE * 1000);
        }
        if (durationMs < 0)
        {
            // use 0 if period < 0
            durationMs = 0;
        }
        this.sequencePositionsQueue.Add(this.GetCurrentSequencePositionForQueue(durationMs));
    }

    /// <summary>
    /// Sends whatever is queued, waits frame by frame until at least one snapshot exists, then
    /// waits 0.3 s before the next send. An idle player therefore sends no empty batches.
    /// </summary>
    IEnumerator IEAutoSendSequencePositionsQueueWorker()
    {
        while (true)
        {
            SendSequencePositionsQueue();
            while (this.sequencePositionsQueue.Count <= 0)
            {
                // warm up to populate sequence queue first
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSecondsRealtime(this.SECONDS_BETWEEN_EACH_SEQUENCE_SOCKET_QUEUE_SENT);
        }
    }

    /// <summary>
    /// Rounds to three decimals: 1.23456 becomes 1.235 and -0.0004 becomes 0.
    /// </summary>
    private float roundDecimalFloat(float f)
    {
        float multiplicator = 1000;
        double d = (Mathf.Round(f * multiplicator) / multiplicator);
        return (float)d;
    }

    /// <summary>
    /// Snapshot of position, the layer-0 animator state hash, the movement flags and facing.
    /// durationMs is -1 when the caller gives none.
    /// </summary>
    public SequencePosition GetCurrentSequencePositionForQueue(int durationMs = -1)
    {
        if (this.animator == null)
        {
            this.animator = GetComponentInChildren<Animator>();
        }
        SequencePosition sp = new SequencePosition
        {
            millisecondsPassedSincePreviousSequence = durationMs,
            X = this.roundDecimalFloat(this.transform.position.x),
            Y = this.roundDecimalFloat(this.transform.position.y),
            AnimName = this.animator.GetCurrentAnimatorStateInfo(0).fullPathHash,
            Ground = this.animator.GetBool("Ground"),
            Speed = this.roundDecimalFloat(this.animator.GetFloat("Speed")),
            vSpeed = this.roundDecimalFloat(this.animator.GetFloat("vSpeed")),
            isSwimming = this.animator.GetBool("isSwimming"),
            isSleeping = this.animator.GetBool("isSleeping"),
            isSitting = this.animator.GetBool("isSitting"),
            isRight = this.GetPlatformerCharacter().IsFacingRight
        };

        return sp;
    }

    /// <summary>
    /// Single-position message. Unlike snapshots, it carries no swimming, sitting or sleeping
    /// flags.
    /// </summary>
    public void SendPosition()
    {
        if (this.animator == null)
        {
            this.animator = GetComponentInChildren<Animator>();
        }

        Engine.Main.SendClass(new CTSUpdatePosition()
        {
            Username = GetUsername(),
            X = this.roundDecimalFloat(this.transform.position.x),
            Y = this.roundDecimalFloat(this.transform.position.y),
            AnimName = this.animator.GetCurrentAnimatorStateInfo(0).fullPathHash,
            Ground = this.animator.GetBool("Ground"),
            Speed = this.roundDecimalFloat(this.animator.GetFloat("Speed")),
            vSpeed = this.roundDecimalFloat(this.animator.GetFloat("vSpeed")),
            isRight = this.GetPlatformerCharacter().IsFacingRight
        });
    }

    /// <summary>
    /// Copies the queue into an array and sends it only if it is not empty. A new list is started
    /// in every case, so each snapshot is sent at most once.
    /// </summary>
    public void SendSequencePositionsQueue()
    {
        SequencePosition[] sequenceArray = this.sequencePositionsQueue.ToArray();
        if (sequenceArray.Length != 0)
        {
            Engine.Main.SendClass(new CTSSendSequencePositions()
            {
                Username = GetUsername(),
                Sequence = sequenceArray
            });
        }
        this.sequencePositionsQueue = new List<SequencePosition>();
    }

    private PlatformerCharacter2DCustom GetPlatformerCharacter()
    {
        return GetComponentInChildren<PlatformerCharacter2DCustom>();
    }

    public bool IsMine()
    {
        return CharacterContainer.Mine == this;
    }

    public string GetUsername()
    {
        return this.ownerUsername;
    }

    /// <summary>
    /// Stops the previous bubble coroutine first, so its timer cannot destroy the new bubble early.
    /// </summary>
    public void Say(string message)
    {
        if (this.COShowMessageSaid != null)
        {
            StopCoroutine(this.COShowMessageSaid);
        }
        this.COShowMessageSaid = StartCoroutine(ShowMessageSaid(message));
    }

    /// <summary>
    /// Each call spawns its own emoji popup, linked to this character with the given index.
    /// </summary>
    public void ShowSmiley(int indexSmiley)
    {
        GameObject.Instantiate(RessourcesManager.Main.UICharacterEmoji).GetComponent<UICharacterSmileyPrefab>().Setup(this, indexSmiley);
    }

    /// <summary>
    /// Lowercases the message and tests each word as a substring, returning on the first hit. A
    /// word therefore also matches inside longer words, e.g. "hahaha" matches "aha".
    /// </summary>
    bool ifMessageContains(string message, string[] words)
    {
        message = message.ToLower();
        foreach (string c in words)
        {
            if (message.Contains(c))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces any current bubble after 0.1 s and resets the face to the base emotion. It then
    /// picks at most one sound and at most one face, each from the first matching list in its
    /// chain, so earlier lists win. E.g. "lol wtf" plays the laugh sound and shows the laugh face.
    /// </summary>
    IEnumerator ShowMessageSaid(string message)
    {
        if (currentBubble != null)
        {
            GameObject.Destroy(currentBubble);
        }

        yield return new WaitForSeconds(0.1f);

        currentBubble = GameObject.Instantiate(RessourcesManager.Main.BubblePrefab);
        currentBubble.GetComponent<BubbleContainer>().SetMessage(message, gameObject.transform);
        string lMessage = message.ToLower();
        SetEmotionSprite(ClothesManager.Main.baseEmotion, false);

        // Volume uses the chat setting, not the effects setting used for the ball sound.
        audioSourceEmotion.volume = RessourcesManager.Main.VolumeTchat;
        if (ifMessageContains(lMessage, new string[] { "haha", "aha", "ahah", "mdr", "lol", "ptdr", "lool", "loul", "kkk", "kkkk", "kkkkk", "kkkkkk", "kkkkkkk", "kkkkkkkk" }))
        {
            audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundHahaha);
        }
        else if (ifMessageContains(lMessage, new string[] { "a+", "a +", "a bientot", "au revoir", "bye", "see u", "see ya" }))
        {
            audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundAPlus);
        }
        else if (ifMessageContains(lMessage, new string[] { "yo", "hi", "salut", "bjr", "slt", "bonjour", "hey", "slt" }))
        {
            audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundYo);
        }
        else if (ifMessageContains(lMessage, new string[] { "!fou", "!crazy", "nawak", "wtf", "wth", "omg", "omfg", "fou", "crazy", "louco", "louca", "loucura", "loucuras" }))
        {
            audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundPouahaha);
        }
        else if (ifMessageContains(lMessage, new string[] { "love", "luv", "amour", "sexy", "woow", "canon" }))
        {
            audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundLove);
        }
        else if (ifMessageContains(lMessage, new string[] { "!rot", "rot", "!vomit", "roter", "vomi" }))
        {
            audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundBurp);
        }
        else if (ifMessageContains(lMessage, new string[] { "!prout", "prout", "!pet", "peter", "peté" }))
        {
            audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundFart);
        }
        else
        {
            // emote gibberish
            int nbBinarayEmote = new System.Random().Next(0, 4);
            if (nbBinarayEmote == 1)
            {
                audioSourceEmotion.PlayOneShot(RessourcesManager.Main.SoundBlaBleuBlaBleuShort);
            }
        }

        if (ifMessageContains(lMessage, new string[] { "haha", "ahah", "aha", "mdr", "lol", "ptdr" }))
        {
            SetEmotionSprite(ClothesManager.Main.laughEmotion, true);
        }
        else if (ifMessageContains(lMessage, new string[] { "wtf", "wth", "omg", "omfg", "wow", "oh", "ooo", ":@", "uau" }))
        {
            SetEmotionSprite(ClothesManager.Main.astonishedEmotion, true);
        }
        else if (ifMessageContains(lMessage, new string[] { "xd", "wtf", "loul", "lool", "x)", "kkk", "kkkk", "kkkkk", "kkkkkk", "kkkkkkk", "kkkkkkkk" }))
        {
            SetEmotionSprite(ClothesManager.Main.xdEmotion, true);
        }
        else if (ifMessageContains(lMessage, new string[] { "grr", "rrr", "fuck u", "fuck you", "tg", "degage", "casse toi", "vai se fuder", "vsf", "vai tomar no cu", "vtmnc" }))
        {
            SetEmotionSprite(ClothesManager.Main.angryEmotion, true);
        }
        else if (ifMessageContains(lMessage, new string[] { "sorry", "oops", "whoops", "mince", "dsl", "désolé", "sry", ":s" }))
        {
            SetEmotionSprite(ClothesManager.Main.embarassedEmotion, true);
        }
        else if (ifMessageContains(lMessage, new string[] { "love", "luv", "je tm", "amour", "aime", "<3", "lov", "apaixonado", "apaixonadoa" }))
        {
            SetEmotionSprite(ClothesManager.Main.loveEmotion, true);
        }
        else if (ifMessageContains(lMessage, new string[] { "shy", "timide", "ose pa", "ashamed", "timido", "envergonhado", "sem jeito" }))
        {
            SetEmotionSprite(ClothesManager.Main.shyEmotion, true);
        }
        else if (ifMessageContains(lMessage, new string[] { "cute", "mignon", "fofo", "fofa", "fofinho", "fofura" }))
        {
            SetEmotionSprite(ClothesManager.Main.cuteEmotion, true);
        }
        else if (ifMessageContains(lMessage, new string[] { "cry", "sad", ":(", ":'(", "uin", "ouin", "pleure", "triste", "tristinho", "chorar", "chorando" }))
        {
            SetEmotionSprite(ClothesManager.Main.cryEmotion, true);
        }

        // Display time grows linearly with message length: length times the per-character seconds,
        // plus a fixed minimum.
        float durationTimeMessage = message.Length * CommonSettings.BUBBLE_SECONDS_WAITING_PER_CHAR + CommonSettings.MINIMUM_BUBBLE_SECONDS_WAITING_TIME_BEFORE_HIDE;
        yield return new WaitForSeconds(durationTimeMessage);
        GameObject.Destroy(currentBubble);
    }

    /// <summary>
    /// For the local player, waking while the Zzz icon shows sends a cleared posture to the server,
    /// and every call restarts the 240 s sleep timer. For all characters it then sets the icon, the
    /// platformer's sleeping flag and the face sprite.
    /// </summary>
    internal void FallAsleep(bool isSleeping = true)
    {
        if (this.IsMine())
        {
            if (this.goZzzIcon.activeSelf && isSleeping == false)
            {
                Engine.Main.SendClass(new CTSSetPosture()
                {
                    PostureId = null
                });
            }
            // send to other to animate sleep
            if (this.COTriggerFallAsleepAfter != null)
            {
                StopCoroutine(this.COTriggerFallAsleepAfter);
            }
            this.COTriggerFallAsleepAfter = StartCoroutine(IETriggerFallAsleepAfter());
        }
        // update graphics
        this.goZzzIcon.SetActive(isSleeping);

        this.GetComponent<PlatformerCharacter2DCustom>().SetIsSleeping(isSleeping);

        if (isSleeping)
        {
            SetEmotionSprite(ClothesManager.Main.sleepEmotion, false);
        }
        else
        {
            SetEmotionSprite(ClothesManager.Main.baseEmotion, false);
        }
    }

    public void SetIsSit(bool isSitting = true)
    {
        this.GetComponent<PlatformerCharacter2DCustom>().SetIsSitting(isSitting);
    }

    /// <summary>
    /// Fires once when the timer ends and asks the server for the "sleep" posture; no sprite is
    /// changed here.
    /// </summary>
    IEnumerator IETriggerFallAsleepAfter()
    {
        yield return new WaitForSeconds(this.TIME_SECONDS_BEFORE_SLEEP);
        Engine.Main.SendClass(new CTSSetPosture()
        {
            PostureId = "sleep"
        });
    }

    /// <summary>
    /// Null or empty input does nothing; otherwise the effects are applied in array order, so a
    /// later SET_RESET undoes earlier ones.
    /// </summary>
    internal void SetEffects(STCApplyEffect[] effects)
    {
        if (effects == null || effects.Length == 0)
        {
            return;
        }
        foreach (STCApplyEffect applyEffect in effects)
        {
            this.ApplyEffect(applyEffect.characterEffect);
        }
    }

    /// <summary>
    /// Destruction waits until any replay has reached its last step. The method returns this right
    /// away.
    /// </summary>
    public CharacterContainer RemoveFromRoom()
    {
        StartCoroutine(IERemoveFromRoom());
        return this;
    }

    IEnumerator IERemoveFromRoom()
    {
        while (this.sequencesToPlay != null && this.currentSequencePlayedIndex < this.sequencesToPlay.Length)
        {
            yield return new WaitForEndOfFrame();
        }

        GameObject.Destroy(this.gameObject);

        yield return null;
    }

    /// <summary>
    /// Relies on Unity's overloaded equality, under which a destroyed GameObject compares equal to
    /// null.
    /// </summary>
    public bool IsDestroyed()
    {
        return this.gameObject == null;
    }

    public void UpdateSkinConfig(SkSkinConfig pSkinConfig)
    {
        SetSkinConfig(pSkinConfig);
    }

    /** setup from init Character2d*/
    private void SetSkinConfig(SkSkinConfig pSkinConfig)
    {
        // Applies each clothing slot, then the skin colour; the first enabled colour is used when
        // none is set.
        skinConfig = pSkinConfig;
        SetCloth(EnumClothType.HAT, this.skinConfig.hatId);
        SetCloth(EnumClothType.HAIRCUP, this.skinConfig.haircupId);
        SetCloth(EnumClothType.GLASSES, this.skinConfig.glassesId);
        SetCloth(EnumClothType.CAPE, this.skinConfig.capeId);
        SetCloth(EnumClothType.TSHIRT, this.skinConfig.tshirtId);
        SetCloth(EnumClothType.LEFT_GLOVE, this.skinConfig.leftGloveId);
        SetCloth(EnumClothType.RIGHT_GLOVE, this.skinConfig.leftGloveId);
        SetCloth(EnumClothType.PANTS, this.skinConfig.pantId);
        SetCloth(EnumClothType.LEFT_SHOE, this.skinConfig.leftShoeId);
        SetCloth(EnumClothType.RIGHT_SHOE, this.skinConfig.leftShoeId);
        SetCloth(EnumClothType.TATTOO_FACE, this.skinConfig.tattooId);
        SetRealSkinColor(this.skinConfig.skinColor ?? CommonSettings.SKIN_COLORS_ENABLED_LIST[0]);
        skinManager = GetComponentInChildren<SkinManager>();
        // The local player takes the maximum sort order. Others get a random order from MIN to MAX
        // minus one, since Random.Next excludes its upper bound, and keep it until the next skin
        // update.
        if (this.IsMine())
        {
            // ordering sprite character layer order
            int maxSortingOrderLayer = CommonSettings.MAX_ORDER_IN_LAYER;
            this.skinManager.SetGlobalLayer(maxSortingOrderLayer);
            this.SetCharacterZPosition(maxSortingOrderLayer);

            // clear camera after delay
            this.RefreshCameraCharacter();
        }
        else
        {
            int maxSortingOrderLayer = new System.Random().Next(CommonSettings.MIN_ORDER_IN_LAYER, CommonSettings.MAX_ORDER_IN_LAYER);
            this.skinManager.SetGlobalLayer(maxSortingOrderLayer);
            this.SetCharacterZPosition(maxSortingOrderLayer);
        }
    }


    /// <summary>
    /// This short form leaves moveYSpeedDestination and isOldSTCUpdatePosition unchanged.
    /// </summary>
    internal void SetNextDestination(float x, float y)
    {
        this.nextDestination = new Vector2(x, y);
        this.moveXSpeedDestination = 1f;
    }

    /// <summary>
    /// Speeds under 0.1, including zero and negative values, become 1; e.g. 0.05 becomes 1 while
    /// 0.4 stays 0.4. isSTCUpdatePosition selects the older glide in Update.
    /// </summary>
    internal void SetNextDestination(float x, float y, float xSpeed, float ySpeed, bool isSTCUpdatePosition = false)
    {
        this.nextDestination = new Vector2(x, y);
        this.isOldSTCUpdatePosition = isSTCUpdatePosition;
        this.moveXSpeedDestination = xSpeed;
        if (this.moveXSpeedDestination < 0.1f)
        {
            this.moveXSpeedDestination = 1f;
        }

        this.moveYSpeedDestination = ySpeed;
        if (this.moveYSpeedDestination < 0.1f)
        {
            this.moveYSpeedDestination = 1f;
        }
    }

    /// <summary>
    /// Writes all six animator parameters at once, so a replay step fully replaces the previous
    /// pose flags.
    /// </summary>
    internal void SetAnimatorParams(bool ground, float speed, float vSpeed, bool isSwimming = false, bool isSitting = false, bool isSleeping = false)
    {
        this.GetAnimator().SetBool("Ground", ground);
        this.GetAnimator().SetBool("isSwimming", isSwimming);
        this.GetAnimator().SetBool("isSitting", isSitting);
        this.GetAnimator().SetBool("isSleeping", isSleeping);

        this.GetAnimator().SetFloat("Speed", speed);
        this.GetAnimator().SetFloat("vSpeed", vSpeed);

        // only render shadow if on the ground
        enableShadow(ground);
    }

    public void enableShadow(bool isShadowEnabled)
    {
        goShadow.SetActive(isShadowEnabled);
    }
    /// <summary>
    /// Finds the Animator among the children once and caches it.
    /// </summary>
    private Animator GetAnimator()
    {
        if (this.animator == null)
        {
            this.animator = GetComponentInChildren<Animator>();
        }
        return this.animator;
    }

    public void UpdateSide(bool isRight)
    {
        this.SetSide(isRight);
    }

    /// <summary>
    /// Facing is shown by the sign of the skin transform's x scale, keeping its size; e.g. 0.8
    /// facing left becomes -0.8. SET_SIZE scales the root object, so size and facing are stored on
    /// separate transforms.
    /// </summary>
    private void SetSide(bool isRight)
    {
        this.GetPlatformerCharacter().IsFacingRight = isRight;

        this.skinManager = this.GetComponentInChildren<SkinManager>();

        Vector3 newScale = this.skinManager.transform.localScale;
        this.originalScale = newScale;
        if (isRight)
        {
            newScale.x = Math.Abs(newScale.x);
        }
        else
        {
            newScale.x = -1 * Math.Abs(newScale.x);
        }
        this.skinManager.transform.localScale = newScale;
    }

    public void Flip()
    {
        this.GetPlatformerCharacter().Flip();
    }

    /// <summary>
    /// Applies one server-sent visual change. Values are clamped where a range is enforced, and
    /// SET_RESET restores the defaults.
    /// </summary>
    internal void ApplyEffect(CharacterEffect characterEffect)
    {
        switch (characterEffect.EffectType)
        {
            // Size is clamped to 0.5–5 and the character is raised by a quarter of it; e.g. 2
            // gives scale (2, 2) and y + 0.5. Setting y to a positive value also clears a vertical
            // flip.
            case ApplyEffectType.SET_SIZE:
                // avoid giant or small player theoricaly possible
                characterEffect.floatValue = Math.Clamp(characterEffect.floatValue, 0.5f, 5f);
                Vector3 newPosition = this.gameObject.transform.position;
                newPosition.y += 0.25f * characterEffect.floatValue;
                this.gameObject.transform.position = newPosition;
                Vector3 newValue = this.gameObject.transform.localScale;
                newValue.x = characterEffect.floatValue;
                newValue.y = characterEffect.floatValue;
                this.gameObject.transform.localScale = newValue;
                break;
            case ApplyEffectType.SET_OPACITY:
                // Opacity is clamped to 0.1–1, so a character never goes fully transparent.
                characterEffect.floatValue = Math.Clamp(characterEffect.floatValue, 0.1f, 1f);
                this.skinManager = GetComponentInChildren<SkinManager>();
                if (this.skinManager)
                {
                    this.skinManager.ApplyGlobalAlpha(characterEffect.floatValue);
                }
                break;
            case ApplyEffectType.SET_COLOR:
                this.skinManager = GetComponentInChildren<SkinManager>();
                if (this.skinManager)
                {
                    Color newColor = RecolorElement.htmlColorToColor(characterEffect.stringValue);
                    this.skinManager.ApplyGlobalTempColor(newColor);
                }
                break;
            // Negates y each time, so two flips cancel out.
            case ApplyEffectType.SET_FLIP_VERTICAL:
                Vector3 localScaleWant = this.gameObject.transform.localScale;
                localScaleWant.y = localScaleWant.y * -1;
                this.gameObject.transform.localScale = localScaleWant;
                break;
            case ApplyEffectType.SET_MAGIC_INSECT:
                this.skinManager = GetComponentInChildren<SkinManager>();
                if (this.skinManager)
                {
                    skinManager.ApplyIndependantScaleClips(0.3f);
                }
                break;
            // Sets clip scale to 0.5, undoes the flip, restores a white tint and full alpha, and
            // sets root scale x and y to 1. It then reapplies the stored skin config, which for
            // remote characters also draws a new random sort order.
            case ApplyEffectType.SET_RESET:
                this.skinManager = GetComponentInChildren<SkinManager>();
                if (this.skinManager)
                {
                    this.skinManager.ApplyIndependantScaleClips(0.5f);
                }
                Vector3 newScale = this.gameObject.transform.localScale;
                newScale.y = Math.Abs(newScale.y);
                this.gameObject.transform.localScale = newScale;

                this.skinManager = GetComponentInChildren<SkinManager>();
                if (this.skinManager)
                {
                    Color newColor = RecolorElement.htmlColorToColor("#FFFFFF");
                    this.skinManager.ApplyGlobalTempColor(newColor);
                    this.skinManager.ApplyGlobalAlpha(1f);
                }

                Vector3 resetLocalScale = this.gameObject.transform.localScale;
                resetLocalScale.x = 1;
                resetLocalScale.y = 1;
                this.gameObject.transform.localScale = resetLocalScale;

                this.UpdateSkinConfig(this.skinConfig);
                break;
        }
    }

    /// <summary>
    /// Spawns a pet at the owner's x and y with z 0, keeps it in pets, and hands it this owner.
    /// </summary>
    internal void AddPet(string v)
    {
        GameObject petContainerGO = GameObject.Instantiate(RessourcesManager.Main.PetContainerPrefab);
        petContainerGO.transform.position = new Vector3(this.transform.position.x, this.transform.position.y);
        PetContainer petContainer = petContainerGO.GetComponent<PetContainer>();
        this.pets.Add(petContainer);
        petContainer.GetComponent<PetContainer>().SetOwner(this);
    }

    /// <summary>
    /// These 3D callbacks use the Animator on this object itself, unlike the 2D handlers, which use
    /// the child Animator.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        GetComponent<Animator>().SetBool("isTouched", true);
        Debug.Log("isTouched!!");
    }

    void OnTriggerExit(Collider other)
    {
        this.GetComponent<Animator>().SetBool("isTouched", false);
        Debug.Log("isExit!!");
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("OnCollisionEnter!!");
    }

    void OnCollisionExit(Collision collision)
    {
        Debug.Log("OnCollisionExit!!");
    }

    /// <summary>
    /// Uses the first child element with the matching slot; slots with no element are skipped.
    /// </summary>
    private void SetCloth(EnumClothType enumClothType, int clothId)
    {
        ClothCharacterElement clothCharacterElement = this.GetComponentsInChildren<ClothCharacterElement>().ToList().Find(t => t.clothType == enumClothType);
        if (clothCharacterElement)
        {
            clothCharacterElement.setClothId(clothId);
        }
    }

    /// <summary>
    /// Needs both the face object and a sprite; isAnimated toggles the face Animator's flag.
    /// </summary>
    private void SetEmotionSprite(Sprite sprite, bool isAnimated)
    {
        if (this.goEmotionFaceSprite && sprite)
        {
            goEmotionFaceSprite.GetComponent<SpriteRenderer>().sprite = sprite;
            goEmotionFaceSprite.GetComponent<Animator>().SetBool("isAnimated", isAnimated);
        }
    }

    /// <summary>
    /// Indexes the shared emotion list. An index past its end, or an empty entry, leaves the face
    /// unchanged.
    /// </summary>
    private void SetEmotion(int idEmotion)
    {
        if (ClothesManager.Main.spritesEmotions.Count > idEmotion && ClothesManager.Main.spritesEmotions[idEmotion] != null)
        {
            Sprite spriteToUse = ClothesManager.Main.spritesEmotions[idEmotion];
            if (this.goEmotionFaceSprite && spriteToUse)
            {
                goEmotionFaceSprite.GetComponent<SpriteRenderer>().sprite = spriteToUse;
            }
        }
    }

    /// <summary>
    /// Passes the same colour string to every recolourable child.
    /// </summary>
    private void SetRealSkinColor(string htmlColorValue)
    {

        RecolorElement[] sr = GetComponentsInChildren<RecolorElement>();
        foreach (RecolorElement s in sr)
        {
            s.SetRealColor(htmlColorValue);
        }
    }

    /// <summary>
    /// Spawns a damage popup at the character's current position.
    /// </summary>
    internal void DisplayDamage(float HPDamage)
    {
        GameObject.Instantiate(RessourcesManager.Main.UICanvasHPDamage).GetComponentInChildren<UICanvasHPDamage>().Setup(this.transform.position, HPDamage);
    }

    /// <summary>
    /// Builds a new list on each call, holding only active characters flagged as NPCs.
    /// </summary>
    internal static List<CharacterContainer> FindAllNPCS()
    {
        List<CharacterContainer> listNPCS = new List<CharacterContainer>();
        foreach (CharacterContainer cc in CharacterContainer.FindAllCharacterContainers())
        {
            if (cc.IsNPC)
            {
                listNPCS.Add(cc);
            }
        }
        return listNPCS;
    }
}
