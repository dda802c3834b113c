/*
 * Drives the menu, in-game HUD, pause and game-over panels by activating and hiding their root
 * objects. Button listeners wired in Start forward actions to GameState, and the gold and ad
 * unlock paths go through FlipGunDataManager and AdsManager. The Set methods update labels that
 * are shared across panels. Loading happens in Awake so saved data exists before Start reads gold
 * and best score. Saving on pause, focus loss or quit waits until Start has finished. Game over
 * starts a 30-second countdown that returns to the menu unless an ad-based continue is taken.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : SingletonMono<UIManager> 
{
    [Header("Main Menu")]
    public Text CoinText;
    public Text GunNameText;
    public int SelectedGun = 0;
    public Image[] WeightIcon;
    public Image[] FireRateIcon;
    public Text BulletNumText;
    public Button PlayButton;
    public Button BuyButton_UseGold;
    public Button ViewAdsButton_ToUnlock;
    public Text BuyGoldCostText;
    public Text ViewAdsTimeText;
    public Text BestScoreText;

    [Header("InGame")]
    public Text InGameCoinText;
    public Button InGamePauseButton;
    public Text Score;
    public Text BulletText;
    public Image[] Bullets;

    [Header("Pause")]
    public Text PauseBestScoreText;
    public Button ContinueButton;
    public Button HomeButton;
    public Text PauseCoinText;
    public Text PauseScore;
    public Text PauseBulletText;
    public Image[] PauseBullets;

    [Header("GameOver")]
    public Text GameOverScoreText;
    public Button AdsButtonContinue;
    public Image GameOverGunImage;
    public Image CooldownImage;
    public Button TapToSkipButton;

    [Header("Gamestate group")]
    public GameObject Menu;
    public GameObject InGame;
    public GameObject Pause;
    public GameObject GameOver;

    [Header("Popup group")]
    public GameObject MessagePopup;
    public Text MessagePopupText;
    public Button MessageOkButton;
    public Image FadeImage;
    public GameObject Warning;

    /// <summary>
    /// Filled ammo icons are green; empty ones are white at low alpha.
    /// </summary>
    private static Color ActiveBulletColor = new Color(18f/255f, 156f/255f, 0f);
    private static Color InactiveBulletColor = new Color(1f, 1f, 1f, 58f/255);
    
    /// <summary>
    /// Set at the end of Start; the save handlers below do nothing until then.
    /// </summary>
    private bool mInited = false;
    /// <summary>
    /// Handle of the running game-over countdown; it is null when no countdown runs, which the
    /// ad-continue failure path checks.
    /// </summary>
    private IEnumerator mWaitToSkipFunction;

    /// <summary>
    /// Counts runs ended through the skip path; an interstitial is shown at three or more when one
    /// is available.
    /// </summary>
    private int LoseCounter = 0;

    private void Awake()
    {
        // Registering before Load lets the save manager fill FlipGunDataManager through SetData
        // before anything reads it.
        Singleton<FlipGunDataManager>.Instance.RegisterSaveData();
        Singleton<SaveGameManager>.Instance.Load(true, true);
    }

	// Use this for initialization
	void Start()
	{
	    PlayButton.onClick.AddListener(() =>
	    {
	        Menu.SetActive(false);
            Pause.SetActive(false);
            InGame.SetActive(true);

            SingletonMono<GameState>.Instance.StartGameplay(SelectedGun);
	    });

        InGamePauseButton.onClick.AddListener(() =>
        {
            Menu.SetActive(false);
            InGame.SetActive(false);
            Pause.SetActive(true);

            SingletonMono<GameState>.Instance.PauseGameplay();
        });

	    ContinueButton.onClick.AddListener(() =>
	    {
	        Menu.SetActive(false);
	        Pause.SetActive(false);
	        InGame.SetActive(true);

	        SingletonMono<GameState>.Instance.ResumeGameplay();
	    });

        HomeButton.onClick.AddListener(() =>
        {
            InGame.SetActive(false);
            Pause.SetActive(false);
            Menu.SetActive(true);

            SingletonMono<GameState>.Instance.EndGameplay();
        });

        AdsButtonContinue.onClick.AddListener(() =>
        {
            // Internet and ad availability are checked first; a failure shows a popup and no video
            // plays.
            if (CheckCondition(true, true))
            {
                SingletonMono<AdsManager>.Instance.ShowVideo((result) =>
                {
                    if (result == AdsManager.AdsVideoEndError.None)
                    {
                        GameOver.SetActive(false);
                        InGame.SetActive(true);

                        SingletonMono<GameState>.Instance.SecondLife();
                    }
                    else
                    {
                        // After a failed video the run returns to the menu here only if the
                        // countdown has already finished; otherwise the countdown still handles
                        // it.
                        if (mWaitToSkipFunction == null)
                        {
                            Click_TapToSkipButton();
                        }
                    }
                });
            }
        });

        TapToSkipButton.onClick.AddListener(() =>
        {
            Click_TapToSkipButton();
        });

        BuyButton_UseGold.onClick.AddListener(() =>
        {
            GunRequirement req = GunRequirement.GetGunRequirement(SelectedGun);
            if (req.UnlockType != GunRequirement.eUnlockType.GOLD)
            {
                return;
            }

            // For gold-type guns UnlockRequirement holds the price as an integer string; int.Parse
            // throws on anything else.
            int cost = int.Parse(req.UnlockRequirement);
            if (Singleton<FlipGunDataManager>.Instance.GetCurrentGold() >= cost)
            {
                Singleton<FlipGunDataManager>.Instance.UseGold(cost);
                Singleton<FlipGunDataManager>.Instance.UnlockGun(SelectedGun);
            }
        });

        ViewAdsButton_ToUnlock.onClick.AddListener(() =>
        {
            if (CheckCondition(true, true))
            {
                SingletonMono<AdsManager>.Instance.ShowVideo((result) =>
                {
                    if (result == AdsManager.AdsVideoEndError.None)
                    {
                        string data = Singleton<FlipGunDataManager>.Instance.GetGunUnlockData(SelectedGun);
                        // Watch progress is kept per gun id as a decimal string, and empty means
                        // none yet. For example, a stored "2" with a requirement of "3" becomes
                        // "3" and unlocks the gun.
                        int watched = 0;
                        if (data != null && data != string.Empty)
                        {
                            watched = int.Parse(data);
                        }

                        watched += 1;
                        Singleton<FlipGunDataManager>.Instance.SetUnlockData(SelectedGun, watched.ToString());

                        int need = int.Parse(GunRequirement.GetGunRequirement(SelectedGun).UnlockRequirement);
                        if (watched >= need)
                        {
                            Singleton<FlipGunDataManager>.Instance.UnlockGun(SelectedGun);
                        }
                    }
                });
            }
        });

        MessageOkButton.onClick.AddListener(() =>
        {
            MessagePopup.SetActive(false);
        });

        // Adding zero gold just pushes the loaded balance to every gold label.
        Singleton<FlipGunDataManager>.Instance.AddGold(0);
        SetBestScore(Singleton<FlipGunDataManager>.Instance.GetHighestScore());
        mInited = true;

	    Image[] child = Warning.GetComponentsInChildren<Image>();
	    for (int i = 0; i < child.Length; i++)
	    {
	        // Each warning image fades to transparent and back in an endless half-second loop.
	        child[i].DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
	    }
    }

    public void ShowContinueMenu()
    {
        Menu.SetActive(false);
        Pause.SetActive(false);
        InGame.SetActive(false);
        GameOver.SetActive(true);

        // Stops any earlier countdown so only one runs at a time.
        if (mWaitToSkipFunction != null)
        {
            StopCoroutine(mWaitToSkipFunction);
        }

        mWaitToSkipFunction = WaitToSkip();
        StartCoroutine(mWaitToSkipFunction);

        // The ad-continue button shows only while continues remain.
        AdsButtonContinue.gameObject.SetActive(SingletonMono<GameState>.Instance.CanContinue);
    }
    public void SetUIWeight(int w)
    {
        for (int i = 0; i < WeightIcon.Length; i++)
        {
            // The first w icons are white and the rest black; w of 2 with four icons gives white,
            // white, black, black.
            if (w > i)
            {
                WeightIcon[i].color = Color.white;
            }
            else
            {
                WeightIcon[i].color = Color.black;
            }
        }
    }

    /// <summary>
    /// Same scheme as SetUIWeight: the first f icons are white.
    /// </summary>
    public void SetUIFireRate(int f)
    {
        for (int i = 0; i < FireRateIcon.Length; i++)
        {
            if (f > i)
            {
                FireRateIcon[i].color = Color.white;
            }
            else
            {
                FireRateIcon[i].color = Color.black;
            }
        }
    }

    public void SetCurrentBullet(int current, int max)
    {
        BulletText.text = current.ToString();

        // Integer division scales ammo to the icon count: current 3, max 10 and five icons give
        // 15/10 = 1 filled icon. PauseBullets must be at least as long as Bullets.
        int active = (current*Bullets.Length)/max;

        for (int i = 0; i < Bullets.Length; i++)
        {
            Bullets[i].color = (i < active) ? ActiveBulletColor : InactiveBulletColor;
            PauseBullets[i].color = (i < active) ? ActiveBulletColor : InactiveBulletColor;
        }

        PauseBulletText.text = current.ToString();

        // The blinking warning shows when fewer than two bullets remain.
        Warning.SetActive(current < 2);
    }

    public void SetScore(int score)
    {
        Score.text = score.ToString();
        PauseScore.text = score.ToString();
        GameOverScoreText.text = score.ToString();

        // A new best updates the saved data and both best-score labels; nothing is written to disk
        // here.
        if (Singleton<FlipGunDataManager>.Instance.GetHighestScore() < score)
        {
            Singleton<FlipGunDataManager>.Instance.SetHighestScore(score);
            SetBestScore(score);
        }
    }

    public void SetBestScore(int best_score)
    {
        BestScoreText.text = "Bestscore " + best_score;
        PauseBestScoreText.text = "Bestscore " + best_score;
    }

    public void SetGold(int gold)
    {
        CoinText.text = gold.ToString();
        InGameCoinText.text = gold.ToString();
        PauseCoinText.text = gold.ToString();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Pause, focus loss and quit all save the same way, so sending the app to the background
        // keeps progress.
        if (pauseStatus && mInited)
        {
            Singleton<SaveGameManager>.Instance.Save(true, true);
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus && mInited)
        {
            Singleton<SaveGameManager>.Instance.Save(true, true);
        }
    }

    private void OnApplicationQuit()
    {
        if (mInited)
        {
            Singleton<SaveGameManager>.Instance.Save(true, true);
        }
    }

    public void OnSelectedGun(int index)
    {
        SelectedGun = index;

        // Unlocked guns show only Play; locked guns show the one button that matches their unlock
        // type.
        if (Singleton<FlipGunDataManager>.Instance.IsGunUnlocked(SelectedGun))
        {
            PlayButton.gameObject.SetActive(true);
            BuyButton_UseGold.gameObject.SetActive(false);
            ViewAdsButton_ToUnlock.gameObject.SetActive(false);
        }
        else
        {
            PlayButton.gameObject.SetActive(false);

            GunRequirement req = GunRequirement.GetGunRequirement(SelectedGun);
            if (req.UnlockType == GunRequirement.eUnlockType.GOLD)
            {
                BuyButton_UseGold.gameObject.SetActive(true);
                ViewAdsButton_ToUnlock.gameObject.SetActive(false);

                BuyGoldCostText.text = req.UnlockRequirement;
            }
            else if (req.UnlockType == GunRequirement.eUnlockType.ADS)
            {
                BuyButton_UseGold.gameObject.SetActive(false);
                ViewAdsButton_ToUnlock.gameObject.SetActive(true);

                string unlockData = Singleton<FlipGunDataManager>.Instance.GetGunUnlockData(SelectedGun);
                int curAds = 0;
                if (unlockData != null && unlockData != string.Empty)
                {
                    curAds = int.Parse(unlockData);
                }

                int need = int.Parse(req.UnlockRequirement);

                // Shows how many ads are still needed; need 5 with 2 watched gives "3 Ads".
                ViewAdsTimeText.text = (need - curAds) + " Ads";
            }
            else
            {
                Debug.LogError("Unknow type");
            }
        }
    }

    public bool CheckCondition(bool internet, bool ads)
    {
        if (internet && Application.internetReachability == NetworkReachability.NotReachable)
        {
            MessagePopupText.text = "No Internet";
            MessagePopup.SetActive(true);

            return false;
        }

        if (ads && !SingletonMono<AdsManager>.Instance.IsVideoAvaiable())
        {
            MessagePopupText.text = "No Ads";
            MessagePopup.SetActive(true);
            return false;
        }

        return true;
    }

    IEnumerator WaitToSkip()
    {
        float lastTime = Time.time;
        // Runs until 30 seconds pass or the game-over panel is hidden; the fill drops linearly
        // from 1 to 0, reaching 0.5 after 15 seconds.
        while (Time.time < lastTime + 30.0f && GameOver.activeSelf)
        {
            CooldownImage.fillAmount = Mathf.Clamp01(1 - ((Time.time - lastTime)/30f));
            yield return new WaitForEndOfFrame();
        }

        // On timeout the run ends unless an ad is still playing; if the panel was hidden
        // meanwhile, nothing more happens.
        if (!SingletonMono<AdsManager>.Instance.IsWatchingVideoAds() && GameOver.activeSelf)
        {
            Click_TapToSkipButton();
        }

        // Clearing the handle tells the ad-continue failure path that it must end the run itself.
        mWaitToSkipFunction = null;
    }

    public void FireFade()
    {
        FadeImage.gameObject.SetActive(true);
        // The flash starts white at half alpha, fades out over 0.2 seconds, and then the image is
        // hidden.
        FadeImage.color = new Color(1, 1, 1, 0.5f);
        FadeImage.DOFade(0, 0.2f).OnComplete(() =>
        {
            FadeImage.gameObject.SetActive(false);
        });
    }

    private void Click_TapToSkipButton()
    {
        InGame.SetActive(false);
        Pause.SetActive(false);
        Menu.SetActive(true);
        GameOver.SetActive(false);

        SingletonMono<GameState>.Instance.EndGameplay();

        LoseCounter += 1;
        // If no interstitial is available the counter keeps growing, so the next loss that finds
        // one available shows it.
        if (LoseCounter >= 3 && SingletonMono<AdsManager>.I.IsInterstitialAvaiable())
        {
            LoseCounter = 0;
            SingletonMono<AdsManager>.I.ShowInterstitial();
        }
    }
}
