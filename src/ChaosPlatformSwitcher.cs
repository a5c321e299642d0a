/*
 * Gives a platform one randomly chosen look. It picks an index, activates only the matching child
 * object, and points the inherited sprite fields at that variant's renderers before the base
 * Platform setup runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChaosPlatformSwitcher : Platform
{
    [SerializeField] private List<GameObject> platformTypeGOs;
    [SerializeField] private List<SpriteRenderer> platformTypeGOsBackgrounds;
    [SerializeField] private List<SpriteRenderer> platformTypeGOsSprites;

    private void Awake()
    {
        // The three lists are parallel by index, so they need matching lengths.
        var randomIndex = Random.Range(0, platformTypeGOs.Count);
        mainSprite = platformTypeGOsSprites[randomIndex];
        backgrSprite = platformTypeGOsBackgrounds[randomIndex];
        if (untouchedPlatformGO == null)
            untouchedPlatformGO = GameObject.Find("Untouched");
        for (int i = 0; i < platformTypeGOs.Count; i++)
        {
			platformTypeGOs[i].SetActive(i == randomIndex);
        }
        if(defaultBackgrColor == Color.clear)
        {
            defaultBackgrColor = new Color(backgrSprite.color.r, backgrSprite.color.g, backgrSprite.color.b, backgrSprite.color.a);
        }
		// Base setup runs last so that it reads the chosen variant's sprites.
		base.Awake();
    }
}
