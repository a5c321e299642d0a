/*
 * Assigns one sprite from the list to the renderer and copies it to the mask. The mask is the
 * serialized one or, failing that, a SpriteMask on the renderer's object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomSpriteSelector : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField] private List<Sprite> sprites;
    [SerializeField] private SpriteRenderer sprite;
    [SerializeField] private SpriteMask mask;

    #endregion

    #region Static Fields

    /// <summary>
    /// Starts at 7 and rises by 2 in each Awake, so instances seed with 9, 11, 13 and so on in load
    /// order, which makes the choices repeatable between runs.
    /// </summary>
    private static int seed = 7;

    #endregion

    #region Monobehaviour

    private void Awake()
    {
        seed += 2;
        if (mask == null)
        {
            mask = sprite.GetComponent<SpriteMask>();
        }

        StartCoroutine(ChangeSpriteToRandom());
    }

    #endregion

    #region Methods

    private IEnumerator ChangeSpriteToRandom()
    {
        // InitState reseeds UnityEngine.Random globally, so other code drawing random numbers
        // afterwards continues from this seed.
        Random.InitState(seed);
        // The list needs at least one sprite; Range with an exclusive upper bound returns an index
        // from 0 to Count - 1.
        int index = Random.Range(0, sprites.Count);
        sprite.sprite = sprites[index];

        if (mask != null)
        {
            mask.sprite = sprite.sprite;
        }

        yield return null;
    }

    #endregion
}
