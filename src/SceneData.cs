/// <summary>
/// One entry of the scene list; a level may name an intro scene that plays before it.
/// </summary>
[System.Serializable]
public class SceneData
{
    public enum SceneType {
        Menu,
        Loader,
        Level
    }

    public SceneField scene;
    public SceneType sceneType;
    // Left null when the level has no intro.
    public SceneData intro;
}
