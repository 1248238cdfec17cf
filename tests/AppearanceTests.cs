// Jobs J15, J16 and J31: effects on characters, the wardrobe and the skin, tooltips and shortcuts.
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

/// <summary>
/// Drives the running client through character effects, the wardrobe, tooltips and key shortcuts.
/// Every test begins with StartAsGuest, and frames that seem to come from the server are pushed to
/// all clients as "Name|||json" strings by the Effect and Teleport helpers.
/// </summary>
public class AppearanceTests
{
    [Fact]
    public void J15_EachEffectChangesTheNamedCharacterAndResetRestoresIt()
    {
        StartAsGuest();
        var me = CharacterContainer.Mine;
        var name = me.GetUsername();
        var body = Part(me, "Body");
        // "#F1C27D" is the skin colour the guest starts with, and the reset is later checked
        // against it.
        Assert.Equal("#F1C27D", UtilsUnity.ToHex(body.color));

        // Only the character named in To should change. The merchant reaches scale 2 while the own
        // character stays at 1.
        Effect("Marchand", ApplyEffectType.SET_SIZE, 2);
        Until(() => CharacterContainer.Find("Marchand").transform.localScale.x == 2, "the merchant grows");
        Assert.Equal(1, me.transform.localScale.x);

        Effect(name, ApplyEffectType.SET_SIZE, 2);
        Effect(name, ApplyEffectType.SET_COLOR, 0, "#FF0000");
        Effect(name, ApplyEffectType.SET_OPACITY, 0.5f);
        Effect(name, ApplyEffectType.SET_FLIP_VERTICAL);
        Effect(name, ApplyEffectType.SET_MAGIC_INSECT);
        // The account keeps one entry per effect, so five Effect calls give a count of five before
        // the combined look is checked.
        Until(() => Engine.GetAccount().Effects.Count == 5, "the five effects kept");
        // Size 2 together with the vertical flip gives a scale of (2, -2), because the flip
        // negates y. The cast to Vector2 leaves z out of the comparison.
        Assert.Equal(new Vector2(2, -2), (Vector2)me.transform.localScale);
        // The colour effect sets RGB to red and the opacity effect sets alpha, so both show on one
        // colour: (1, 0, 0, 0.5).
        Assert.Equal(new Color(1, 0, 0, 0.5f), body.color);
        // The body's own scale reads 0.3 while these effects are on and 0.5 after the reset. The
        // third argument compares to three decimal places.
        Assert.Equal(0.3f, body.transform.localScale.x, 3);
        Run(0.5f);

        // SET_RESET has to empty the effect list and undo all four kinds of change checked below:
        // scale, colour, alpha and the body's scale.
        Effect(name, ApplyEffectType.SET_RESET);
        Until(() => Engine.GetAccount().Effects.Count == 0, "the reset");
        Assert.Equal(new Vector2(1, 1), (Vector2)me.transform.localScale);
        Assert.Equal("#F1C27D", UtilsUnity.ToHex(body.color));
        Assert.Equal(1, body.color.a);
        Assert.Equal(0.5f, body.transform.localScale.x, 3);
        Until(() => StandsAt(1), "upright on the floor after the reset");

        // A flip and a flip back: it stands on the floor again and walks.
        Effect(name, ApplyEffectType.SET_FLIP_VERTICAL);
        Until(() => me.transform.localScale.y == -1, "the flip");
        Run(0.5f);
        Effect(name, ApplyEffectType.SET_FLIP_VERTICAL);
        Until(() => me.transform.localScale.y == 1, "the flip back");
        Until(() => StandsAt(1), "upright on the floor after the flip back");
        // The start x is stored so that walking counts only once the character has moved more than
        // one unit right. After a short stop it must still stand.
        float x = me.transform.position.x;
        Walk(KeyCode.RightArrow, () => me.transform.position.x > x + 1, "walking on");
        Run(0.3f);
        Assert.True(StandsAt(1));
    }

