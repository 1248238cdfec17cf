// The prefabs and art RessourcesManager and ClothesManager hold, built once as assets (no lifecycle,
// not found by Find) and handed to the managers of #Main, as the inspector would.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    /// <summary>
    /// Layers: the character walks on the ground layer and stops at the terrain layer; on the
    /// pass-through layer (rising or dropping) it goes through the platform layer.
    /// </summary>
    public const int LayerGround = 8, LayerCharacter = 9, LayerPassThrough = 10, LayerPlatform = 11, LayerTerrain = 17;
    /// <summary>A gift's body lies on the floor without stopping the character.</summary>
    public const int LayerGift = 12;

    /// <summary>
    /// The prefab roots stay null until BuildAll sets them; the Fill methods copy them into the
    /// managers.
    /// </summary>
    public static GameObject CharacterContainer, PetContainer, MagicBall, Bomb, Bubble, Gift;
    public static GameObject UIButtonAdaptableSize, UIButtonClothItemInventory, UIButtonItemPanelSmileys,
        UICanvasGainItem, UICanvasHPDamage, UICellWorldMap, UICharacterEmoji, UICharacterPlayername,
        UIInventoryItem, UIItemPanelQuests, UIMapElementActionButton, UIStackPlantSeed;

    /// <summary>
    /// Each Host.BuildPrefab call takes the prefab's name and a builder that fills its root, and
    /// the returned root is stored in the matching static field.
    /// </summary>
    public static void BuildAll()
    {
        CharacterContainer = Host.BuildPrefab("CharacterContainer", BuildCharacter);
        // The pet gets only PetContainer and a Skin child with a Body sprite; Outfit is not
        // applied to it.
        PetContainer = Host.BuildPrefab("PetContainer", root =>
        {
            root.AddComponent<PetContainer>();
            Skin(root);
        });
        // The magic ball's circle is a trigger, so it reports what it touches without pushing it.
        MagicBall = Host.BuildPrefab("MagicBall", root =>
        {
            root.AddComponent<SpriteRenderer>().sprite = Art.Sprite("magic_ball");
            root.AddComponent<CircleCollider2D>().isTrigger = true;
            root.AddComponent<MagicBall>();
        });
        Bomb = Host.BuildPrefab("Bomb", root => root.AddComponent<SpriteRenderer>().sprite = Art.Sprite("bomb"));
        // The Text child is made before BubbleContainer is added, so the container's Awake already
        // finds it.
        Bubble = Host.BuildPrefab("Bubble", root =>
        {
            root.AddComponent<Canvas>();
            Make.Txt("Text", root);
            root.AddComponent<BubbleContainer>();
        });
        Gift = Host.BuildPrefab("GiftFromSky", root =>
        {
            // Its body falls to the floor; its trigger box is what the character touches.
            root.layer = LayerGift;
            root.AddComponent<Rigidbody2D>();
            // The body's 0.5 by 0.5 collider is solid, so the Rigidbody2D lands it on the floor.
            root.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            root.AddComponent<SpriteRenderer>().sprite = Art.Sprite("gift");
            root.AddComponent<RoomServerPrefab>();
            // The Box child is created on layer 0, not LayerGift, so the LayerGift and
            // LayerCharacter ignore set in GameScenes does not apply to it and its trigger still
            // meets the character.
            Make.Go("Box", root, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().isTrigger = true;
        });

        // UIButtonAdaptableSize and UIButtonItemPanelSmileys are the same plain button: an Image
        // with the blank sprite, a Button and a Text child.
        UIButtonAdaptableSize = Host.BuildPrefab("UIButtonAdaptableSize", root => Button(root));
        UIButtonClothItemInventory = Host.BuildPrefab("UIButtonClothItemInventory", root =>
        {
            Button(root);
            // The cloth button's tooltip starts with empty text; ImageCloth is the Image of its
            // own ImageCloth child, made after the button's Text label.
            root.AddComponent<TooltipSourceHandler>().text = "";
            root.AddComponent<UIButtonClothItemInventory>().ImageCloth = Make.Img("ImageCloth", root).GetComponent<Image>();
        });
        UIButtonItemPanelSmileys = Host.BuildPrefab("UIButtonItemPanelSmileys", root => Button(root));
        UICanvasGainItem = Host.BuildPrefab("UICanvasGainItem", root =>
        {
            root.AddComponent<Canvas>();
            root.AddComponent<UICanvasGainItem>().goItemSprite = Make.Img("ItemSprite", root);
        });
        UICanvasHPDamage = Host.BuildPrefab("UICanvasHPDamage", root =>
        {
            root.AddComponent<Canvas>();
            Make.Txt("Damage", root);
            root.AddComponent<UICanvasHPDamage>();
        });
        // The local Ui helper turns the root into a UI object; the cell's two texts and its map
        // indicator are set after UICellMap is added.
        UICellWorldMap = Host.BuildPrefab("UICellWorldMap", root =>
        {
            Ui(root, typeof(Image));
            var cell = root.AddComponent<UICellMap>();
            cell.goTextCoordinates = Make.Txt("TextCoordinates", root);
            cell.goTextCounter = Make.Txt("TextCounter", root);
            cell.goPlayerMapIndicator = Make.Img("PlayerMapIndicator", root);
        });
        UICharacterEmoji = Host.BuildPrefab("UICharacterEmoji", root =>
        {
            // The emoji renderer is left without a sprite.
            root.AddComponent<SpriteRenderer>();
            root.AddComponent<UICharacterSmileyPrefab>();
        });
        UICharacterPlayername = Host.BuildPrefab("UICharacterPlayername", root =>
        {
            root.AddComponent<Canvas>();
            var playername = root.AddComponent<UICharacterPlayernamePrefab>();
            // The name text starts empty, the writing text shows three dots and the VIP icon gets
            // the blank sprite.
            playername.goTextPlayername = Make.Txt("Name", root);
            playername.goWritingText = Make.Txt("Writing", root, "...");
            playername.goVipIcon = Make.Img("Vip", root);
        });
        UIInventoryItem = Host.BuildPrefab("UIInventoryItem", BuildInventoryItem);
        UIItemPanelQuests = Host.BuildPrefab("UIItemPanelQuests", root =>
        {
            Ui(root);
            var item = root.AddComponent<UIItemPanelQuests>();
            item.goTextObjective = Make.Txt("Objective", root);
            item.goTextProgress = Make.Txt("Progress", root);
        });
        UIMapElementActionButton = Host.BuildPrefab("UIMapElementActionButton", root =>
        {
            root.AddComponent<Canvas>();
            // The component sits on the ActionButton child, not on the canvas root; its button
            // carries CursorHover and a label named ShortcutInfo reading E.
            var element = Make.Ui("ActionButton", root);
            var action = element.AddComponent<UIMapElementActionButton>();
            action.gameObjectIndicatorBottom = Make.Img("IndicatorBottom", element);
            action.gameObjectButtonAction = Make.Ui("ButtonAction", element, typeof(Image), typeof(Button), typeof(CursorHover));
            action.gameObjectSpriteAction = Make.Img("SpriteAction", action.gameObjectButtonAction);
            action.gameObjectShortcutInfo = Make.Txt("ShortcutInfo", action.gameObjectButtonAction, "E");
        });
        UIStackPlantSeed = Host.BuildPrefab("UIStackPlantSeed", root =>
        {
            Ui(root);
            root.AddComponent<UIStackPlantSeed>();
        });
    }

    /// <summary>
    /// The character: physics, the platformer scripts, CharacterContainer and every child its
    /// scripts look up.
    /// </summary>
    static void BuildCharacter(GameObject root)
    {
        root.layer = LayerCharacter;
        root.AddComponent<Rigidbody2D>();
        // The feet circle has radius 0.25 and offset -0.25, so its bottom is at y -0.5, the height
        // of GroundCheck below; the 0.5 by 1 capsule is a trigger, so only the feet touch the
        // ground physically.
        var feet = root.AddComponent<CircleCollider2D>();
        feet.radius = 0.25f;
        feet.offset = new Vector2(0, -0.25f);
        var body = root.AddComponent<CapsuleCollider2D>();
        body.size = new Vector2(0.5f, 1f);
        body.isTrigger = true;
        // The two AudioSources are told apart only by these references: GetComponent<AudioSource>
        // would return just one of them, so each script is handed the one it needs.
        var audioMovement = root.AddComponent<AudioSource>();
        var audioEmotion = root.AddComponent<AudioSource>();

        var platformer = root.AddComponent<PlatformerCharacter2DCustom>();
        // m_WhatIsGround is private, so Make.Set writes it by reflection; the mask is
        // (1<<8)|(1<<11)|(1<<17) = 256 + 2048 + 131072 = 133376, ground, platform and terrain. If
        // the field is renamed, GetField returns null and the call throws.
        Make.Set(platformer, "m_WhatIsGround", (LayerMask)((1 << LayerGround) | (1 << LayerPlatform) | (1 << LayerTerrain)));
        platformer.audioSourceMovement = audioMovement;
        platformer.audioSourceEmotion = audioEmotion;
        root.AddComponent<Platformer2DUserControlCustom>().audioSourceEmotion = audioEmotion;
        root.AddComponent<CharacterRemote>();

        // GroundCheck and CeilingCheck are empty markers half a unit below and above the root.
        Make.Go("GroundCheck", root, new Vector3(0, -0.5f));
        Make.Go("CeilingCheck", root, new Vector3(0, 0.5f));
        // Skin must come before Outfit, which looks up the Body child that Skin creates.
        var skin = Skin(root);
        Outfit(skin);

        // CharacterContainer's fields are all set after it is added, so its Awake sees them unset.
        var c = root.AddComponent<CharacterContainer>();
        c.audioSourceMovement = audioMovement;
        c.audioSourceEmotion = audioEmotion;
        c.goEmotionFaceSprite = Make.Go("EmotionFace", skin, typeof(SpriteRenderer), typeof(Animator));
        c.goShadow = Make.Go("Shadow", root, new Vector3(0, -0.5f), typeof(SpriteRenderer));
        c.goArrowMe = Make.Go("ArrowMe", root, new Vector3(0, 1.2f), typeof(SpriteRenderer));
        c.goFlag = Make.Go("Flag", root, new Vector3(-0.4f, 0.6f));
        c.goFlagColor = Make.Go("FlagColor", c.goFlag, typeof(SpriteRenderer));
        c.goZzzIcon = Make.Go("Zzz", root, new Vector3(0.4f, 0.8f), typeof(SpriteRenderer));
        // Zzz, the hover background and the character camera start inactive; the other children
        // start active.
        c.goZzzIcon.SetActive(false);
        c.goBackgroundHoverCharacter = Make.Go("BackgroundHover", root, typeof(SpriteRenderer));
        c.goBackgroundHoverCharacter.SetActive(false);
        c.goParticlePremiumEffects = Make.Go("PremiumParticles", root);
        c.goNewQuest = Make.Go("NewQuest", root, new Vector3(0, 1.2f), typeof(SpriteRenderer));
        c.goPendingQuest = Make.Go("PendingQuest", root, new Vector3(0, 1.2f), typeof(SpriteRenderer));
        c.goCameraCharacter = Make.Go("CameraCharacter", root, typeof(Camera));
        c.goCameraCharacter.SetActive(false);

        c.goCanvasUsername = Make.Go("CanvasUsername", root, new Vector3(0, 0.8f), typeof(RectTransform), typeof(Canvas));
        c.goTextUsername = Make.Txt("TextUsername", c.goCanvasUsername);
        c.goTextLevel = Make.Txt("TextLevel", c.goCanvasUsername);
        c.goLevelIcon = Make.Img("LevelIcon", c.goCanvasUsername);
        c.goWritingText = Make.Txt("WritingText", c.goCanvasUsername, "...");
        // Every SpriteRenderer under the root, the inactive ones too, gets a sprite named after
        // its object; this replaces the body sprite Skin set with one named Body.
        foreach (var renderer in root.GetComponentsInChildren<SpriteRenderer>(true))
        {
            renderer.sprite = Art.Sprite(renderer.gameObject.name);
        }
        // The skin's sprites are drawn at half scale, the scale the reset effect sets back.
        foreach (var renderer in skin.GetComponentsInChildren<SpriteRenderer>(true))
        {
            // Only the scale changes, so the skin parts keep their local positions, such as the
            // head at y 0.4.
            renderer.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        }
    }

    /// <summary>The skin: SkinManager and the Animator the scripts drive, over the sprites.</summary>
    static GameObject Skin(GameObject root)
    {
        // The Animator sits on the Skin child next to SkinManager, not on the root.
        var skin = Make.Go("Skin", root, typeof(SkinManager), typeof(Animator));
        Make.Go("Body", skin, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art.Sprite("body");
        return skin;
    }

    /// <summary>
    /// The character's parts over the body: the skin-coloured ones (RecolorElement) and one slot
    /// per cloth type, each a SkinElement with its colour group and depth (deeper draws behind).
    /// </summary>
    static void Outfit(GameObject skin)
    {
        // Body and Head are in colour group 0 at depth 4 and take RecolorElement; Eyes are group 1
        // at depth 3, so they draw over the head.
        Part(skin.transform.Find("Body").gameObject, 0, 4).AddComponent<RecolorElement>();
        Part(Make.Go("Head", skin, new Vector3(0, 0.4f), typeof(SpriteRenderer)), 0, 4).AddComponent<RecolorElement>();
        Part(Make.Go("Eyes", skin, new Vector3(0.1f, 0.45f), typeof(SpriteRenderer)), 1, 3);
        foreach (EnumClothType type in Enum.GetValues(typeof(EnumClothType)))
        {
            // UNKNOW and SKIN_COLOR get no slot; every other cloth type gets one child named after
            // its enum value.
            if (type != EnumClothType.UNKNOW && type != EnumClothType.SKIN_COLOR)
            {
                // Cloth slots are group 2: the cape at depth 5 draws behind the body at 4, most
                // clothes at 2 over the eyes at 3, hat and glasses at 0 in front of all.
                var cloth = Make.Go(type.ToString(), skin, typeof(SpriteRenderer), typeof(ClothCharacterElement));
                cloth.GetComponent<ClothCharacterElement>().clothType = type;
                // The cape hangs behind the body, the hat and glasses are worn over the head.
                Part(cloth, 2, type == EnumClothType.CAPE ? 5 : type == EnumClothType.HAT || type == EnumClothType.GLASSES ? 0 : 2);
            }
        }
    }

    /// <summary>
    /// Part adds a SkinElement with the group and depth and returns the same object, so callers can
    /// go on adding components to it.
    /// </summary>
    static GameObject Part(GameObject go, int groupId, float positionZ)
    {
        var element = go.AddComponent<SkinElement>();
        element.groupId = groupId;
        element.positionZ = positionZ;
        return go;
    }

    static void BuildInventoryItem(GameObject root)
    {
        // The cell itself is a button: the seed selection plants the seed of the cell clicked.
        Ui(root, typeof(Image), typeof(Button));
        // The item's fields are set after UIInventoryItem is added: background and item images,
        // the quantity text, an icon action button and a second action button with a TextMeshPro
        // label.
        var item = root.AddComponent<UIInventoryItem>();
        item.goBg = Make.Img("Bg", root);
        item.goSpriteItem = Make.Img("SpriteItem", root);
        item.goTextQuantity = Make.Tmp("TextQuantity", root);
        item.goButtonAction = Make.Ui("ButtonAction", root, typeof(Image), typeof(Button));
        item.goSpriteActionIcon = Make.Img("SpriteActionIcon", item.goButtonAction);
        item.goButtonActionWithText = Make.BtnTmp("ButtonActionWithText", root);
    }

    static void Button(GameObject root)
    {
        // The root first becomes a UI object through the local Ui helper, then its Image gets the
        // blank sprite.
        Ui(root, typeof(Image), typeof(Button));
        root.GetComponent<Image>().sprite = Art.Blank;
        Make.Txt("Text", root);
    }

    /// <summary>Makes a prefab root a UI object, as those made with Make.Ui.</summary>
    static void Ui(GameObject root, params Type[] components)
    {
        // A RectTransform is added only when the root has none, so a root that already is a UI
        // object keeps its own; the listed components are then added in order.
        if (root.GetComponent<RectTransform>() == null)
        {
            root.AddComponent<RectTransform>();
        }
        foreach (var type in components)
        {
            root.AddComponent(type);
        }
    }

    /// <summary>
    /// Copies the built prefabs and freshly made art into RessourcesManager; run before BuildAll,
    /// every prefab field would get null.
    /// </summary>
    public static void Fill(RessourcesManager r)
    {
        r.CharacterContainerPrefab = CharacterContainer;
        r.PetContainerPrefab = PetContainer;
        r.MagicBallPrefab = MagicBall;
        r.BombPrefab = Bomb;
        r.BubblePrefab = Bubble;
        r.GiftInteractiveMapItemPrefab = Gift;
        r.UIButtonAdaptableSize = UIButtonAdaptableSize;
        r.UIButtonClothItemInventory = UIButtonClothItemInventory;
        r.UIButtonItemPanelSmileys = UIButtonItemPanelSmileys;
        r.UICanvasGainItem = UICanvasGainItem;
        r.UICanvasHPDamage = UICanvasHPDamage;
        r.UICellWorldMap = UICellWorldMap;
        r.UICharacterEmoji = UICharacterEmoji;
        r.UICharacterPlayername = UICharacterPlayername;
        r.UIInventoryItem = UIInventoryItem;
        r.UIItemPanelQuests = UIItemPanelQuests;
        r.UIMapElementActionButton = UIMapElementActionButton;
        r.UIStackPlantSeed = UIStackPlantSeed;

        r.SPRITE_BUY = Art.Sprite("buy");
        r.SPRITE_COINS = Art.Sprite("coins");
        r.SPRITE_MAKE_ACTION_HAND_CIRCLED = Art.Sprite("hand_circled");
        r.SpriteMoney = Art.Sprite("money");
        r.SpriteTechtron = Art.Sprite("techtron");
        // Eight emoji sprites, named emoji_0 to emoji_7.
        r.spritesEmojis = Art.Sprites("emoji", 8);
        // One resource sprite per EnumRessourcesSpriteId value minus one: with five values,
        // ressource_0 to ressource_3.
        r.spritesRessources = Art.Sprites("ressource", Enum.GetValues(typeof(EnumRessourcesSpriteId)).Length - 1);
        r.CursorShotTexture2D = Art.Texture("cursor_shot", 32, 32);

        // Every clip is 4410 samples at 44100 Hz on one channel, a tenth of a second long.
        r.SoundJump = Art.Clip("jump");
        r.SoundThrowBall = Art.Clip("throw_ball");
        r.SoundHahaha = Art.Clip("hahaha");
        r.SoundYo = Art.Clip("yo");
        r.SoundPouahaha = Art.Clip("pouahaha");
        r.SoundLove = Art.Clip("love");
        r.SoundBurp = Art.Clip("burp");
        r.SoundFart = Art.Clip("fart");
        r.SoundAPlus = Art.Clip("a_plus");
        r.SoundBlaBleuBlaBleuShort = Art.Clip("bla_bleu");
    }

    public static void Fill(ClothesManager c)
    {
        // A new list each call, with one ClothesType per EnumClothType value, UNKNOW and
        // SKIN_COLOR included unlike the slots Outfit builds; each holds six sprites named from
        // the lower-cased type, e.g. hat_0 to hat_5 for HAT.
        c.clothesTypes = new System.Collections.Generic.List<ClothesType>();
        foreach (EnumClothType type in Enum.GetValues(typeof(EnumClothType)))
        {
            c.clothesTypes.Add(new ClothesType { ClothType = type, clothes = Art.Sprites(type.ToString().ToLower(), 6) });
        }
        c.circleColorSelector = Art.Sprite("circle_color_selector");
        c.baseEmotion = Art.Sprite("emotion_base");
        c.laughEmotion = Art.Sprite("emotion_laugh");
        c.astonishedEmotion = Art.Sprite("emotion_astonished");
        c.xdEmotion = Art.Sprite("emotion_xd");
        c.angryEmotion = Art.Sprite("emotion_angry");
        c.embarassedEmotion = Art.Sprite("emotion_embarassed");
        c.loveEmotion = Art.Sprite("emotion_love");
        c.shyEmotion = Art.Sprite("emotion_shy");
        c.cuteEmotion = Art.Sprite("emotion_cute");
        c.cryEmotion = Art.Sprite("emotion_cry");
        c.sleepEmotion = Art.Sprite("emotion_sleep");
        // Eleven numbered emotion sprites, emotion_0 to emotion_10, as many as the named emotions
        // set above.
        c.spritesEmotions = Art.Sprites("emotion", 11);
    }
}
