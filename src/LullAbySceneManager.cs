/*
 * Loads scenes listed in a SceneManagerData asset, through one persistent instance. LoadLevelByID
 * first moves pending loads to an unload list, then queues the target, with a level's intro before
 * the level. It loads the loader scene synchronously and starts one coroutine per queued scene;
 * each begins an async load that is held back from activation. StartPreloadedScene later releases
 * the first queued load. Completion callbacks take entries off the queue, while scenes moved to
 * the unload list are activated and then unloaded. CurrentSceneID is recomputed after every scene
 * load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class LullAbySceneManager : MonoBehaviour
{
	/// <summary>
	/// Pairs a scene list entry with its async operation. The operation stays null until the
	/// coroutine for that entry has started the load.
	/// </summary>
	private class SceneAsyncLoadData
	{
		public SceneData sceneData;

		public AsyncOperation asyncOperation;

		public SceneAsyncLoadData(SceneData _sceneData, AsyncOperation _asyncOperation = null)
		{
			sceneData = _sceneData;
			asyncOperation = _asyncOperation;
		}
	}

	/// <summary>
	/// Static methods start coroutines and subscribe callbacks through this instance, so Awake must
	/// have run before any of them is called.
	/// </summary>
	private static LullAbySceneManager _singleton;

	private static SceneManagerData sceneManagerData;

	private static SceneData loaderScene;

	private static SceneData mainMenuSene;

	/// <summary>
	/// Scenes queued to load. Index 0 is the one StartPreloadedScene activates.
	/// </summary>
	private static List<SceneAsyncLoadData> nextScenesData = new List<SceneAsyncLoadData>();

	/// <summary>
	/// Loads that were replaced by a newer request. Each waits to be activated and is then
	/// unloaded.
	/// </summary>
	private static List<SceneAsyncLoadData> unloadScenesData = new List<SceneAsyncLoadData>();

	/// <summary>
	/// Index in sceneList of the current scene when it is a Level entry. It is -1 for menus, for
	/// the loader, or when no entry matches.
	/// </summary>
	private static int currentLevelId = -1;

	public static Action<Scene> OnSceneLoaded;

	public static Action<string> OnPlaySceneLoaded;

	public static int CurrentSceneID => currentLevelId;

	public static bool IsScenesUnloading
	{
		get;
		internal set;
	}

	public static int SceneCount => sceneManagerData.sceneList.Count;

	public static void LoadLevelMenu()
	{
		SceneManager.LoadScene(GlobalParams.SCENE_LEVELS_MENU);
	}

	public static void LoadMainMenuSync()
	{
		SceneManager.LoadScene(GlobalParams.SCENE_MAIN_MENU);
	}

	public static void LoadFinalScene()
	{
		SceneManager.LoadScene(GlobalParams.SCENE_FINAL);
	}

	private void Awake()
	{
		if (_singleton == null)
		{
			_singleton = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// A duplicate destroys only this component and returns before reloading the data or
			// subscribing again.
			Destroy(this);
			return;
		}
		sceneManagerData = Resources.Load<SceneManagerData>("Scenes");
		// Find returns null when no entry matches, so the asset needs a Loader entry for
		// LaunchLoader to work.
		loaderScene = sceneManagerData.sceneList.Find((SceneData x) => x.sceneType == SceneData.SceneType.Loader);
		mainMenuSene = sceneManagerData.sceneList.Find((SceneData x) => x.scene.SceneName.Contains(GlobalParams.SCENE_MAIN_MENU));
		SceneManager.sceneLoaded += SceneLoadedHander;
	}

	public static void LoadFirstScene()
	{
		SceneManager.LoadScene(GlobalParams.SCENE_FIRST);
	}

	private void OnDisable()
	{
		SceneManager.sceneLoaded -= SceneLoadedHander;
	}

	private void SceneLoadedHander(Scene scene, LoadSceneMode mode)
	{
		// Picks the first Level entry whose name appears in the loaded scene's path. Loading the
		// loader scene itself therefore resets the id to -1.
		currentLevelId = sceneManagerData.sceneList.FindIndex((SceneData x) => scene.path.Contains(x.scene.SceneName) && x.sceneType == SceneData.SceneType.Level);
		if (OnSceneLoaded != null)
		{
			OnSceneLoaded(scene);
		}
	}

	/// <summary>
	/// Searches forward from the current index for the next Level entry. From -1 the search starts
	/// at index 0.
	/// </summary>
	public static bool IsNextAvailible()
	{
		int nextLevelId = -1;
		for (int i = currentLevelId + 1; i < sceneManagerData.sceneList.Count; i++)
		{
			if (sceneManagerData.sceneList[i].sceneType == SceneData.SceneType.Level)
			{
				nextLevelId = i;
				break;
			}
		}
		if (nextLevelId >= 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same forward search as IsNextAvailible. When no later Level exists, nothing is loaded.
	/// </summary>
	public static void LoadNextLevel()
	{
		int nextLevelId = -1;
		for (int i = currentLevelId + 1; i < sceneManagerData.sceneList.Count; i++)
		{
			if (sceneManagerData.sceneList[i].sceneType == SceneData.SceneType.Level)
			{
				nextLevelId = i;
				break;
			}
		}
		if (nextLevelId >= 0)
		{
			LoadLevelByID(nextLevelId);
		}
	}

	public static void LoadMainMenu()
	{
		// Matches the main menu entry by reference. A -1 index from no match queues nothing in
		// SetNextScenes.
		LoadLevelByID(sceneManagerData.sceneList.FindIndex((SceneData x) => x == mainMenuSene));
	}

	public static void LoadLevelByName(string sceneName)
	{
		LoadLevelByID(sceneManagerData.sceneList.FindIndex((SceneData x) => x.scene.SceneName.Contains(sceneName)));
	}

	/// <summary>
	/// Pending loads are moved out before the queue is refilled, so new coroutines index only fresh
	/// entries. The loader is loaded synchronously and replaces the open scenes.
	/// </summary>
	public static void LoadLevelByID(int id)
	{
		UnloadNotLoadedScenes();
		SetNextScenes(id);
		LaunchLoader();
		for (int i = 0; i < nextScenesData.Count; i++)
		{
			// Each coroutine gets its queue index, which later sets the load priority.
			_singleton.StartCoroutine(_singleton.AsynchronousLoad(i));
		}
	}

	private IEnumerator AsynchronousLoad(int index)
	{
		// Waits one frame so the synchronous loader scene load finishes before the async loads
		// begin. A load asked for in the same frame has replaced this entry, and it is dropped.
		SceneAsyncLoadData loadData = nextScenesData[index];
		yield return null;
		if (!nextScenesData.Contains(loadData))
		{
			yield break;
		}
		string sceneName = loadData.sceneData.scene.SceneName;
		AsyncOperation newSceneLoad = SceneManager.LoadSceneAsync(sceneName);
		// Earlier entries get a higher priority, so an intro at index 0 loads ahead of its level.
		newSceneLoad.priority = 100 - index;
		// With activation held, progress stops at 0.9 until StartPreloadedScene or the unload path
		// allows activation.
		newSceneLoad.allowSceneActivation = false;
		newSceneLoad.completed += AsyncSceneLoading;
		loadData.asyncOperation = newSceneLoad;
		while (!newSceneLoad.isDone)
		{
			// Scales progress by 0.9 for the log, so a held load reports 100%.
			float progress = Mathf.Clamp01(newSceneLoad.progress / 0.9f);
			LullDebug.Debug($"{sceneName} loading progress: {progress * 100f}%");
			// A held load never reaches isDone, so the loop ends at 0.9 instead.
			if (newSceneLoad.progress >= 0.9f)
			{
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Returns "" when nothing is queued. If the first load has not started yet, only its name is
	/// returned and nothing is activated.
	/// </summary>
	public static string StartPreloadedScene()
	{
		if (nextScenesData == null || nextScenesData.Count <= 0)
		{
			return "";
		}
		AsyncOperation asyncOperation = nextScenesData[0].asyncOperation;
		if (asyncOperation != null)
		{
			asyncOperation.allowSceneActivation = true;
			LullDebug.Debug("Start preloaded level asop progress: " + asyncOperation.progress);
			LullDebug.Debug("Start preloaded level: " + nextScenesData[0].sceneData.scene.SceneName);
		}
		return nextScenesData[0].sceneData.scene.SceneName;
	}

	private static void LaunchLoader()
	{
		SceneManager.LoadScene(loaderScene.scene.SceneName);
	}

	public static void ReloadCurrentLevel()
	{
		UnloadNotLoadedScenes();
		// Reloads the active scene synchronously, without going through the loader or the queue.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	private static void UnloadNotLoadedScenes()
	{
		List<int> droppedIndices = new List<int>();
		// Pending loads cannot be cancelled, so each one is added to the unload list, after the
		// entries still waiting there, allowed to activate, and then unloaded once it completes.
		int firstNew = unloadScenesData.Count;
		unloadScenesData.AddRange(nextScenesData);
		nextScenesData.Clear();
		for (int i = firstNew; i < unloadScenesData.Count; i++)
		{
			SceneAsyncLoadData sceneAsyncLoadData = unloadScenesData[i];
			// An entry with no operation never started loading. It is dropped, and its coroutine
			// stops because the entry is no longer in nextScenesData.
			if (sceneAsyncLoadData.asyncOperation == null)
			{
				droppedIndices.Add(i);
			}
			else if (sceneAsyncLoadData.asyncOperation.progress >= 0.9f)
			{
				// Swaps the completion callback, so activation unloads the scene instead of
				// reporting it as loaded.
				sceneAsyncLoadData.asyncOperation.completed -= _singleton.AsyncSceneLoading;
				sceneAsyncLoadData.asyncOperation.completed += _singleton.AsyncSceneUnLoading;
				sceneAsyncLoadData.asyncOperation.allowSceneActivation = true;
			}
			else if (sceneAsyncLoadData.asyncOperation.progress < 0.9f)
			{
				// Loads still under 0.9 cannot be activated yet, so a coroutine waits for them.
				_singleton.StartCoroutine(UnloadSceneAfterItLoads(sceneAsyncLoadData));
			}
		}
		// Removes from the highest index down, so earlier removals do not shift the indices still
		// to be removed.
		for (int j = droppedIndices.Count - 1; j >= 0; j--)
		{
			unloadScenesData.RemoveAt(droppedIndices[j]);
		}
	}

	private static void SetNextScenes(int levelId)
	{
		int count = sceneManagerData.sceneList.Count;
		// Ids past the end, and -1 from a failed lookup, queue nothing.
		if (levelId >= count || levelId < 0)
		{
			return;
		}
		SceneData sceneData = sceneManagerData.sceneList[levelId];
		// Only Level and Menu entries are queued. Other types, such as the loader, queue nothing.
		switch (sceneData.sceneType)
		{
		case SceneData.SceneType.Level:
			if (sceneData.intro != null)
			{
				nextScenesData.Add(new SceneAsyncLoadData(sceneData.intro));
			}
			nextScenesData.Add(new SceneAsyncLoadData(sceneData));
			break;
		case SceneData.SceneType.Menu:
			nextScenesData.Add(new SceneAsyncLoadData(sceneData));
			break;
		}
	}

	/// <summary>
	/// Polls the held load roughly once per frame until it reaches 0.9. It then switches callbacks
	/// and activates the scene, the same way UnloadNotLoadedScenes does for loads that are already
	/// held.
	/// </summary>
	private static IEnumerator UnloadSceneAfterItLoads(SceneAsyncLoadData unloadScene)
	{
		bool isFinished = false;
		while (!isFinished)
		{
			if (unloadScene.asyncOperation.progress >= 0.9f)
			{
				unloadScene.asyncOperation.completed -= _singleton.AsyncSceneLoading;
				unloadScene.asyncOperation.completed += _singleton.AsyncSceneUnLoading;
				unloadScene.asyncOperation.allowSceneActivation = true;
				isFinished = true;
			}
			yield return new WaitForSeconds(Time.unscaledDeltaTime);
		}
	}

	/// <summary>
	/// Runs once a replaced scene has activated. It finds the entry by its operation and unloads
	/// the scene by name when a loaded scene has that name.
	/// </summary>
	private void AsyncSceneUnLoading(AsyncOperation asop)
	{
		asop.completed -= _singleton.AsyncSceneUnLoading;
		int index = unloadScenesData.FindIndex((SceneAsyncLoadData x) => x.asyncOperation == asop);
		string sceneName = unloadScenesData[index].sceneData.scene.SceneName;
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			if (SceneManager.GetSceneAt(i).name == sceneName)
			{
				SceneManager.UnloadSceneAsync(sceneName);
				unloadScenesData.RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Runs when a queued load activates. Only Level entries raise OnPlaySceneLoaded, so an intro
	/// finishing does not. The entry then leaves the queue.
	/// </summary>
	private void AsyncSceneLoading(AsyncOperation asop)
	{
		int index = nextScenesData.FindIndex((SceneAsyncLoadData x) => x.asyncOperation == asop);
		SceneAsyncLoadData sceneAsyncLoadData = nextScenesData[index];
		if (sceneAsyncLoadData.sceneData.sceneType == SceneData.SceneType.Level && OnPlaySceneLoaded != null)
		{
			OnPlaySceneLoaded(sceneAsyncLoadData.sceneData.scene.SceneName);
		}
		asop.completed -= AsyncSceneLoading;
		nextScenesData.RemoveAt(index);
	}

	public static float GetAsyncLoadProgress()
	{
		float progressSum = 0f;
		float progressMax = 0f;
		foreach (SceneAsyncLoadData nextSceneData in nextScenesData)
		{
			if (nextSceneData != null && nextSceneData.asyncOperation != null)
			{
				progressSum += nextSceneData.asyncOperation.progress;
				// Each active operation adds 0.9 to the total, since held loads stop there; two
				// scenes at 0.45 and 0.9 give 1.35 / 1.8 = 0.75. With no operations it is 0.
				progressMax += 0.9f;
			}
		}
		// Replaced loads count as well, so the loader's progress includes scenes still waiting to
		// be unloaded.
		foreach (SceneAsyncLoadData unloadSceneData in unloadScenesData)
		{
			if (unloadSceneData != null && unloadSceneData.asyncOperation != null)
			{
				progressSum += unloadSceneData.asyncOperation.progress;
				progressMax += 0.9f;
			}
		}
		return (progressMax > 0f) ? Mathf.Clamp01(progressSum / progressMax) : 0f;
	}
}
