// F. Combat: throwing balls (J23), wild pets, their balls and the hits (J24).
using System.Linq;
using UnityEngine;
using Xunit;
using static GameFixture;

public class CombatTests
{
    /// <summary>
    /// Filters every MagicBall in the scene by OwnerPlayername and returns a new array on each
    /// call, so callers query again after frames run, and a destroyed ball no longer appears in the
    /// result.
    /// </summary>
    static MagicBall[] Balls(string owner)
    {
        return Object.FindObjectsOfType<MagicBall>().Where(b => b.OwnerPlayername == owner).ToArray();
    }

    /// <summary>Sets the value to 50 and waits for the regen tick (every 2 or 3 s), so none lands in the next second.</summary>
    static float SyncWithRegen(System.Func<float> get, System.Action<float> set)
    {
        set(50);
        // Waiting from 50 until the value reads 55 means that exactly one regen tick of 5 has just
        // landed; the 5 s limit covers the 2 or 3 s interval.
        Until(() => get() == 55, "a regen tick", 5);
        // Returns the constant rather than calling get() again, so later expected values are
        // worked out from the value right after the tick, for example 55 minus the throw cost.
        return 55;
    }

    static string Me()
    {
        // The own name as the engine reports it, used to tell my balls and my server messages
        // apart from the other player's.
        return Engine.GetMyPlayername();
    }

    [Fact]
    public void J23_MouseReleaseThrowsABallAndOthersBallsShow()
    {
        StartAsGuest();
        // The other client must be in the same room and its character must be present locally
        // before anything is thrown, so that both directions of the ball messages can be checked.
        using var other = OtherPlayer.Connect();
        other.JoinRoom();
        Until(() => CharacterContainer.Find(other.Username), "the other player appears");

        Host.Click(CanvasInterface.Instance.goThrowBallButton);
        // Clicking the throw button turns on cursor hit mode, and the mouse release below throws
        // only in that mode.
        Assert.True(Engine.Main.isCursorHitEnabled);
        float energy = SyncWithRegen(() => Engine.GetAccount().Energy, v => Engine.GetAccount().Energy = v);
        // The mouse sits at x 1000 of the 1280 x 720 screen that Start sets, and the message
        // checked below must carry IsRightDirection.
        Host.SetMousePosition(new Vector3(1000, 360));
        // Pressed in one frame and released in the next, because the throw happens on the release.
        Host.SetMouseButton(0, true);
        Host.Frame();
        Host.SetMouseButton(0, false);
        Host.Frame();
        // Starting from the synced 55, energy must fall by the throw cost exactly once.
        Assert.Equal(energy - CommonSettings.AMOUNT_ENERGY_THROW_BALL, Engine.GetAccount().Energy);

        // Space right after the throw is refused by the 200 ms interval.
        Host.SetKey(KeyCode.Space, true);
        Host.Frame();
        Host.SetKey(KeyCode.Space, false);
        // Unchanged energy shows that the Space press threw nothing.
        Assert.Equal(energy - CommonSettings.AMOUNT_ENERGY_THROW_BALL, Engine.GetAccount().Energy);

        var thrown = other.WaitFor<STCThrowBall>(m => m.Username == Me());
        Assert.True(thrown.IsRightDirection);
        // A second STCThrowBall within 500 ms would mean that the Space press was sent to the
        // server even though it was refused locally.
        Assert.False(other.Receives<STCThrowBall>(null, 500));
        Until(() => Balls(Me()).Length == 1, "my ball appears");
        var ball = Balls(Me())[0];
        float x = ball.transform.position.x;
        Run(0.3f);
        Assert.True(ball.transform.position.x > x + 1, "my ball flies to the right");
        // Unity's overloaded bool conversion makes !ball true once the ball object has been
        // destroyed, which must happen within 5 s.
        Until(() => !ball, "my ball disappears after its flight", 5);

        // The other client throws leftwards (DirectionX -1), so its ball must move towards smaller
        // x.
        other.Send(new CTSThrowBall { X = 0, Y = 1, IsRightDirection = false, DirectionX = -1, DirectionY = 0 });
        Until(() => Balls(other.Username).Length == 1, "the other player's ball appears");
        x = Balls(other.Username)[0].transform.position.x;
        Run(0.3f);
        Assert.True(Balls(other.Username)[0].transform.position.x < x - 1, "their ball flies to the left");
    }

