/*
 * The back key and the menu button both load the main menu synchronously.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelMenuUI : BaseUI {
	public override void OnBackButtonPressed()
	{
		LoadMenu();
	}

	public void LoadMenu()
    {
        LullAbySceneManager.LoadMainMenuSync();
    }
}
