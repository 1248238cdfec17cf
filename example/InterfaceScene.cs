// Scene #InterfaceComputer: the canvas with CanvasInterface (created first: the panels read its
// Instance in their Awake and Start), every panel, button, field and joystick the interface's scripts
// look up, and the interface components where their panels hold them.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class InterfaceScene
{
    /// <summary>
    /// Builds the interface top-down: every object hangs under the root canvas or under a panel
    /// made from it, and each reference goes into a CanvasInterface or panel field right after its
    /// object is made. Objects no field holds, such as the merchant panel or the two touch action
    /// buttons, keep no reference anywhere in this method.
    /// </summary>
    public static void Build()
    {
        // Canvas, CanvasScaler and CanvasInterface come in one constructor call, after the
        // RectTransform that Make.Ui puts first. Unity runs Awake as a component is added to an
        // active object, so CanvasInterface's Awake finds every go field below still unset; they
        // are all in place by its Start.
        var root = Make.Ui("CanvasInterface", null, typeof(Canvas), typeof(CanvasScaler), typeof(CanvasInterface));
        var ci = root.GetComponent<CanvasInterface>();

        // Chat: the log (a TextMeshPro input field in a scroll view), the message field, send button.
        ci.goScrollView = Make.Ui("ScrollView", root);
        // No CanvasInterface field holds the log; it is reachable only as the ChatLog child of
        // goScrollView.
        var log = Make.Ui("ChatLog", ci.goScrollView, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        // The viewport is sized 600 by 200, and TMP_InputField draws and scrolls its text through
        // the two references set next: textViewport is this viewport's RectTransform and
        // textComponent the TextMeshProUGUI inside it.
        var viewport = Make.Ui("Viewport", log.gameObject);
        Make.Size(viewport, 600, 200);
        log.textViewport = viewport.GetComponent<RectTransform>();
        log.textComponent = Make.Tmp("Text", viewport).GetComponent<TextMeshProUGUI>();
        // Make.Field gives an InputField with Placeholder and Text children, both legacy Text,
        // unlike the TextMeshPro log above.
        ci.goInputMessage = Make.Field("InputMessage", root);
        ci.goButtonSendMessage = Make.Btn("ButtonSendMessage", root, typeof(CursorHover));

        // Labels and bars
        var hud = Make.Ui("PanelUIGame", root, typeof(PanelUIGame));
        // Txt makes legacy Text objects holding an empty string; the players-online counter two
        // lines down is the one TextMeshProUGUI among these labels, so code reading it has to ask
        // for that component, not Text.
        ci.goTextNameMap = Make.Txt("TextNameMap", hud);
        ci.goTextLocal = Make.Txt("TextLocal", hud);
        ci.goTextGameTotalPlayersOnline = Make.Tmp("TextGameTotalPlayersOnline", hud);
        ci.goTextUsername = Make.Txt("TextUsername", hud);
        ci.goTextExperience = Make.Txt("TextExperience", hud);
        ci.goTextExperienceLevel = Make.Txt("TextExperienceLevel", hud);
        ci.goTextLevelNumber = Make.Txt("TextLevelNumber", hud);
        ci.goTextExperienceNumber = Make.Txt("TextExperienceNumber", hud);
        // Img gives the progress image the shared blank sprite.
        ci.goImageExperienceProgress = Make.Img("ImageExperienceProgress", hud);
        // The energy and life fields hold the bar roots made by Bar, not their fill images; the
        // fill and the value text are the bar's Fill and Value children.
        ci.goEnergyBar = Bar("EnergyBar", hud);
        ci.goLifeBar = Bar("LifeBar", hud);
        // The event info container carries a TextMeshProUGUI child named Text.
        ci.goGameEventInfoContainer = Make.Ui("GameEventInfoContainer", hud);
        Make.Tmp("Text", ci.goGameEventInfoContainer);

        // Skills bar: throw ball, energy recharge (R, 10 techtron), the crafting panel's opener.
        ci.goSkillsPanel = Make.Ui("SkillsPanel", root);
        ci.goThrowBallButton = Make.Btn("ButtonThrowBall", ci.goSkillsPanel, typeof(CursorHover));
        ci.goButtonRechargeEnergyTechtron = Make.Btn("ButtonRechargeEnergyTechtron", ci.goSkillsPanel, typeof(CursorHover));
        // ButtonActionTechtron goes on the recharge button after Make.Btn, so the button ends with
        // three Text children: Make.Btn's own Text label, then TechtronText and ShortcutText. Its
        // two text fields take Text components, not GameObjects as the go fields elsewhere do, and
        // all four fields are set only after its Awake has run.
        var techtron = ci.goButtonRechargeEnergyTechtron.AddComponent<ButtonActionTechtron>();
        techtron.goTechtronText = Make.Txt("TechtronText", ci.goButtonRechargeEnergyTechtron).GetComponent<Text>();
        techtron.goShortcutText = Make.Txt("ShortcutText", ci.goButtonRechargeEnergyTechtron).GetComponent<Text>();
        techtron.TechtronRequired = 10;
        techtron.keyboardShortcut = KeyCode.R;
        // The crafting button stays in a local because no CanvasInterface field takes it;
        // PanelRessourcesCraft receives it further down as goButtonOpenMe, so it has to exist
        // before that panel is built.
        var buttonCraft = Make.Btn("ButtonOpenRessourcesCraft", ci.goSkillsPanel, typeof(CursorHover));

        // Menu buttons
        ci.goButtonOpenWardrobe = Make.Btn("ButtonOpenWardrobe", root, typeof(CursorHover));
        // Only the wardrobe button gets a TooltipSourceHandler here, with its label text and the C
        // key as shortcut.
        var wardrobeTooltip = ci.goButtonOpenWardrobe.AddComponent<TooltipSourceHandler>();
        wardrobeTooltip.text = "Wardrobe";
        wardrobeTooltip.keyCodeShortcut = KeyCode.C;
        ci.goButtonOpenWorldMap = Make.Btn("ButtonOpenWorldMap", root, typeof(CursorHover));
        ci.goButtonOpenLogin = Make.Btn("ButtonOpenLogin", root, typeof(CursorHover));
        ci.goButtonOpenQuests = Make.Btn("ButtonOpenQuests", root, typeof(CursorHover));
        ci.goButtonOpenInventory = Make.Btn("ButtonOpenInventory", root, typeof(CursorHover));
        // goInventoryButton and goButtonOpenInventory are the same object, so a change made
        // through either field touches the one button.
        ci.goInventoryButton = ci.goButtonOpenInventory;
        // The knowledges button also carries ButtonKnowledge, and its PanelKnowledges is built as
        // that button's child rather than under the root, with a ButtonClose child since
        // closeButton defaults to true.
        ci.goKnowledgesButton = Make.Btn("ButtonKnowledges", root, typeof(ButtonKnowledge), typeof(CursorHover));
        Make.Panel<PanelKnowledges>("PanelKnowledges", ci.goKnowledgesButton);
        ci.goButtonSoundOn = Make.Btn("ButtonSoundOn", root, typeof(CursorHover));
        ci.goButtonSoundOff = Make.Btn("ButtonSoundOff", root, typeof(CursorHover));
        // The menu button is kept in a local for PanelMenu, which takes it as
        // goExternalButtonOpener at the end of Build.
        var buttonMenu = Make.Btn("ButtonMenu", root, typeof(CursorHover));

        // Touch controls: move buttons, joysticks, main action and nearest player buttons.
        ci.buttonMoveLeft = MoveButton("ButtonMoveLeft", root);
        // Each of the three move buttons is a UIButtonPress with its own new onPressed event, made
        // by MoveButton.
        ci.buttonMoveRight = MoveButton("ButtonMoveRight", root);
        ci.buttonMoveUp = MoveButton("ButtonMoveUp", root);
        // With the Canvas left at its default overlay render mode, a position on it is in screen
        // pixels from the bottom-left corner: the move joystick sits at (150, 150), the throw-ball
        // one at x 1130 on the same height, and the zoom one 250 pixels above that.
        ci.variableJoystick = Joystick<VariableJoystick>("Joystick", root, new Vector2(150, 150));
        ci.variableJoystickThrowBall = Joystick<JoystickThrowBall>("JoystickThrowBall", root, new Vector2(1130, 150));
        ci.variableJoystickZoom = Joystick<VariableJoystick>("JoystickZoom", root, new Vector2(1130, 400));
        // These two touch buttons are stored in no field; apart from their names, only their
        // components ButtonTouchMainAction and ButtonTouchNearestPlayer tell them apart.
        Make.Btn("ButtonTouchMainAction", root, typeof(ButtonTouchMainAction));
        Make.Btn("ButtonTouchNearestPlayer", root, typeof(ButtonTouchNearestPlayer));

        // Panels
        var top = Make.Panel<PanelTop>("PanelTop", root, false);
        // Panels built with closeButton false, such as PanelTop, get no ButtonClose child; the
        // others get one from Make.Panel.
        top.goTechtronAmount = Make.Tmp("TechtronAmount", top.gameObject);
        ci.goPanelTop = top.gameObject;
        ci.panelTop = top;

        // ci.goButtonLogin ends up as the guest panel's login button, not the PanelLogin button of
        // the same name built next.
        var guest = Make.Panel<PanelButtonsGuest>("PanelButtonsGuest", root, false);
        guest.goButtonLogin = Make.Btn("ButtonLogin", guest.gameObject, typeof(CursorHover));
        guest.goButtonRegister = Make.Btn("ButtonRegister", guest.gameObject, typeof(CursorHover));
        ci.goPanelButtonsGuest = guest.gameObject;
        ci.panelButtonsGuest = guest;
        ci.goButtonLogin = guest.goButtonLogin;

        // The login panel's two fields and four buttons live on the panel; ci keeps both the panel
        // object and its component.
        var login = Make.Panel<PanelLogin>("PanelLogin", root);
        login.goTitle = Make.Txt("Title", login.gameObject);
        login.goInputUsername = Make.Field("InputUsername", login.gameObject);
        login.goInputPassword = Make.Field("InputPassword", login.gameObject);
        login.goButtonLogin = Make.Btn("ButtonLogin", login.gameObject, typeof(CursorHover));
        login.goButtonRegister = Make.Btn("ButtonRegister", login.gameObject, typeof(CursorHover));
        login.goButtonGuest = Make.Btn("ButtonGuest", login.gameObject, typeof(CursorHover));
        login.goButtonSite = Make.Btn("ButtonSite", login.gameObject, typeof(CursorHover));
        ci.goPanelLogin = login.gameObject;
        ci.panelLogin = login;

        // CanvasInterface holds only the PanelRegister component, not its GameObject; the register
        // button here has no CursorHover, unlike the login panel's buttons.
        var register = Make.Panel<PanelRegister>("PanelRegister", root);
        register.goToggleGenderSecret = Make.Txt("ToggleGenderSecret", register.gameObject);
        register.goToggleGenderBoy = Make.Txt("ToggleGenderBoy", register.gameObject);
        register.goToggleGenderGirl = Make.Txt("ToggleGenderGirl", register.gameObject);
        register.goInputFieldUsername = Make.Field("InputUsername", register.gameObject);
        register.goInputFieldMail = Make.Field("InputMail", register.gameObject);
        register.goInputFieldPassword = Make.Field("InputPassword", register.gameObject);
        register.goButtonRegister = Make.Btn("ButtonRegister", register.gameObject);
        ci.panelRegister = register;

        var intro = Make.Panel<PanelIntro>("PanelIntro", root, false);
        intro.goTitleWelcome = Make.Txt("TitleWelcome", intro.gameObject);
        intro.goTextIntro = Make.Txt("TextIntro", intro.gameObject);
        intro.goTextUsername = Make.Txt("TextUsername", intro.gameObject);
        intro.goInputUsername = Make.Field("InputUsername", intro.gameObject);
        // The placeholder object is the Placeholder child that Make.Field assigned to
        // InputField.placeholder, so this line has to follow the field's creation.
        intro.goPlaceHolderUsername = intro.goInputUsername.GetComponent<InputField>().placeholder.gameObject;
        intro.goBtnAccept = Make.Btn("ButtonAccept", intro.gameObject, typeof(CursorHover));

        // The alert panel has no close button; it offers only its primary and secondary buttons.
        var alert = Make.Panel<PanelAlert>("PanelAlert", root, false);
        alert.goAlertMessage = Make.Txt("AlertMessage", alert.gameObject);
        alert.goButtonPrimary = Make.Btn("ButtonPrimary", alert.gameObject);
        alert.goButtonSecondary = Make.Btn("ButtonSecondary", alert.gameObject);
        ci.panelAlert = alert;

        var profile = Make.Panel<PanelProfilPlayerCharacter>("PanelProfilPlayerCharacter", root);
        profile.goTextUsername = Make.Txt("TextUsername", profile.gameObject);
        profile.goGridLayout = Make.Grid("GridLayout", profile.gameObject);
        ci.panelCharacterProfil = profile;

        // The special map panel's object named MainButton is stored in goMainButtonAdaptableSize;
        // object name and field name differ.
        var special = Make.Panel<PanelSpecialMapInfo>("PanelSpecialMapInfo", root, false);
        special.goMainText = Make.Txt("MainText", special.gameObject);
        special.goMainButtonAdaptableSize = Make.Btn("MainButton", special.gameObject);
        ci.panelSpecialMapInfo = special;

        var inventory = Make.Panel<PanelInventory>("PanelInventory", root);
        inventory.goMoneyText = Make.Tmp("MoneyText", inventory.gameObject);
        inventory.goItemsCellsContainer = Make.Grid("ItemsCellsContainer", inventory.gameObject);
        ci.panelInventory = inventory;

        // The merchant panel holds its buy and sell grids but no CanvasInterface field holds it;
        // the same goes for PanelSeedSelection below.
        var merchant = Make.Panel<PanelMerchant>("PanelMerchant", root);
        merchant.goMoneyText = Make.Tmp("MoneyText", merchant.gameObject);
        merchant.goItemsCellsContainerToBuy = Make.Grid("ItemsToBuy", merchant.gameObject);
        merchant.goItemsCellsContainerToSell = Make.Grid("ItemsToSell", merchant.gameObject);

        var selectSeeds = Make.Panel<PanelSelectSeeds>("PanelSelectSeeds", root);
        selectSeeds.goContent = Make.Ui("Content", selectSeeds.gameObject);
        ci.panelSelectSeeds = selectSeeds;
        var seedSelection = Make.Panel<PanelSeedSelection>("PanelSeedSelection", root);
        seedSelection.goItemsCellsContainer = Make.Grid("ItemsCellsContainer", seedSelection.gameObject);

        // Besides its own bomb and energy buttons, the crafting panel gets the opener button made
        // earlier in the skills bar.
        var craft = Make.Panel<PanelRessourcesCraft>("PanelRessourcesCraft", root);
        craft.goButtonOpenMe = buttonCraft;
        craft.goButtonPlaceBomb = Make.Btn("ButtonPlaceBomb", craft.gameObject, typeof(CursorHover));
        craft.goButtonRechargeEnergy = Make.Btn("ButtonRechargeEnergy", craft.gameObject, typeof(CursorHover));

        // Ten category buttons, one per wardrobe field; ci keeps only the panel's GameObject.
        var wardrobe = Make.Panel<PanelWardrobe>("PanelWardrobe", root);
        wardrobe.goGridLayout = Make.Grid("GridLayout", wardrobe.gameObject);
        wardrobe.goButtonSkinColorCategory = Make.Btn("ButtonSkinColor", wardrobe.gameObject);
        wardrobe.goButtonTattoosCategory = Make.Btn("ButtonTattoos", wardrobe.gameObject);
        wardrobe.goButtonHatsCategory = Make.Btn("ButtonHats", wardrobe.gameObject);
        wardrobe.goButtonHairsCategory = Make.Btn("ButtonHairs", wardrobe.gameObject);
        wardrobe.goButtonGlassesCategory = Make.Btn("ButtonGlasses", wardrobe.gameObject);
        wardrobe.goButtonCapesCategory = Make.Btn("ButtonCapes", wardrobe.gameObject);
        wardrobe.goButtonTShirtCategory = Make.Btn("ButtonTShirt", wardrobe.gameObject);
        wardrobe.goButtonGlovesCategory = Make.Btn("ButtonGloves", wardrobe.gameObject);
        wardrobe.goButtonPantsCategory = Make.Btn("ButtonPants", wardrobe.gameObject);
        wardrobe.goButtonShoesCategory = Make.Btn("ButtonShoes", wardrobe.gameObject);
        ci.goPanelWardrobe = wardrobe.gameObject;

        // None of the panels from here to the players list is stored in ci; the smileys, sentence
        // alert and tooltip panels are built without a close button.
        var worldMap = Make.Panel<PanelWorldMap>("PanelWorldMap", root);
        worldMap.goGridLayout = Make.Grid("GridLayout", worldMap.gameObject);
        var quests = Make.Panel<PanelQuests>("PanelQuests", root);
        quests.goGridLayout = Make.Grid("GridLayout", quests.gameObject);
        var smileys = Make.Panel<PanelSmileys>("PanelSmileys", root, false);
        smileys.goGridLayout = Make.Grid("GridLayout", smileys.gameObject);
        var rpc = Make.Panel<PanelRPCMessage>("PanelRPCMessage", root);
        rpc.goTextRPC = Make.Tmp("TextRPC", rpc.gameObject);
        // UITextRPCLinkClick goes on the RPC text object itself, next to its TextMeshProUGUI.
        rpc.goTextRPC.AddComponent<UITextRPCLinkClick>();
        var sentenceAlert = Make.Panel<PanelGameSentenceAlert>("PanelGameSentenceAlert", root, false);
        sentenceAlert.goText = Make.Tmp("Text", sentenceAlert.gameObject);
        var tooltip = Make.Panel<PanelTooltip>("PanelTooltip", root, false);
        tooltip.goText = Make.Txt("Text", tooltip.gameObject);

        // The players list is not made with Make.Panel, so it has no Image and no close button;
        // its Text sits inside a Container child.
        var players = Make.Ui("PanelPlayersList", root).AddComponent<PanelPlayersList>();
        players.goPlayersListContainer = Make.Ui("Container", players.gameObject);
        players.goPlayersListText = Make.Txt("Text", players.goPlayersListContainer);

        // PanelMenu receives the menu button built with the other menu buttons as its external
        // opener, plus its own four buttons.
        var menu = Make.Panel<PanelMenu>("PanelMenu", root);
        menu.goExternalButtonOpener = buttonMenu;
        menu.goButtonWebsite = Make.Btn("ButtonWebsite", menu.gameObject, typeof(CursorHover));
        menu.goButtonLogout = Make.Btn("ButtonLogout", menu.gameObject, typeof(CursorHover));
        menu.goButtonQuit = Make.Btn("ButtonQuit", menu.gameObject, typeof(CursorHover));
        menu.goButtonFullScreen = Make.Btn("ButtonFullScreen", menu.gameObject, typeof(CursorHover));
    }

    /// <summary>A bar: its fill image and its value text.</summary>
    static GameObject Bar(string name, GameObject parent)
    {
        // Bar returns the root, so callers hold the bar itself and reach Fill and Value as its
        // first and second children.
        var bar = Make.Ui(name, parent);
        Make.Img("Fill", bar);
        Make.Txt("Value", bar);
        return bar;
    }

    static GameObject MoveButton(string name, GameObject parent)
    {
        // Each press button gets its own new UnityEvent, so listeners added to one move button are
        // not raised by the others.
        var button = Make.Btn(name, parent, typeof(UIButtonPress));
        button.GetComponent<UIButtonPress>().onPressed = new UnityEvent();
        return button;
    }

    /// <summary>A joystick at a screen position, its handle the first child.</summary>
    static T Joystick<T>(string name, GameObject parent, Vector2 position) where T : Component
    {
        // The root carries the joystick's Image and is 200 by 200; the Handle child is made before
        // T is added, so T's Awake already finds it as the first child.
        var go = Make.Ui(name, parent, typeof(Image));
        Make.Size(go, 200, 200);
        go.transform.position = position;
        Make.Img("Handle", go);
        return go.AddComponent<T>();
    }
}
