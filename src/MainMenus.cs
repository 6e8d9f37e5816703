/*
 * Runs the title-screen menus: Awake caches the four sub-menu panels and their buttons by
 * hierarchy path, Start shows the main menu, and Update raycasts each new touch through the UI
 * camera and acts on which transform was hit, given the current sub-menu. ToSubMenu swaps the
 * active panel and title sprite, and opening the options panel reloads its labels from
 * GameMaster.instance.option through LoadOptions. ChangeOption cycles those values in place;
 * GameMaster saves them only when the options Confirm button is pressed. On the main menu,
 * SelectGameMode and ScrollGameModeButton wrap mmGameModeSelected over mmGameModeName and relabel
 * the Play, Left and Right buttons, with scrolling also playing a slide animation. Persistent
 * state lives in the GameMaster and SoundManager singletons.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenus : MonoBehaviour {

    Transform tr;
    
    // MENUS
    int curSubMenu;
    /// <summary>
    /// Indexed by sub-menu number, which is also curSubMenu and the titleSprite index: 0 main, 1
    /// store, 2 options, 3 info.
    /// </summary>
    GameObject[] subMenu = new GameObject[4];
    Camera uiCam; // UI Camera
    /// <summary>
    /// Overwritten for each new touch; a miss leaves hit.transform null, which matches no button.
    /// </summary>
    RaycastHit2D hit; // Used to Check What Was Clicked

    // TITLE LOGO
    SpriteRenderer titleSr;
    /// <summary>
    /// Indexed by sub-menu number in ToSubMenu, so it needs an entry for each of the four panels.
    /// </summary>
    [SerializeField]
    Sprite[] titleSprite;

// MAIN MENU
    // Game Mode Play, Left and Right
    Transform[] mmGameModeBtn = new Transform[3]; // Play, Left and Right
    SpriteRenderer[] mmGameModeBtnBgSr = new SpriteRenderer[3]; // Play, Left and Right
    TextMesh[] mmGameModeBtnText = new TextMesh[3]; // Current, Last, Next
    /// <summary>
    /// The order here fixes each mode's index, which is stored in GameMaster.instance.gameMode; the
    /// array length drives all wrapping below.
    /// </summary>
    string[] mmGameModeName = new string[] { "CAREER", "ARCADE", "QUICK FIGHT", "PRACTISE" };
    /// <summary>
    /// One icon per mode, all children of the Play button; only the one for the selected mode is
    /// active.
    /// </summary>
    GameObject[] mmGameModeIcon = new GameObject[4];
    TextMesh mmGameModeDescText; // Descripton Text
    Transform mmAchievementsBtn;
    Transform mmLeaderboardsBtn;
    Transform mmInfoBtn;
    Transform mmStoreBtn; // Store Button
    Transform mmOptionsBtn; // Options Button
    Transform mmQuitBtn; // Quit Button
    SpriteRenderer[] mmBtnSr = new SpriteRenderer[5]; // Sprite Renderer
    /// <summary>
    /// Kept so a new scroll can stop a slide that is still running before starting its own.
    /// </summary>
    Coroutine scrollGameModeButtonEnum;
    int mmGameModeSelected;

    // STORE MENU
    TextMesh smGoldText; // Gold Text
    Transform smConfirmBtn; // Confirm Button

    // OPTIONS MENU
    Transform omConfirmBtn; // Confirm Button
    SpriteRenderer omConfirmBtnSr;
    /// <summary>
    /// Awake fills all five slots from OMOption0 to OMOption4, and the slot index is the number
    /// that ChangeOption receives.
    /// </summary>
    Transform[] omOptionBtn = new Transform[5]; // 0 = Gore, 1 = Screen Size, 2 = Sound, 3 = Music
    SpriteRenderer[] omOptionBtnSr = new SpriteRenderer[5]; // Sprite Renderer
    SpriteRenderer[] omOptionIconSr = new SpriteRenderer[5]; // Sprite Renderer
    TextMesh[] omOptionBtnText = new TextMesh[5];
    TextMesh omKillsText;
    /// <summary>
    /// Indexed by the gore option value 0 to 2; soundIcon and musicIcon below are indexed by 0 or
    /// 1.
    /// </summary>
    [SerializeField]
    Sprite[] goreIcon;
    [SerializeField]
    Sprite[] soundIcon;
    [SerializeField]
    Sprite[] musicIcon;
    
    // INFO MENU
    Transform imConfirmBtn; // Confirm Button
    SpriteRenderer imConfirmBtnSr;
    Transform imWebsiteBtn;
    Transform imFacebookBtn;
    Transform imTwitterBtn;
    Transform imMoreGamesBtn;

    Touch touch; // Get Players Touch

    void Awake ()
    {
        tr = GetComponent<Transform>();
        // Found by object name anywhere in the scene; the other lookups use paths under this
        // object's transform, and a missing path makes the following call throw in Awake.
        uiCam = GameObject.Find("UICamera").GetComponent<Camera>(); 
        titleSr = tr.Find("Title").GetComponent<SpriteRenderer>();

        subMenu[0] = tr.Find("MainMenu").gameObject;
        subMenu[1] = tr.Find("StoreMenu").gameObject;
        subMenu[2] = tr.Find("OptionsMenu").gameObject;
        subMenu[3] = tr.Find("InfoMenu").gameObject;

        mmGameModeBtn[0] = tr.Find("MainMenu/MMGameModePlay");
        mmGameModeBtn[1] = tr.Find("MainMenu/MMGameModeLeft");
        mmGameModeBtn[2] = tr.Find("MainMenu/MMGameModeRight");
        mmGameModeBtnText[0] = mmGameModeBtn[0].Find("BtnText").GetComponent<TextMesh>();
        mmGameModeBtnText[1] = mmGameModeBtn[1].Find("BtnText").GetComponent<TextMesh>();
        mmGameModeBtnText[2] = mmGameModeBtn[2].Find("BtnText").GetComponent<TextMesh>();
        // All four icons sit under the Play button, so they move with it during the slide.
        mmGameModeIcon[0] = mmGameModeBtn[0].Find("BtnIcon0").gameObject;
        mmGameModeIcon[1] = mmGameModeBtn[0].Find("BtnIcon1").gameObject;
        mmGameModeIcon[2] = mmGameModeBtn[0].Find("BtnIcon2").gameObject;
        mmGameModeIcon[3] = mmGameModeBtn[0].Find("BtnIcon3").gameObject;
        mmGameModeDescText = tr.Find("MainMenu/MMGameModeDesc").GetComponent<TextMesh>();
        mmAchievementsBtn = tr.Find("MainMenu/MMAchievementsBtn");
        mmLeaderboardsBtn = tr.Find("MainMenu/MMLeaderboardsBtn");
        mmInfoBtn = tr.Find("MainMenu/MMInfoBtn");
        mmStoreBtn = tr.Find("MainMenu/MMStoreBtn");
        mmOptionsBtn = tr.Find("MainMenu/MMOptionsBtn");
        mmQuitBtn = tr.Find("MainMenu/MMQuitBtn");
        mmBtnSr[0] = mmLeaderboardsBtn.Find("BtnBg").GetComponent<SpriteRenderer>();
        mmBtnSr[1] = mmAchievementsBtn.Find("BtnBg").GetComponent<SpriteRenderer>();
        mmBtnSr[2] = mmStoreBtn.Find("BtnBg").GetComponent<SpriteRenderer>();
        mmBtnSr[3] = mmOptionsBtn.Find("BtnBg").GetComponent<SpriteRenderer>();
        mmBtnSr[4] = mmQuitBtn.Find("BtnBg").GetComponent<SpriteRenderer>();

        smGoldText = tr.Find("StoreMenu/Gold").GetComponent<TextMesh>();
        smConfirmBtn = tr.Find("StoreMenu/SMConfirmBtn");

        omConfirmBtn = tr.Find("OptionsMenu/OMConfirmBtn");
        omConfirmBtnSr = omConfirmBtn.Find("BtnBg").GetComponent<SpriteRenderer>();
        // Each option button must have BtnBg, BtnIcon and BtnText children.
        for (int o = 0; o < omOptionBtn.Length; o++)
        {
            omOptionBtn[o] = tr.Find("OptionsMenu/OMOption" + o);
            omOptionBtnSr[o] = omOptionBtn[o].Find("BtnBg").GetComponent<SpriteRenderer>();
            omOptionIconSr[o] = omOptionBtn[o].Find("BtnIcon").GetComponent<SpriteRenderer>();
            omOptionBtnText[o] = omOptionBtn[o].Find("BtnText").GetComponent<TextMesh>();
        }
        omKillsText = tr.Find("OptionsMenu/OMKills").GetComponent<TextMesh>();

        imConfirmBtn = tr.Find("InfoMenu/IMConfirmBtn");
        imConfirmBtnSr = imConfirmBtn.Find("BtnBg").GetComponent<SpriteRenderer>();
        imWebsiteBtn = tr.Find("InfoMenu/IMWebsiteBtn");
        imFacebookBtn = tr.Find("InfoMenu/IMFacebookBtn");
        imTwitterBtn = tr.Find("InfoMenu/IMTwitterBtn");
        imMoreGamesBtn = tr.Find("InfoMenu/IMMoreGamesBtn");
    }

    void Start ()
    {
        curSubMenu = 0;
        titleSr.sprite = titleSprite[0];

        // A stat[1] of 0 makes this run set the selected mode to index 1, set stat[1] to 1 and
        // save, so later launches keep the stored mode instead.
        if (GameMaster.instance.stat[1] == 0)
        {
            GameMaster.instance.gameMode = 1;
            GameMaster.instance.stat[1] = 1;
            GameMaster.instance.SaveStats();
        }

        mmGameModeSelected = GameMaster.instance.gameMode;
        // Applies the stored mode without animation, wrapping it into range if needed.
        SelectGameMode(mmGameModeSelected);

        // All panels are moved to the local origin so they overlap, and only the main menu is left
        // active, which matches curSubMenu 0.
        for (int i = 0; i < subMenu.Length; i++)
        {
            subMenu[i].transform.localPosition = Vector2.zero;
            if(i > 0)
            {
                subMenu[i].SetActive(false);
            }
        }
        
        GameMaster.instance.FadeIn(4);
    }

    void Update ()
    {
        for (int i = 0; i < Input.touches.Length; i++)
        {            
            touch = Input.GetTouch(i);
            // Only the first frame of a touch acts, so holding a finger on a button does not
            // repeat it.
            if (touch.phase == TouchPhase.Began)
            {
                // A ray with zero direction tests only the touched world point, returning the 2D
                // collider under it.
                hit = Physics2D.Raycast(uiCam.ScreenToWorldPoint(touch.position), Vector2.zero);

                if (curSubMenu == 0) // Main Menu
                {
                    if (hit.transform == mmGameModeBtn[0]) // Play
                    {
                        // Mode index 0 does not start; it only plays a different sound.
                        if (mmGameModeSelected != 0)
                        {
                            // Mode 3 goes straight to a battle scene, while modes 1 and 2 open the
                            // menu scene with the mode number.
                            if (mmGameModeSelected != 3)
                            { GameMaster.instance.ToMenuScene(mmGameModeSelected, 0); }
                            else
                            { GameMaster.instance.ToBattleScene(mmGameModeSelected); }
                            SoundManager.instance.UISound(8);
                        }
                        else { SoundManager.instance.UISound(1); }
                    }
                    else if (hit.transform == mmGameModeBtn[1]) // Last
                    {
                        SoundManager.instance.UISound(3);
                        // Scrolling left passes -1, which also sets the slide direction of the
                        // animation.
                        ScrollGameModeButton(-1);
                    }
                    else if (hit.transform == mmGameModeBtn[2]) // Next
                    {
                        SoundManager.instance.UISound(3);
                        ScrollGameModeButton(1);
                    }
                    else if (hit.transform == mmStoreBtn) // Store Menu
                    {
                        SoundManager.instance.UISound(6);
                        ToSubMenu(1);
                    }
                    else if (hit.transform == mmOptionsBtn) // Options Menu
                    {
                        SoundManager.instance.UISound(6);
                        ToSubMenu(2);
                    }
                    else if (hit.transform == mmAchievementsBtn)
                    {
                        SoundManager.instance.UISound(6);
                        GameMaster.instance.ShowAchievements();
                    }
                    else if (hit.transform == mmLeaderboardsBtn)
                    {
                        SoundManager.instance.UISound(6);
                        GameMaster.instance.ShowLeaderboard(-1);
                    }
                    else if (hit.transform == mmInfoBtn)
                    {
                        SoundManager.instance.UISound(6);
                        ToSubMenu(3);
                    }
                }
                else if (curSubMenu == 1) // Store Menu
                {
                    if (hit.transform == smConfirmBtn) // Confirm
                    {
                        SoundManager.instance.UISound(5);
                        ToSubMenu(0);
                    }
                }
                else if (curSubMenu == 2) // Options Menu
                {
                    if (hit.transform == omConfirmBtn) // Confirm
                    {
                        SoundManager.instance.UISound(5);
                        // Options are saved before leaving; this Confirm button is the only way
                        // back from the options panel.
                        GameMaster.instance.SaveOptions();
                        ToSubMenu(0);
                    }
                    else
                    {
                        // Each option button's index in omOptionBtn is passed as the option
                        // number.
                        for (int o = 0; o < omOptionBtn.Length; o++)
                        {
                            if(hit.transform == omOptionBtn[o])
                            {
                                ChangeOption(o);
                            }
                        }
                    }
                }
                else if (curSubMenu == 3) // Info Menu
                {
                    if (hit.transform == imConfirmBtn) // Confirm
                    {
                        SoundManager.instance.UISound(5);
                        ToSubMenu(0);
                    }
                    else if (hit.transform == imWebsiteBtn) // Website
                    {
                        // Each info button plays the same sound and opens a fixed address through
                        // Application.OpenURL.
                        SoundManager.instance.UISound(0);
                        Application.OpenURL("https://www.studio.example");
                    }
                    else if (hit.transform == imFacebookBtn) // Facebook Page
                    {
                        SoundManager.instance.UISound(0);
                        Application.OpenURL("https://facebook.com/SampleGames");
                    }
                    else if (hit.transform == imTwitterBtn) // Twitter Page
                    {
                        SoundManager.instance.UISound(0);
                        Application.OpenURL("https://twitter.com/SampleGames");
                    }
                    else if (hit.transform == imMoreGamesBtn) // Google Play Page
                    {
                        SoundManager.instance.UISound(0);
                        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
                    }
                }
            }
        }
    }

    void ToSubMenu (int _subMenu)
    {
        // The title sprite follows the panel, so titleSprite needs as many entries as subMenu.
        titleSr.sprite = titleSprite[_subMenu];
        // curSubMenu still holds the old panel here, so it is hidden before the new one is shown;
        // picking the same panel hides and re-shows it.
        subMenu[curSubMenu].SetActive(false);
        subMenu[_subMenu].SetActive(true);

        if (_subMenu == 0) // Main Menu
        {

        }
        else if (_subMenu == 1) // Store Menu
        {

        }
        else if (_subMenu == 2) // Options Menu
        {
            // Labels and icons are refreshed from the saved values each time the panel opens,
            // since ChangeOption only updates them while it is open.
            LoadOptions();
        }
        else if (_subMenu == 3) // Info Menu
        {

        }
        // Updated last so the lines above still see the previous panel.
        curSubMenu = _subMenu;
    }

    /// <summary>
    /// Only values 1 and 2 get their own labels; gore or screen values outside them fall through to
    /// the last case, and sound, music or option 4 values other than 1 show as off.
    /// </summary>
    void LoadOptions ()
    {
        // Gore
        if (GameMaster.instance.option[(int)OPTION_TYPES.GORE] == 2)
        { omOptionBtnText[0].text = "Gore On"; omOptionIconSr[0].sprite = goreIcon[2]; }
        else if (GameMaster.instance.option[(int)OPTION_TYPES.GORE] == 1)
        { omOptionBtnText[0].text = "Blood Only"; omOptionIconSr[0].sprite = goreIcon[1]; }
        else
        { omOptionBtnText[0].text = "No Blood"; omOptionIconSr[0].sprite = goreIcon[0]; }

        // Screen
        if (GameMaster.instance.option[1] == 2)
        { omOptionBtnText[1].text = "Screen: Big"; }
        else if (GameMaster.instance.option[1] == 1)
        { omOptionBtnText[1].text = "Screen: Normal"; }
        else
        { omOptionBtnText[1].text = "Screen: Small"; }

        // Sound
        if (GameMaster.instance.option[2] == 1)
        { omOptionBtnText[2].text = "Sound On"; omOptionIconSr[2].sprite = soundIcon[1]; }
        else
        { omOptionBtnText[2].text = "Sound Off"; omOptionIconSr[2].sprite = soundIcon[0]; }

        // Music               
        if (GameMaster.instance.option[3] == 1)
        { omOptionBtnText[3].text = "Music On"; omOptionIconSr[3].sprite = musicIcon[1]; }
        else
        { omOptionBtnText[3].text = "Music Off"; omOptionIconSr[3].sprite = musicIcon[0]; }

        // Option 4 is a plain on or off toggle with its labels as shown.
        if (GameMaster.instance.option[4] == 1)
        { omOptionBtnText[4].text = "Something On"; }
        else
        { omOptionBtnText[4].text = "Something Off"; }

        // Kills
        omKillsText.text = "Enemies defeated: " + GameMaster.instance.stat[0];
    }

    /// <summary>
    /// Each branch updates the stored value, label and icon together, so the panel keeps matching
    /// GameMaster.instance.option without calling LoadOptions.
    /// </summary>
    void ChangeOption (int _option)
    {
        if (_option == 0) // Gore
        {
            SoundManager.instance.UISound(0);

            // Gore cycles 2 to 1 to 0 and back to 2; any other value is treated like 0 and becomes
            // 2.
            if (GameMaster.instance.option[(int)OPTION_TYPES.GORE] == 2)
            { GameMaster.instance.option[(int)OPTION_TYPES.GORE] = 1; omOptionBtnText[0].text = "Blood Only"; omOptionIconSr[0].sprite = goreIcon[1]; }
            else if (GameMaster.instance.option[(int)OPTION_TYPES.GORE] == 1)
            { GameMaster.instance.option[(int)OPTION_TYPES.GORE] = 0; omOptionBtnText[0].text = "No Blood"; omOptionIconSr[0].sprite = goreIcon[0]; }
            else
            { GameMaster.instance.option[(int)OPTION_TYPES.GORE] = 2; omOptionBtnText[0].text = "Gore On"; omOptionIconSr[0].sprite = goreIcon[2]; }
        }
        else if (_option == 1) // Screen Size
        {
            SoundManager.instance.UISound(0);
            
            // Screen size cycles 0 to 1 to 2 and back to 0.
            if (GameMaster.instance.option[1] == 2)
            { GameMaster.instance.option[1] = 0; omOptionBtnText[1].text = "Screen: Small"; }
            else if (GameMaster.instance.option[1] == 1)
            { GameMaster.instance.option[1] = 2; omOptionBtnText[1].text = "Screen: Big"; }
            else
            { GameMaster.instance.option[1] = 1; omOptionBtnText[1].text = "Screen: Normal"; }
        }
        else if (_option == 2) // Sound
        {            
            // The click sound plays only when sound is being turned on, and only after
            // ToggleSound(true), so turning sound off is silent.
            if (GameMaster.instance.option[2] == 1)
            {
                SoundManager.instance.ToggleSound(false);
                GameMaster.instance.option[2] = 0; omOptionBtnText[2].text = "Sound Off"; omOptionIconSr[2].sprite = soundIcon[0];
            }
            else
            {
                SoundManager.instance.ToggleSound(true); SoundManager.instance.UISound(0);
                GameMaster.instance.option[2] = 1; omOptionBtnText[2].text = "Sound On"; omOptionIconSr[2].sprite = soundIcon[1];
            }
        }
        else if (_option == 3) // Music
        {
            // Here the click plays before the toggle, so it is heard either way.
            SoundManager.instance.UISound(0); 

            if (GameMaster.instance.option[3] == 1)
            {
                SoundManager.instance.ToggleMusic(false);
                GameMaster.instance.option[3] = 0; omOptionBtnText[3].text = "Music Off"; omOptionIconSr[3].sprite = musicIcon[0];
            }
            else
            {
                SoundManager.instance.ToggleMusic(true);
                GameMaster.instance.option[3] = 1; omOptionBtnText[3].text = "Music On"; omOptionIconSr[3].sprite = musicIcon[1];
            }
        }
        else if (_option == 4)
        {
            SoundManager.instance.UISound(0);

            if (GameMaster.instance.option[4] == 1)
            { GameMaster.instance.option[4] = 0; omOptionBtnText[4].text = "Something Off"; }
            else
            { GameMaster.instance.option[4] = 1; omOptionBtnText[4].text = "Something On"; }
        }
    }

    void ScrollGameModeButton(int _dir)
    {       
        // Only the main menu scrolls; calls from other panels change nothing.
        if (curSubMenu == 0) // Main Menu
        {
            if (_dir < 0)
            {
                mmGameModeSelected--;
            }   
            else
            {
                mmGameModeSelected++;
            }

            // Wraps one step past either end. Example with four modes: 3 plus 1 is 4, which
            // exceeds 3, so it becomes 0; 0 minus 1 is -1, which becomes 3.
            if (mmGameModeSelected > (mmGameModeName.Length - 1))
            {
                mmGameModeSelected = 0;
            }
            else if (mmGameModeSelected < 0)
            {
                mmGameModeSelected = (mmGameModeName.Length - 1);
            }

            // The side buttons show the neighbours, wrapped the same way. Example: selected 0
            // gives next 1 and last -1, which becomes 3, so the left button reads PRACTISE and the
            // right button reads ARCADE.
            int next = mmGameModeSelected + 1;
            int last = mmGameModeSelected - 1;

            if (next > (mmGameModeName.Length - 1))
            {
                next = 0;
            }
            else if (next < 0)
            {
                next = (mmGameModeName.Length - 1);
            }

            if (last > (mmGameModeName.Length - 1))
            {
                last = 0;
            }
            else if (last < 0)
            {
                last = (mmGameModeName.Length - 1);
            }

            // Icon indices match mode indices, so exactly one icon is active when the selection is
            // in range.
            for (int i = 0; i < mmGameModeIcon.Length; i++)
            {
                if(i == mmGameModeSelected)
                {
                    mmGameModeIcon[i].SetActive(true);
                }
                else
                {
                    mmGameModeIcon[i].SetActive(false);
                }
            }

            // Labels change at once, before the slide starts.
            mmGameModeBtnText[0].text = mmGameModeName[mmGameModeSelected];
            mmGameModeBtnText[1].text = mmGameModeName[last];
            mmGameModeBtnText[2].text = mmGameModeName[next];

            // A running slide is stopped so two coroutines do not drive the same three transforms;
            // the new one begins from its own fixed start positions.
            if(scrollGameModeButtonEnum != null) { StopCoroutine(scrollGameModeButtonEnum); }
            scrollGameModeButtonEnum = StartCoroutine(ScrollGameModeButtonEnum(_dir));
        }
    }

    IEnumerator ScrollGameModeButtonEnum (int _dir)
    {
        // _timer grows by 10 per second, so the slide lasts about a tenth of a second; Lerp clamps
        // _timer, so the last frame lands exactly on the end positions.
        float _timer = 0;
        Vector2 _oldPos = Vector2.zero;
        Vector2 _newPos = Vector2.zero;

        while (_timer < 1)
        {
            _timer += 10 * Time.deltaTime;

            // Play slides in from x -1 when scrolling left and x 1 when scrolling right, rising
            // from y 0.1 to 0.2 and growing from scale 1 to 1.1.
            if (_dir < 0)
            {
                _oldPos.x = -1;
            }
            else
            {
                _oldPos.x = 1;
            }

            _newPos.x = 0;
            _oldPos.y = 0.1f;
            _newPos.y = 0.2f;

            mmGameModeBtn[0].localPosition = Vector2.Lerp(_oldPos, _newPos, _timer);
            mmGameModeBtn[0].localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.1f, _timer);

            // _oldPos and _newPos are reused, so every coordinate is reset for each button. Left
            // ends at x -1, coming from x 1 when scrolling left and from the centre when scrolling
            // right.
            if (_dir < 0)
            {
                _oldPos.x = 1;
                _oldPos.y = 0.1f;
                _newPos.x = -1;
                _newPos.y = 0.1f;
            }
            else
            {
                _oldPos.x = 0;
                _oldPos.y = 0.2f;
                _newPos.x = -1;
                _newPos.y = 0.1f;
            }

            mmGameModeBtn[1].localPosition = Vector2.Lerp(_oldPos, _newPos, _timer);
            // Side buttons shrink from scale 1.1 back to 1 as they reach their resting places.
            mmGameModeBtn[1].localScale = Vector3.Lerp(Vector3.one * 1.1f, Vector3.one, _timer);

            // Right ends at x 1, coming from the centre when scrolling left and from x -1 when
            // scrolling right.
            if (_dir < 0)
            {
                _oldPos.x = 0;
                _oldPos.y = 0.2f;
                _newPos.x = 1;
                _newPos.y = 0.1f;
            }
            else
            {
                _oldPos.x = -1;
                _oldPos.y = 0.1f;
                _newPos.x = 1;
                _newPos.y = 0.1f;
            }
            mmGameModeBtn[2].localPosition = Vector2.Lerp(_oldPos, _newPos, _timer);
            mmGameModeBtn[2].localScale = Vector3.Lerp(Vector3.one * 1.1f, Vector3.one, _timer);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Sets the selection directly, without the slide used by ScrollGameModeButton; only Start
    /// calls it here.
    /// </summary>
    void SelectGameMode (int _gameMode)
    {
        mmGameModeSelected = _gameMode;

        // Any value above the last index becomes 0 and any negative value becomes the last index.
        // Example: 7 becomes 0 and -2 becomes 3.
        if (mmGameModeSelected > (mmGameModeName.Length - 1))
        {
            mmGameModeSelected = 0;
        }
        else if (mmGameModeSelected < 0)
        {
            mmGameModeSelected = (mmGameModeName.Length - 1);
        }

        int next = mmGameModeSelected + 1;
        int last = mmGameModeSelected - 1;

        if (next > (mmGameModeName.Length - 1))
        {
            next = 0;
        }
        else if (next < 0)
        {
            next = (mmGameModeName.Length - 1);
        }

        if (last > (mmGameModeName.Length - 1))
        {
            last = 0;
        }
        else if (last < 0)
        {
            last = (mmGameModeName.Length - 1);
        }

        for (int i = 0; i < mmGameModeIcon.Length; i++)
        {
            if (i == mmGameModeSelected)
            {
                mmGameModeIcon[i].SetActive(true);
            }
            else
            {
                mmGameModeIcon[i].SetActive(false);
            }
        }

        // Play shows the selected mode, the left button the previous one and the right button the
        // next, matching the order of mmGameModeBtnText.
        mmGameModeBtnText[0].text = mmGameModeName[mmGameModeSelected];
        mmGameModeBtnText[1].text = mmGameModeName[last];
        mmGameModeBtnText[2].text = mmGameModeName[next];
    }
}
