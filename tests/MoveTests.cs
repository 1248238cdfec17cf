// Jobs J11-J14: the own character, other players, maps, camera and zoom.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

public class MoveTests
{
    /// <summary>
    /// Read anew on each use, because after a map change J13 waits for the character to exist
    /// again.
    /// </summary>
    static CharacterContainer Me => CharacterContainer.Mine;

    static void Hold(KeyCode key, float gameSeconds)
    {
        Host.SetKey(key, true);
        // Run counts game time, so the key is held for that many game seconds and not real
        // seconds.
        Run(gameSeconds);
        Host.SetKey(key, false);
    }

    /// <summary>Runs frames until the other player receives a matching T.</summary>
    static void Receives<T>(OtherPlayer other, Func<T, bool> match, string what)
    {
        // Polls with a 0 ms timeout so that frames keep running between checks; a match is taken
        // from the other client's queue, while frames that do not match stay in it.
        Until(() => other.Receives(match, 0), what);
    }

    [Fact]
    public void J11_TheArrowsWalkAndJumpTheOwnCharacterAndItsPositionsAreSent()
    {
        StartAsGuest();
        using var other = OtherPlayer.Connect();
        other.JoinRoom();
        // The other client has joined and the guest stands on the floor at y 1 before any input is
        // given.
        Until(() => StandsAt(1), "the guest stands on the floor");

        // Holding right for 0.4 s must carry the character past x 1, facing right.
        Hold(KeyCode.RightArrow, 0.4f);
        Assert.True(Me.transform.position.x > 1);
        Assert.True(Me.GetComponent<PlatformerCharacter2DCustom>().IsFacingRight);
        Receives<STCUpdatePosition>(other, m => m.Username == Engine.GetMyPlayername() && m.X > 0.5f, "the position");
        // Walking sends both a single position update and a sequence, and each must reach the
        // other client with x beyond 0.5.
        Receives<STCSendSequencePositions>(other, m => m.Username == Engine.GetMyPlayername() && m.Sequence.Last().X > 0.5f, "the sequence");

        var gain = CommonSettings.AMOUNT_ENERGY_GAIN_PER_LOOP;
        // Regen is set to zero so that only jumps change energy; the finally block restores it
        // even when an assertion fails, since the setting is static and later tests use it.
        CommonSettings.AMOUNT_ENERGY_GAIN_PER_LOOP = 0;
        try
        {
            // Up held in the air up to the top of a jump costs no more energy.
            Engine.GetAccount().Energy = 50;
            Host.SetKey(KeyCode.UpArrow, true);
            Until(() => Engine.GetAccount().Energy < 50, "the first jump's energy");
            Until(() => Me.GetComponent<Rigidbody2D>().velocity.y < 0, "the top of the jump");
            Host.SetKey(KeyCode.UpArrow, false);
            // Holding Up through the whole rise costs one jump, taking energy from 50 to 49.
            Assert.Equal(49, Engine.GetAccount().Energy);

            // Under the platform: the jump goes up through it and lands on its top (y 2.5).
            Me.transform.position = new Vector3(-8.5f, 1, Me.transform.position.z);
            Until(() => StandsAt(1), "back on the floor");
            Engine.GetAccount().Energy = 50;
            Host.SetKey(KeyCode.UpArrow, true);
            Until(() => Engine.GetAccount().Energy < 50, "the jump's energy");
            Host.SetKey(KeyCode.UpArrow, false);
            Assert.Equal(49, Engine.GetAccount().Energy);
            Until(() => Me.transform.position.y > 3.5f, "the jump through the platform");
            Until(() => StandsAt(3), "landing on the platform");

            // Down drops through the platform to the floor.
            Hold(KeyCode.DownArrow, 0.3f);
            Until(() => StandsAt(1), "the drop through the platform");

            // At 0.5, energy is below the cost of 1 jump, so holding Up for 0.6 s must neither
            // lift the character nor change its energy.
            Engine.GetAccount().Energy = 0.5f;
            Hold(KeyCode.UpArrow, 0.6f);
            Assert.True(StandsAt(1));
            Assert.Equal(0.5f, Engine.GetAccount().Energy);
        }
        finally
        {
            CommonSettings.AMOUNT_ENERGY_GAIN_PER_LOOP = gain;
        }

        // The on-screen right button walks while the pointer is held on it, not while it only hovers.
        var right = CanvasInterface.Instance.buttonMoveRight;
        float x = Me.transform.position.x;
        Host.PointerEnter(right);
        Run(0.3f);
        Host.PointerExit(right);
        // Hovering over the button without a press leaves x exactly where it was.
        Assert.Equal(x, Me.transform.position.x);
        // With the mouse button held while the pointer enters, the same button does walk right.
        Host.SetMouseButton(0, true);
        Host.PointerEnter(right);
        Run(0.3f);
        Host.PointerExit(right);
        Host.SetMouseButton(0, false);
        Assert.True(Me.transform.position.x > x);

        // Typing in the chat field freezes the character.
        Host.Click(CanvasInterface.Instance.goInputMessage);
        x = Me.transform.position.x;
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.Equal(x, Me.transform.position.x);
    }

