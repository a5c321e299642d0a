/*
 * Limits how often a set of tutorial objects on the lose panel is shown. A saved counter is loaded
 * in Awake, each enable adds one, and each disable saves it. Once the counter reaches three, Awake
 * hides the objects and removes this component.
 */
using BayatGames.SaveGameFree;
using BayatGames.SaveGameFree.Encoders;
using BayatGames.SaveGameFree.Serializers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoseMenuTextTutorialUI : MonoBehaviour {
    private int maxShowCount = 3;
    private int showCount = 0;

    [SerializeField] private List<RectTransform> objectsToDisable;
    private void Awake()
    {
        if (!(SaveGame.Serializer is SaveGameBinarySerializer))
            SaveGame.Serializer = new SaveGameBinarySerializer();

        // With nothing to hide, the component removes itself before any counter is read.
        if (objectsToDisable == null || objectsToDisable.Count == 0)
        {
            Destroy(this);
            return;
        }

        if (SaveGame.Exists(GlobalParams.SAVE_PARAMS_LOSEPANELUITUTORIAL_COUNT))
            showCount = SaveGame.Load<int>(GlobalParams.SAVE_PARAMS_LOSEPANELUITUTORIAL_COUNT, 0);

        if (showCount >= maxShowCount)
        {
            DisableObjects();
            Destroy(this);
            return;
        }
    }

    private void DisableObjects()
    {
        foreach(var obj in objectsToDisable)
        {
            obj.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        if (showCount >= maxShowCount)
            return;

        // For example, a count of 2 loaded from save becomes 3 on this showing and is saved on
        // disable; the next Awake then hides the objects.
        showCount++;
    }

    private void OnDisable()
    {
        if (showCount > maxShowCount)
            return;

        SaveGame.Save(GlobalParams.SAVE_PARAMS_LOSEPANELUITUTORIAL_COUNT, showCount);
    }


}
