/*
 * Start stores the LevelManager singleton and the scene's FinishTrigger in fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextLevelLoader_unused : MonoBehaviour {


	private LevelManager levelManager;
	FinishTrigger finishTrigger;
	void Start ()
	{
		levelManager = LevelManager.singleton;
		finishTrigger = FindObjectOfType<FinishTrigger>();
	}

	

	private void OnDisable()
	{
	}
}
