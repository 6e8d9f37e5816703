using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class GameMaster : MonoBehaviour
{
    public static GameMaster instance = null;  //Static instance of GameMaster which allows it to be accessed by any other script.

    Transform tr;

    [Header("Saved Stats")]
    public int[] option;  //[0] gore, [1] screen size, [2] sound, [3] music, [4] spare toggle
    public int[] stat;  //[0] total kills, [1] tutorial done (the main menu has been reached)

    [Header("Game Mode")]
    public int gameMode;  //0 = career, 1 = arcade, 2 = quickfight, 3 = tutorial
    public int playerCount = 1;

    [Header("Arena")]
    public int arena;
    //0 = open, 1 = two platforms, 2 = complex maze, 3 = catwalk, 4 = big obstacle
    public int qfArena;

    [Header("Gold")]
    public int gold;

    [Header("Throwables")]
    public int p1Throwables;
    public int p2Throwables;
    public int qfThrowables;

    /*
     #     # ####### ##### #     # #       #######    #####  ####### ####### #######  #####  
      #   #  #         #   #     # #       #         #     # #       #     # #       #     # 
       # #   #         #   #     # #       #         #       #       #     # #       #       
        #    #####     #   #     # #       #####      #####  #####   #     # #####   #  #### 
       # #   #         #    #   #  #       #               # #       #     # #       #     # 
      #   #  #         #     # #   #       #         #     # #       #     # #       #     # 
     #     # #######   #      #    ####### #######    #####  ####### ####### #######  #####  
    */
                                                                                               
    [Header("Career Mode Stats")]
    public int careerStage;  //0 = Overworld, 1 = Recruitment, 2 = Armor Upgrade, 3 = Weapon Upgrade
    public int cCurFame;
    public int cBestFame;
    public int cNextFameLevel;
    public int cCurBattles;
    public int cBestBattles;
    public int cCurMap;
    public bool cNewMap = true;  //true = no battles won on current map yet.

    public CharacterStats cPlayerStats;


    /*
            #     ######  #     # ####### ######   ####### #     #    #####  ####### ####### #######  #####  
           # #    #     # #  #  # #     # #     #  #     # ##    #   #     # #       #     # #       #     # 
          #   #   #     # #  #  # #     # #     #  #     # # #   #   #       #       #     # #       #       
         #     #  ######  #  #  # #     # ######   #     # #  #  #   #  #### #####   #     # #####    #####  
         #######  #   #   #  #  # #     # #   #    #     # #   # #   #     # #       #     # #             # 
         #     #  #    #  #  #  # #     # #    #   #     # #    ##   #     # #       #     # #       #     # 
         #     #  #     #  ## ##  ####### #     #  ####### #     #    #####  ####### ####### #######  #####  
    */
                                                                                                              
    [Header("Arcade Mode Stats")]

    public CharacterStats aPlayerStats;
    public int aHighscore;
    public bool aHasPlayed;

    
    /* 
     #####  #     # ###  #####  #    #          ####### ### #######    #####  ####### ####### #######  #####  
    #     # #     #  #  #     # #   #           #        #     #      #     # #       #     # #       #     # 
    #       #     #  #  #       #  #            #        #     #      #       #       #     # #       #       
    #       #     #  #  #       ###             #####    #     #       #####  #####   #     # #####    #####  
    #       #     #  #  #       #  #            #        #     #            # #       #     # #             # 
    #     # #     #  #  #     # #   #           #        #     #      #     # #       #     # #       #     # 
     #####   #####  ### #####  #    #           #       ###    #       #####  ####### ####### #######  #####  
    */
                                                                                                                

    [Header("Quick Fight Mode Stats")]

    public CharacterStats qfP1Stats;
    public CharacterStats qfP2Stats;
    public int qfP1Wins;
    public int qfP2Wins;
    public bool qfP1Rand;
    public bool qfP2Rand;
    public int[] qfItemUnlocked;


    [Header("Controllers")]
    public int qfP1Controller;
    public int qfP2Controller;

    [Header("Tutorial")]
    public bool[] shownTutorial = new bool[3];

    public Color32[] arenaBgColor = new Color32[] { new Color32(48, 81, 90, 255), new Color32(155, 115, 85, 255), new Color32(238, 111, 80, 255) };

    //_____________ Fades  _______________
    GameObject blackFade;
    SpriteRenderer blackFadeSr;
    float fadeTimer;
    float fadeSpeed;  //Multiply this by deltaTime
    Coroutine fadeEnum;
    Color fadeClr = Color.white;

    float t;

    float aspectRatio;
    //______________________________

    //_______ Ads ________
    bool useTestAd;
    [Header("Ad Settings")]
    float adThreshold = 30f;  //Minimum seconds you have to be in the battle for ad to show.
    float adTimeCounter;
    bool adIsCounting;
    string iOSAppID = "YOUR_IOS_ADMOB_APP_ID";
    string androidAppID = "YOUR_ANDROID_ADMOB_APP_ID";
    public string iOSAdUnitID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
    public string androidAdUnitID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    string testAdID = "ca-app-pub-3940256099942544/1033173712";

    GoogleMobileAds.Api.InterstitialAd ad;


    /*
       #    ######  ####### 
      # #   #     # #       
     #   #  #     # #       
    #     # ######  #####   
    ####### #   #   #       
    #     # #    #  #       
    #     # #     # ####### 
    */

    private void Awake()
    {
        Application.targetFrameRate = 60;
        gameMode = 1;
        qfP1Controller = 1;
        qfP2Controller = 0;

        //_____________________
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);
        //_________________________

        tr = GetComponent<Transform>();

        cPlayerStats = tr.Find("CPlayerStats").GetComponent<CharacterStats>();
        aPlayerStats = tr.Find("APlayerStats").GetComponent<CharacterStats>();
        qfP1Stats = tr.Find("QFP1Stats").GetComponent<CharacterStats>();
        qfP2Stats = tr.Find("QFP2Stats").GetComponent<CharacterStats>();

        //Needs ran on each new career.
        gold = 25;
        cCurFame = 0;
        cNextFameLevel = 100;
        p1Throwables = 3;
        p2Throwables = 3;
        qfThrowables = 3;

        //_________
        blackFade = transform.Find("BlackFade").gameObject;
        blackFadeSr = blackFade.GetComponent<SpriteRenderer>();

        aspectRatio = ((float)Screen.width) / ((float)Screen.height);

        qfArena = 1;

        LoadAllSaves();
    }


    private void Start()
    {
        string appID;
        #if UNITY_ANDROID
        appID = androidAppID;
        #elif UNITY_IPHONE
        appID = iOSAppID;
        #else
        appID = "unexpected_platform";
        #endif

        // Initialize the Google Mobile Ads SDK.
        GoogleMobileAds.Api.MobileAds.Initialize(appID);
        RequestAd();
    }


    /*
    ####### #     # #     #  #####  ####### ### ####### #     #     ######  ####### ###  #####  #    #  #####  ####### ####### ####### 
       #    #     # ##    # #     #    #     #  #     # ##    #     #     # #       #  #     # #   #  #     #    #    #       #       
       #    #     # # #   # #          #     #  #     # # #   #     #     # #       #  #       #  #   #          #    #       #       
       #    #     # #  #  #  #####     #     #  #     # #  #  #     ######  #####   #  #       ###     #####     #    #####   #####   
       #    #     # #   # #       #    #     #  #     # #   # #     #   #   #       #  #       #  #         #    #    #       #       
       #    #     # #    ## #     #    #     #  #     # #    ##     #    #  #       #  #     # #   #  #     #    #    #       #       
       #     #####  #     #  #####     #    ### ####### #     #     #     # ####### ###  #####  #    #  #####     #    ####### ####### 
    */

    public void ToMenuScene(int _gameMode, int _subMenu = 0)
    {
        SoundManager.instance.Music(1);
        adIsCounting = false;
        if (_gameMode == -1)//Main menu.
        {
            SoundManager.instance.Ambience(0);
			SceneManager.LoadScene("MainMenus");
		}
        else if (_gameMode == 0)//Career menu.
        {
            gameMode = _gameMode;
            careerStage = _subMenu;

            SoundManager.instance.Ambience(0);
            SceneManager.LoadScene("CareerMenus");
        }
        else if (_gameMode == 1)//Arcade menu.
        {
            gameMode = _gameMode;

            SoundManager.instance.Ambience(1);
            SceneManager.LoadScene("ArcadeMenus");
        }
        else if (_gameMode == 2)//Quickfight menu.
        {
            qfP1Wins = 0;
            qfP2Wins = 0;
            gameMode = _gameMode;

            SoundManager.instance.Ambience(0);
            SceneManager.LoadScene("QuickFightMenus");
        }
    }

    public void ToBattleScene(int _gm = -1)
    {
        adIsCounting = true;

        if (_gm > -1)
        {
            gameMode = _gm;
        }
        //__________ Career Mode _____________
        if (gameMode == 0)
        {
            SoundManager.instance.Music(2);
            playerCount = 1;
            SceneManager.LoadScene("CareerBattle");
        }
        //__________ Arcade Mode _____________
        else if (gameMode == 1)
        {
            SoundManager.instance.Music(3);
            arena = 0;
            playerCount = 1;
            p1Throwables = 3;
            p2Throwables = 0;
            SceneManager.LoadScene("ArcadeBattle");
        }
        //___________ Quick Fight Mode ___________
        else if (gameMode == 2)
        {
            SoundManager.instance.Music(2);
            playerCount = 1;
            p1Throwables = qfThrowables;
            p2Throwables = qfThrowables;
            SceneManager.LoadScene("QuickFightBattle");
        }
        //___________ Tutorial Mode ___________
        else if (gameMode == 3)
        {
            SoundManager.instance.Music(0);
            SoundManager.instance.Ambience(0);
            playerCount = 1;
            p1Throwables = 0;
            p2Throwables = 0;
            SceneManager.LoadScene("Tutorial");
        }
    }

    private void Update()
    {
        if (adIsCounting)
        {
            adTimeCounter += Time.deltaTime;
        }
    }

    public float[] GetArenaXLimits()
    {
        if (gameMode == 0)
        {
            if (arena == 0)//Open field.
            {
                return new float[]{ -9.5f, 9.5f };
            }
            else if (arena == 1)//Two platforms.
            {
                return new float[]{ -9f, 9f};
            }
            else if (arena == 2)//Maze.
            {
                return new float[]{ -11f, 7f };
            }
            else//Big obstacle.
            {
                return new float[]{ -7f, 7f };
            }
        }
        else if (gameMode == 1)
        {
            return new float[]{ -11f, 7f };
        }
        else
        {
            if (qfArena == 0)//Open field.
            {
                return new float[]{ -9.5f, 9.5f };
            }
            else if (qfArena == 1)//Two platforms.
            {
                return new float[]{ -9f, 9f};
            }
            else if (qfArena == 2)//Maze.
            {
                return new float[]{ -11f, 7f };
            }
            else//Big obstacle.
            {
                return new float[]{ -7f, 7f };
            }
        }
    }

    public bool MakePurchase(int _price)
    {
        if(gold - _price >= 0)
        {
            gold -= _price;
            return true;
        }

        return false;
    }
        
    void LoadAllSaves()
    {
        //______ Arcade _______
        aHighscore = PlayerPrefs.GetInt("ahs", 0);



        //_______ Stats ________
        string sStats = PlayerPrefs.GetString("stats", "0,0");
        int[] sStatsSplit = System.Array.ConvertAll(sStats.Split(new char[]{','}), int.Parse);

        for (int i = 0; i < stat.Length; i++)
        {
            if (i < sStatsSplit.Length)
            {
                stat[i] = sStatsSplit[i];
            }
            else
            {
                stat[i] = 0;
            }
        }

        //________ Options ________
        string sOptions = PlayerPrefs.GetString("opt", "1,1,1,1,1");
        int[] sOptionsSplit = System.Array.ConvertAll(sOptions.Split(new char[]{','}), int.Parse);

        

        for (int i = 0; i < option.Length; i++)
        {
            if (i < sOptionsSplit.Length)
            {
                option[i] = sOptionsSplit[i];
            }
            else
            {
                option[i] = 1;
            }
        }
    }

    public void SaveStats()
    {
        string sStats = string.Empty;

        for (int i = 0; i < stat.Length; i++)
        {
            sStats += stat[i].ToString();
            if (i < stat.Length - 1)
            {
                sStats += ",";
            }
        }
        PlayerPrefs.SetString("stats", sStats);
        PlayerPrefs.Save();
    }

    public void SaveOptions()
    {
        string sOptions = string.Empty;
        for (int i = 0; i < option.Length; i++)
        {
            sOptions += option[i].ToString();
            if (i < option.Length - 1)
            {
                sOptions += ",";
            }
        }
        PlayerPrefs.SetString("opt", sOptions);
        PlayerPrefs.Save();
    }

    public void SaveArcadeHighscore(int hs)
    {
        aHighscore = hs;
        LeaderboardScore(hs, 0);
        PlayerPrefs.SetInt("ahs", hs);
        PlayerPrefs.Save();
    }
