// The game's art is not here: blank placeholder sprites, textures and sound clips stand where the
// managers and prefabs hold art.
using System.Collections.Generic;
using UnityEngine;

public static class Art
{
    public static Sprite Blank
    {
        get { return Sprite("blank"); }
    }

    public static Sprite Sprite(string name)
    {
        var sprite = UnityEngine.Sprite.Create(Texture(name, 32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static List<Sprite> Sprites(string name, int count)
    {
        var sprites = new List<Sprite>();
        for (int i = 0; i < count; i++)
        {
            sprites.Add(Sprite(name + "_" + i));
        }
        return sprites;
    }

    public static Texture2D Texture(string name, int width, int height)
    {
        var texture = new Texture2D(width, height);
        texture.name = name;
        return texture;
    }

    public static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }
}
