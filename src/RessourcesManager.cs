/*
 * Scene component holding the prefabs, sprites, audio clips and volumes that other code needs.
 * Awake stores it in the static Main, and PetContainer, InventoryItemsManager and others reach the
 * assets through it. Main must therefore be set before any of them reads it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RessourcesManager : MonoBehaviour
{
    public static RessourcesManager Main;

    public GameObject CharacterContainerPrefab;
    public GameObject PetContainerPrefab;
    /// <summary>
    /// PetContainer instantiates this for each pet attack and sets the pet id that owns it.
    /// </summary>
    public GameObject MagicBallPrefab;
    public GameObject BombPrefab;
    public GameObject BubblePrefab;
    public GameObject GiftInteractiveMapItemPrefab;

    public GameObject UIButtonAdaptableSize;
    public GameObject UIButtonClothItemInventory;
    public GameObject UIButtonItemPanelSmileys;
    public GameObject UICanvasGainItem;
    /// <summary>
    /// PetContainer.DisplayDamage instantiates this and expects a UICanvasHPDamage component among
    /// its children.
    /// </summary>
    public GameObject UICanvasHPDamage;
    public GameObject UICellWorldMap;
    public GameObject UICharacterEmoji;
    public GameObject UICharacterPlayername;
    public GameObject UIInventoryItem;
    public GameObject UIItemPanelQuests;
    public GameObject UIMapElementActionButton;
    public GameObject UIStackPlantSeed;

    public Sprite SPRITE_BUY;
    public Sprite SPRITE_COINS;
    public Sprite SPRITE_MAKE_ACTION_HAND_CIRCLED;
    public Sprite SpriteMoney;
    public Sprite SpriteTechtron;
    public List<Sprite> spritesEmojis;
    /// <summary>
    /// InventoryItemsManager indexes this list by resource sprite id and accepts only ids from 0 to
    /// Count - 1, so the list order decides which sprite each EnumRessourcesSpriteId value gets.
    /// </summary>
    public List<Sprite> spritesRessources;
    public Texture2D CursorShotTexture2D;

    public float VolumeEffect = 1f;
    public float VolumeTchat = 1f;
    public AudioClip SoundJump;
    public AudioClip SoundThrowBall;
    public AudioClip SoundHahaha;
    public AudioClip SoundYo;
    public AudioClip SoundPouahaha;
    public AudioClip SoundLove;
    public AudioClip SoundBurp;
    public AudioClip SoundFart;
    public AudioClip SoundAPlus;
    public AudioClip SoundBlaBleuBlaBleuShort;

    void Awake()
    {
        Main = this;
    }
}
