/*
 * Keeps per-level progress in a dictionary keyed by scene list index and saves it with
 * SaveGameFree's binary serializer after each change. Awake keeps the first instance, loads any
 * save, and adds a closed entry for each Level scene not yet stored. It opens the first such level
 * only when no save existed. Other code reads and changes entries by id through getters,
 * UnlockLevel and UpdateLevelBest, and ids not in the dictionary read as false or 0.
 */
using System.Collections.Generic;
using BayatGames.SaveGameFree;
using BayatGames.SaveGameFree.Serializers;
using UnityEngine;
public class ProgressManager : MonoBehaviour
{
	/// <summary>
	/// Marked serializable because the whole dictionary is written to the save.
	/// </summary>
	[System.Serializable]
	public class LevelParameters
	{
		public bool isOpen;

		public bool isCompleted;

		public int collectablesCount;

		public int maxCollectablesCount;

		public int attempts;

		/// <summary>
		/// LevelDataSaver stores the star rating here, and GetRating returns it.
		/// </summary>
		public int highScore;

		/// <summary>
		/// Repeats the dictionary key that the entry is stored under.
		/// </summary>
		public int id = -1;

		public LevelParameters(int newId, bool newIsOpen, bool newIsCompleted, int newCollectablesCount = 0, int newMaxCollectablesCount = 0, int newAttempts = 0, int newHighScore = 0)
		{
			id = newId;
			isOpen = newIsOpen;
			isCompleted = newIsCompleted;
			collectablesCount = newCollectablesCount;
			maxCollectablesCount = newMaxCollectablesCount;
			attempts = newAttempts;
			highScore = newHighScore;
		}
	}

	[SerializeField]
	private SceneManagerData scenes;

	private static ProgressManager _singleton;

	private Dictionary<int, LevelParameters> levelsData;

	private void Awake()
	{
		if (_singleton == null)
		{
			_singleton = this;
			DontDestroyOnLoad(this);
		}
		else if (_singleton != this)
		{
			Destroy(this);
			return;
		}
		// The binary serializer is set before loading, so the save is read in the same format it
		// is written.
		if (SaveGame.Serializer as SaveGameBinarySerializer == null)
		{
			SaveGame.Serializer = new SaveGameBinarySerializer();
		}
		LoadLevelsData();
	}

	private void OnDisable()
	{
	}

	private void SaveLevelsData()
	{
		if (levelsData != null)
		{
			SaveGame.Save(GlobalParams.SAVE_PARAMS_LEVELSDATA, levelsData);
			LullDebug.Debug("Data saved");
		}
	}

	private void LoadLevelsData()
	{
		if (SaveGame.Exists(GlobalParams.SAVE_PARAMS_LEVELSDATA))
		{
			// The current field value is passed as the default in case the key cannot be read.
			levelsData = SaveGame.Load(GlobalParams.SAVE_PARAMS_LEVELSDATA, levelsData);
		}
		// hasSavedData is false only on first run, when no save exists yet; only then is the first
		// level opened by default.
		bool hasSavedData = true;
		if (levelsData == null)
		{
			levelsData = new Dictionary<int, LevelParameters>();
			hasSavedData = false;
		}
		// sceneId counts every scene in the list, not only levels, so ids equal sceneList indices.
		// A list of Menu, Level, Level gives ids 1 and 2.
		int sceneId = 0;
		bool isFirstLevelOpened = false;
		if (scenes != null)
		{
			foreach (SceneData scene in scenes.sceneList)
			{
				// Entries already in the save are kept as they are, so levels added later start
				// closed.
				if (scene.sceneType == SceneData.SceneType.Level && !levelsData.ContainsKey(sceneId))
				{
					LevelParameters levelParameters = new LevelParameters(sceneId, newIsOpen: false, newIsCompleted: false);
					if (!isFirstLevelOpened && !hasSavedData)
					{
						levelParameters = new LevelParameters(sceneId, newIsOpen: true, newIsCompleted: false);
						isFirstLevelOpened = true;
					}
					// Each new entry triggers a save.
					UpdateLevelData(levelParameters);
				}
				sceneId++;
			}
		}
	}

	/// <summary>
	/// Returns the last open entry in dictionary enumeration order, or null when none is open.
	/// </summary>
	public LevelParameters GetLastOpenedLevel()
	{
		List<LevelParameters> list = new List<LevelParameters>();
		list.AddRange(levelsData.Values);
		return list.FindLast((LevelParameters x) => x.isOpen);
	}

	private void UpdateLevelData(LevelParameters param)
	{
		if (levelsData.ContainsKey(param.id))
		{
			levelsData[param.id] = param;
		}
		else
		{
			levelsData.Add(param.id, param);
		}
		SaveLevelsData();
	}

	/// <summary>
	/// Only existing ids are updated and saved. An unknown id is ignored.
	/// </summary>
	public void UpdateLevelBest(int id, bool isOpen, bool isCompleted, int collectablesCount = 0, int maxCollectablesCount = 0, int attempts = 0, int highScore = 0)
	{
		if (levelsData.ContainsKey(id))
		{
			levelsData[id].isOpen = isOpen;
			levelsData[id].isCompleted = isCompleted;
			levelsData[id].collectablesCount = collectablesCount;
			levelsData[id].maxCollectablesCount = maxCollectablesCount;
			levelsData[id].attempts = attempts;
			levelsData[id].highScore = highScore;
			SaveLevelsData();
		}
	}

	public void UnlockLevel(int levelID)
	{
		// Ids at or past the scene count are ignored, so unlocking past the last scene does
		// nothing.
		if (levelID >= scenes.sceneList.Count)
		{
			return;
		}
		if (levelsData.ContainsKey(levelID))
		{
			levelsData[levelID].isOpen = true;
		}
		else
		{
			levelsData.Add(levelID, new LevelParameters(levelID, newIsOpen: true, newIsCompleted: false));
		}
		SaveLevelsData();
	}

	public void UnlockAllLevels()
	{
		foreach (KeyValuePair<int, LevelParameters> levelData in levelsData)
		{
			// UnlockLevel saves once for each entry.
			UnlockLevel(levelData.Key);
		}
	}

	public bool IsOpen(int id)
	{
		if (levelsData.ContainsKey(id))
		{
			return levelsData[id].isOpen;
		}
		return false;
	}

	public int GetCurrencyAmount(int id)
	{
		if (levelsData.ContainsKey(id))
		{
			return levelsData[id].collectablesCount;
		}
		return 0;
	}

	public int GetAttempts(int id)
	{
		if (levelsData.ContainsKey(id))
		{
			return levelsData[id].attempts;
		}
		return 0;
	}

	public int GetRating(int id)
	{
		if (levelsData.ContainsKey(id))
		{
			return levelsData[id].highScore;
		}
		return 0;
	}
}