    [Fact]
    public void J15_OwnEffectsComeBackInTheNextRoomWaterWashesThemOffAndPaintColours()
    {
        // Checks that effects on the own character outlive a room change, and that the water and
        // paint bucket act through effects.
        StartAsGuest();
        Effect(Engine.GetMyPlayername(), ApplyEffectType.SET_COLOR, 0, "#FF0000");
        Effect(Engine.GetMyPlayername(), ApplyEffectType.SET_SIZE, 2);
        Until(() => BodyColour() == "#FF0000", "the own character turns red");

        Teleport("Map_1_0", 0);
        // Mine is tested before BodyColour reads it, because that helper fails while no own
        // character exists right after the teleport.
        Until(() => Engine.GetAccount().roomName == "Map_1_0" && CharacterContainer.Mine && BodyColour() == "#FF0000", "red in Map_1_0");
        Until(() => CharacterContainer.Mine.transform.localScale.x == 2, "big in Map_1_0");

        // Back in Map_0_0 beside the water (x 7..8) and walking into it: the reset comes back. It
        // stops in the water, since walking on while the reset is on its way reaches Map_1_0.
        Teleport("Map_0_0", 5);
        // Waiting for x exactly 5 gives the walk a known start, two units before the water that
        // begins at x 7.
        Until(() => Engine.GetAccount().roomName == "Map_0_0" && CharacterContainer.Mine && CharacterContainer.Mine.transform.position.x == 5, "Map_0_0");
        Assert.Equal("#FF0000", BodyColour());
        Walk(KeyCode.RightArrow, () => CharacterContainer.Mine.transform.position.x > 7, "into the water");
        // The water's reset empties the effect list, and the red set before the teleports goes
        // back to the default skin colour.
        Until(() => Engine.GetAccount().Effects.Count == 0, "the water's reset");
        Assert.Equal("#F1C27D", BodyColour());

        // The paint bucket at x -7 colours the character with its colour.
        Walk(KeyCode.LeftArrow, () => BodyColour() == "#3366FF", "the bucket's colour");
        // The bucket's colouring is kept as an effect, and the newest one in the list is of type
        // SET_COLOR.
        Assert.Equal(ApplyEffectType.SET_COLOR, Engine.GetAccount().Effects.Last().characterEffect.EffectType);
    }

    [Fact]
    public void J16_AMemberChoosesAClothAndASkinColourAndSeesOthersChange()
    {
        // Alice's owned clothes fill the wardrobe grid. The raw other client sees each skin change
        // as an STCSendSkinConfigUpdate.
        StartAsGuest();
        LoginAs("alice", "alicepw");
        using var other = OtherPlayer.Connect();
        other.JoinRoom();
        Until(() => CharacterContainer.Find(other.Username), "the other player");
        var ci = CanvasInterface.Instance;
        var wardrobe = ci.goPanelWardrobe.GetComponent<PanelWardrobe>();
        var grid = wardrobe.goGridLayout.transform;

        // The same button opens the wardrobe here and closes it at the end of the test.
        Host.Click(ci.goButtonOpenWardrobe);
        Assert.True(Shown(wardrobe));
        // Haircups: the "none" button, then the owned "0" and "1"; no admin tooltip.
        Assert.Equal(3, grid.childCount);
        Assert.False(grid.GetChild(0).GetComponent<UIButtonClothItemInventory>().ImageCloth.gameObject.activeSelf);
        Assert.Equal("", grid.GetChild(1).GetComponent<TooltipSourceHandler>().text);

        var haircup = Part(CharacterContainer.Mine, "HAIRCUP");
        Assert.Equal("haircup_1", haircup.sprite.name);
        // Child 1 is haircup 0. The sprite changes locally at once, and the other client gets
        // haircupId 0.
        Host.Click(grid.GetChild(1).gameObject);
        Assert.Equal("haircup_0", haircup.sprite.name);
        Assert.Equal(0, other.WaitFor<STCSendSkinConfigUpdate>().SkinConfig.haircupId);
        Host.Click(grid.GetChild(0).gameObject);
        Assert.Null(haircup.sprite);
        // The filter picks the update carrying -1, the "none" choice that also clears the sprite,
        // rather than any earlier update such as the one with 0.
        Assert.Equal(-1, other.WaitFor<STCSendSkinConfigUpdate>(m => m.SkinConfig.haircupId == -1).SkinConfig.haircupId);

        Host.Click(wardrobe.goButtonSkinColorCategory);
        // The skin colour category rebuilds the grid with one button per entry of
        // SKIN_COLORS_ENABLED_LIST. Child 2 gives "#EAC086".
        Until(() => grid.childCount == CommonSettings.SKIN_COLORS_ENABLED_LIST.Length, "the skin colours");
        Host.Click(grid.GetChild(2).gameObject);
        Assert.Equal("#EAC086", UtilsUnity.ToHex(Part(CharacterContainer.Mine, "Head").color));
        Assert.Equal("#EAC086", other.WaitFor<STCSendSkinConfigUpdate>(m => m.SkinConfig.skinColor != "#F1C27D").SkinConfig.skinColor);

        other.Send(new CTSSendSkinConfigUpdate { Playername = other.Username, SkinConfig = new SkSkinConfig { tshirtId = 3, skinColor = "#5C3A1E" } });
        var shirt = Part(CharacterContainer.Find(other.Username), "TSHIRT");
        // The other's update names tshirtId 3, so its sprite becomes "tshirt_3". The sprite is
        // tested first because it may be null until the update arrives.
        Until(() => shirt.sprite && shirt.sprite.name == "tshirt_3", "the other's new tshirt");

        Host.Click(ci.goButtonOpenWardrobe);
        Assert.False(Shown(wardrobe));
    }

