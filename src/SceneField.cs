/// <summary>
/// A scene reference kept by its name, as the scene loader takes it.
/// </summary>
[System.Serializable]
public class SceneField
{
    public string SceneName;
}