    [Fact]
    public void J12_AnotherPlayerJoinsMovesAndLeaves()
    {
        StartAsGuest();
        using var other = OtherPlayer.Connect();
        // The other player starts at (2, 1), and its character must appear exactly there.
        other.JoinRoom("Map_0_0", 2, 1);
        var list = PanelPlayersList.Instance.goPlayersListText.GetComponent<Text>();
        Until(() => CharacterContainer.Find(other.Username) && list.text.Contains(other.Username), "the other player in the room and the list");
        var them = CharacterContainer.Find(other.Username);
        Assert.Equal(new Vector2(2, 1), (Vector2)them.transform.position);

        // A single position update glides there at its speed times the walk speed (the legacy
        // path: 2 units a second here), not within a sequence step.
        other.Send(new CTSUpdatePosition { Username = other.Username, X = 5, Y = 1, Speed = 0.2f, Ground = true, isRight = false });
        Until(() => them.transform.position.x > 2.05f, "the update's move");
        Run(0.2f);
        // At 2 units a second the glide covers about 0.4 units in the further 0.2 s, so x lies
        // between 2.2 and 4 and is still well short of 5.
        Assert.InRange(them.transform.position.x, 2.2f, 4);
        Until(() => Math.Abs(them.transform.position.x - 5) < 0.15f, "the update's destination");
        // isRight false leaves the other character facing left once it arrives.
        Assert.False(them.GetComponent<PlatformerCharacter2DCustom>().IsFacingRight);

        other.Send(new CTSSendSequencePositions
        {
            Username = other.Username,
            Sequence = new[]
            {
                new SequencePosition { X = 6, Y = 1, millisecondsPassedSincePreviousSequence = 100, Ground = true, Speed = 1, isRight = true },
                new SequencePosition { X = 7, Y = 2, millisecondsPassedSincePreviousSequence = 100, Ground = false, Speed = 1, isRight = true },
            }
        });
        // Two 100 ms steps are replayed, ending at (7, 2) and facing right.
        Until(() => Vector2.Distance(them.transform.position, new Vector2(7, 2)) < 0.1f, "the sequence's replay");
        Assert.True(them.GetComponent<PlatformerCharacter2DCustom>().IsFacingRight);

        other.Close();
        // Closing the socket removes the character and its list entry, while the own name stays in
        // the list.
        Until(() => !them && !list.text.Contains(other.Username), "the other player removed from the room and the list");
        Assert.Contains(Engine.GetMyPlayername(), list.text);
    }

