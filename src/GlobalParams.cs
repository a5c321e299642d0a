/*
 * Shared strings and settings: tags, scene names, object names found with GameObject.Find, save
 * keys, and store and ad ids. The fields are static but not readonly, so any code can reassign
 * them at runtime.
 */
using UnityEngine;

public static class GlobalParams {

    /// <summary>
    /// Tag values must match the tags set on objects, since comparisons such as collision.tag use
    /// the exact string.
    /// </summary>
    public static string TAG_PLAYER = "Player";
    public static string TAG_PLATFORMS = "Platform";
    public static string TAG_DEADLY = "Deadly";
    public static string TAG_FINISH = "Finish";
    public static string TAG_RESPAWN = "Respawn";
    public static string TAG_IGNORED_SPRITE = "Ignored";
    public static string TAG_MAIN_CAMERA = "MainCamera";

    public static string LEVELS_PLAY = "Play";


    public static string SCENE_MAIN_MENU = "Main Menu";
    public static string SCENE_FINAL = "Intro7.1";
    public static string SCENE_FIRST = "FirstScene";
    public static string SCENE_LEVELS_MENU = "Level Load Menu";
    public static string SCENE_LOADER = "Loader";


    public static float positionUpdateInterval = 0.06f;

    public static string CAMERA_PLATFORM_NAME = "Platform Camera";
    /// <summary>
    /// Looked up with GameObject.Find, so renaming the scene object makes the lookup fail.
    /// </summary>
    public static string CAMERA_MAIN_NAME = "Level Camera";
    public static string NAME_PLAYER = "Aby";

    /// <summary>
    /// Renaming a key leaves values saved under the old one unread.
    /// </summary>
    public static string SAVE_PARAMS_LEVELSDATA = "levelsData";
    public static string SAVE_PARAMS_CONSENT = "isConsent";
    public static string SAVE_PARAMS_LOSEPANELUITUTORIAL_COUNT= "losePanelUITutorial";
    public static string SAVE_PARAMS_ADS = "localizationstatus";

    /// <summary>
    /// Stored values of on/off switches such as the music and effects settings.
    /// </summary>
    public static int YES_VALUE = 1;
    public static int NO_VALUE = 0;

    public static string URL_MARKET_ANDROID = "market://details?id=" + "com.melvaLor.lullaby";
    public static string URL_MARKET_IOS = "https://www.melvalor.net/";

    public static string ID_INTERSTITIAL = "lullaby.interstitialads";

}
