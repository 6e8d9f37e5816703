/*
 * Runs one quick-fight match: it turns on the arena chosen in GameMaster's quick-fight settings,
 * loads both gladiators from those settings, plays an intro and starts the battle through
 * BattleMaster. When BattleMaster raises quickBattleEnd, it plays a slow-motion finish and a
 * victory or defeat title, may show an ad countdown, and then fills a stats screen. Awake caches
 * every menu, button and text by hierarchy path, and Start uses those references. The menuStage
 * field decides which buttons a touch can reach in Update. Time.timeScale is shared state: pausing
 * sets it to 0, and every way out of the pause menu sets it back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuickFightGameMode : MonoBehaviour
{
    Transform tr;
    BattleMaster battleMaster;
    BattleCamera battleCam;
    Camera uiCam;
    CharacterMaster cOne, cTwo;

    /// <summary>
    /// Set by OnQuickBattleEnd. Only the value 1 counts as a P1 win; every other value goes down
    /// the P2 branches of the end sequence and the stats menu.
    /// </summary>
    int winner;
    /// <summary>
    /// False during the intro and the end sequence. While it is false, tapping the pause button
    /// only plays a sound.
    /// </summary>
    bool pausable;

    /// <summary>
    /// Indexed by GameMaster.instance.qfArena; Start leaves only the matching entry active.
    /// </summary>
    [SerializeField]
    GameObject[] arena = new GameObject[3];

    GameObject gameOverMenu, pauseMenu, preFightMenu;
    GameObject[] p1ControlsTut = new GameObject[5],
       p2ControlsTut = new GameObject[5];

    /// <summary>
    /// 0 means in-game, where only the pause button responds; 1 means the game-over menu; 2 means
    /// the pause menu. Update reads it to choose which buttons a touch can hit.
    /// </summary>
    int menuStage;
    bool[] shownTutorial = new bool[3];

    // Buttons
    Transform pauseBtn;
    /// <summary>
    /// Index 0 is restart and 1 is back to menu, as bound in Awake and read in Update.
    /// </summary>
    Transform[] goBtn = new Transform[2];
    SpriteRenderer[] goBtnSr = new SpriteRenderer[2];
    /// <summary>
    /// Index 0 is resume, 1 is back to menu and 2 is restart.
    /// </summary>
    Transform[] pmBtn = new Transform[3];
    SpriteRenderer[] pmBtnSr = new SpriteRenderer[3];

    // Game over screen
    TextMesh goWinnerText, goP1NameText, goP2NameText;
    /// <summary>
    /// Entries follow the child order found in Awake: Wins, Hits, Blocks, DmgTaken, DmgAbsorbed.
    /// Entries 2 to 4 show battleMaster stat slots with the same index.
    /// </summary>
    TextMesh[] goP1StatText = new TextMesh[5],
        goP2StatText = new TextMesh[5];
    /// <summary>
    /// Layers of the stats-screen head: 0 is the body sprite, 1 the helmet and 2 the gore overlay.
    /// </summary>
    SpriteRenderer[] goP1Head = new SpriteRenderer[3];
    SpriteRenderer[] goP2Head = new SpriteRenderer[3];
    string[] pmDesc = new string[] { "Resume Fight", "Quit to Menu", "Restart Fight" };
    TextMesh pmDescText;
    GameObject title; Transform titleTr; Animator titleAnim;
    [SerializeField]
    GameObject[] weatherFx;

    // Colors
    Color clrRed = new Color(1f, 0.3f, 0.3f), clrGreen = new Color(0.3f, 1f, 0.3f),
        clrYellow = new Color(1f, 0.8f, 0.3f);
    GameObject adPopup; TextMesh adCountdown;
    /// <summary>
    /// Holds the running countdown so that a second AdPopup call can stop it before the text
    /// restarts at 3.
    /// </summary>
    Coroutine adPopupEnum;
    /// <summary>
    /// Reused for each touch in Update instead of new locals.
    /// </summary>
    Touch touch; RaycastHit2D hit;

    /// <summary>
    /// Every lookup here assumes its object exists. Transform.Find and GameObject.Find return null
    /// for a missing name, and the following GetComponent or .gameObject access then throws.
    /// GameObject.Find also skips inactive objects, so UICamera, P1, P2, AdPopup and AdCountdown
    /// must be active when the scene loads.
    /// </summary>
    private void Awake()
    {
        tr = GetComponent<Transform>();

        battleMaster = FindObjectOfType<BattleMaster>();
        battleCam = FindObjectOfType<BattleCamera>();

        uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
        cOne = GameObject.Find("P1").GetComponent<CharacterMaster>();
        cTwo = GameObject.Find("P2").GetComponent<CharacterMaster>();

        // Menus
        gameOverMenu = tr.Find("GameOverMenu").gameObject;
        pauseMenu = tr.Find("PauseMenu").gameObject;
        preFightMenu = tr.Find("PreFightMenu").gameObject;
        p1ControlsTut[0] = tr.Find("PreFightMenu/P1Controls").gameObject;
        p1ControlsTut[1] = tr.Find("PreFightMenu/P1Controls/XBOXController").gameObject;
        p1ControlsTut[2] = tr.Find("PreFightMenu/P1Controls/Keyboard").gameObject;
        p1ControlsTut[3] = tr.Find("PreFightMenu/P1Controls/KeyboardArrows").gameObject;
        p1ControlsTut[4] = tr.Find("PreFightMenu/P1Controls/KeyboardWASD").gameObject;
        p2ControlsTut[0] = tr.Find("PreFightMenu/P2Controls").gameObject;
        p2ControlsTut[1] = tr.Find("PreFightMenu/P2Controls/XBOXController").gameObject;
        p2ControlsTut[2] = tr.Find("PreFightMenu/P2Controls/Keyboard").gameObject;
        p2ControlsTut[3] = tr.Find("PreFightMenu/P2Controls/KeyboardArrows").gameObject;
        p2ControlsTut[4] = tr.Find("PreFightMenu/P2Controls/KeyboardWASD").gameObject;

        pauseBtn = transform.Find("InGameBtns/PauseBtn");

        // Buttons
        goBtn[0] = tr.Find("GameOverMenu/GORestartBtn");
        goBtn[1] = tr.Find("GameOverMenu/GOBackBtn");
        goBtnSr[0] = goBtn[0].GetComponent<SpriteRenderer>();
        goBtnSr[1] = goBtn[1].GetComponent<SpriteRenderer>();

        // Texts
        goWinnerText = gameOverMenu.transform.Find("WinnerText").GetComponent<TextMesh>();
        goP1NameText = gameOverMenu.transform.Find("StatsBox/P1Name").GetComponent<TextMesh>();
        goP2NameText = gameOverMenu.transform.Find("StatsBox/P2Name").GetComponent<TextMesh>();
        goP1StatText[0] = goP1NameText.transform.Find("Wins").GetComponent<TextMesh>();
        goP1StatText[1] = goP1NameText.transform.Find("Hits").GetComponent<TextMesh>();
        goP1StatText[2] = goP1NameText.transform.Find("Blocks").GetComponent<TextMesh>();
        goP1StatText[3] = goP1NameText.transform.Find("DmgTaken").GetComponent<TextMesh>();
        goP1StatText[4] = goP1NameText.transform.Find("DmgAbsorbed").GetComponent<TextMesh>();
        goP2StatText[0] = goP2NameText.transform.Find("Wins").GetComponent<TextMesh>();
        goP2StatText[1] = goP2NameText.transform.Find("Hits").GetComponent<TextMesh>();
        goP2StatText[2] = goP2NameText.transform.Find("Blocks").GetComponent<TextMesh>();
        goP2StatText[3] = goP2NameText.transform.Find("DmgTaken").GetComponent<TextMesh>();
        goP2StatText[4] = goP2NameText.transform.Find("DmgAbsorbed").GetComponent<TextMesh>();
        goP1Head[0] = tr.Find("GameOverMenu/StatsBox/StatHead1").GetComponent<SpriteRenderer>();
        goP1Head[1] = tr.Find("GameOverMenu/StatsBox/StatHead1/Helmet").GetComponent<SpriteRenderer>();
        goP1Head[2] = tr.Find("GameOverMenu/StatsBox/StatHead1/Gore").GetComponent<SpriteRenderer>();
        goP2Head[0] = tr.Find("GameOverMenu/StatsBox/StatHead2").GetComponent<SpriteRenderer>();
        goP2Head[1] = tr.Find("GameOverMenu/StatsBox/StatHead2/Helmet").GetComponent<SpriteRenderer>();
        goP2Head[2] = tr.Find("GameOverMenu/StatsBox/StatHead2/Gore").GetComponent<SpriteRenderer>();

        // Pause
        pmBtn[0] = tr.Find("PauseMenu/PMResumeBtn");
        pmBtn[1] = tr.Find("PauseMenu/PMBackBtn");
        pmBtn[2] = tr.Find("PauseMenu/PMRestartBtn");
        pmBtnSr[0] = pmBtn[0].GetComponent<SpriteRenderer>();
        pmBtnSr[1] = pmBtn[1].GetComponent<SpriteRenderer>();
        pmBtnSr[2] = pmBtn[2].GetComponent<SpriteRenderer>();
        pmDescText = tr.Find("PauseMenu/Desc").GetComponent<TextMesh>();

        title = transform.GetComponent<Transform>().Find("Title").gameObject;
        titleTr = title.GetComponent<Transform>(); titleAnim = title.GetComponent<Animator>();

        // Ad
        adPopup = GameObject.Find("AdPopup");
        // AdPopup is found here while it is still active and is only hidden later, in Start.
        adCountdown = GameObject.Find("AdCountdown").GetComponent<TextMesh>();
    }

    /// <summary>
    /// Runs after Awake, so all cached references exist.
    /// </summary>
    private void Start()
    {
        // Enable arena to battle
        for (int i = 0; i < arena.Length; i++)
        {
            // If qfArena is outside the array, no arena is turned on.
            if (i == GameMaster.instance.qfArena)
                arena[i].SetActive(true);
            else
                arena[i].SetActive(false);
        }

        // Both fighters get their stats, gear and control mode before SpawnGladiators(2) runs, so
        // the spawn sees the final setup.
        AssignP1Gladiator();
        AssignP2Gladiator();
        // Spawn Gladiators, as Player or CPU
        battleMaster.SpawnGladiators(2);

        // Pins the pause button one unit down, 0.7 in from the screen's x edge. For example, if
        // GetDistToScreenXEdge returns 5, the button's local position is (4.3, -1).
        Vector2 v = Vector2.up * -1;
        v.x = GameMaster.instance.GetDistToScreenXEdge() - 0.7f;
        pauseBtn.localPosition = v;

        // Hide menus & start the battle
        gameOverMenu.SetActive(false);
        pauseMenu.SetActive(false);
        // Every overlay starts hidden. The intro coroutine and the later menu methods turn on only
        // what each stage needs.
        preFightMenu.SetActive(false);
        title.SetActive(false);
        pauseBtn.gameObject.SetActive(false);
        adPopup.SetActive(false);
        // The coroutine runs synchronously up to its first yield, so on a later battle the fade
        // begins in this frame.
        StartQuickFightBattle();

        // Add battle ended func
        battleMaster.quickBattleEnd += OnQuickBattleEnd;

        // Set background based on quick fight selection
        battleCam.SetBGColor(GameMaster.instance.qfArena);
        // The weather effect at index 0 is only on for arena 0. The other two arenas both turn it
        // off.
        if (GameMaster.instance.qfArena == 0) // Heaven
        {
            weatherFx[0].SetActive(true);
        }
        else if (GameMaster.instance.qfArena == 1) // Rage
        {
            weatherFx[0].SetActive(false);
        }
        else if (GameMaster.instance.qfArena == 2) // Fire 
        {
            weatherFx[0].SetActive(false);
        }

        GameMaster.instance.gameMode = 2;
    }

    /// <summary>
    /// Reacts only to touches in their Began phase, so a held finger triggers a button once.
    /// </summary>
    private void Update()
    {
        // Interface - Touches
        // ==================================
        for (int i = 0; i < Input.touches.Length; i++)
        {
            touch = Input.GetTouch(i);

            if (touch.phase == TouchPhase.Began)
            {
                // A 2D raycast with a zero direction returns the collider under the touch point in
                // UI-camera world space.
                hit = Physics2D.Raycast(uiCam.ScreenToWorldPoint(touch.position), Vector2.zero);

                // In-Game UI Stage - Pause
                if (menuStage == 0 && hit.transform == pauseBtn)
                {
                    // The sound plays whether or not the battle can be paused, so a tap during the
                    // intro or the ending is still heard.
                    if (pausable)
                    {
                        SoundManager.instance.UISound(1);
                        PauseBattle();
                    }
                    else
                        SoundManager.instance.UISound(1);
                }

                // Game Over UI Stage
                if (menuStage == 1)
                {
                    // The game-over buttons respond only after QuickBattleEndedMenu has set
                    // menuStage to 1, which happens once the stats are filled.
                    if (hit.transform == goBtn[0])
                    {
                        RestartBattle();
                        SoundManager.instance.UISound(0);
                    }
                    else if (hit.transform == goBtn[1])
                    {
                        // The time scale is not touched here, because it is already 1 when the
                        // game-over menu is up.
                        GameMaster.instance.ToMenuScene(2, 0);
                        SoundManager.instance.UISound(1);
                    }
                }
                // Pause Menu UI Stage
                else if (menuStage == 2)
                {
                    if (hit.transform == pmBtn[0])
                    {
                        ResumeBattle();
                        SoundManager.instance.UISound(5);
                    }
                    else if (hit.transform == pmBtn[1])
                    {
                        // PauseBattle left the time scale at 0, so it must be set back to 1 before
                        // leaving the scene.
                        Time.timeScale = 1;
                        GameMaster.instance.ToMenuScene(2, 0);
                        SoundManager.instance.UISound(1);
                    }
                    else if (hit.transform == pmBtn[2])
                    {
                        // Same reset as above, before the battle scene reloads.
                        Time.timeScale = 1;
                        RestartBattle();
                        SoundManager.instance.UISound(4);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the first fighter from GameMaster's quick-fight data and registers its control mode
    /// with BattleMaster.
    /// </summary>
    public void AssignP1Gladiator()
    {
        // The stats are rerolled when the random flag is set, or when no name has been set yet.
        if (GameMaster.instance.qfP1Rand)
            GameMaster.instance.qfP1Stats.RandomizeAll();

        if (GameMaster.instance.qfP1Stats.name == string.Empty)
            GameMaster.instance.qfP1Stats.RandomizeAll();
        
        // Keeps health between 1 and 100: a stored 150 becomes 100, and 0 becomes 1.
        cOne.cStats.health = Mathf.Clamp(GameMaster.instance.qfP1Stats.health, 1, 100);
        cOne.cStats.PasteCharacterStats(GameMaster.instance.qfP1Stats);

        // Each slot is equipped from the pasted stats. The stat refresh and the sprite refresh
        // come after all seven equip calls, so they see the finished gear.
        cOne.EquipArmor(cOne.cStats.armor);
        cOne.EquipHelmet(cOne.cStats.helmet);
        cOne.EquipGloves(cOne.cStats.gloves);
        cOne.EquipWeapon(cOne.cStats.weapon);
        cOne.EquipShield(cOne.cStats.shield);
        cOne.EquipPants(cOne.cStats.pants);
        cOne.EquipShoes(cOne.cStats.shoes);
        
        cOne.cStats.UpdateMeleeAndArmorStats();
        cOne.cSprites.UpdateAllSprites();

        // Player Control
        if (GameMaster.instance.qfP1Controller > 0)
        {
            if (GameMaster.instance.qfP2Controller > 0)
                battleMaster.AssignTeamOneGladiator(true, false);
            else
                battleMaster.AssignTeamOneGladiator(true, true);
        }
        // CPU Control
        else
        {
            if (GameMaster.instance.qfP2Controller > 0)
                battleMaster.AssignTeamOneGladiator(false, false);
            else
                battleMaster.AssignTeamOneGladiator(false, true);
        }
    }

    /// <summary>
    /// Same as AssignP1Gladiator for the second fighter, with P1 and P2 swapped everywhere. Keep
    /// the two methods in step.
    /// </summary>
    public void AssignP2Gladiator()
    {
        if (GameMaster.instance.qfP2Rand)
            GameMaster.instance.qfP2Stats.RandomizeAll();
        
        if (GameMaster.instance.qfP2Stats.name == string.Empty)
            GameMaster.instance.qfP2Stats.RandomizeAll();
        
        cTwo.cStats.health = Mathf.Clamp(GameMaster.instance.qfP2Stats.health, 1, 100);
        cTwo.cStats.PasteCharacterStats(GameMaster.instance.qfP2Stats);
        
        cTwo.EquipArmor(cTwo.cStats.armor);
        cTwo.EquipHelmet(cTwo.cStats.helmet);
        cTwo.EquipGloves(cTwo.cStats.gloves);
        cTwo.EquipWeapon(cTwo.cStats.weapon);
        cTwo.EquipShield(cTwo.cStats.shield);
        cTwo.EquipPants(cTwo.cStats.pants);
        cTwo.EquipShoes(cTwo.cStats.shoes);
        
        cTwo.cStats.UpdateMeleeAndArmorStats();
        cTwo.cSprites.UpdateAllSprites();

        // Player Control
        if (GameMaster.instance.qfP2Controller > 0)
        {
            // Same argument rule as for P1: the first argument is this fighter's controller being
            // above 0, and the second is the other fighter's controller not being above 0.
            if (GameMaster.instance.qfP1Controller > 0)
                battleMaster.AssignTeamTwoGladiator(true, false);
            else
                battleMaster.AssignTeamTwoGladiator(true, true);
        }
        // CPU Control
        else
        {
            if (GameMaster.instance.qfP1Controller > 0)
                battleMaster.AssignTeamTwoGladiator(false, false);
            else
                battleMaster.AssignTeamTwoGladiator(false, true);
        }
    }

    // Quick Fight Battle
    // ======================
    public void OnQuickBattleEnd(int _winner)
    {
        // 1 or 2
        winner = _winner;
        // The end sequence runs as a coroutine because it waits across several seconds and changes
        // of time scale.
        StartCoroutine(QuickBattleEndedEnum());
    }

    private void StartQuickFightBattle()
    {
        // Stays false until the intro hands over to the battle.
        pausable = false;
        StartCoroutine(StartQuickFightBattleEnum());
    }

    IEnumerator StartQuickFightBattleEnum()
    {
        // Load PreFight Menu only for first battle
        if (GameMaster.instance.qfP1Wins == 0 && GameMaster.instance.qfP2Wins == 0)
        {
            // The long intro plays only when both win counts in GameMaster are 0, meaning no round
            // of this match has finished yet.
            GameMaster.instance.FadeIn(1f);
            battleCam.CinemaBarsCutscene(2f, false);
            battleCam.SkyPos();
            // Map Title
            PlayMapTitleAnim(GameMaster.instance.qfArena);
            // There is about one second of map title before the camera moves down and one more
            // before the battle starts, so roughly 2 seconds in total.
            yield return new WaitForSeconds(1);
            battleCam.DownToArena();
            yield return new WaitForSeconds(1f);
            LoadPreFightMenu();
        }
        // Load battle as normal for following battles
        else
        {
            // Rematches skip the intro and start after half a second, while the 4-second fade is
            // still running.
            GameMaster.instance.FadeIn(4f);
            yield return new WaitForSeconds(0.5f);
            PlayTitleAnim(0);
            // Pausing is allowed again from the moment StartBattle runs.
            pausable = true;
            battleMaster.StartBattle();
            pauseBtn.gameObject.SetActive(true);

            cOne.ToggleThrowBtn(true);
            cTwo.ToggleThrowBtn(true);
        }
    }

    private void LoadPreFightMenu()
    {
        // Goes straight to ClosePreFightMenu, so the battle starts as soon as the intro ends.
        ClosePreFightMenu();
    }

    private void ClosePreFightMenu()
    {
        // Returns touch handling to the in-game stage before the battle begins.
        menuStage = 0;
        preFightMenu.SetActive(false);
        pausable = true;

        // Start battle
        battleMaster.StartBattle();
        pauseBtn.gameObject.SetActive(true);
        cOne.ToggleThrowBtn(true);
        cTwo.ToggleThrowBtn(true);
        PlayTitleAnim(0);
    }

    private void LoadControllerPopups()
    {
        // Counts how many sides have a human controller, so that a single tutorial panel can be
        // moved.
        int enabledContTut = 0;

        // P1
        if (GameMaster.instance.qfP1Controller > 0)
        {
            p1ControlsTut[0].SetActive(true);

            // Controller values 1 and 2 share the panel at index 1. Values 3, 4 and 5 use indexes
            // 2, 3 and 4.
            if (GameMaster.instance.qfP1Controller == 1 || GameMaster.instance.qfP1Controller == 2) // Controller or Dpad
                p1ControlsTut[1].SetActive(true);
            else if (GameMaster.instance.qfP1Controller == 3) // Keyboard (Arrows)
                p1ControlsTut[2].SetActive(true);
            else if (GameMaster.instance.qfP1Controller == 4) // Keyboard (WASD)
                p1ControlsTut[3].SetActive(true);
            else if (GameMaster.instance.qfP1Controller == 5) // Keyboard (IJKL)
                p1ControlsTut[4].SetActive(true);

            enabledContTut++;
        }
        // P2
        if (GameMaster.instance.qfP2Controller > 0)
        {
            p2ControlsTut[0].SetActive(true);

            if (GameMaster.instance.qfP2Controller == 1 || GameMaster.instance.qfP2Controller == 2) // Controller or Dpad
                p2ControlsTut[1].SetActive(true);
            else if (GameMaster.instance.qfP2Controller == 3) // Keyboard (Arrows)
                p2ControlsTut[2].SetActive(true);
            else if (GameMaster.instance.qfP2Controller == 4) // Keyboard (WASD)
                p2ControlsTut[3].SetActive(true);
            else if (GameMaster.instance.qfP2Controller == 5) // Keyboard (IJKL)
                p2ControlsTut[4].SetActive(true);

            enabledContTut++;
        }

        // Adjust tutorial position downwards due going vertical (removing one side)
        if (enabledContTut == 1)
        {
            // With one panel shown, it is moved to local (0, -2, 0). With both or neither shown,
            // the positions stay as they are.
            Vector3 v = Vector3.zero;
            v.y = -2f;

            if (GameMaster.instance.qfP1Controller > 0)
                p1ControlsTut[0].transform.localPosition = v;
            else if (GameMaster.instance.qfP2Controller > 0)
                p2ControlsTut[0].transform.localPosition = v;
        }
    }
    
    public void PauseBattle()
    {
        // Switches Update over to the pause-menu buttons.
        menuStage = 2;

        // Hidden here because a time scale of 0 would stall the StopTitleAnim wait that normally
        // hides it.
        if (title.activeSelf)
            title.SetActive(false);
        pauseBtn.gameObject.SetActive(false);
        cOne.ToggleThrowBtn(false);
        cTwo.ToggleThrowBtn(false);

        pauseMenu.SetActive(true);

        // Hide HUD
        battleMaster.ToggleHUD(false);

        // Add controller pause
        cOne.FreezeControls(true);
        cTwo.FreezeControls(true);

        // Set last. Scaled-time coroutines such as the WaitForSeconds timers stop until
        // ResumeBattle, Back or Restart sets the scale back to 1.
        Time.timeScale = 0;
    }

    public void ResumeBattle()
    {
        // Restored first so that everything shown below runs at normal speed again.
        Time.timeScale = 1;

        menuStage = 0;
        pauseBtn.gameObject.SetActive(true);
        cOne.ToggleThrowBtn(true);
        cTwo.ToggleThrowBtn(true);
        pauseMenu.SetActive(false);

        // Show HUD
        battleMaster.ToggleHUD(true);

        // Remove controller pause
        cOne.FreezeControls(false);
        cTwo.FreezeControls(false);
    }

    public void RestartBattle()
    {
        // Reloads the battle scene through GameMaster. The win counts read at the next start come
        // from GameMaster, so they carry across the reload.
        GameMaster.instance.ToBattleScene(-1);
    }

    // Ad Popup
    private void AdPopup()
    {
        // Stops any earlier countdown so two coroutines cannot write to the same text.
        if (adPopupEnum != null)
            StopCoroutine(adPopupEnum);
        adPopup.SetActive(true);
        // Shows 3 straight away. The coroutine then counts down to 0.
        adCountdown.text = "3";
        adPopupEnum = StartCoroutine(AdPopupEnum());
    }

    IEnumerator AdPopupEnum()
    {
        // Timeline: 2 at 0.2 s, 1 at 0.9 s, 0 at 1.6 s. The ad break comes next, and the popup
        // closes 1 s later, before the game-over menu opens.
        yield return new WaitForSeconds(0.2f);
        adCountdown.text = "2";
        yield return new WaitForSeconds(0.7f);
        adCountdown.text = "1";
        yield return new WaitForSeconds(0.7f);
        adCountdown.text = "0";

        GameMaster.instance.AdBreak();
        yield return new WaitForSeconds(1f);
        adPopup.SetActive(false);
        QuickBattleEndedMenu();
    }

    IEnumerator QuickBattleEndedEnum()
    {
        // Blocks pausing for the whole ending, so that a pause cannot interrupt the changes of
        // time scale below.
        pausable = false;
        battleCam.RestCamera();

        SoundManager.instance.FadeOutMusic();
        yield return new WaitForSeconds(0.2f);

        // Waits for a physics step before slowing time to a fifth of normal speed.
        yield return new WaitForFixedUpdate();
        // Slo-mo
        Time.timeScale = 0.2f;
        // Let winner remain & set death camera to loser
        if (winner == 1)
        {
            cOne.WonBattle();
            battleCam.SetDeathCamera(cTwo.GetDeathFollowTr());
        }
        else
        {
            cTwo.WonBattle();
            battleCam.SetDeathCamera(cOne.GetDeathFollowTr());
        }
        // Play Victory/Defeat Anims
        yield return new WaitForSeconds(0.3f);
        // The 0.3 s wait above runs on scaled time, so at a scale of 0.2 it lasts about 1.5 real
        // seconds before normal speed returns.
        Time.timeScale = 1;
        // Victory is shown when the winner is a player, or when both sides are CPU. Defeat is
        // shown only when a CPU wins against a player. For example, with P1 human, P2 CPU and
        // winner 2, the first three checks fail and the defeat title plays.
        if (winner == 1 && cOne.IsPlayer())
        {
            PlayTitleAnim(1);
            SoundManager.instance.TitleSound(1);
        }
        else if (winner == 2 && cTwo.IsPlayer())
        {
            PlayTitleAnim(1);
            SoundManager.instance.TitleSound(1);
        }
        // 0v0
        else if (!cOne.IsPlayer() && !cTwo.IsPlayer())
        { // Stand even
            PlayTitleAnim(1);
            SoundManager.instance.TitleSound(1);
        }
        else
        {
            PlayTitleAnim(2);
            SoundManager.instance.TitleSound(2);
        }

        // After the title's 2 seconds, the HUD, the pause button and the throw buttons are hidden
        // before the ad or the menu.
        yield return new WaitForSeconds(2f);
        battleMaster.ToggleHUD(false);
        pauseBtn.gameObject.SetActive(false);
        cOne.ToggleThrowBtn(false);
        cTwo.ToggleThrowBtn(false);

        // Either branch ends in QuickBattleEndedMenu. The ad path gets there after its countdown.
        if (GameMaster.instance.ShouldShowAd())
        {
            AdPopup();
        }
        else
        {
            QuickBattleEndedMenu();
        }
    }

    private void QuickBattleEndedMenu()
    {
        // The music faded out at the start of the ending is faded back in here.
        SoundManager.instance.FadeInMusic();
        SoundManager.instance.TitleSound(3);

        // Game Over Screen
        gameOverMenu.SetActive(true);
        // Camera Follow Winner
        if (winner == 1)
        {
            // The winner's head uses GetBodyPartGore and the loser's uses GetRagdollBodyPartGore.
            battleCam.SetWinnerCam(cOne.tr);
            // Set Gore
            goP1Head[2].sprite = cOne.cGore.GetBodyPartGore(1); // Helm
            goP2Head[2].sprite = cTwo.cGore.GetRagdollBodyPartGore(1);
        }
        else
        {
            battleCam.SetWinnerCam(cTwo.tr);
            goP1Head[2].sprite = cOne.cGore.GetRagdollBodyPartGore(1);
            goP2Head[2].sprite = cTwo.cGore.GetBodyPartGore(1);
        }

        // Set Body Sprites
        goP1Head[0].sprite = cOne.cSprites.GetCharacterSprite(1);
        // The helmet sprite is looked up in ItemManager's helmet list by the fighter's helmet
        // index.
        goP1Head[1].sprite = ItemManager.instance.helmet[cOne.cStats.helmet].sprite;
        goP2Head[0].sprite = cTwo.cSprites.GetCharacterSprite(1);
        goP2Head[1].sprite = ItemManager.instance.helmet[cTwo.cStats.helmet].sprite;

        // Winner Names
        if (winner == 1)
            goWinnerText.text = cOne.cStats.name + " wins!";
        else
            goWinnerText.text = cTwo.cStats.name + " wins!";
        // Stat colors follow one rule: green when this fighter is ahead, red when behind, yellow
        // on a tie.
        goP1NameText.text = cOne.cStats.name;
        // Player Stats
        for (int i = 0; i < goP1StatText.Length; i++)
        {
            // Wins
            if (i == 0)
            {
                // The wins color compares the match win totals. For example, P1 with 2 wins and P2
                // with 1 gets green for P1 and red for P2.
                if (GameMaster.instance.qfP1Wins > GameMaster.instance.qfP2Wins)
                    goP1StatText[i].color = clrGreen;
                else if (GameMaster.instance.qfP2Wins > GameMaster.instance.qfP1Wins)
                    goP1StatText[i].color = clrRed;
                else
                    goP1StatText[i].color = clrYellow;
                goP1StatText[i].text = GameMaster.instance.qfP1Wins.ToString();
            }
            // Successful Hits & Blocks
            else if (i == 1)
            {
                // The Hits row compares stat slot 0 first and breaks ties with slot 1. For
                // example, slot 0 at 5 for both and slot 1 at 3 against 7 turns P1 red and P2
                // green.
                if (battleMaster.p1Stat[i - 1] > battleMaster.p2Stat[i - 1])
                    goP1StatText[i].color = clrGreen;
                else if (battleMaster.p2Stat[i - 1] > battleMaster.p1Stat[i - 1])
                    goP1StatText[i].color = clrRed;
                else if (battleMaster.p1Stat[1] > battleMaster.p2Stat[1]) // Check no of hits
                    goP1StatText[i].color = clrGreen;
                else if (battleMaster.p2Stat[1] > battleMaster.p1Stat[1])
                    goP1StatText[i].color = clrRed;
                else
                    goP1StatText[i].color = clrYellow;
                // Shows slot 0 followed by slot 1 in brackets, for example "5 (3)".
                goP1StatText[i].text = battleMaster.p1Stat[i - 1] + " (" + battleMaster.p1Stat[1] + ")";
            }
            // Damage Taken & Absorbed
            else
            {
                // Damage Taken
                if (i == 3)
                {
                    // Damage taken is reversed: the larger value is red.
                    if (battleMaster.p1Stat[i] > battleMaster.p2Stat[i])
                        goP1StatText[i].color = clrRed;
                    else if (battleMaster.p2Stat[i] > battleMaster.p1Stat[i])
                        goP1StatText[i].color = clrGreen;
                    else
                        goP1StatText[i].color = clrYellow;
                }
                // Damage Absorbed
                else
                {
                    // Used for rows 2 and 4, where the larger value is green.
                    if (battleMaster.p1Stat[i] > battleMaster.p2Stat[i])
                        goP1StatText[i].color = clrGreen;
                    else if (battleMaster.p2Stat[i] > battleMaster.p1Stat[i])
                        goP1StatText[i].color = clrRed;
                    else
                        goP1StatText[i].color = clrYellow;
                }
                // Rows 2 to 4 show the stat slot with the same index as the row.
                goP1StatText[i].text = battleMaster.p1Stat[i].ToString();
            }
        }

        goP2NameText.text = cTwo.cStats.name;
        // Player Stats
        for (int i = 0; i < goP2StatText.Length; i++)
        {
            // Wins
            if (i == 0)
            {
                if (GameMaster.instance.qfP2Wins > GameMaster.instance.qfP1Wins)
                    goP2StatText[i].color = clrGreen;
                else if (GameMaster.instance.qfP1Wins > GameMaster.instance.qfP2Wins)
                    goP2StatText[i].color = clrRed;
                else
                    goP2StatText[i].color = clrYellow;
                goP2StatText[i].text = GameMaster.instance.qfP2Wins.ToString();
            }
            // Successful Hits & Blocks
            else if (i == 1)
            {
                // Mirror of the P1 Hits logic with the sides swapped, so the two rows always get
                // opposite colors unless both slots tie.
                if (battleMaster.p2Stat[i - 1] > battleMaster.p1Stat[i - 1])
                    goP2StatText[i].color = clrGreen;
                else if (battleMaster.p1Stat[i - 1] > battleMaster.p2Stat[i - 1])
                    goP2StatText[i].color = clrRed;
                else if (battleMaster.p2Stat[1] > battleMaster.p1Stat[1]) // check no of hits
                    goP2StatText[i].color = clrGreen;
                else if (battleMaster.p1Stat[1] > battleMaster.p2Stat[1])
                    goP2StatText[i].color = clrRed;
                else
                    goP2StatText[i].color = clrYellow;
                goP2StatText[i].text = battleMaster.p2Stat[i - 1] + " (" + battleMaster.p2Stat[1] + ")";
            }
            // Damage Taken & Absorbed
            else
            {
                // Damage Taken
                if (i == 3)
                {
                    if (battleMaster.p2Stat[i] > battleMaster.p1Stat[i])
                        goP2StatText[i].color = clrRed;
                    else if (battleMaster.p1Stat[i] > battleMaster.p2Stat[i])
                        goP2StatText[i].color = clrGreen;
                    else
                        goP2StatText[i].color = clrYellow;
                }
                // Damage Absorbed
                else
                {
                    if (battleMaster.p2Stat[i] > battleMaster.p1Stat[i])
                        goP2StatText[i].color = clrGreen;
                    else if (battleMaster.p1Stat[i] > battleMaster.p2Stat[i])
                        goP2StatText[i].color = clrRed;
                    else
                        goP2StatText[i].color = clrYellow;
                }
                goP2StatText[i].text = battleMaster.p2Stat[i].ToString();
            }
        }

        // Set only after every text and sprite is filled, so the game-over buttons cannot be
        // tapped before the screen is complete.
        menuStage = 1;
    }

    // Anim

    public void PlayTitleAnim(int _anim) // Fight, Vic, Def
    {
        // Any other value turns the title on but sets no trigger and no timer, so it stays
        // visible.
        title.SetActive(true);

        // Only the fight title plays its own sound here. For victory and defeat, the caller plays
        // TitleSound.
        if (_anim == 0)
        {
            titleAnim.SetTrigger("fight");
            StartCoroutine(StopTitleAnim(1));
            SoundManager.instance.TitleSound(0);
        }
        else if (_anim == 1)
        {
            titleAnim.SetTrigger("vic");
            StartCoroutine(StopTitleAnim(2));
        }
        else if (_anim == 2)
        {
            titleAnim.SetTrigger("def");
            StartCoroutine(StopTitleAnim(2));
        }
    }

    public void PlayMapTitleAnim(int _anim) // 1, 2, 3
    {
        title.SetActive(true);

        // Arena indexes 0, 1 and 2 map to the triggers map1, map2 and map6. Each is hidden after 2
        // seconds.
        if (_anim == 0)
        {
            titleAnim.SetTrigger("map1");
            StartCoroutine(StopTitleAnim(2));
        }
        else if (_anim == 1)
        {
            titleAnim.SetTrigger("map2");
            StartCoroutine(StopTitleAnim(2));
        }
        else if (_anim == 2)
        {
            titleAnim.SetTrigger("map6");
            StartCoroutine(StopTitleAnim(2));
        }
    }

    IEnumerator StopTitleAnim(float _time)
    {
        // Waits in scaled time, so a pause or slow motion lengthens how long the title stays up.
        yield return new WaitForSeconds(_time);
        title.SetActive(false);
    }
}
