/*
 * Gates the game start on a stored consent flag. Awake sets the binary serializer, subscribes to
 * load reports and reads any saved flag. A true flag, from a load report or from the OK button,
 * runs ConsentLogic, which starts the start scene's countdown, initializes the ads manager and
 * destroys this object. Cancel stores false and destroys the object without starting either.
 */
using BayatGames.SaveGameFree;
using BayatGames.SaveGameFree.Encoders;
using BayatGames.SaveGameFree.Serializers;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class AdsConsentUI : MonoBehaviour
{
    [SerializeField] private AdsManager adsManager;
    [SerializeField] private StartScene startScene;

    private bool isConsent = false;

    private void Awake()
    {
        // Set before the Exists and Load calls below, so the flag is read with the same serializer
        // it is saved with.
        if (!(SaveGame.Serializer is SaveGameBinarySerializer))
            SaveGame.Serializer = new SaveGameBinarySerializer();
        
        // Found before the consent's own load, whose report may start the scene at once.
        if(startScene == null)
            startScene = FindObjectOfType<StartScene>();

        // Subscribed before Load, so the handler receives the consent load's own report.
        SaveGame.OnLoaded += LoadHandler;

        isConsent = false;

        // With no saved flag, isConsent stays false and the panel waits for a button press.
        if (SaveGame.Exists(GlobalParams.SAVE_PARAMS_CONSENT))
            isConsent = SaveGame.Load<bool>(GlobalParams.SAVE_PARAMS_CONSENT, isConsent); 

        adsManager = AdsManager.singleton;
    }

    void Start()
    {

    }

    private void LoadHandler(object loadedObj, string identifier, bool encode, string password, ISaveGameSerializer serializer, ISaveGameEncoder encoder, Encoding encoding, SaveGamePath path)
    {
        // The consent's own load reports before Load returns, so its value is taken from the report.
        if (identifier == GlobalParams.SAVE_PARAMS_CONSENT)
            isConsent = (bool)loadedObj;

        LullDebug.Debug("Consent loaded:" + isConsent.ToString());

        if (this.isConsent)
            ConsentLogic();
    }

    public void OnOKPressed()
    {
        SaveGame.Save(GlobalParams.SAVE_PARAMS_CONSENT, true);
        isConsent = true;
        ConsentLogic();
    }

    void ConsentLogic()
    {
        // Unsubscribed first, so a later load report cannot run this method a second time.
        SaveGame.OnLoaded -= LoadHandler;
        startScene.Initialize();
        // The singleton read in Awake may have returned null, so it is read again, and then the
        // scene is searched.
        if (adsManager == null)
            adsManager = AdsManager.singleton;

        if (adsManager == null)
            adsManager = FindObjectOfType<AdsManager>();

        adsManager.Initialize();

        Destroy(this.gameObject);
    }

    public void OnTermsPressed()
    {
        Application.OpenURL("https://www.game-studio.example/privacy");
    }

    public void OnCancelPressed()
    {
        NotConsentLogic();
    }
    
    private void OnDestroy()
    {
        SaveGame.OnLoaded -= LoadHandler;
    }

    private void NotConsentLogic()
    {
        // On a later launch this saved false loads without running ConsentLogic, so the panel
        // stays until OK is pressed.
        SaveGame.Save(GlobalParams.SAVE_PARAMS_CONSENT, false);

        Destroy(this.gameObject);
    }
}
