using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds sprites by atlas and sprite name: the atlas is a folder under Resources and the sprite is
/// loaded from "atlas/sprite" once, then kept.
/// </summary>
public sealed class SpriteAtlasResourceDatabase : SimpleSingleton<SpriteAtlasResourceDatabase>
{
    private Dictionary<string, Sprite> loadedSprites;

    /// <summary>
    /// A missing sprite is whatever Resources gives for it (null or a blank placeholder).
    /// </summary>
    public Sprite GetSpriteFromAtlas(string atlas, string sprite)
    {
        string path = atlas + "/" + sprite;

        Sprite loadedSprite;
        if (!loadedSprites.TryGetValue(path, out loadedSprite) || loadedSprite == null)
        {
            loadedSprite = Resources.Load<Sprite>(path);
            loadedSprites[path] = loadedSprite;
        }

        return loadedSprite;
    }

    protected override void Awake()
    {
        loadedSprites = new Dictionary<string, Sprite>();
    }

    protected override void OnDestroy()
    {
        loadedSprites.Clear();
    }
}
