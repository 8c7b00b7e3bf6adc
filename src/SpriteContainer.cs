using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites of the atlases under one resource folder, each atlas loaded once on first use and kept
/// until Dispose, as SceneLogic keeps those of the UI folder.
/// </summary>
public class SpriteContainer : IDisposable
{
    private readonly string _path;
    private readonly Dictionary<string, Sprite[]> _atlases = new Dictionary<string, Sprite[]>();

    public SpriteContainer(string path)
    {
        _path = path;
    }

    public Sprite GetSprite(SpriteName name)
    {
        Sprite[] sprites;
        if (!_atlases.TryGetValue(name.m_AtlasName, out sprites))
        {
            sprites = Singleton<ObjectFactory>.Instance.LoadAtlas(_path + "/" + name.m_AtlasName);
            _atlases.Add(name.m_AtlasName, sprites);
        }
        return GameExtendsMethod.GetSprite(sprites, name.m_AtlasName, name.m_SpriteName);
    }

    public void Dispose()
    {
        _atlases.Clear();
    }
}
