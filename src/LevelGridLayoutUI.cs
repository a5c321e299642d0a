using UnityEngine;

public class LevelGridLayoutUI : MonoBehaviour {
    [SerializeField] private SceneManagerData sceneDataList;
    [SerializeField] private GameObject gridElement;
    [SerializeField] private GameObject grid;

    public bool isAllUnlocked = false;

    // Use this for initialization
    void Start() {
        var progressManager = FindObjectOfType<ProgressManager>();
        var lastOpenedlevelId = progressManager.GetLastOpenedLevel().id;

        int levelNumber = 1;
        bool isOpen = false;

        LullDebug.Debug("LevelGridLayoutUI started");

        // Index 0 of the scene list is skipped. The list index is used as the level id, while
        // levelNumber counts only Level entries to give the displayed number.
        for (int i = 1; i < sceneDataList.sceneList.Count; i++)
        {
            if (sceneDataList.sceneList[i].sceneType == SceneData.SceneType.Level)
            {
                var curPanel = Instantiate(gridElement, grid.transform);
                curPanel.transform.SetAsLastSibling();
                var panelUI = curPanel.GetComponent<LevelGridElementUI>();
                // A level is open when its scene index is at or below the last opened level id, or
                // when isAllUnlocked is set.
                isOpen = isAllUnlocked || i <= lastOpenedlevelId;
                panelUI.SetlevelInfo(isOpen, i, levelNumber, progressManager.GetRating(i));
                levelNumber++;
                LullDebug.Debug("Level added");
            }
        }
    }
}