    [Fact]
    public void J16_AnAdminSeesTheClothIdInTheTooltip()
    {
        StartAsGuest();
        LoginAs("admin", "adminpw");
        var ci = CanvasInterface.Instance;
        Host.Click(ci.goButtonOpenWardrobe);
        // Child 2 follows the "none" button and cloth 0, so it is cloth 1. That is why the tooltip
        // reads "Cloth ID: 1".
        var cloth = ci.goPanelWardrobe.GetComponent<PanelWardrobe>().goGridLayout.transform.GetChild(2).gameObject;

        Host.PointerEnter(cloth);
        // The admin tooltip joins the cloth id with the chest level that
        // CommonSettings.getLevelForChestCloth gives for a HAIRCUP of id 1.
        Assert.Equal("Cloth ID: 1\nRequired Level for Chest: " + CommonSettings.getLevelForChestCloth(EnumClothType.HAIRCUP, 1),
            Text(PanelTooltip.Instance.goText));
    }

    [Fact]
    public void J31_TheTooltipFollowsThePointerAndKeysClickTheirButtons()
    {
        StartAsGuest();
        var ci = CanvasInterface.Instance;
        Host.SetMousePosition(new Vector3(300, 300));
        Host.PointerEnter(ci.goButtonOpenWardrobe);
        Assert.True(Shown(PanelTooltip.Instance));
        Assert.Equal("Wardrobe", Text(PanelTooltip.Instance.goText));
        // The position is checked only after a frame. With the pointer at (300, 300), the tooltip
        // sits at (400, 210), offset by +100 in x and -90 in y.
        Host.Frame();
        Assert.Equal(new Vector3(400, 210), PanelTooltip.Instance.transform.position);
        Host.PointerExit(ci.goButtonOpenWardrobe);
        Assert.False(Shown(PanelTooltip.Instance));

        // C is the wardrobe's key; a guest gets the login panel instead.
        Press(KeyCode.C);
        Assert.True(Shown(ci.panelLogin));
        Assert.False(Shown(ci.goPanelWardrobe.GetComponent<PanelWardrobe>()));

        // R recharges once the button shows (energy at 40 % or less, 10 techtron).
        Engine.Main.AddMyEnergyFullFlow(-100);
        Assert.True(ci.goButtonRechargeEnergyTechtron.activeSelf);
        Press(KeyCode.R);
        Until(() => Engine.GetAccount().techtron == 0, "the techtron spent");
        Assert.True(Engine.GetAccount().Energy >= 100);
    }

    /// <summary>
    /// Searches the character's SpriteRenderers by object name. Unity's GetComponentsInChildren
    /// skips inactive children by default, and First throws when none matches, which fails the
    /// test.
    /// </summary>
    static SpriteRenderer Part(CharacterContainer character, string name)
    {
        return character.GetComponentsInChildren<SpriteRenderer>().First(r => r.name == name);
    }

    static string BodyColour()
    {
        return UtilsUnity.ToHex(Part(CharacterContainer.Mine, "Body").color);
    }

    /// <summary>
    /// Builds the effect as the server would send it. value goes to floatValue (size, opacity) and
    /// text to stringValue (colour hex).
    /// </summary>
    static void Effect(string to, ApplyEffectType type, float value = 0, string text = null)
    {
        var effect = new STCApplyEffect { To = to, characterEffect = new CharacterEffect { EffectType = type, floatValue = value, stringValue = text } };
        GameServer.SendRawToAll("STCApplyEffect|||" + JsonConvert.SerializeObject(effect));
    }

    static void Teleport(string map, float x)
    {
        // Y is fixed at 1, so only the map and x vary between teleports.
        GameServer.SendRawToAll("STCTeleportMapCommand|||" + JsonConvert.SerializeObject(new STCTeleportMapCommand { Map = map, X = x, Y = 1 }));
    }

    static void Walk(KeyCode key, System.Func<bool> until, string what)
    {
        // The key stays held while Until runs the game, so the character keeps walking until the
        // condition holds. Only then is the key released.
        Host.SetKey(key, true);
        Until(until, what);
        Host.SetKey(key, false);
    }

    static void Press(KeyCode key)
    {
        // The key is held for one frame and released for the next, so the game sees a single press
        // and then the release.
        Host.SetKey(key, true);
        Host.Frame();
        Host.SetKey(key, false);
        Host.Frame();
    }
}
