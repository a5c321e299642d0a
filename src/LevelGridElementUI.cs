/*
 * Shows one level cell. SetlevelInfo stores the level id, enables the button and shows the number
 * only when the level is open, shows a lock otherwise, and sets the stars from the rating.
 * Pressing the cell loads the stored id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelGridElementUI : MonoBehaviour {
    [SerializeField] private Text levelText;
    [SerializeField] private Button levelButton;
    [SerializeField] private RectTransform lockImage;
    [SerializeField] private List<RectTransform> stars;

    /// <summary>
    /// Stays -1 until SetlevelInfo is called.
    /// </summary>
    int levelID = -1;

    public void SetlevelInfo(bool isOpen, int levelId, int levelNumber, int rating)
    {
        this.levelID = levelId;
        levelButton.enabled = isOpen;
        lockImage.gameObject.SetActive(!isOpen);
        levelText.text = (isOpen) ? levelNumber.ToString() : "";
        if (!isOpen)
        {
            foreach (var star in stars)
            {
                star.gameObject.SetActive(false);
            }
        }
        else
        {
            // For an open level every star is shown, and for star indexes at or above the rating
            // the first child is hidden; for example, rating 2 with three stars hides only the
            // third star's child.
            for (int i = 0; i < stars.Count; i++)
            {
                stars[i].gameObject.SetActive(true);
                if (i >= rating)
                    stars[i].GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public void OnElementPressed()
    {
        LullAbySceneManager.LoadLevelByID(levelID);
    }
}
