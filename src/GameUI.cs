/*
 * Drives the in-level menus. Level-finish and level-lost events from LevelManager open the win or
 * lose panel, and buttons or the back key move between pause, win, lose and a rate popup. curPanel
 * records which panel is showing and decides what the back key does. Every pause or resume goes
 * through SetPaused, so LevelManager's pause state follows the panels. Leaving the level goes
 * through LullAbySceneManager, and the next-level path first gives an interstitial component the
 * chance to show.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : BaseUI {
    [SerializeField] private RectTransform losePanel;
    [SerializeField] private RectTransform winPanel;
    [SerializeField] private RectTransform nextLevelButton;
    [SerializeField] private RectTransform pausePanel;
    [SerializeField] private RectTransform testRatePopup;
    [SerializeField] private RectTransform watchRewardedButton;

    AdsManager adsManager;

    /// <summary>
    /// none means no panel is open; both OnApplicationPause and the back key depend on it.
    /// </summary>
    UIPanels curPanel = UIPanels.none;
    bool isPaused = false;

    bool isNextLvlStateSet = false;

    private enum UIPanels
    {
        none,
        pause,
        win,
        lose,
        testRatePopup
    }
    public override void OnBackButtonPressed()
    {
        // Back during play pauses, back on pause resumes, back on win or lose goes to the main
        // menu, and back on the rate popup returns to the win panel.
        switch (curPanel)
        {
            case UIPanels.none:
                OpenPauseMenu();
                break;
            case UIPanels.pause:
                ResumeGame();
                break;
            case UIPanels.win:
            case UIPanels.lose:
                LoadMenu();
                break;
            case UIPanels.testRatePopup:
                CloseRatePopup();
                OpenWinMenu();
                curPanel = UIPanels.win;
                break;
            default:
                LoadMenu();
                break;
        }
    }

    public void OpenPauseMenu()
    {
        pausePanel.gameObject.SetActive(true);
        curPanel = UIPanels.pause;
        SetPaused(true);
    }

    void Start () {
        adsManager = AdsManager.singleton;

        LevelManager.singleton.OnLevelFinish += OnLevelFinishHandler;
        LevelManager.singleton.OnLevelLost += OnLevelLostHandler;

        pausePanel.gameObject.SetActive(false);
        losePanel.gameObject.SetActive(false);
        winPanel.gameObject.SetActive(false);

        if (testRatePopup != null)
        {
            testRatePopup.gameObject.SetActive(false);
        }

        if (adsManager == null)
            DisableRewardedVideoAd();
    }

    public void DisableRewardedVideoAd()
    {
        // A CanvasGroup is added when missing, so the button can be faded to 0.2 alpha and stop
        // taking clicks while staying visible.
        var cg = watchRewardedButton.GetComponent<CanvasGroup>();
        if (cg == null)
            cg = watchRewardedButton.gameObject.AddComponent<CanvasGroup>();
        cg.alpha = 0.2f;
        cg.blocksRaycasts = false;
        cg.interactable = false;
    }

    private void OnDisable()
    {
        // Unsubscribes from the same two LevelManager events that Start subscribes to.
        LevelManager.singleton.OnLevelFinish -= OnLevelFinishHandler;
        LevelManager.singleton.OnLevelLost -= OnLevelLostHandler;
    }

    private void OnLevelLostHandler()
    {
        OpenLoseMenu();
    }

    private void OnLevelFinishHandler()
    {
        OpenWinMenu();
    }

    public void ResumeGame() 
    {
        pausePanel.gameObject.SetActive(false);
        curPanel = UIPanels.none;
        SetPaused(false);
    }
    
    public void LoadMenu() 
    {
        SetPaused(false);
        curPanel = UIPanels.none;
        LullAbySceneManager.LoadMainMenu();
    }

    public void RestartLevel() 
    {
        LullAbySceneManager.ReloadCurrentLevel();
        curPanel = UIPanels.none;
        SetPaused(false);
    }

    public void StartNextLevel() 
    {
       // With an interstitial component in the scene, unpausing and loading the next level wait
       // for its callback; otherwise they happen at once.
       InterstatialAds interAds = FindObjectOfType<InterstatialAds>();
        if (interAds != null)
        {
            interAds.ShowInterstitialIfNeeded(() =>
            {
                curPanel = UIPanels.none;
                SetPaused(false);
                LullAbySceneManager.LoadNextLevel();
            });
        }
        else
        {
            curPanel = UIPanels.none;
            SetPaused(false);
            LullAbySceneManager.LoadNextLevel();
        }
    }

    public void SetNextLvlState()
    {
        // The flag is set only when no next level exists, so after the last level is found, later
        // calls do nothing.
        if (isNextLvlStateSet)
            return;

        // On the last level, the next button is dimmed and made non-interactive, the win panel is
        // closed, and the final scene is loaded instead.
        if (!LullAbySceneManager.IsNextAvailible())
        {
            var cg = nextLevelButton.gameObject.GetComponent<CanvasGroup>();
            if (cg == null)
                cg = nextLevelButton.gameObject.AddComponent<CanvasGroup>();
            cg.alpha = 0.5f;
            cg.interactable = false;

            CloseWinMenu();
            LullAbySceneManager.LoadFinalScene();
            isNextLvlStateSet = true;
        }
    }

    public void WatchVideoAd()
    {
        if (adsManager != null)
        {
            adsManager.ShowRewarded();
        }
    }    
   
    public void OpenWinMenu()
    {
        winPanel.gameObject.SetActive(true);
        curPanel = UIPanels.win;

        // Checked each time the win panel opens, so finishing the last level closes the panel
        // again and loads the final scene.
        if(!isNextLvlStateSet)
            SetNextLvlState();
        SetPaused(true);
    }    

    public void CloseWinMenu()
    {
        winPanel.gameObject.SetActive(false);
        SetPaused(true);

        curPanel = UIPanels.none;
    }    
    
    public void OpenLoseMenu()
    {
        losePanel.gameObject.SetActive(true);
        curPanel = UIPanels.lose;
        SetPaused(true);
    }

    public void CloseLoseMenu()
    {
        losePanel.gameObject.SetActive(false);
        curPanel = UIPanels.none;
        SetPaused(false);
    }

    void SetPaused(bool pauseState)
    {
        isPaused = pauseState;
        LevelManager.singleton.SetPauseState(pauseState);
    }

    private void CloseRatePopup()
    {
        testRatePopup.gameObject.SetActive(false);
    }

    private void OpenRatePopup()
    {
        // The popup can be left unassigned, and then opening it does nothing.
        if (testRatePopup == null)
            return;

        testRatePopup.gameObject.SetActive(true);
        curPanel = UIPanels.testRatePopup;
    }

    public void OnRateButtonPressed()
    {
        Application.OpenURL(GlobalParams.URL_MARKET_ANDROID);
    } 

    void OnApplicationPause(bool pause)
    {
        // Backgrounding the app during play opens the pause menu; if any panel is already open,
        // nothing changes.
        if (pause && curPanel == UIPanels.none)
        {
            OpenPauseMenu();
        }
    }
}
