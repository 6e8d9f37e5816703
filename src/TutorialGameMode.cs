/*
 * Runs the scripted tutorial scene as a state machine keyed by tutPhase (0 to 3) and tutSubPhase.
 * menuStage decides how touches are read: -1 ignores them, 0 is live play, 1 is the chat box and 2
 * is the pause menu. ProgressTutorial moves the script forward one step per call. It is called
 * either by a confirm tap in the chat box or by AchieveProgress, after Update sees the player meet
 * a step's goal. Chat lines are typed by a coroutine kept in typeEnum, and goal coroutines in
 * progressEnum are stopped before a new one starts, so they never stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialGameMode : MonoBehaviour
{
    private ArenaMaster arenaMaster;
    private BattleMaster battleMaster;
    private BattleCamera battleCam;
    private Camera uiCam;
    private BattleHUD battleHUD;
    private ThrowableManager throwableManager;

    private CharacterMaster player;
    private CharacterMaster enemy;
    private BattleInput pInput;

    /// <summary>
    /// Pause menu buttons in the order resume, back, restart; Update compares the touched transform
    /// against each index.
    /// </summary>
    private Transform[] pmBtn = new Transform[3];
    private Color semiTransparent = new Color(1, 1, 1, 0.6f);
    private Color transparent = new Color(1, 1, 1, 0.2f);
    /// <summary>
    /// Index 0 is set when an instruction appears and index 1 when AchieveProgress marks it done.
    /// </summary>
    [SerializeField] private Sprite[] checkmarkSprite = new Sprite[2];
    private string[] instrText = new string[] { "Swipe & hold on the left side\nof the screen to move around.",
                                                "Tap on the right side of the\nscreen to switch stance.",
                                                "Swipe left, up or down and\nhit the dummy.",
                                                "Hold the button to draw a\njavelin. Release to throw it." };

    private GameObject tutorialMenu;
    private GameObject pauseMenu;
    private GameObject title;
    private Animator titleAnim;
    private Transform pauseBtn;
    /// <summary>
    /// Set true when a live step begins; while false, tapping the pause button only plays UI sound
    /// 1.
    /// </summary>
    private bool pausable;

    /// <summary>
    /// -1 until the intro ends, 0 for live play, 1 while the chat box waits for confirm, 2 while
    /// the pause menu is open.
    /// </summary>
    private int menuStage;
    private Transform waypoint;
    private SpriteRenderer waypointSr;
    private Collider2D dummyColl;
    private Transform p1WeaponTip;
    private Collider2D coll;
    [SerializeField] private LayerMask hittableMask;
    private Transform fx;
    private Animator fxAnim;

    /// <summary>
    /// Stays -1 until the intro coroutine sets it, and is set to -1 again for the half second of
    /// AchieveProgress, so no goal check or live touch branch matches in those windows.
    /// </summary>
    private int tutPhase = -1;
    private float t = 0;
    private GameObject tutPauseInstr;
    private TextMesh tutInstrText;
    private SpriteRenderer tutCheckmark;
    /// <summary>
    /// Step within the current phase; ProgressTutorial reads it to pick one branch, then increments
    /// it or resets it to 0 with the next phase.
    /// </summary>
    private int tutSubPhase = 0;
    /// <summary>
    /// Dummy hits counted in phase 2, reset to 0 when that drill starts.
    /// </summary>
    private int tutScore = 0;
    /// <summary>
    /// Chat lines typed by ChatboxTypeText, requested by index 0 through 10 in the order
    /// ProgressTutorial reaches them.
    /// </summary>
    private string[] tutText = new string[] { "So... You want to learn the\nways of the Gladihopper, huh?",
                                              "Well, hop on over here and\nlet's see what you're made of.",
                                              "Good... Now, first of all let\nme tell you about stances...",
                                              "The low stance protects your\nlower body and the high--",
                                              "--stance protects your upper\nbody. Pretty obvious, right?",
                                              "Switch into the high stance\nso that we can continue.",
                                              "Easy, no? Each stance has its\nstrengths and weaknesses.",
                                              "They also let you perform diff-\nerent attacks to keep your--",
                                              "--opponents on their toes. Try\nsome now on this dummy.",
                                              "Not bad. Remember to switch\nstance to spice things up.",
                                              "It seems like you know the\nbasics. Good luck out there." };

    /// <summary>
    /// Holds the running AchieveProgress so a new goal event can stop it before starting another.
    /// </summary>
    private Coroutine progressEnum;
    private float tutTextTimer = 0;
    private GameObject tutHand;
    private Animator tutHandAnim;
    private GameObject chatBox;
    private TextMesh cbText;
    private Transform cbConfirmBtn;
    private SpriteRenderer cbConfirmBtnSr;
    /// <summary>
    /// True while ChatboxTypeText is still adding characters, so ProgressTutorial knows to stop it
    /// first.
    /// </summary>
    private bool cbTyping;
    /// <summary>
    /// Index 0 is shown on most lines; index 1 is shown on the line just before each of the first
    /// three live steps.
    /// </summary>
    [SerializeField] private Sprite[] confirmBtnSprite = new Sprite[2];
    private GameObject mouth;
    private Coroutine typeEnum;

    private Touch touch;
    private RaycastHit2D hit;
    /// <summary>
    /// -1 when no finger is tracked; otherwise the fingerId of the single touch the current step
    /// follows, so other fingers are ignored until that one lifts.
    /// </summary>
    private int tutTouchId = -1;
    /// <summary>
    /// Screen position where the tracked touch began, compared on release to tell a tap from a
    /// swipe.
    /// </summary>
    private Vector2 tutTouchPos;

    /// <summary>
    /// GameObject.Find only returns active objects, so every object named here must be active when
    /// the scene loads; Start hides them afterwards. A name that is not found leads to a null
    /// reference on the GetComponent or Find call that follows.
    /// </summary>
    void Awake()
    {
        arenaMaster = FindObjectOfType<ArenaMaster>();
        battleMaster = FindObjectOfType<BattleMaster>();
        battleCam = FindObjectOfType<BattleCamera>();
        uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
        battleHUD = FindObjectOfType<BattleHUD>();
        throwableManager = FindObjectOfType<ThrowableManager>();

        player = GameObject.Find("P1").GetComponent<CharacterMaster>();
        enemy = GameObject.Find("P2").GetComponent<CharacterMaster>();
        pInput = player.GetComponent<BattleInput>();

        tutorialMenu = GameObject.Find("TutorialMenu");
        pauseMenu = GameObject.Find("PauseMenu");
        title = GameObject.Find("Title");
        titleAnim = title.GetComponent<Animator>();
        // transform.Find searches this object's own children by path, unlike GameObject.Find,
        // which searches the whole scene.
        pauseBtn = transform.Find("InGameBtns/PauseBtn");
        pmBtn[0] = transform.Find("PauseMenu/PMResumeBtn");
        pmBtn[1] = transform.Find("PauseMenu/PMBackBtn");
        pmBtn[2] = transform.Find("PauseMenu/PMRestartBtn");
        tutPauseInstr = GameObject.Find("TutInstruction");
        tutInstrText = tutPauseInstr.GetComponent<TextMesh>();
        tutCheckmark = tutPauseInstr.transform.Find("TutCheckmark").GetComponent<SpriteRenderer>();
        tutHand = GameObject.Find("TutHandParent");
        tutHandAnim = tutHand.GetComponent<Animator>();
        chatBox = GameObject.Find("ChatBox");
        cbText = chatBox.transform.Find("CBText").GetComponent<TextMesh>();
        cbConfirmBtn = chatBox.transform.Find("CBConfirm");
        cbConfirmBtnSr = cbConfirmBtn.GetComponent<SpriteRenderer>();
        mouth = GameObject.Find("Mouth");
        waypoint = GameObject.Find("Waypoint").GetComponent<Transform>();
        waypointSr = waypoint.Find("WaypointArrow").GetComponent<SpriteRenderer>();
        dummyColl = GameObject.Find("Dummy").GetComponent<Collider2D>();
        // Path down the player's right arm to the weapon tip, whose position drives both the hit
        // test and the impact effect.
        p1WeaponTip = player.transform.Find("Torso/UpperArmRight/LowerArmRight/HandRight/Weapon/WeaponTip");
        fx = GameObject.Find("FX2").GetComponent<Transform>();
        fxAnim = fx.GetComponent<Animator>();
    }

    /// <summary>
    /// Sets up the scene after every Awake has run, then assigns both gladiators before spawning
    /// them and starts the tutorial.
    /// </summary>
    void Start()
    {
        GameMaster.instance.gameMode = 3;
        // Places the pause button one unit down and 0.7 units in from the right screen edge; for
        // example, an edge distance of 5 puts it at (4.3, -1).
        Vector2 pauseBtnPos = Vector2.up * -1f;
        pauseBtnPos.x = GameMaster.instance.GetDistToScreenXEdge() - 0.7f;
        pauseBtn.localPosition = pauseBtnPos;
        // menuStage -1 makes Update ignore every touch until the intro hands control to the chat
        // box.
        menuStage = -1; pauseMenu.SetActive(false);
        title.SetActive(false); pauseBtn.gameObject.SetActive(false);
        tutPauseInstr.SetActive(false); chatBox.SetActive(false);
        waypoint.gameObject.SetActive(false);

        AssignPlayerGladiator();
        AssignEnemyGladiator();
        battleMaster.SpawnGladiators(9);

        StartTutorial();
    }

    /// <summary>
    /// Each frame, first checks the goal of the current step, then handles every touch that began
    /// or ended this frame according to menuStage.
    /// </summary>
    void Update()
    {
        if (tutPhase == 0)
        {
            if (tutSubPhase == 3)
            {
                // Phase 0 goal: walk left past x = 0.5. StartCoroutine runs AchieveProgress up to
                // its first yield at once, so tutPhase becomes -1 in the same frame and this
                // branch fires only once.
                if (player.tr.position.x < 0.5f)
                {
                    waypoint.gameObject.SetActive(false);
                    player.Freeze(true);

                    // Stopping any earlier progress coroutine keeps two of them from each calling
                    // ProgressTutorial.
                    if (progressEnum != null) { StopCoroutine(progressEnum); }
                    progressEnum = StartCoroutine(AchieveProgress(tutPhase));
                }
            }
        }
        else if (tutPhase == 2)
        {
            if (tutSubPhase == 3)
            {
                if (player.IsAttacking())
                {
                    // Tests a circle of radius 0.3 centred 0.3 units back from the tip along its
                    // up axis, and only against layers in hittableMask.
                    coll = Physics2D.OverlapCircle(p1WeaponTip.position + p1WeaponTip.up * -0.3f, 0.3f, hittableMask);
                    if (coll == dummyColl)
                    {
                        HitDummy();

                        // The attack is reset and given a 0.3 s cooldown as soon as it hits the
                        // dummy.
                        player.cMotor.ResetCurrentAction();
                        player.cMotor.CoolDown(0.3f);
                        tutScore++;
                        // For example, a third hit shows the instruction followed by " (3/5)".
                        tutInstrText.text = instrText[2] + " (" + tutScore + "/5)";

                        // The fifth hit raises tutScore from 4 to 5, which passes this test and
                        // ends the drill.
                        if (tutScore > 4)
                        {
                            if (progressEnum != null) { StopCoroutine(progressEnum); }
                            progressEnum = StartCoroutine(AchieveProgress(tutPhase));
                        }
                    }
                }
            }
        }
        else if (tutPhase == 3)
        {
            // Free practice after the script ends: hits still play effects, but no score is kept
            // and nothing further is triggered.
            if (tutSubPhase == 2)
            {
                if (player.IsAttacking())
                {
                    coll = Physics2D.OverlapCircle(p1WeaponTip.position + p1WeaponTip.up * -0.3f, 0.3f, hittableMask);
                    if (coll == dummyColl)
                    {
                        HitDummy();
                        player.cMotor.ResetCurrentAction();
                        player.cMotor.CoolDown(0.3f);
                    }
                }
            }
        }

        for (int i = 0; i < Input.touches.Length; i++)
        {
            touch = Input.GetTouch(i);

            if (touch.phase == TouchPhase.Began)
            {
                // A zero-length ray at the touch point, in UI camera world space, returns the
                // collider under the finger; hit.transform is null when there is none.
                hit = Physics2D.Raycast(uiCam.ScreenToWorldPoint(touch.position), Vector2.zero);

                if (menuStage == 0)
                {
                    // The pause button is checked before the drill touches, so tapping it never
                    // starts or counts toward a drill.
                    if (hit.transform == pauseBtn)
                    {
                        if (pausable)
                        {
                            SoundManager.instance.UISound(0);
                            PauseBattle();
                        }
                        else
                        {
                            SoundManager.instance.UISound(1);
                        }
                    }
                    else if (tutPhase == 0)
                    {
                        if (tutSubPhase == 3)
                        {
                            if (tutTouchId == -1)
                            {
                                // Movement drill: only a touch that begins on the left half of the
                                // screen is tracked, and the hint hand hides while it is held.
                                if (touch.position.x < Screen.width * 0.5f)
                                {
                                    tutTouchId = touch.fingerId;
                                    tutHand.SetActive(false);
                                }
                            }
                        }
                    }
                    else if (tutPhase == 1)
                    {
                        if (tutSubPhase == 4)
                        {
                            if (tutTouchId == -1)
                            {
                                // Stance drill: only a touch on the right half counts, and its
                                // start point is kept for the tap test on release.
                                if (touch.position.x >= Screen.width * 0.5f)
                                {
                                    tutTouchPos = touch.position;
                                    tutTouchId = touch.fingerId;
                                    tutHand.SetActive(false);
                                }
                            }
                        }
                    }
                    else if (tutPhase == 2)
                    {
                        if (tutSubPhase == 3)
                        {
                            if (tutTouchId == -1)
                            {
                                if (touch.position.x >= Screen.width * 0.5f)
                                {
                                    tutTouchPos = touch.position;
                                    tutTouchId = touch.fingerId;
                                    tutHand.SetActive(false);
                                }
                            }
                        }
                    }
                }
                else if (menuStage == 1)
                {
                    // A confirm tap is accepted even while a line is still typing;
                    // ProgressTutorial then cuts that typing short.
                    if (hit.transform == cbConfirmBtn)
                    {
                        SoundManager.instance.UISound(0);
                        ProgressTutorial();
                    }
                }
                else if (menuStage == 2)
                {
                    if (hit.transform == pmBtn[0])
                    {
                        ResumeBattle();
                        SoundManager.instance.UISound(0);
                    }
                    else if (hit.transform == pmBtn[1])
                    {
                        // Time.timeScale is global and carries over into the next scene, so it is
                        // set back from the paused 0 before leaving.
                        Time.timeScale = 1;
                        GameMaster.instance.ToMenuScene(-1, 0);
                        SoundManager.instance.UISound(1);
                    }
                    else if (hit.transform == pmBtn[2])
                    {
                        Time.timeScale = 1;
                        RestartBattle();
                        SoundManager.instance.UISound(0);
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (menuStage == 0)
                {
                    if (tutPhase == 0)
                    {
                        if (tutSubPhase == 3)
                        {
                            if (touch.fingerId == tutTouchId)
                            {
                                tutTouchId = -1;
                                tutHand.SetActive(true);
                                tutHandAnim.SetTrigger("ms");
                            }
                        }
                    }
                    else if (tutPhase == 1)
                    {
                        if (tutSubPhase == 4)
                        {
                            if (touch.fingerId == tutTouchId)
                            {
                                // A tap is accepted when the squared travel divided by screen
                                // height is below 3. For example, at height 1080 the squared
                                // travel must be under 3240, so the finger may move about 57
                                // pixels at most.
                                if ((touch.position - tutTouchPos).sqrMagnitude / Screen.height < 3)
                                {
                                    player.PrepareAction(Vector2.zero);
                                    if (progressEnum != null) { StopCoroutine(progressEnum); }
                                    progressEnum = StartCoroutine(AchieveProgress(tutPhase));
                                }
                                else
                                {
                                    // A release that moved too far counts as a swipe, so the tap
                                    // hint is shown again and the drill keeps waiting.
                                    tutHand.SetActive(true);
                                    tutHandAnim.SetTrigger("t");
                                }
                                // Cleared in both cases so the next touch on the right half can be
                                // tracked.
                                tutTouchId = -1;
                            }
                        }
                    }
                    else if (tutPhase == 2)
                    {
                        if (tutSubPhase == 3)
                        {
                            if (touch.fingerId == tutTouchId)
                            {
                                tutTouchId = -1;
                                tutHand.SetActive(true);
                                tutHandAnim.SetTrigger("as");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks the impact point and sound for a dummy hit. The tip position is clamped to the dummy's
    /// area, x in [-2.25, -1.75] and y in [0, 1.9]. For example, a tip at (-1.2, 2.5) becomes
    /// (-1.75, 1.9), above 0.6, so the straw body sound plays; a clamped y below 0.6 plays the wood
    /// sound instead.
    /// </summary>
    void HitDummy()
    {
        Vector2 hitPos = p1WeaponTip.position;
        hitPos.x = Mathf.Clamp(hitPos.x, -2.25f, -1.75f);
        hitPos.y = Mathf.Clamp(hitPos.y, 0, 1.9f);
        if (hitPos.y < 0.6f)
        {
            SoundManager.instance.HitMaterial((int)MatType.Wood);
        }
        else
        {
            SoundManager.instance.HitBody((int)MatType.Straw);
        }
        fx.position = hitPos;
        fxAnim.SetTrigger("ImpS");
        throwableManager.BreakOffJavelins(-1, player.GetAttType(), 20);
    }

    /// <summary>
    /// Gives the player a fixed low-stat loadout with a random race. Equipment has to be set before
    /// the stats and sprites are recalculated, since both of those calls come after the equips.
    /// </summary>
    public void AssignPlayerGladiator()
    {
        player.cStats.health = 100;

        player.cStats.strength = 1;
        player.cStats.endurance = 1;
        // The integer Random.Range excludes its upper bound, so the race is one of 0 to races - 1.
        player.cStats.race = Random.Range(0, ItemManager.instance.races);
        player.cStats.head = 0;
        player.cStats.torso = 0;

        player.EquipArmor(3);
        player.EquipHelmet(0);
        player.EquipGloves(2);
        player.EquipWeapon(0);
        player.EquipShield(1);
        player.EquipPants(1);
        player.EquipShoes(1);
        player.cStats.UpdateMeleeAndArmorStats();
        player.cSprites.UpdateAllSprites();
        battleMaster.AssignTeamOneGladiator(true, true);
    }

    /// <summary>
    /// Builds the dummy opponent with fixed high stats and 9999 health, then registers it as team
    /// two's dummy.
    /// </summary>
    public void AssignEnemyGladiator()
    {
        enemy.cStats.health = 9999;

        enemy.cStats.strength = 9;
        enemy.cStats.endurance = 9;
        enemy.cStats.head = 3;
        enemy.cStats.torso = 1;

        enemy.EquipArmor(14);
        enemy.EquipHelmet(7);
        enemy.EquipGloves(3);
        enemy.EquipWeapon(0);
        enemy.EquipShield(1);
        enemy.EquipPants(7);
        enemy.EquipShoes(8);
        enemy.cStats.UpdateMeleeAndArmorStats();
        enemy.cSprites.UpdateAllSprites();
        battleMaster.AssignTeamTwoDummy();
    }

    /// <summary>
    /// When stat[1] is 0 the full scripted intro runs. Any other value skips straight to free
    /// practice (phase 3, step 2), with the player placed at x = 2 and controls live.
    /// </summary>
    void StartTutorial()
    {
        pausable = false;
        if (GameMaster.instance.stat[1] == 0)
        {
            StartCoroutine(StartTutorialEnum());
        }
        else
        {
            GameMaster.instance.FadeIn(1);
            tutPhase = 3; tutSubPhase = 2;

            player.tr.position = Vector2.right * 2;
            player.Freeze(false);
            battleCam.SetBattleCamFollow(true);
            menuStage = 0; pausable = true; pauseBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lets the camera intro play for four scaled seconds, then hands touches to the chat box and
    /// opens the first line through ProgressTutorial.
    /// </summary>
    IEnumerator StartTutorialEnum()
    {
        GameMaster.instance.FadeIn(1);
        battleCam.ToggleCinemaBars(true);
        battleCam.TutorialIntro();
        yield return new WaitForSeconds(4);

        menuStage = 1;
        tutPhase = 0; ProgressTutorial();
    }

    /// <summary>
    /// Marks a goal as met: plays the title sound, shows the done checkmark and pauses for 0.5 s
    /// with tutPhase at -1. It then restores the phase passed in, so ProgressTutorial continues
    /// from the step that was active.
    /// </summary>
    IEnumerator AchieveProgress(int _tutPhase)
    {
        SoundManager.instance.TitleSound(5);
        tutPhase = -1;
        tutCheckmark.sprite = checkmarkSprite[1];
        yield return new WaitForSeconds(0.5f);

        tutPhase = _tutPhase;
        ProgressTutorial();
    }

    /// <summary>
    /// Runs exactly one step of the script per call, chosen by tutPhase and tutSubPhase. Chat steps
    /// type a line and increment the step. Live steps hide the chat, show an instruction and hint
    /// hand, and unfreeze the player. The step after a live drill opens the chat again and jumps to
    /// the next phase at step 0.
    /// </summary>
    void ProgressTutorial()
    {
        // Typing is stopped and the text cleared before a new line starts, so a skipped line never
        // mixes with the next one.
        if (cbTyping) { StopCoroutine(typeEnum); cbText.text = string.Empty; }
        if (tutPhase == 0)
        {
            if (tutSubPhase == 0)
            {
                chatBox.SetActive(true);
                cbConfirmBtnSr.sprite = confirmBtnSprite[0];

                typeEnum = StartCoroutine(ChatboxTypeText(0));
                tutSubPhase++;
            }
            else if (tutSubPhase == 1)
            {
                cbConfirmBtnSr.sprite = confirmBtnSprite[1];
                typeEnum = StartCoroutine(ChatboxTypeText(1));
                tutSubPhase++;
            }
            else if (tutSubPhase == 2)
            {
                // Movement drill: the green waypoint marks the target, and the player can move
                // with action input switched off.
                waypoint.gameObject.SetActive(true);
                waypointSr.color = Color.green;
                chatBox.SetActive(false); tutPauseInstr.SetActive(true);
                tutInstrText.text = instrText[0];
                tutCheckmark.sprite = checkmarkSprite[0];
                tutHand.SetActive(true);
                tutHand.transform.localPosition = new Vector2(0, -4.2f);
                tutHandAnim.SetTrigger("ms");

                battleCam.ToggleCinemaBars(false);
                menuStage = 0; pausable = true;
                player.Freeze(false);
                pInput.ToggleAction(false);
                battleCam.SetBattleCamFollow(true);
                pauseBtn.gameObject.SetActive(true);

                tutSubPhase++;
                tutTouchId = -1;
            }
            else if (tutSubPhase == 3)
            {
                chatBox.SetActive(true); tutPauseInstr.SetActive(false);
                pauseBtn.gameObject.SetActive(false);
                battleCam.ToggleCinemaBars(true);
                menuStage = 1;

                cbConfirmBtnSr.sprite = confirmBtnSprite[0];
                typeEnum = StartCoroutine(ChatboxTypeText(2));
                tutPhase = 1; tutSubPhase = 0;

                battleCam.SetBattleCamFollow(false);
                battleCam.TransitionTo(new Vector3(-0.5f, 2.4f, -12), new Vector3(10, 0, 0), 1f, 30f);
            }
        }
        else if (tutPhase == 1)
        {
            if (tutSubPhase == 0)
            {
                typeEnum = StartCoroutine(ChatboxTypeText(3));
                tutSubPhase++;
            }
            else if (tutSubPhase == 1)
            {
                typeEnum = StartCoroutine(ChatboxTypeText(4));
                tutSubPhase++;
            }
            else if (tutSubPhase == 2)
            {
                enemy.PrepareAction(Vector2.zero);
                cbConfirmBtnSr.sprite = confirmBtnSprite[1];
                typeEnum = StartCoroutine(ChatboxTypeText(5));
                tutSubPhase++;
            }
            else if (tutSubPhase == 3)
            {
                chatBox.SetActive(false); tutPauseInstr.SetActive(true);
                tutInstrText.text = instrText[1];
                tutCheckmark.sprite = checkmarkSprite[0];
                tutHand.SetActive(true);
                tutHand.transform.localPosition = new Vector2(3, -4.2f);
                tutHandAnim.SetTrigger("t");

                battleCam.ToggleCinemaBars(false);
                menuStage = 0; pausable = true;
                player.Freeze(false);
                // Stance drill: movement input is switched off while the player practises taps on
                // the right half.
                pInput.ToggleMovement(false);
                battleCam.SetBattleCamFollow(true);
                pauseBtn.gameObject.SetActive(true);

                tutSubPhase++;
                tutTouchId = -1;
            }
            else if (tutSubPhase == 4)
            {
                chatBox.SetActive(true); tutPauseInstr.SetActive(false);
                pauseBtn.gameObject.SetActive(false);
                battleCam.ToggleCinemaBars(true);
                // The player is frozen again while the chat box is open after each drill.
                player.Freeze(true);
                menuStage = 1;

                cbConfirmBtnSr.sprite = confirmBtnSprite[0];
                typeEnum = StartCoroutine(ChatboxTypeText(6));
                tutPhase = 2; tutSubPhase = 0;

                battleCam.SetBattleCamFollow(false);
                battleCam.TransitionTo(new Vector3(-0.5f, 2.4f, -12), new Vector3(10, 0, 0), 1f, 30f);
            }
        }
        else if (tutPhase == 2)
        {
            if (tutSubPhase == 0)
            {
                typeEnum = StartCoroutine(ChatboxTypeText(7));
                tutSubPhase++; enemy.PrepareAction(Vector2.down);
            }
            else if (tutSubPhase == 1)
            {
                cbConfirmBtnSr.sprite = confirmBtnSprite[1];
                typeEnum = StartCoroutine(ChatboxTypeText(8));
                tutSubPhase++; enemy.PrepareAction(Vector2.up);
            }
            else if (tutSubPhase == 2)
            {
                waypoint.gameObject.SetActive(true);
                // The waypoint moves to the dummy and turns red for the attack drill.
                waypoint.position = new Vector2(-2, 2.3f);
                waypointSr.color = Color.red;

                tutScore = 0;
                chatBox.SetActive(false); tutPauseInstr.SetActive(true);
                tutInstrText.text = instrText[2] + " (0/5)";
                tutCheckmark.sprite = checkmarkSprite[0];
                tutHand.SetActive(true);
                tutHand.transform.localPosition = new Vector2(3, -4.2f);
                tutHandAnim.SetTrigger("as");

                battleCam.ToggleCinemaBars(false);
                menuStage = 0; pausable = true;
                player.Freeze(false);
                // Both action and movement input are switched back on for the attack drill and
                // everything after it.
                pInput.ToggleAction(true);
                pInput.ToggleMovement(true);
                battleCam.SetBattleCamFollow(true);
                pauseBtn.gameObject.SetActive(true);

                tutSubPhase++;
                tutTouchId = -1;
            }
            else if (tutSubPhase == 3)
            {
                waypoint.gameObject.SetActive(false);
                chatBox.SetActive(true); tutPauseInstr.SetActive(false);
                pauseBtn.gameObject.SetActive(false);
                battleCam.ToggleCinemaBars(true);
                player.Freeze(true);
                menuStage = 1;

                cbConfirmBtnSr.sprite = confirmBtnSprite[0];
                typeEnum = StartCoroutine(ChatboxTypeText(9));
                tutPhase = 3; tutSubPhase = 0;

                battleCam.SetBattleCamFollow(false);
                battleCam.TransitionTo(new Vector3(-0.5f, 2.4f, -12), new Vector3(10, 0, 0), 1f, 30f);
            }
        }
        else if (tutPhase == 3)
        {
            if (tutSubPhase == 0)
            {
                typeEnum = StartCoroutine(ChatboxTypeText(10));
                tutSubPhase++;
            }
            else if (tutSubPhase == 1)
            {
                // With stat[1] at 1, the scene stays open for free practice; any other value
                // returns to the menu after the last line.
                if (GameMaster.instance.stat[1] == 1)
                {
                    chatBox.SetActive(false);
                    battleCam.ToggleCinemaBars(false);
                    menuStage = 0; pausable = true;
                    player.Freeze(false);
                    battleCam.SetBattleCamFollow(true);
                    pauseBtn.gameObject.SetActive(true);

                    tutSubPhase++;
                    tutTouchId = -1;
                }
                else
                {
                    GameMaster.instance.ToMenuScene(-1, 0);
                }
            }
        }
    }

    /// <summary>
    /// Appends one character every 0.03 scaled seconds. After every fifth character it toggles the
    /// mouth sprite and plays the chat sound. For example, a 30-character line takes about 0.9 s
    /// and toggles the mouth six times. The mouth is hidden when typing finishes.
    /// </summary>
    IEnumerator ChatboxTypeText(int _text)
    {
        cbText.text = string.Empty;
        cbTyping = true;
        int _charTyped = 0;
        foreach (char c in tutText[_text].ToCharArray())
        {
            cbText.text += c;
            _charTyped++;

            if (_charTyped > 4)
            {
                if (mouth.activeSelf)
                {
                    mouth.SetActive(false);
                }
                else
                {
                    mouth.SetActive(true);
                }
                SoundManager.instance.Chat();
                _charTyped = 0;
            }

            yield return new WaitForSeconds(0.03f);
        }

        mouth.SetActive(false);
        cbTyping = false;
    }

    /// <summary>
    /// Shows the title, fires its "fight" trigger and hides it again after one second.
    /// </summary>
    public void PlayTitleAnim()
    {
        title.SetActive(true);
        titleAnim.SetTrigger("fight");
        StartCoroutine(StopTitleAnim(1f));
    }

    IEnumerator StopTitleAnim(float _time)
    {
        yield return new WaitForSeconds(_time);
        title.SetActive(false);
    }

    /// <summary>
    /// Opens the pause menu, hides the title and instruction, and freezes both fighters' controls.
    /// </summary>
    public void PauseBattle()
    {
        menuStage = 2;
        if (title.activeSelf) { title.SetActive(false); }
        if (tutPhase < 4) { tutPauseInstr.SetActive(false); }
        pauseMenu.SetActive(true);
        pauseBtn.gameObject.SetActive(false);
        player.ToggleThrowBtn(false);
        player.FreezeControls(true);
        enemy.FreezeControls(true);
        // WaitForSeconds runs on scaled time, so typing, AchieveProgress and the title timer all
        // stall at scale 0, while Update keeps reading touches for the menu.
        Time.timeScale = 0;
    }
    
    /// <summary>
    /// Undoes PauseBattle and, during the drill phases 0 to 2, shows the instruction again and
    /// replays the hint hand trigger that matches the phase.
    /// </summary>
    public void ResumeBattle()
    {
        Time.timeScale = 1;
        menuStage = 0;
        pauseBtn.gameObject.SetActive(true);
        if (tutPhase > 3)
        {
            player.ToggleThrowBtn(true);
        }
        if (tutPhase < 3)
        {
            tutPauseInstr.SetActive(true);
            if (tutPhase == 0)
            {
                tutHandAnim.SetTrigger("ms");
            } else if (tutPhase == 1 || tutPhase == 3)
            {
                tutHandAnim.SetTrigger("t");
            } else if (tutPhase == 2)
            {
                tutHandAnim.SetTrigger("as");
            }
        }
        pauseMenu.SetActive(false);
        player.FreezeControls(false);
        enemy.FreezeControls(false);
    }

    /// <summary>
    /// Resetting stat[1] to 0 before reloading makes the next load of the scene play the full
    /// scripted tutorial.
    /// </summary>
    public void RestartBattle()
    {
        GameMaster.instance.stat[1] = 0;
        GameMaster.instance.ToBattleScene(3);
    }
}