    [Fact]
    public void J13_WalkingPastAnEdgeChangesMapTheWorldMapMarksItAndTeleportsMove()
    {
        StartAsGuest();
        using var other = OtherPlayer.Connect();
        // The other client waits in Map_1_0 so that it receives the guest's join there.
        other.JoinRoom("Map_1_0", -5, 1);

        Me.transform.position = new Vector3(9, 1, Me.transform.position.z);
        Host.SetKey(KeyCode.RightArrow, true);
        Until(() => Engine.GetAccount().roomName == "Map_1_0" && Me, "Map_1_0 past the right edge");
        Host.SetKey(KeyCode.RightArrow, false);
        // Crossing the right edge puts the character at the left side of the new map.
        Assert.True(Me.transform.position.x < -8);
        Receives<STCJoinRoom>(other, m => m.Username == Engine.GetMyPlayername() && m.RoomName == "Map_1_0", "CTSJoinRoom for Map_1_0");

        // No map right of Map_2_0: the character stays at the edge.
        GameServer.SendRawToAll("STCTeleportMapCommand|||{\"Map\":\"Map_2_0\",\"X\":8,\"Y\":1}");
        Until(() => Engine.GetAccount().roomName == "Map_2_0" && Me, "the teleport to Map_2_0");
        // Teleported to x 8, compared to 1 decimal place.
        Assert.Equal(8, Me.transform.position.x, 1);
        Hold(KeyCode.RightArrow, 1);
        Assert.Equal("Map_2_0", Engine.GetAccount().roomName);
        // Holding right for 1 s at the last column keeps the room unchanged, and x stops between 9
        // and half the map width.
        Assert.InRange(Me.transform.position.x, 9, CommonSettings.MAP_X_SIZE_FLOAT / 2);

        Host.Click(CanvasInterface.Instance.goButtonOpenWorldMap);
        Run(0.2f);
        var cells = PanelWorldMap.Instance.goGridLayout.GetComponentsInChildren<UICellMap>(true);
        // The world map has 20 cells, only one of which shows the player indicator.
        Assert.Equal(20, cells.Length);
        var mine = Assert.Single(cells, c => c.goPlayerMapIndicator.activeSelf);
        Assert.Equal("[2, 0]", mine.goTextCoordinates.GetComponent<Text>().text);
        var left = cells.Single(c => c.goTextCoordinates.GetComponent<Text>().text == "[1, 0]");
        // The other player counts as 1 in [1, 0], while the counter of the empty cell [2, 3] is
        // hidden.
        Assert.Equal("1", left.goTextCounter.GetComponent<Text>().text);
        Assert.False(cells.Single(c => c.goTextCoordinates.GetComponent<Text>().text == "[2, 3]").goTextCounter.activeSelf);
    }

    [Fact]
    public void J14_TheCameraFollowsInsideTheMapAndTheWheelZoomStaysInItsLimits()
    {
        StartAsGuest();
        var camera = Camera.main;
        Until(() => Math.Abs(camera.transform.position.y - Me.transform.position.y) < 0.05f, "the camera over the character");
        Assert.Equal(Me.transform.position.x, camera.transform.position.x, 2);
        // The camera follows the character in x and y, while its z stays at -10.
        Assert.Equal(-10, camera.transform.position.z);

        var pixelPerfect = camera.GetComponent<PixelPerfectCamera>();
        Host.SetScroll(1);
        Until(() => pixelPerfect.assetsPixelsPerUnit == Engine.Main.MAX_ZOOM_PIXELS_PER_UNIT, "the zoom in");
        Host.SetScroll(1);
        Run(0.3f);
        // A second scroll at maximum zoom leaves the pixels per unit unchanged.
        Assert.Equal(Engine.Main.MAX_ZOOM_PIXELS_PER_UNIT, pixelPerfect.assetsPixelsPerUnit);

        // Near the right edge the camera stops where its view reaches the map's limit.
        Me.transform.position = new Vector3(9, 1, Me.transform.position.z);
        // The camera's largest x is half the map width minus half the view width, where half the
        // view width is orthographicSize times the screen's aspect ratio.
        float maxX = CommonSettings.MAP_X_SIZE_FLOAT / 2 - camera.orthographicSize * Screen.width / Screen.height;
        Until(() => Math.Abs(camera.transform.position.x - maxX) < 0.01f, "the camera at the map's right bound");

        Host.SetScroll(-1);
        Until(() => pixelPerfect.assetsPixelsPerUnit == 100, "the zoom out to the 1280 px minimum");
        Host.SetScroll(-1);
        Run(0.3f);
        // A further scroll out stays at the minimum of 100 pixels per unit.
        Assert.Equal(100, pixelPerfect.assetsPixelsPerUnit);

        // A narrower window keeps the zoom: the camera is sized anew, the UI scale drops to 1.
        Host.SetScreen(1000, 700);
        Run(0.3f);
        // 700 px high at 100 pixels per unit gives a half height of 700 / (2 × 100) = 3.5 units.
        Assert.Equal(3.5f, camera.orthographicSize, 3);
        Assert.Equal(1, CanvasInterface.Instance.GetComponent<CanvasScaler>().scaleFactor);
        // Wider than the map at its zoom (150 there): the camera stays centred.
        Host.SetScreen(3840, 2160);
        // On a 3840 × 2160 screen the zoom becomes 150 and the camera stays at x 0.
        Until(() => pixelPerfect.assetsPixelsPerUnit == 150 && camera.transform.position.x == 0, "the camera centred on a wide screen");
    }
}
