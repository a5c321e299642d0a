using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's scene list; a scene's index in sceneList is its id.
/// </summary>
public class SceneManagerData : ScriptableObject
{
    public List<SceneData> sceneList = new List<SceneData>();
}