//____________ Unlock Armor And Weapons ___________________
    public void UnlockQFItems()//Runs on hs change. Check each item for its unlock requirement so that when temporarily playable char gets changed it will still lock the unlocked items.
    {
        int length = 0;
        for (int c = 0; c < 8; c++)
        {
            if (c == 0)//Head.
            {
                length = ItemManager.instance.roman.head.Length;
            }
            else if (c == (int)ItemManager.Equipment.HELMET)
            {
                length = 12;
            }
            else if (c == (int)ItemManager.Equipment.ARMOR)//Armor.
            {
                length = ItemManager.instance.armor.Length;
            }
            else if (c == (int)ItemManager.Equipment.WEAPON)//Weapon.
            {
                length = ItemManager.instance.weapon.Length;
            }
            else if (c == (int)ItemManager.Equipment.SHIELD)//Shield.
            {
                length = ItemManager.instance.shield.Length;
            }
            else if (c == (int)ItemManager.Equipment.GLOVES)//Gloves.
            {
                length = ItemManager.instance.gloves.Length;
            }
            else if (c == (int)ItemManager.Equipment.PANTS)//Pants.
            {
                length = ItemManager.instance.pants.Length;
            }
            else if (c == (int)ItemManager.Equipment.SHOES)//Shoes.
            {
                length = ItemManager.instance.shoes.Length;
            }

            for (int i = 0; i < length; i++)
            {
                qfItemUnlocked[c] = 0;
            }

            

            for (int i = 0; i < length; i++)
            {
                if (QFItemUnlockRequirement(c, i) <= aHighscore)
                {
                    qfItemUnlocked[c]++;
                }
            }
        }
    }

    public int QFItemUnlockRequirement(int _cat, int _item)
    {
        if (_cat == 0)
        {
            if (_item > 7)
            {
                _item -= 8;
            }
            else if (_item > 3)
            {
                _item -= 4;
            }

            if (_item > 0)//We don't want to change _item to -1 if it is 0.
            {
                return 6 * _item;
            }
            else
            {
                return 0;
            }
        }
        else if (_cat == (int)ItemManager.Equipment.HELMET)
        {
            if (_item > 11)
            {
                _item -= 12;
            }

            if (_item > 2)//We don't want to change _item to 0 if it is -3.
            {
                return 1 + _item + Mathf.RoundToInt(_item * 0.5f);
            }
            else
            {
                return 0;
            }
        }
        else if (_cat == (int)ItemManager.Equipment.ARMOR)
        {
            if (_item > 2)//We don't want to change _item to 0 if it is -3.
            {
                return 1 + _item + Mathf.RoundToInt(_item * 0.3f);
            }
            else
            {
                return 0;
            }
        }
        else if (_cat == (int)ItemManager.Equipment.WEAPON)
        {
            if (_item > 2)//We don't want to change _item to 0 if it is -3.
            {
                return 1 + _item + Mathf.RoundToInt(_item * 0.3f);
            }
            else
            {
                return 0;
            }
        }
        else if (_cat == (int)ItemManager.Equipment.SHIELD)
        {
            if (_item > 2)//We don't want to change _item to 0 if it is -3.
            {
                return 1 + _item + Mathf.RoundToInt(_item * 0.3f);
            }
            else
            {
                return 0;
            }
        }
        else if (_cat == (int)ItemManager.Equipment.GLOVES)
        {
            if (_item > 2)//We don't want to change _item to 0 if it is -3.
            {
                return 1 + _item + Mathf.RoundToInt(_item * 0.3f);
            }
            else
            {
                return 0;
            }
        }
        else if (_cat == (int)ItemManager.Equipment.PANTS)
        {
            if (_item > 2)//We don't want to change _item to 0 if it is -3.
            {
                return 1 + _item + Mathf.RoundToInt(_item * 0.3f);
            }
            else
            {
                return 0;
            }
        }
        else if (_cat == (int)ItemManager.Equipment.SHOES)
        {
            if (_item > 2)//We don't want to change _item to 0 if it is -3.
            {
                return 1 + _item + Mathf.RoundToInt(_item * 0.3f);
            }
            else
            {
                return 0;
            }
        }

        return -1;
    }

    public bool QFItemIsUnlocked(int _cat, int _item)
    {
        if (_cat == (int)ItemManager.Equipment.HELMET)
        {
            if (_item > 11)
            {
                _item -= 12;
            }
        }

        if (qfItemUnlocked[_cat] > _item)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

//_________________ Fade Effects ____________________

    public void FadeIn(float _speed)
    {
        blackFade.SetActive(true);
        fadeSpeed = _speed;
        fadeTimer = 1f;

        if (fadeEnum != null)
            StopCoroutine(fadeEnum);
        fadeEnum = StartCoroutine(FadeInEnum());
    }

    IEnumerator FadeInEnum()
    {
        while (fadeTimer > 0f)
        {
            fadeTimer -= fadeSpeed * Time.deltaTime;

            if (fadeTimer < 0f)
            {
                fadeTimer = 0f;
            }

            t = fadeTimer;
            //Smooth step formula.
            t = t * t * (3f - 2f * t);


            fadeClr.a = t;
            blackFadeSr.color = fadeClr;

            yield return new WaitForEndOfFrame();
        }

        blackFade.SetActive(false);
    }

    public void FadeOut(float _speed)
    {
        blackFade.SetActive(true);
        fadeSpeed = _speed;
        fadeTimer = 0f;

        if (fadeEnum != null)
            StopCoroutine(fadeEnum);
        fadeEnum = StartCoroutine(FadeOutEnum());
    }

    IEnumerator FadeOutEnum()
    {
        while (fadeTimer < 1f)
        {
            fadeTimer += fadeSpeed * Time.deltaTime;

            if (fadeTimer > 1f)
            {
                fadeTimer = 1f;
            }

            t = fadeTimer;
            //Smooth step formula.
            t = t * t * (3f - 2f * t);


            fadeClr.a = t;
            blackFadeSr.color = fadeClr;

            yield return new WaitForEndOfFrame();
        }
    }
    

//________________ UI Camera Size __________________
    float uiCamSize = 2.7f;

    public float GetDistToScreenXEdge()
    {
        return aspectRatio * uiCamSize;
    }

    public float GetDistToScreenYEdge()
    {
        return uiCamSize;
    }


//________________________ Ads __________________________
    public void RequestAd()
    {
        if (ad == null)
        {
            BuildAdRequest();
        }
        else
        {
            if (!ad.IsLoaded())
            {
                BuildAdRequest();
            }
        }
    }

    void BuildAdRequest()
    {
        string adUnitId;
        #if UNITY_ANDROID
        adUnitId = androidAdUnitID;
        #elif UNITY_IPHONE
        adUnitId = iOSAdUnitID;
        #else
        adUnitId = "unexpected_platform";
        #endif
        ad = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        ad.OnAdClosed += HasClosedInterstitial;  
        // Load the interstitial with the request.
        ad.LoadAd(request);
    }

    void ShowAd()
    {
        if (ad != null)
        {
            if (ad.IsLoaded())
            {
                ad.Show();
            }
            else
            {
                RequestAd();
            }
        }
    }

    void HasClosedInterstitial(object sender, System.EventArgs e)
    {
        ad.Destroy();
        RequestAd();
    }

    public void AdBreak()
    {
        adIsCounting = false;
        if (adTimeCounter >= adThreshold)
        {
            ShowAd();
            adTimeCounter = 0f;
            if (adThreshold == 30f)
            {
                adThreshold = 50f;//After the first ad, jump ahead before the regular increase below.
            }
            adThreshold += 10f;//Increase required seconds to next time an ad is shown.
            if (adThreshold > 120f)//Max of 120 seconds
            {
                adThreshold = 120;
            }
        }
    }

    public bool ShouldShowAd()
    {
        if (adTimeCounter >= adThreshold)
        {
            if (ad != null)
            {
                if (ad.IsLoaded())
                {
                    return true;
                }
                else
                {
                    RequestAd();
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
//____________ Achievements ____________
    public void KilledEnemy()
    {
        stat[0]++;

        if (Social.localUser.authenticated)
        {
            if (stat[0] > 99)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_KILLS_100", 100.0f, (bool success) => {
                });
            }
            else if (stat[0] > 49)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_KILLS_50", 100.0f, (bool success) => {
                });
            }
            else if (stat[0] > 0)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_FIRST_KILL", 100.0f, (bool success) => {
                });
            }
        }
        SaveStats();
    }

    public void LeaderboardScore(int _score, int _leaderboard)
    {
        if (Social.localUser.authenticated)
        {
            if (_leaderboard == 0)
            {
                Social.ReportScore(_score, "LEADERBOARD_ID_ARCADE", (bool success) => {
                });

                if (_score >= 20)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_SCORE_10", 100.0f, (bool success) => {
                    });
                    Social.ReportProgress("ACHIEVEMENT_ID_SCORE_20", 100.0f, (bool success) => {
                    });
                }
                else if (_score >= 10)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_SCORE_10", 100.0f, (bool success) => {
                    });
                }
            }
        }
    }


    public void ShowLeaderboard(int lb)
    {
        if (Social.localUser.authenticated)
        {
            if (lb == 0)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_ARCADE");
            }
            else
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI();
            }
        }
        else
        {
            LaunchSocialPlatform();
        }
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public void LaunchSocialPlatform()
    {
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) => {
        });
    }
}