    [Fact]
    public void J24_WildPetsWanderGetHitThrowAndDisappear()
    {
        // Pet 1 wanders around x 0, so the merchant (x 4) and the professor (x -4) never stand
        // between it and me and take its balls.
        Start(world: w =>
        {
            w.Room("Map_0_0").pets[0].InitialX = 0;
            w.Room("Map_0_0").pets.Add(new STCSendInfoRoom_WildPets
            {
                RoomName = "Map_0_0", IdDb = 2, Race = "cat", SkinSettings = "{}", Seed = 2,
                CreatedAt = System.DateTime.UtcNow, InitialX = -6, InitialY = 1, XP = 250, HP = 140,
            });
        });
        // Both pets are looked up by their database id, 1 for the room's existing pet and 2 for
        // the cat added above.
        Until(() => CharacterContainer.Mine && PetContainer.Find(1) && PetContainer.Find(2), "the room's wild pets appear");
        var pet = PetContainer.Find(1);
        Assert.Equal(1, pet.Level);
        Assert.Equal(100, pet.CurrentLife);
        Assert.Equal(3, PetContainer.Find(2).Level);
        // The second pet's XP of 250 must show as level 3, and its HP of 140 as its maximum life.
        Assert.Equal(140, PetContainer.Find(2).MaxLife);
        float x = pet.transform.position.x;
        Until(() => pet.transform.position.x != x, "the pet wanders", 8);
        // Even after wandering, the pet stays within 3 units of its InitialX of 0.
        Assert.InRange(pet.transform.position.x, -3, 3);

        // Raw frames use the "TypeName|||json" form; only pet 2 is removed, and pet 1 must remain.
        GameServer.SendRawToAll("STCWildPetForceDisappears|||{\"ServerDBPetId\":2}");
        Until(() => !PetContainer.Find(2), "the second pet disappears");
        Assert.True(PetContainer.Find(1));

        // HPLeft sets the pet's life to 90, and HPDamage 10 shows as the floating "-10" text.
        GameServer.SendRawToAll("STCSendPetGotHit|||{\"DbID\":1,\"HPLeft\":90,\"HPDamage\":10,\"CurrentPlayernamePetTarget\":\"" + Me() + "\"}");
        Until(() => pet.CurrentLife == 90, "the pet's life goes down");
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "-10");

        // HP is synced to 55 just after a regen tick, so the next second holds only the pet's hit.
        float hp = SyncWithRegen(() => Engine.GetAccount().HP, v => Engine.GetAccount().HP = v);
        GameServer.SendRawToAll("STCPetAttackAction|||{\"PetDbId\":1}");
        Until(() => Engine.GetAccount().HP == hp - 10, "the pet's ball hurts me");
        Run(0.5f);
        // Half a second later HP is still 45, which shows that the ball hit once and then
        // vanished, as the empty ball list below confirms.
        Assert.Equal(hp - 10, Engine.GetAccount().HP);
        Assert.Empty(Object.FindObjectsOfType<MagicBall>());

        // With HP at 1, the next hit of 10 leaves none, which sends the character to heaven; after
        // 2 more seconds it must still be there.
        Engine.GetAccount().HP = 1;
        GameServer.SendRawToAll("STCPetAttackAction|||{\"PetDbId\":1}");
        Until(() => Engine.GetAccount().roomName == Engine.HEAVEN_MAP_NAME, "HP 0 takes me to heaven");
        Run(2);
        Assert.Equal(Engine.HEAVEN_MAP_NAME, Engine.GetAccount().roomName);
    }
}
