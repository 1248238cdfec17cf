// The scenes of the build, in build order, and the small ones: the atmosphere layer, #Reload,
// #KickScene and #OldVersion.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class GameScenes
{
    /// <summary>Builds the prefabs and registers every scene; #Main is build index 0.</summary>
    public static void Register()
    {
        Prefabs.BuildAll();
        // The layer collision matrix of the project's physics settings.
        Physics2D.IgnoreLayerCollision(Prefabs.LayerPassThrough, Prefabs.LayerPlatform);
        Physics2D.IgnoreLayerCollision(Prefabs.LayerGift, Prefabs.LayerCharacter);
        Host.RegisterScene("#Main", MainScene.Build);
        Host.RegisterScene("#InterfaceComputer", InterfaceScene.Build);
        Host.RegisterScene("#AtmosphereMapLayer", BuildAtmosphere);
        foreach (var tile in MapScenes.Tiles)
        {
            Host.RegisterScene(tile, () => MapScenes.Build(tile));
        }
        Host.RegisterScene("#Reload", () => Make.Go("ReloadScene", null, typeof(ReloadScene)));
        Host.RegisterScene("#KickScene", BuildKick);
        Host.RegisterScene("#OldVersion", () =>
            Make.Txt("Text", Make.Ui("Canvas", null, typeof(Canvas)), "This version of the game is too old: please update it."));
    }

    /// <summary>The atmosphere box, one layer per atmosphere mode.</summary>
    static void BuildAtmosphere()
    {
        var box = Make.Go("AtmosphereBox", null, typeof(AtmosphereBox));
        foreach (EnumAtmosphere mode in Enum.GetValues(typeof(EnumAtmosphere)))
        {
            Make.Go(mode.ToString(), box, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art.Sprite("atmosphere_" + mode);
        }
    }

    static void BuildKick()
    {
        Make.Go("KickScene", null, typeof(KickScene));
        var canvas = Make.Ui("Canvas", null, typeof(Canvas));
        var panel = Make.Ui("PanelKickMessage", canvas).AddComponent<PanelKickMessage>();
        panel.goKickMessage = Make.Ui("KickMessage", panel.gameObject);
        Make.Txt("Text", panel.goKickMessage);
        panel.goReloadGameButton = Make.Btn("ButtonReload", panel.gameObject);
    }
}
