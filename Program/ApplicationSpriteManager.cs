using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the app's sprites by name. The art is not part of the project, so each sprite is a blank
/// placeholder of that name.
/// </summary>
public class ApplicationSpriteManager
{
    private static ApplicationSpriteManager instance;

    //the default pictures and sounds
    public PaneSpriteManager DisplayPaneSpriteManager = new PaneSpriteManager(12);
    public PaneSpriteManager AudioPaneSpriteManager = new PaneSpriteManager(12);

    private Dictionary<string, Sprite> loadedSprites = new Dictionary<string, Sprite>();

    public static ApplicationSpriteManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ApplicationSpriteManager();
            }
            return instance;
        }
    }

    public Sprite Load(string spriteName)
    {
        Sprite sprite;
        if (!loadedSprites.TryGetValue(spriteName, out sprite))
        {
            sprite = CreatePlaceholder(spriteName);
            loadedSprites.Add(spriteName, sprite);
        }
        return sprite;
    }

    public static Sprite CreatePlaceholder(string spriteName)
    {
        Texture2D texture = new Texture2D(1, 1);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = spriteName;
        return sprite;
    }
}
