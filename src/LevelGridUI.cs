/*
 * Builds the level selection grid at start. It walks the scene list from index 1, and for each
 * Level entry adds a cell to the current row, starting a new row whenever the last one is full. A
 * level is open when all are unlocked or its list index is at most the last opened level id.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGridUI : MonoBehaviour {
	[SerializeField] private SceneManagerData sceneDataList;
	[SerializeField] private GameObject gridElement;
	[SerializeField] private GameObject grid;
    [SerializeField] private GameObject gridRow;
    [SerializeField] private int gridWidth = 5;

    public bool isAllUnlocked = false;

	// Use this for initialization
	void Start () {
		var progressManager = FindObjectOfType<ProgressManager>();
		var lastOpenedlevelId = progressManager.GetLastOpenedLevel().id;

		int levelNumber = 1;
        GameObject curRow = null;
        int curRowSize = 0;
        for (int i = 1; i < sceneDataList.sceneList.Count; i++)
		{
			if (sceneDataList.sceneList[i].sceneType == SceneData.SceneType.Level)
			{   
                // curRowSize counts the free slots in the current row, and a new row is made at
                // zero; for example, gridWidth 5 with 12 levels gives rows of 5, 5 and 2.
                if(curRowSize <= 0)
                {
                    curRow = Instantiate(gridRow, grid.transform);
                    curRow.transform.SetAsLastSibling();
                    curRowSize = gridWidth;
                }
                var curPanel = Instantiate(gridElement, curRow.transform);
                var panelUI = curPanel.GetComponent<LevelGridElementUI>();
                bool isOpen = isAllUnlocked || i <= lastOpenedlevelId;
                // The list index is passed as the level id and levelNumber as the shown number.
                panelUI.SetlevelInfo(isOpen, i, levelNumber, progressManager.GetRating(i));
				levelNumber++;
                curRowSize--;
			}
		}
	}
}
