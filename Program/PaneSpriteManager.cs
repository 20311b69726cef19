using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites of one panel's default items, named by their number (1 to count), in the name order
/// an asset folder lists them ("1", "10", "11", "2", ...).
/// </summary>
public class PaneSpriteManager
{
    public List<Sprite> sprites = new List<Sprite>();

    public PaneSpriteManager(int count)
    {
        List<string> names = new List<string>();
        for (int number = 1; number <= count; number++)
        {
            names.Add(number.ToString());
        }
        names.Sort(string.CompareOrdinal);
        foreach (string spriteName in names)
        {
            sprites.Add(ApplicationSpriteManager.CreatePlaceholder(spriteName));
        }
    }
}
