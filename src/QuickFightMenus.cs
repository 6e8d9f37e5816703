/*
 * Runs the quick-fight setup scene: three sub-menus under this object (start, game settings,
 * customize) are switched by touch raycasts in Update, with curSubMenu deciding which buttons
 * respond. Awake caches every child by hierarchy path, and Start relies on those references, so
 * Awake must run first. The two start-menu fighters and the customize preview each carry a
 * CharacterStats and a CharacterSprites. Customizing edits only the preview. ToSubMenu copies it
 * back to the chosen start-menu fighter and into GameMaster's stored stats when the player returns
 * to the start menu. Arena, javelin count, controller joins and the random-always flags live on
 * GameMaster.instance, so they persist beyond this menu.
 */
using UnityEngine;

public class QuickFightMenus : MonoBehaviour
{
	private Transform tr;
	/// <summary>
	/// SetBalanceOfPower picks indices 0 to 3 by how far the matchup is from even, and index 4 when
	/// either fighter is in random-always mode.
	/// </summary>
	[SerializeField] private Sprite[] bopIndSprite = new Sprite[4];
	/// <summary>
	/// cam's background colour follows the selected arena. uiCam converts touch screen positions
	/// into world points for the button raycasts.
	/// </summary>
	private Camera cam, uiCam;

	/// <summary>
	/// Indexed by the same values curSubMenu holds. ToSubMenu keeps exactly the current entry
	/// active.
	/// </summary>
	private GameObject[] subMenu = new GameObject[3];   // 0: Start, 1: GS, 2: CM
	/// <summary>
	/// bopOverlayTr holds the two middle bars, which are stretched along x. bopOverlaySr holds both
	/// middles in 0 and 1, and their end caps in 2 and 3; each end cap is tinted like its middle.
	/// </summary>
	private Transform[] bopOverlayTr = new Transform[2];
	private SpriteRenderer[] bopOverlaySr = new SpriteRenderer[4];
	/// <summary>
	/// SetBalanceOfPower blends between these: clrDis for the weaker side, clrEven for a neutral
	/// side, and clrAdv for the stronger side.
	/// </summary>
	private Color clrDis = new Color(0.5f, 0f, 0f), clrEven = new Color(1f, 0f, 0f), clrAdv = new Color(1f, 0.5f, 0f);
	private SpriteRenderer[] smBtnSr = new SpriteRenderer[7];
	/// <summary>
	/// Index 0 is the left arrow and steps the setting by -1. Index 1 is the right arrow and steps
	/// it by +1.
	/// </summary>
	private Transform[] gsmArenaBtn = new Transform[2], gsmJavelinsBtn = new Transform[2];
	private SpriteRenderer[] gsmBtnSr = new SpriteRenderer[3];
	/// <summary>
	/// Indexed by arena number. ChangeGameSetting keeps only the selected arena's object active.
	/// </summary>
	[SerializeField] private GameObject[] arenaGo;
	[SerializeField] private GameObject[] weatherFx;
	/// <summary>
	/// The array length sets the arena wrap range in ChangeGameSetting. With three names, index 0
	/// stepped left becomes 2.
	/// </summary>
	private string[] arenaName = new string[3] { "The Farm", "The Arena", "The Palace" };
	/// <summary>
	/// cmEditingPlayer is 1 or 2 and picks which fighter the customize menu edits. curSubMenu is 0
	/// to 2. cmCurCategory is 0 to 7 and indexes cmCategoryBtn and cmItemSpritePos. cmInCategory is
	/// -1 when no category is open.
	/// </summary>
	private int cmEditingPlayer, p1Outfit, p2Outfit = 2, curSubMenu, cmCurCategory, cmInCategory = -1;
	private Transform[] cmCategoryBtn = new Transform[8];
	private SpriteRenderer[] cmCategoryBtnSr = new SpriteRenderer[8];
	private Transform smConfirmBtn, smBackBtn, smGameSettingsBtn, smP1Btn, smP2Btn, gsmConfirmBtn, cmConfirmBtn, cmRandomizeBtn, cmRandomizeAlwaysBtn, cmItemSelect, cmCategoryBtns, cmNextItemBtn, cmPrevItemBtn, cmPlayer, cmCharacter, smP1ControlBtn, smP2ControlBtn;
	private SpriteRenderer cmRandomizeAlwaysBtnSr, cmItemSelectBg;
	/// <summary>
	/// Index 1 is shown while the edited fighter's random-always flag is on, and index 0 while it
	/// is off.
	/// </summary>
	[SerializeField] private Sprite[] cmRandomizeAlwaysBtnSprite = new Sprite[2];
	private SpriteRenderer[] cmBtnSr = new SpriteRenderer[10];
	/// <summary>
	/// Index 1 is the highlighted category icon and index 0 the normal one. SelectItemCategory
	/// swaps them on the old and new buttons.
	/// </summary>
	[SerializeField] private Sprite[] cmCategoryBtnSprite = new Sprite[2];
	private TextMesh smP1Name, smP2Name, smP1AttRat, smP2AttRat, smP1DefRat, smP2DefRat, gsmArenaBtnText, gsmJavelinsBtnText, smP1ControlBtnText, smP2ControlBtnText;
	private TextMesh cmCharName, cmAttRat, cmDefRat;
	private CharacterStats smP1Stats, smP2Stats, cmCharacterStats;
	private CharacterSprites smP1Sprites, smP2Sprites, cmCharacterSprites;
	private Transform bopTr, bopIndTr;
	private SpriteRenderer bopIndSr;
    /// <summary>
    /// Three carousel slots: 0 is the current item, 1 the previous and 2 the next. cmItem2 carries
    /// a second sprite; only the gloves category fills it, and ScrollItem clears it for every other
    /// category.
    /// </summary>
    private SpriteRenderer[] cmItem = new SpriteRenderer[3], cmItem2 = new SpriteRenderer[3];
	/// <summary>
	/// Per-slot body props give equipment some context. The helmet category shows head props, armor
	/// shows torso, gloves show arms, pants show legs and shoes show feet; weapon, shield and head
	/// categories show none.
	/// </summary>
	private GameObject[] cmPropHead = new GameObject[3], cmPropTorso = new GameObject[3], cmPropArms = new GameObject[3], cmPropLegs = new GameObject[3], cmPropFeet = new GameObject[3];
	private SpriteRenderer[] cmPropHeadSr = new SpriteRenderer[3], cmPropTorsoSr = new SpriteRenderer[3], cmPropArmsSr = new SpriteRenderer[3], cmPropLegsSr = new SpriteRenderer[3], cmPropFeetSr = new SpriteRenderer[3];
    private TextMesh cmItemCounterText, cmItemNameText, cmItemStatText, cmItemLockReqText;
	[SerializeField] private Sprite noShieldSprite;
    /// <summary>
    /// Indexed by category. ScrollItem places every slot's item sprite at the entry for the current
    /// category.
    /// </summary>
    private Vector3[] cmItemSpritePos = new Vector3[8] { new Vector3(0f, -0.170f, 0f), new Vector3(-0.043f, 0.115f, 0f), new Vector3(0.056f, -0.002f, 0f), new Vector3(0f, -0.2f, 0f), new Vector3(0f, 0, 0f), new Vector3(0.09f, -0.015f, 0f), new Vector3(-0.015f, 0.235f, 0f), new Vector3(-0.200f, -0.235f, 0f) };
	private GameObject cmItemLockReq;
	/// <summary>
	/// semiTransparent dims the label of a controller that has not joined. clrLocked darkens
	/// carousel items that are not unlocked.
	/// </summary>
	private Color semiTransparent = new Color(1f, 1f, 1f, 0.6f), clrLocked = new Color(0.1f, 0.1f, 0.1f, 1f);
    /// <summary>
    /// Reused scratch values, overwritten for each touch in Update.
    /// </summary>
    private Touch touch;
    private RaycastHit2D hit;
    /// <summary>
    /// curItem is the index shown in the current category. A value of -1 makes the next ScrollItem
    /// reload it from the preview's equipped item. curRace is only used by the head category, where
    /// heads from three races form one ring.
    /// </summary>
    private int curItem, curRace;

    void Awake()
    {
        // Every lookup below uses hierarchy paths under this object. A renamed or moved child
        // makes Find return null, and the following member access then throws here.
        tr = GetComponent<Transform>();
		cam = GameObject.Find("Camera").GetComponent<Camera>();
		uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
		// Array order must match curSubMenu values: 0 start, 1 game settings, 2 customize.
		subMenu[0] = tr.Find("StartMenu").gameObject;
		subMenu[1] = tr.Find("GameSettingsMenu").gameObject;
		subMenu[2] = tr.Find("CustomizeMenu").gameObject;
		smConfirmBtn = tr.Find("StartMenu/SMConfirmBtn");
		smBackBtn = tr.Find("StartMenu/SMBackBtn");
		smGameSettingsBtn = tr.Find("StartMenu/SMGameSettingsBtn");
		smP1Btn = tr.Find("StartMenu/SMP1Btn");
		smP2Btn = tr.Find("StartMenu/SMP2Btn");
		// Balance-of-power bar children. SetBalanceOfPower moves and flips the indicator and
		// stretches and tints the overlays.
		bopTr = tr.Find("StartMenu/BOP");
		bopIndTr = bopTr.Find("BOPIndicator");
		bopIndSr = bopIndTr.GetComponent<SpriteRenderer>();
		bopOverlayTr[0] = bopTr.Find("BOPOverlayMid1").GetComponent<Transform>();
		bopOverlayTr[1] = bopTr.Find("BOPOverlayMid2").GetComponent<Transform>();
		bopOverlaySr[0] = bopOverlayTr[0].GetComponent<SpriteRenderer>();
		bopOverlaySr[1] = bopOverlayTr[1].GetComponent<SpriteRenderer>();
		bopOverlaySr[2] = bopTr.Find("BOPOverlayEnd1").GetComponent<SpriteRenderer>();
		bopOverlaySr[3] = bopTr.Find("BOPOverlayEnd2").GetComponent<SpriteRenderer>();
		// Each start-menu button's Character child carries both the stats and the sprite renderer
		// helper for that fighter.
		smP1Stats = smP1Btn.Find("Character").GetComponent<CharacterStats>();
		smP2Stats = smP2Btn.Find("Character").GetComponent<CharacterStats>();
		smP1Sprites = smP1Btn.Find("Character").GetComponent<CharacterSprites>();
		smP2Sprites = smP2Btn.Find("Character").GetComponent<CharacterSprites>();
		smP1Name = smP1Btn.Find("CharName").GetComponent<TextMesh>();
		smP2Name = smP2Btn.Find("CharName").GetComponent<TextMesh>();
		smP1AttRat = smP1Btn.Find("AttRating").GetComponent<TextMesh>();
		smP2AttRat = smP2Btn.Find("AttRating").GetComponent<TextMesh>();
		smP1DefRat = smP1Btn.Find("DefRating").GetComponent<TextMesh>();
		smP2DefRat = smP2Btn.Find("DefRating").GetComponent<TextMesh>();
		smP1ControlBtn = tr.Find("StartMenu/SMP1ControlBtn");
		smP2ControlBtn = tr.Find("StartMenu/SMP2ControlBtn");
		smP1ControlBtnText = tr.Find("StartMenu/SMP1ControlBtn/BtnText").GetComponent<TextMesh>();
		smP2ControlBtnText = tr.Find("StartMenu/SMP2ControlBtn/BtnText").GetComponent<TextMesh>();
        // Filled in P2-then-P1 order for the fighter and control buttons, followed by back,
        // settings and confirm.
        smBtnSr[0] = smP2Btn.Find("BtnBg").GetComponent<SpriteRenderer>();
        smBtnSr[1] = smP1Btn.Find("BtnBg").GetComponent<SpriteRenderer>();
		smBtnSr[2] = smP2ControlBtn.Find("BtnBg").GetComponent<SpriteRenderer>();
		smBtnSr[3] = smP1ControlBtn.Find("BtnBg").GetComponent<SpriteRenderer>();
		smBtnSr[4] = smBackBtn.GetComponent<SpriteRenderer>();
		smBtnSr[5] = smGameSettingsBtn.GetComponent<SpriteRenderer>();
		smBtnSr[6] = smConfirmBtn.GetComponent<SpriteRenderer>();
		gsmConfirmBtn = tr.Find("GameSettingsMenu/GSMConfirmBtn");
		// The arena and javelin selectors each expose separate left and right arrow colliders,
		// which are matched against raycast hits.
		gsmArenaBtn[0] = tr.Find("GameSettingsMenu/GSMArenaBtn/ArrowLeft");
		gsmArenaBtn[1] = tr.Find("GameSettingsMenu/GSMArenaBtn/ArrowRight");
		gsmArenaBtnText = tr.Find("GameSettingsMenu/GSMArenaBtn/BtnText").GetComponent<TextMesh>();
		gsmJavelinsBtn[0] = tr.Find("GameSettingsMenu/GSMJavelinsBtn/ArrowLeft");
		gsmJavelinsBtn[1] = tr.Find("GameSettingsMenu/GSMJavelinsBtn/ArrowRight");
		gsmJavelinsBtnText = tr.Find("GameSettingsMenu/GSMJavelinsBtn/BtnText").GetComponent<TextMesh>();
        cmItemSelect = tr.Find("CustomizeMenu/CMItemSelect");
        cmCategoryBtns = tr.Find("CustomizeMenu/CMCategoryBtns");
		cmCategoryBtn[0] = cmCategoryBtns.Find("IconHead");
		cmCategoryBtn[1] = cmCategoryBtns.Find("IconHelmet");
		cmCategoryBtn[2] = cmCategoryBtns.Find("IconArmor");
		cmCategoryBtn[3] = cmCategoryBtns.Find("IconWeapon");
		cmCategoryBtn[4] = cmCategoryBtns.Find("IconShield");
		cmCategoryBtn[5] = cmCategoryBtns.Find("IconGloves");
		cmCategoryBtn[6] = cmCategoryBtns.Find("IconPants");
		cmCategoryBtn[7] = cmCategoryBtns.Find("IconShoes");
		// Caches the renderer for each category icon, in the same order as cmCategoryBtn.
		for (int i = 0; i < cmCategoryBtn.Length; i++) { cmCategoryBtnSr[i] = cmCategoryBtn[i].GetComponent<SpriteRenderer>(); }
        cmNextItemBtn = tr.Find("CustomizeMenu/CMItemSelect/NextItemBtn");
        cmPrevItemBtn = tr.Find("CustomizeMenu/CMItemSelect/PrevItemBtn");
        cmConfirmBtn = tr.Find("CustomizeMenu/CMConfirmBtn");
        cmRandomizeBtn = tr.Find("CustomizeMenu/CMRandomizeBtn");
		cmRandomizeAlwaysBtn = tr.Find("CustomizeMenu/CMRandomizeAlwaysBtn");
		// The on/off image sits on a BtnOnOff child of the random-always button and is swapped
		// between cmRandomizeAlwaysBtnSprite entries.
		cmRandomizeAlwaysBtnSr = cmRandomizeAlwaysBtn.Find("BtnOnOff").GetComponent<SpriteRenderer>();
		cmItemCounterText = cmItemSelect.Find("ItemCounter").GetComponent<TextMesh>();
        cmItemNameText = cmItemSelect.Find("ItemName").GetComponent<TextMesh>();
        cmItemStatText = cmItemSelect.Find("ItemStat").GetComponent<TextMesh>();
		// The lock requirement object is both toggled and written to. Its TextMesh sits on the
		// same object.
		cmItemLockReq = cmItemSelect.Find("ItemLockReq").gameObject;
		cmItemLockReqText = cmItemLockReq.GetComponent<TextMesh>();
		cmPlayer = tr.Find("CustomizeMenu/CMPlayer");
		// Stats and sprites for the customize preview come from this single Character child. It is
		// flipped on x when editing player 2.
		cmCharacter = tr.Find("CustomizeMenu/CMPlayer/Character");
		cmCharName = tr.Find("CustomizeMenu/CMPlayer/CharName").GetComponent<TextMesh>();
		cmAttRat = tr.Find("CustomizeMenu/CMPlayer/AttRating").GetComponent<TextMesh>();
		cmDefRat = tr.Find("CustomizeMenu/CMPlayer/DefRating").GetComponent<TextMesh>();
		cmCharacterStats = cmCharacter.GetComponent<CharacterStats>();
		cmCharacterSprites = cmCharacter.GetComponent<CharacterSprites>();
		// Entries 0 to 7 mirror cmCategoryBtnSr. Entry 8 is the confirm button and entry 9 the
		// randomize button.
		cmBtnSr[0] = cmCategoryBtn[0].GetComponent<SpriteRenderer>();
		cmBtnSr[1] = cmCategoryBtn[1].GetComponent<SpriteRenderer>();
		cmBtnSr[2] = cmCategoryBtn[2].GetComponent<SpriteRenderer>();
		cmBtnSr[3] = cmCategoryBtn[3].GetComponent<SpriteRenderer>();
		cmBtnSr[4] = cmCategoryBtn[4].GetComponent<SpriteRenderer>();
		cmBtnSr[5] = cmCategoryBtn[5].GetComponent<SpriteRenderer>();
		cmBtnSr[6] = cmCategoryBtn[6].GetComponent<SpriteRenderer>();
		cmBtnSr[7] = cmCategoryBtn[7].GetComponent<SpriteRenderer>();
		cmBtnSr[8] = cmConfirmBtn.GetComponent<SpriteRenderer>();
		cmBtnSr[9] = cmRandomizeBtn.GetComponent<SpriteRenderer>();
		cmItemSelectBg = cmItemSelect.Find("BtnBg").GetComponent<SpriteRenderer>();
		// Slots are children named Item0, Item1 and Item2, each with an Item and an Item2
		// renderer.
		for (int i = 0; i < cmItem.Length; i++) {
			cmItem[i] = cmItemSelect.Find("Item" + i + "/Item").GetComponent<SpriteRenderer>();
			cmItem2[i] = cmItemSelect.Find("Item" + i + "/Item2").GetComponent<SpriteRenderer>();
		}
		// Uses cmPropHead's length of 3, which matches the number of carousel slots.
		for (int i = 0; i < cmPropHead.Length; i++) {
			cmPropHead[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropHead").gameObject;
			cmPropTorso[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropTorso").gameObject;
			cmPropArms[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropArms").gameObject;
			cmPropLegs[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropLegs").gameObject;
			cmPropFeet[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropFeet").gameObject;
			cmPropHeadSr[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropHead").GetComponent<SpriteRenderer>();
			cmPropTorsoSr[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropTorso").GetComponent<SpriteRenderer>();
			cmPropArmsSr[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropArms").GetComponent<SpriteRenderer>();
			cmPropLegsSr[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropLegs").GetComponent<SpriteRenderer>();
			cmPropFeetSr[i] = cmItemSelect.Find("Item" + i + "/SpriteProps/PropFeet").GetComponent<SpriteRenderer>();
		}
    }

    void Start()
    {
        // Forces GameMaster into mode 2 while this menu is open.
        if (GameMaster.instance.gameMode != 2) { GameMaster.instance.gameMode = 2; }
		// Replays the stored controller flags through AssignTouchPlayer so the join labels match
		// them. P1 is applied before P2. When both are joined, P1 is first labelled "Player 2"
		// because P2's flag is already 1. P2's join then finds both labels equal and resets them
		// to "Player 1" and "Player 2".
		if (GameMaster.instance.qfP1Controller == 1) { AssignTouchPlayer(1, true); } else { AssignTouchPlayer(1, false); }
		if (GameMaster.instance.qfP2Controller == 1) { AssignTouchPlayer(2, true); } else { AssignTouchPlayer(2, false); }
        // Start menu is current before any refresh. ChangeGameSetting(0) with no direction applies
        // the stored arena: its object, label, camera colour and weather.
        curSubMenu = 0;
        ChangeGameSetting(0);
		// Unlock state must be ready before any ScrollItem call queries QFItemIsUnlocked.
		GameMaster.instance.UnlockQFItems();
		// Every sub-menu is centred at the local origin, and all but the start menu are hidden.
		for (int i = 0; i < subMenu.Length; i++) {
			subMenu[i].transform.localPosition = Vector2.zero;
			if (i != curSubMenu) { subMenu[i].SetActive(false); }
		}
		// An empty stored P1 name is treated as having no saved fighters. Both are rolled fresh,
		// and RandomizePlayer also writes them into GameMaster.
		if (GameMaster.instance.qfP1Stats.name.Length == 0) {
			RandomizePlayer(1);
			RandomizePlayer(2);
		} else {
			LoadCurrentPlayers();
		}
		// Runs after both fighters are loaded, since it reads their ratings.
		SetBalanceOfPower();
		// Weather effect is on only for arena 0, matching what ChangeGameSetting does.
		if (GameMaster.instance.qfArena == 0) {
			weatherFx[0].SetActive(true);
		} else if (GameMaster.instance.qfArena == 1) {
			weatherFx[0].SetActive(false);
		} else if (GameMaster.instance.qfArena == 2) {
			weatherFx[0].SetActive(false);
		}
		// The fade runs after all menu state is set up.
		GameMaster.instance.FadeIn(4f);
    }

    void Update()
    {
        // Each touch that began this frame is handled on its own. Several taps in one frame can
        // each trigger a button.
        for (int i = 0; i < Input.touches.Length; i++)
        {
            touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                // A zero-length ray acts as a point test at the touch's world position. When
                // nothing is hit, hit.transform matches no cached button.
                hit = Physics2D.Raycast(uiCam.ScreenToWorldPoint(touch.position), Vector2.zero);
                // Dispatch uses curSubMenu as it is now. If an earlier touch in this frame changed
                // menus, later touches go to the new menu.
                if (curSubMenu == 0)
                {
                    if (hit.transform == smConfirmBtn)
                    {
                        SoundManager.instance.UISound(4);
						GameMaster.instance.ToBattleScene();
                    }
                    else if (hit.transform == smBackBtn)
                    {
						SoundManager.instance.UISound(1);
						GameMaster.instance.ToMenuScene(-1);
                    }
                    else if (hit.transform == smP1Btn)
                    {
                        // Opens the customize menu for fighter 1, loading its stored stats into
                        // the preview.
                        SoundManager.instance.Equip(3);
						SoundManager.instance.UISound(7);
						ToSubMenu(2, 1);
                    }
                    else if (hit.transform == smP2Btn)
                    {
                        SoundManager.instance.Equip(3);
						SoundManager.instance.UISound(7);
                        ToSubMenu(2, 2);
                    }
					else if (hit.transform == smP1ControlBtn)
					{
						// Flips fighter 1 between joined (1) and not joined (0). AssignTouchPlayer
						// relabels both buttons.
						SoundManager.instance.UISound(0);
						if (GameMaster.instance.qfP1Controller == 0) { AssignTouchPlayer(1, true); } else { AssignTouchPlayer(1, false); }
					}
					else if (hit.transform == smP2ControlBtn)
					{
						SoundManager.instance.UISound(0);
						if (GameMaster.instance.qfP2Controller == 0) { AssignTouchPlayer(2, true); } else { AssignTouchPlayer(2, false); }
					}
					else if (hit.transform == smGameSettingsBtn)
					{
						// Opens game settings. The second argument only matters for the customize
						// menu.
						SoundManager.instance.UISound(6);
						ToSubMenu(1, 1);
					}
                }
                else if (curSubMenu == 1)
                {
                    if (hit.transform == gsmConfirmBtn)
                    {
						// The return needs no copy-back, because setting changes are written to
						// GameMaster immediately.
						ToSubMenu(0, 1);
						SoundManager.instance.UISound(5);
                    }
                    else if (hit.transform == gsmArenaBtn[0])
                    {
                        // Arena steps left or right, wrapping over the arena list.
                        ChangeGameSetting(0, -1);
						SoundManager.instance.UISound(0);
                    }
                    else if (hit.transform == gsmArenaBtn[1])
                    {
                        ChangeGameSetting(0, 1);
						SoundManager.instance.UISound(0);
                    }
                    else if (hit.transform == gsmJavelinsBtn[0])
                    {
                        // Javelin count steps left or right, wrapping over 0 to 3.
                        ChangeGameSetting(1, -1);
						SoundManager.instance.UISound(0);
                    }
                    else if (hit.transform == gsmJavelinsBtn[1])
                    {
                        ChangeGameSetting(1, 1);
						SoundManager.instance.UISound(0);
                    }
                }
                else if (curSubMenu == 2)
                {
                    if (hit.transform == cmConfirmBtn)
                    {
                        // Returning from customize makes ToSubMenu copy the preview into the
                        // edited start-menu fighter and into GameMaster.
                        ToSubMenu(0, 1);
						SoundManager.instance.UISound(5);
                    }
                    else if (hit.transform == cmRandomizeBtn)
                    {
						// While random-always is on for the fighter being edited, manual randomize
						// is refused with UI sound 1. Next, previous and category taps below are
						// refused the same way.
						if (cmEditingPlayer == 1 && GameMaster.instance.qfP1Rand == true) {
							SoundManager.instance.UISound(1);
						} else if (cmEditingPlayer == 2 && GameMaster.instance.qfP2Rand == true) {
							SoundManager.instance.UISound(1);
						} else {
                        	// Argument 0 randomizes the customize preview only. It reaches the
                        	// start-menu fighter on confirm.
                        	RandomizePlayer(0);
							SoundManager.instance.UISound(0);
						}
                    }
					else if (hit.transform == cmRandomizeAlwaysBtn)
					{
						// Toggles the random-always flag for the edited fighter and swaps the
						// on/off sprite. Turning it on also jumps back to the weapon category.
						// Scrolling there is then blocked until it is turned off.
						if (cmEditingPlayer == 1) {
							if (GameMaster.instance.qfP1Rand == true) {
								RandomizeAlwaysPlayer(1, false);
								cmRandomizeAlwaysBtnSr.sprite = cmRandomizeAlwaysBtnSprite[0];
							} else {
								RandomizeAlwaysPlayer(1, true);
								cmRandomizeAlwaysBtnSr.sprite = cmRandomizeAlwaysBtnSprite[1];
								SelectItemCategory(3);
							}
							SoundManager.instance.UISound(0);
						} else {
							if (GameMaster.instance.qfP2Rand == true) {
								RandomizeAlwaysPlayer(2, false);
								cmRandomizeAlwaysBtnSr.sprite = cmRandomizeAlwaysBtnSprite[0];
							} else {
								RandomizeAlwaysPlayer(2, true);
								cmRandomizeAlwaysBtnSr.sprite = cmRandomizeAlwaysBtnSprite[1];
								SelectItemCategory(3);
							}
							SoundManager.instance.UISound(0);
						}
					}
                    else if (hit.transform == cmNextItemBtn)
                    {
						if (cmEditingPlayer == 1 && GameMaster.instance.qfP1Rand == true) {
							SoundManager.instance.UISound(1);
						} else if (cmEditingPlayer == 2 && GameMaster.instance.qfP2Rand == true) {
							SoundManager.instance.UISound(1);
						} else {
							// Moves the carousel one item forward. ScrollItem plays its own scroll
							// sound, so no sound is played here.
							ScrollItem(1);
						}
                    }
                    else if (hit.transform == cmPrevItemBtn)
                    {
						if (cmEditingPlayer == 1 && GameMaster.instance.qfP1Rand == true) {
							SoundManager.instance.UISound(1);
						} else if (cmEditingPlayer == 2 && GameMaster.instance.qfP2Rand == true) {
							SoundManager.instance.UISound(1);
						} else {
							ScrollItem(-1);
						}
                    }
                    else
                    {
                        // Tapping the category that is already selected does nothing.
                        for (int j = 0; j < cmCategoryBtn.Length; j++)
                        {
                            if (hit.transform == cmCategoryBtn[j] && j != cmCurCategory)
                            {
								if (cmEditingPlayer == 1 && GameMaster.instance.qfP1Rand == true) {
									SoundManager.instance.UISound(1);
								} else if (cmEditingPlayer == 2 && GameMaster.instance.qfP2Rand == true) {
									SoundManager.instance.UISound(1);
								} else {
			                        SelectItemCategory(j);
									SoundManager.instance.UISound(3);
								}
                            }
                        }
                    }
                }
            }
        }
    }


    // MENU FUNCTIONS ----------------
	private void ToSubMenu(int _subMenu, int _plSel = 1)
	{
		// curSubMenu still holds the menu being left until the last line, so the branches below
		// can tell whether they are coming back from customize.
		subMenu[curSubMenu].SetActive(false);
        subMenu[_subMenu].SetActive(true);
		if (_subMenu == 0) {
			// Only a return from customize copies anything. Returning from game settings leaves
			// the fighters untouched.
			if (curSubMenu == 2) {
				if (cmEditingPlayer == 1) {
					// The preview's stats are pasted into the start-menu fighter, recomputed and
					// redrawn, then stored on GameMaster so the choice persists. A random-always
					// fighter is shown as a black silhouette with "???" and "?" ratings.
					smP1Stats.PasteCharacterStats(cmCharacterStats);
					smP1Stats.UpdateMeleeAndArmorStats();
					smP1Sprites.UpdateAllSprites();
					if (GameMaster.instance.qfP1Rand == true) {
						smP1Name.text = "???";
						smP1AttRat.text = "?";
						smP1DefRat.text = "?";
						smP1Sprites.ColorAllSprites(Color.black);
					} else {
						smP1Name.text = smP1Stats.name;
		                smP1AttRat.text = smP1Stats.GetAttackRating().ToString();
		                smP1DefRat.text = smP1Stats.GetDefenseRating().ToString();
						smP1Sprites.ColorAllSprites(Color.white);
					}
					GameMaster.instance.qfP1Stats.PasteCharacterStats(smP1Stats);
				} else if (cmEditingPlayer == 2) {
	                smP2Stats.PasteCharacterStats(cmCharacterStats);
	                smP2Stats.UpdateMeleeAndArmorStats();
	                smP2Sprites.UpdateAllSprites();
					if (GameMaster.instance.qfP2Rand == true) {
						smP2Name.text = "???";
						smP2AttRat.text = "?";
						smP2DefRat.text = "?";
						smP2Sprites.ColorAllSprites(Color.black);
					} else {
						smP2Name.text = smP2Stats.name;
		                smP2AttRat.text = smP2Stats.GetAttackRating().ToString();
		                smP2DefRat.text = smP2Stats.GetDefenseRating().ToString();
						smP2Sprites.ColorAllSprites(Color.white);
					}
					GameMaster.instance.qfP2Stats.PasteCharacterStats(smP2Stats);
				}
				// Ratings may have changed, so the balance bar is recomputed.
				SetBalanceOfPower();
			}
		} else if (_subMenu == 1) {
			// Refreshes the javelin label from the stored count. Zero reads "None".
			if (GameMaster.instance.qfThrowables == 0) {
				gsmJavelinsBtnText.text = "Javelins: None";
			} else {
				gsmJavelinsBtnText.text = "Javelins: " + GameMaster.instance.qfThrowables;
			}
		} else if (_subMenu == 2) {
			// The customize layout is mirrored per fighter. For P1 the preview sits right (x 1.5)
			// and the item selector left (x -1.06). P2 swaps these sides.
			if (_plSel == 1) {
				cmEditingPlayer = 1;
	            Vector3 pos = cmPlayer.localPosition;
	            pos.x = 1.5f;
	            cmPlayer.localPosition = pos;
	            pos = cmRandomizeBtn.localPosition;
	            pos.x = 1.5f;
	            cmRandomizeBtn.localPosition = pos;
				pos = cmRandomizeAlwaysBtn.localPosition;
				pos.x = -1.06f;
				cmRandomizeAlwaysBtn.localPosition = pos;
				pos = cmItemSelect.localPosition;
	            pos.x = -1.06f;
	            cmItemSelect.localPosition = pos;
				// pos is reused from the attack label's local position, so the defense label takes
				// the same y and z. Only x differs, and the two swap sides between players.
				pos = cmAttRat.transform.localPosition;
				pos.x = -0.65f;
				cmAttRat.transform.localPosition = pos;
				pos.x = 0.69f;
				cmDefRat.transform.localPosition = pos;
				// P1's preview faces the default way. The P2 branch below sets x scale to -1 to
				// mirror it.
				cmCharacter.localScale = Vector3.one;
				// The preview is loaded from GameMaster's stored stats, then recomputed and
				// redrawn before labels are filled.
				cmCharacterStats.PasteCharacterStats(GameMaster.instance.qfP1Stats);
                cmCharacterStats.UpdateMeleeAndArmorStats();
                cmCharacterSprites.UpdateAllSprites();
				if (GameMaster.instance.qfP1Rand == true) {
					cmCharName.text = "???";
					cmAttRat.text = "?";
					cmDefRat.text = "?";
					cmCharacterSprites.ColorAllSprites(Color.black);
					cmRandomizeAlwaysBtnSr.sprite = cmRandomizeAlwaysBtnSprite[1];
				} else {
					cmCharName.text = smP1Stats.name;
					cmAttRat.text = smP1Stats.GetAttackRating().ToString();
		            cmDefRat.text = smP1Stats.GetDefenseRating().ToString();
					cmCharacterSprites.ColorAllSprites(Color.white);
					cmRandomizeAlwaysBtnSr.sprite = cmRandomizeAlwaysBtnSprite[0];
				}
	        } else if (_plSel == 2) {
				cmEditingPlayer = 2;
	            Vector3 pos = cmPlayer.localPosition;
	            pos.x = -1.5f;
	            cmPlayer.localPosition = pos;
	            pos = cmRandomizeBtn.localPosition;
	            pos.x = -1.5f;
	            cmRandomizeBtn.localPosition = pos;
				pos = cmRandomizeAlwaysBtn.localPosition;
				pos.x = 1.06f;
				cmRandomizeAlwaysBtn.localPosition = pos;
				pos = cmItemSelect.localPosition;
				pos.x = 1.06f;
	            cmItemSelect.localPosition = pos;
				pos = cmAttRat.transform.localPosition;
				pos.x = 0.69f;
				cmAttRat.transform.localPosition = pos;
				pos.x = -0.65f;
				cmDefRat.transform.localPosition = pos;
				Vector3 scale = Vector3.one;
				scale.x = -1f;
				cmCharacter.localScale = scale;
				cmCharacterStats.PasteCharacterStats(GameMaster.instance.qfP2Stats);
                cmCharacterStats.UpdateMeleeAndArmorStats();
                cmCharacterSprites.UpdateAllSprites();
				if (GameMaster.instance.qfP2Rand == true) {
					cmCharName.text = "???";
					cmAttRat.text = "?";
					cmDefRat.text = "?";
					cmCharacterSprites.ColorAllSprites(Color.black);
					cmRandomizeAlwaysBtnSr.sprite = cmRandomizeAlwaysBtnSprite[1];
				} else {
					cmCharName.text = smP2Stats.name;
	                cmAttRat.text = smP2Stats.GetAttackRating().ToString();
	                cmDefRat.text = smP2Stats.GetDefenseRating().ToString();
					cmCharacterSprites.ColorAllSprites(Color.white);
					cmRandomizeAlwaysBtnSr.sprite = cmRandomizeAlwaysBtnSprite[0];
				}
			}
			// Opening customize always selects the weapon category. This also runs ScrollItem(0)
			// to fill the carousel for the newly loaded stats.
			SelectItemCategory(3);
		}
	    curSubMenu = _subMenu;
	}

    /// <summary>
    /// _player 0 targets the customize preview. 1 targets start-menu fighter 1, and any other value
    /// targets fighter 2. Only the start-menu branches write to GameMaster right away.
    /// </summary>
    private void RandomizePlayer(int _player)
    {
        if (_player == 0)
        {
            cmCharacterStats.RandomizeAll();
            cmCharacterStats.UpdateMeleeAndArmorStats();
            cmCharacterSprites.UpdateAllSprites();
            cmCharName.text = cmCharacterStats.name;
            cmAttRat.text = cmCharacterStats.GetAttackRating().ToString();
            cmDefRat.text = cmCharacterStats.GetDefenseRating().ToString();
            // Setting curItem to -1 makes ScrollItem reload the current category's item from the
            // freshly rolled stats. ScrollItem(0) then redraws without moving.
            curItem = -1;
            ScrollItem(0);
        }
        else if (_player == 1)
        {
            // Rolls a new fighter 1, refreshes its button, and stores the result on GameMaster.
            smP1Stats.RandomizeAll();
            smP1Stats.UpdateMeleeAndArmorStats();
            smP1Sprites.UpdateAllSprites();
            smP1Name.text = smP1Stats.name;
            smP1AttRat.text = smP1Stats.GetAttackRating().ToString();
            smP1DefRat.text = smP1Stats.GetDefenseRating().ToString();
			GameMaster.instance.qfP1Stats.PasteCharacterStats(smP1Stats);
        }
        else
        {
            smP2Stats.RandomizeAll();
            smP2Stats.UpdateMeleeAndArmorStats();
            smP2Sprites.UpdateAllSprites();
            smP2Name.text = smP2Stats.name;
            smP2AttRat.text = smP2Stats.GetAttackRating().ToString();
            smP2DefRat.text = smP2Stats.GetDefenseRating().ToString();
			GameMaster.instance.qfP2Stats.PasteCharacterStats(smP2Stats);
		}
    }

	/// <summary>
	/// Changes only the flag and the preview's look: a black silhouette with hidden name and
	/// ratings, or restored colour and real values. The start-menu fighter picks this up when
	/// customize is confirmed. Any _player other than 1 sets P2's flag.
	/// </summary>
	private void RandomizeAlwaysPlayer(int _player, bool _tog)
	{
		if (_tog == true) {
			cmCharacterSprites.ColorAllSprites(Color.black);
			if (_player == 1) {
				GameMaster.instance.qfP1Rand = true;
			} else {
				GameMaster.instance.qfP2Rand = true;
			}
			cmCharName.text = "???";
			cmAttRat.text = "?";
			cmDefRat.text = "?";
		} else {
			cmCharacterSprites.ColorAllSprites(Color.white);
			if (_player == 1) {
				GameMaster.instance.qfP1Rand = false;
			} else {
				GameMaster.instance.qfP2Rand = false;
			}
			// Turning the flag off shows the preview's current stats again.
			cmCharName.text = cmCharacterStats.name;
			cmAttRat.text = cmCharacterStats.GetAttackRating().ToString();
			cmDefRat.text = cmCharacterStats.GetDefenseRating().ToString();
        }
	}

	/// <summary>
	/// Copies GameMaster's stored fighters onto the start-menu buttons, recomputes derived stats
	/// and redraws. Random-always fighters are shown hidden.
	/// </summary>
	private void LoadCurrentPlayers()
	{
		smP1Stats.PasteCharacterStats(GameMaster.instance.qfP1Stats);
        smP1Stats.UpdateMeleeAndArmorStats();
        smP1Sprites.UpdateAllSprites();
		if (GameMaster.instance.qfP1Rand == true) {
			smP1Name.text = "???";
			smP1AttRat.text = "?";
			smP1DefRat.text = "?";
			smP1Sprites.ColorAllSprites(Color.black);
		} else {
			smP1Name.text = smP1Stats.name;
			smP1AttRat.text = smP1Stats.GetAttackRating().ToString();
			smP1DefRat.text = smP1Stats.GetDefenseRating().ToString();
		}
		smP2Stats.PasteCharacterStats(GameMaster.instance.qfP2Stats);
		smP2Stats.UpdateMeleeAndArmorStats();
        smP2Sprites.UpdateAllSprites();
		if (GameMaster.instance.qfP2Rand == true) {
			smP2Name.text = "???";
			smP2AttRat.text = "?";
			smP2DefRat.text = "?";
			smP2Sprites.ColorAllSprites(Color.black);
		} else {
			smP2Name.text = smP2Stats.name;
			smP2AttRat.text = smP2Stats.GetAttackRating().ToString();
			smP2DefRat.text = smP2Stats.GetDefenseRating().ToString();
		}
	}

	/// <summary>
	/// Sets whether touch controls fighter _player. The first fighter to join is labelled
	/// "Player 1" and the second "Player 2". Controller value 1 means joined and 0 means not joined.
	/// </summary>
	private void AssignTouchPlayer(int _player, bool _join)
	{
		if (_player == 1) {
			if (_join) {
				// A joining fighter becomes "Player 1" when the other is not joined, otherwise
				// "Player 2".
				if (GameMaster.instance.qfP2Controller != 1) {
					smP1ControlBtnText.text = "Player 1";
				} else {
					smP1ControlBtnText.text = "Player 2";
				}
				smP1ControlBtnText.color = Color.white;
				GameMaster.instance.qfP1Controller = 1;
			} else {
				// When fighter 1 leaves while fighter 2 stays joined, fighter 2 is relabelled
				// "Player 1".
				if (GameMaster.instance.qfP2Controller == 1) {
					smP2ControlBtnText.text = "Player 1";
				}
				smP1ControlBtnText.text = "(Tap to join)";
				smP1ControlBtnText.color = semiTransparent;
				GameMaster.instance.qfP1Controller = 0;
			}
		} else if (_player == 2) {
			if (_join) {
				if (GameMaster.instance.qfP1Controller != 1) {
					smP2ControlBtnText.text = "Player 1";
				} else {
					smP2ControlBtnText.text = "Player 2";
				}
				smP2ControlBtnText.color = Color.white;
				GameMaster.instance.qfP2Controller = 1;
				// Equal labels occur when P1 was labelled while P2's flag was already set. An
				// example is Start restoring two joined controllers, where both end up reading
				// "Player 2". Both are then reset so P1 is "Player 1".
				if (smP2ControlBtnText.text == smP1ControlBtnText.text) {
					smP1ControlBtnText.text = "Player 1";
					smP2ControlBtnText.text = "Player 2";
				}
			} else {
				// When fighter 2 leaves while fighter 1 stays joined, fighter 1 becomes "Player
				// 1".
				if (GameMaster.instance.qfP1Controller == 1) {
					smP1ControlBtnText.text = "Player 1";
				}
				smP2ControlBtnText.text = "(Tap to join)";
				smP2ControlBtnText.color = semiTransparent;
				GameMaster.instance.qfP2Controller = 0;
			}
		}
	}

	private void SelectItemCategory(int _category)
    {
		// Disable props
		for (int i = 0; i < cmPropHead.Length; i++) {
			// Every prop is hidden first, and then only the group matching the new category is
			// shown.
			cmPropHead[i].SetActive(false);
			cmPropTorso[i].SetActive(false);
			cmPropArms[i].SetActive(false);
			cmPropLegs[i].SetActive(false);
			cmPropFeet[i].SetActive(false);
		}
		// Enable props if needed
        if (_category == 0)
        {
            // The head category also tracks race, because ScrollItem cycles heads across races.
            curRace = cmCharacterStats.race;
            curItem = cmCharacterStats.head;
        }
        else if (_category == 1)
        {
			// Loops to cmPropHead's length; all prop arrays share that length of 3.
			for (int i = 0; i < cmPropHead.Length; i++) { cmPropHead[i].SetActive(true); }
            curItem = cmCharacterStats.helmet;
        }
        else if (_category == 2)
        {
			for (int i = 0; i < cmPropHead.Length; i++) { cmPropTorso[i].SetActive(true); }
            curItem = cmCharacterStats.armor;
        }
        else if (_category == 3)
        {
            curItem = cmCharacterStats.weapon;
        }
        else if (_category == 4)
        {
            curItem = cmCharacterStats.shield;
        }
        else if (_category == 5)
        {
			for (int i = 0; i < cmPropHead.Length; i++) { cmPropArms[i].SetActive(true); }
            curItem = cmCharacterStats.gloves;
        }
        else if (_category == 6)
        {
			for (int i = 0; i < cmPropHead.Length; i++) { cmPropLegs[i].SetActive(true); }
            curItem = cmCharacterStats.pants;
        }
        else if (_category == 7)
        {
			for (int i = 0; i < cmPropHead.Length; i++) { cmPropFeet[i].SetActive(true); }
            curItem = cmCharacterStats.shoes;
        }
		// The icon highlight moves only when the category changes. The new icon gets full scale
		// and the selected sprite, and the old one shrinks to 0.9. Reselecting the current
		// category would otherwise un-highlight it.
		if (_category != cmCurCategory) {
			cmCategoryBtn[_category].localScale = Vector3.one;
			cmCategoryBtnSr[_category].sprite = cmCategoryBtnSprite[1];
			cmCategoryBtn[cmCurCategory].localScale = Vector3.one * 0.9f;
			cmCategoryBtnSr[cmCurCategory].sprite = cmCategoryBtnSprite[0];
		}
        cmCurCategory = _category;
		cmInCategory = _category;
        // Redraws the carousel for the new category without moving. Because _dir is 0, no scroll
        // sound plays.
        ScrollItem(0);
	}

    private void BackToCategoryMenu()
    {
		// Marks that no item category is open.
		cmInCategory = -1;
    }

    /// <summary>
    /// _dir is -1, 0 or +1. Zero redraws the current item, and the other values step one item and
    /// play a sound. Only unlocked items are written into cmCharacterStats and the preview. A
    /// locked item is shown but never equipped, so confirming keeps the last unlocked choice.
    /// </summary>
    private void ScrollItem(int _dir)
    {
		// Clear and set default values to sprites
        for (int i = 0; i < cmItem.Length; i++)
        {
            // Each slot is placed at the current category's offset. cmItem2 is cleared so that
            // only gloves show a second sprite.
            cmItem[i].transform.localPosition = cmItemSpritePos[cmCurCategory];
            cmItem2[i].sprite = null;
        }
        // Used for the counter label at the end.
        int totalItems = 0;
        if (cmCurCategory == 0)
        {
            // -1 means the shown item must first be re-read from the preview's equipped race and
            // head.
            if (curItem == -1)
            {
                curRace = cmCharacterStats.race;
                curItem = cmCharacterStats.head;
            }
			string randomName = string.Empty;
			// The counter's total spans all three races' heads, while curItem stays a within-race
			// index.
			totalItems = ItemManager.instance.roman.head.Length + ItemManager.instance.gaul.head.Length + ItemManager.instance.nubian.head.Length;
			// Add _dir to curItem
            curItem += _dir;
					// If race is Roman
			if (curRace == 0) {
				// and curItem < 0, go to the previous race's last item.
				if (curItem < 0) {
					curRace = 2;
					curItem = (ItemManager.instance.nubian.head.Length - 1);
				// and curItem > # Roman items, go to next race and item index.
				} else if (curItem > (ItemManager.instance.roman.head.Length - 1)) {
					curRace = 1;
					curItem = 0;
				}
			// If race is Gaul
			} else if (curRace == 1) {
				// and curItem < 0, go to the previous race's last item.
				if (curItem < 0) {
					curRace = 0;
					curItem = (ItemManager.instance.roman.head.Length - 1);
				} else if (curItem > (ItemManager.instance.gaul.head.Length - 1)) {
					curRace = 2;
					curItem = 0;
				}
			// If race is Nubian
			} else if (curRace == 2) {
				if (curItem < 0) {
					curRace = 1;
					curItem = (ItemManager.instance.gaul.head.Length - 1);
				} else if (curItem > (ItemManager.instance.nubian.head.Length - 1)) {
					curRace = 0;
					curItem = 0;
				}
			}
			// Assign data to cmItem[0].
            cmItem[0].sprite = ItemManager.instance.GetBodyPartSprite(curRace, 1, curItem);
			// Do the same as above to "previous race" and "index - 1".
            int prvC = curItem - 1, prvR = curRace;
			if (prvR == 0) {
				if (prvC < 0) {
					prvR = 2;
					prvC = (ItemManager.instance.nubian.head.Length - 1);
				} else if (prvC > (ItemManager.instance.roman.head.Length - 1)) {
					prvR = 1;
					prvC = 0;
				}
			} else if (prvR == 1) {
				if (prvC < 0) {
					prvR = 0;
					prvC = (ItemManager.instance.roman.head.Length - 1);
				} else if (prvC > (ItemManager.instance.gaul.head.Length - 1)) {
					prvR = 2;
					prvC = 0;
				}
			} else if (prvR == 2) {
				if (prvC < 0) {
					prvR = 1;
					prvC = (ItemManager.instance.gaul.head.Length - 1);
				} else if (prvC > (ItemManager.instance.nubian.head.Length - 1)) {
					prvR = 0;
					prvC = 0;
				}
			}
			// Assign data to cmItem[1].
            cmItem[1].sprite = ItemManager.instance.GetBodyPartSprite(prvR, 1, prvC);
			// Do the same as above to "next race" and "index + 1".
            int nxtC = curItem + 1, nxtR = curRace;
			if (nxtR == 0) {
				if (nxtC < 0) {
					nxtR = 2;
					nxtC = (ItemManager.instance.nubian.head.Length - 1);
				} else if (nxtC > (ItemManager.instance.roman.head.Length - 1)) {
					nxtR = 1;
					nxtC = 0;
				}
			} else if (nxtR == 1) {
				if (nxtC < 0) {
					nxtR = 0;
					nxtC = (ItemManager.instance.roman.head.Length - 1);
				} else if (nxtC > (ItemManager.instance.gaul.head.Length - 1)) {
					nxtR = 2;
					nxtC = 0;
				}
			} else if (nxtR == 2) {
				if (nxtC < 0) {
					nxtR = 1;
					nxtC = (ItemManager.instance.gaul.head.Length - 1);
				} else if (nxtC > (ItemManager.instance.nubian.head.Length - 1)) {
					nxtR = 0;
					nxtC = 0;
				}
			}
			// Assign data to cmItem[2].
            cmItem[2].sprite = ItemManager.instance.GetBodyPartSprite(nxtR, 1, nxtC);
			// Set skill stats text.
            if (_dir != 0 && (cmCharacterStats.race != curRace || cmCharacterStats.head != curItem)) { cmItemStatText.text = "STR: 3 | END: 3"; }
			// Set name text.
            if (curRace == 0) { cmItemNameText.text = "Roman " + (curItem + 1); }
			else if (curRace == 1) { cmItemNameText.text = "Gaul " + (curItem + 1); }
			else if (curRace == 2) { cmItemNameText.text = "Nubian " + (curItem + 1); }
			// If item is unlocked...
			if (GameMaster.instance.QFItemIsUnlocked(0, curItem)) {
				if (cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(false); }
				// Set core item back to white.
				cmItem[0].color = Color.white;
				// Only change character sprite if it's a different race or value.
				if (!(cmCharacterStats.race == curRace && cmCharacterStats.head == curItem)) {
					// Pick and assign name if we're actively trying to scroll...
					if (_dir != 0) {
						if (curRace == 0) { randomName = ItemManager.instance.roman.name[Random.Range(0, ItemManager.instance.roman.name.Length)]; }
						else if (curRace == 1) { randomName = ItemManager.instance.gaul.name[Random.Range(0, ItemManager.instance.gaul.name.Length)]; }
						else if (curRace == 2) { randomName = ItemManager.instance.nubian.name[Random.Range(0, ItemManager.instance.nubian.name.Length)]; }
						cmCharName.text = randomName;
					}
					// Assign name, set equipped head to current item.
					cmCharacterStats.name = randomName;
					cmCharacterStats.race = curRace;
					cmCharacterStats.head = curItem;
					// Changing head also rerolls torso and upper arm for the new race.
					// UpdateBodySprites then redraws the body.
					cmCharacterStats.torso = ItemManager.instance.GetRandomBodyPart(curRace, 0);
					cmCharacterStats.upperArm = ItemManager.instance.GetRandomBodyPart(curRace, 2);
					// And re-paste the sprites to reflect the new sprite.
					cmCharacterSprites.UpdateBodySprites();
				}
			// Otherwise...
			} else {
				// A locked head shows its Arcade score requirement and is darkened, and the
				// preview's stats are left unchanged.
				if (!cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(true); }
				cmItemLockReqText.text = "Score '" + GameMaster.instance.QFItemUnlockRequirement(0, curItem) + "' in Arcade mode";
				cmItem[0].color = clrLocked;
			}
			// Adjacent items are gray when unlocked.
			if (GameMaster.instance.QFItemIsUnlocked(0, prvC)) { cmItem[1].color = Color.gray; } else { cmItem[1].color = clrLocked; }
			if (GameMaster.instance.QFItemIsUnlocked(0, nxtC)) { cmItem[2].color = Color.gray; } else { cmItem[2].color = clrLocked; }
        }
        else if (cmCurCategory == 1)
        {
            // Each equipment category uses a simple ring over its own array. With 5 helmets and
            // curItem 0, stepping -1 gives 4. prv is then 3, and nxt is 5, which wraps to 0.
            if (curItem == -1) { curItem = cmCharacterStats.helmet; }
			totalItems = ItemManager.instance.helmet.Length;
            curItem += _dir;
            if (curItem < 0) { curItem = (totalItems - 1); } else if (curItem > (totalItems - 1)) { curItem = 0; }
            // The type number passed to GetEquipmentSprite is not the category index; each branch
            // uses its own constant.
            cmItem[0].sprite = ItemManager.instance.GetEquipmentSprite(1, curItem);
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.HELMET, curItem)) { cmItem[0].color = Color.white; } else { cmItem[0].color = clrLocked; }
			int prv = curItem - 1;
            if (prv < 0) { prv = (totalItems - 1); } else if (prv > (totalItems - 1)) { prv = 0; }
            cmItem[1].sprite = ItemManager.instance.GetEquipmentSprite(1, prv);
			int nxt = curItem + 1;
            if (nxt < 0) { nxt = (totalItems - 1); } else if (nxt > (totalItems - 1)) { nxt = 0; }
            cmItem[2].sprite = ItemManager.instance.GetEquipmentSprite(1, nxt);
            cmItemNameText.text = ItemManager.instance.helmet[curItem].name;
            cmItemStatText.text = "ARM: " + ItemManager.instance.helmet[curItem].armor;
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.HELMET, curItem)) {
				if (cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(false); }
				cmItem[0].color = Color.white;
				cmPropHeadSr[0].color = Color.white;
                // Only an unlocked helmet is written to the stats and to preview sprite slot 9.
                // The head prop in slot 0 is tinted to match.
                cmCharacterStats.helmet = curItem;
                cmCharacterSprites.SetCharacterSprite(9, ItemManager.instance.GetEquipmentSprite(1, curItem));
			} else {
				if (!cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(true); }
				cmItemLockReqText.text = "Score '" + GameMaster.instance.QFItemUnlockRequirement((int)ItemManager.Equipment.HELMET, curItem) + "' in Arcade mode";
				cmItem[0].color = clrLocked;
				cmPropHeadSr[0].color = clrLocked;
			}
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.HELMET, prv)) { cmItem[1].color = Color.gray; cmPropHeadSr[1].color = Color.gray; } else { cmItem[1].color = clrLocked; cmPropHeadSr[1].color = clrLocked; }
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.HELMET, nxt)) { cmItem[2].color = Color.gray; cmPropHeadSr[2].color = Color.gray; } else { cmItem[2].color = clrLocked; cmPropHeadSr[2].color = clrLocked; }
        }
        else if (cmCurCategory == 2)
        {
            if (curItem == -1) { curItem = cmCharacterStats.armor; }
			totalItems = ItemManager.instance.armor.Length;
            curItem += _dir;
            if (curItem < 0) { curItem = (totalItems - 1); } else if (curItem > (totalItems - 1)) { curItem = 0; }
            // Armor follows the same ring, and when unlocked it is drawn into preview slot 8.
            cmItem[0].sprite = ItemManager.instance.GetEquipmentSprite(0, curItem);
			int prv = curItem - 1;
            if (prv < 0) { prv = (totalItems - 1); } else if (prv > (totalItems - 1)) { prv = 0; }
            cmItem[1].sprite = ItemManager.instance.GetEquipmentSprite(0, prv);
			int nxt = curItem + 1;
            if (nxt < 0) { nxt = (totalItems - 1); } else if (nxt > (totalItems - 1)) { nxt = 0; }
            cmItem[2].sprite = ItemManager.instance.GetEquipmentSprite(0, nxt);
            cmItemNameText.text = ItemManager.instance.armor[curItem].name;
            cmItemStatText.text = "ARM: " + ItemManager.instance.armor[curItem].armor;
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.ARMOR, curItem)) {
				if (cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(false); }
				cmItem[0].color = Color.white;
				cmPropTorsoSr[0].color = Color.white;
                // Only an unlocked armor piece updates the preview's armor and torso sprite.
                cmCharacterStats.armor = curItem;
                cmCharacterSprites.SetCharacterSprite(8, ItemManager.instance.GetEquipmentSprite(0, curItem));
			} else {
				if (!cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(true); }
				cmItemLockReqText.text = "Score '" + GameMaster.instance.QFItemUnlockRequirement((int)ItemManager.Equipment.ARMOR, curItem) + "' in Arcade mode";
				cmItem[0].color = clrLocked;
				cmPropTorsoSr[0].color = clrLocked;
			}
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.ARMOR, prv)) { cmItem[1].color = Color.gray; cmPropTorsoSr[1].color = Color.gray; } else { cmItem[1].color = clrLocked; cmPropTorsoSr[1].color = clrLocked; }
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.ARMOR, nxt)) { cmItem[2].color = Color.gray; cmPropTorsoSr[2].color = Color.gray; } else { cmItem[2].color = clrLocked; cmPropTorsoSr[2].color = clrLocked; }
        }
        else if (cmCurCategory == 3)
        {
            if (curItem == -1) { curItem = cmCharacterStats.weapon; }
			totalItems = ItemManager.instance.weapon.Length;
            curItem += _dir;
            if (curItem < 0) { curItem = (totalItems - 1); } else if (curItem > (totalItems - 1)) { curItem = 0; }
            cmItem[0].sprite = ItemManager.instance.GetEquipmentSprite(4, curItem);
			int prv = curItem - 1;
            if (prv < 0) { prv = (totalItems - 1); } else if (prv > (totalItems - 1)) { prv = 0; }
            cmItem[1].sprite = ItemManager.instance.GetEquipmentSprite(4, prv);
			int nxt = curItem + 1;
            if (nxt < 0) { nxt = (totalItems - 1); } else if (nxt > (totalItems - 1)) { nxt = 0; }
            cmItem[2].sprite = ItemManager.instance.GetEquipmentSprite(4, nxt);
            cmItemNameText.text = ItemManager.instance.weapon[curItem].name;
            // The stat line shows melee damage and range, with range formatted to two decimals.
            cmItemStatText.text = "DMG: " + ItemManager.instance.weapon[curItem].melee + " | RNG: " + ItemManager.instance.weapon[curItem].range.ToString("F2");
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.WEAPON, curItem)) {
				if (cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(false); }
				cmItem[0].color = Color.white;
                // An unlocked weapon is equipped and drawn into preview slot 13.
                cmCharacterStats.weapon = curItem;
                cmCharacterSprites.SetCharacterSprite(13, ItemManager.instance.GetEquipmentSprite(4, curItem));
			} else {
				if (!cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(true); }
				cmItemLockReqText.text = "Score '" + GameMaster.instance.QFItemUnlockRequirement((int)ItemManager.Equipment.WEAPON, curItem) + "' in Arcade mode";
				cmItem[0].color = clrLocked;
			}
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.WEAPON, prv)) { cmItem[1].color = Color.gray; } else { cmItem[1].color = clrLocked; }
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.WEAPON, nxt)) { cmItem[2].color = Color.gray; } else { cmItem[2].color = clrLocked; }
        }
        else if (cmCurCategory == 4)
        {
            if (curItem == -1) { curItem = cmCharacterStats.shield; }
			totalItems = ItemManager.instance.shield.Length;
            curItem += _dir;
            if (curItem < 0) { curItem = (totalItems - 1); } else if (curItem > (totalItems - 1)) { curItem = 0; }
			// Shield index 0, in any slot, is drawn with noShieldSprite instead of an equipment
			// sprite.
			if (curItem != 0) { cmItem[0].sprite = ItemManager.instance.GetEquipmentSprite(3, curItem); } else { cmItem[0].sprite = noShieldSprite; }
			int prv = curItem - 1;
            if (prv < 0) { prv = (totalItems - 1); } else if (prv > (totalItems - 1)) { prv = 0; }
			if (prv != 0) { cmItem[1].sprite = ItemManager.instance.GetEquipmentSprite(3, prv); } else { cmItem[1].sprite = noShieldSprite; }
			int nxt = curItem + 1;
            if (nxt < 0) { nxt = (totalItems - 1); } else if (nxt > (totalItems - 1)) { nxt = 0; }
			if (nxt != 0) { cmItem[2].sprite = ItemManager.instance.GetEquipmentSprite(3, nxt); } else { cmItem[2].sprite = noShieldSprite; }
            cmItemNameText.text = ItemManager.instance.shield[curItem].name;
            // Shown as diameter (twice the radius)
            cmItemStatText.text = "RES: " + ItemManager.instance.shield[curItem].health + " | DIA: " + (ItemManager.instance.shield[curItem].radius * 2f).ToString("F2");
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.SHIELD, curItem)) {
				if (cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(false); }
				cmItem[0].color = Color.white;
                // An unlocked shield is equipped and drawn through the CM_SPRITE_INDEX.SHIELD
                // slot.
                cmCharacterStats.shield = curItem;
                cmCharacterSprites.SetCharacterSprite((int)CM_SPRITE_INDEX.SHIELD, ItemManager.instance.GetEquipmentSprite(3, curItem));
			} else {
				if (!cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(true); }
				cmItemLockReqText.text = "Score '" + GameMaster.instance.QFItemUnlockRequirement((int)ItemManager.Equipment.SHIELD, curItem) + "' in Arcade mode";
				cmItem[0].color = clrLocked;
			}
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.SHIELD, prv)) { cmItem[1].color = Color.gray; } else { cmItem[1].color = clrLocked; }
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.SHIELD, nxt)) { cmItem[2].color = Color.gray; } else { cmItem[2].color = clrLocked; }
        }
        else if (cmCurCategory == 5)
        {
            if (curItem == -1) { curItem = cmCharacterStats.gloves; }
			totalItems = ItemManager.instance.gloves.Length;
            curItem += _dir;
            if (curItem < 0) { curItem = (totalItems - 1); } else if (curItem > (totalItems - 1)) { curItem = 0; }
            cmItem[0].sprite = ItemManager.instance.GetEquipmentSprite(2, curItem);
            // Gloves fill both cmItem and cmItem2 in every slot with the same sprite.
            cmItem2[0].sprite = ItemManager.instance.GetEquipmentSprite(2, curItem);
			int prv = curItem - 1;
            if (prv < 0) { prv = (totalItems - 1); } else if (prv > (totalItems - 1)) { prv = 0; }
            cmItem[1].sprite = ItemManager.instance.GetEquipmentSprite(2, prv);
            cmItem2[1].sprite = ItemManager.instance.GetEquipmentSprite(2, prv);
			int nxt = curItem + 1;
            if (nxt < 0) { nxt = (totalItems - 1); } else if (nxt > (totalItems - 1)) { nxt = 0; }
            cmItem[2].sprite = ItemManager.instance.GetEquipmentSprite(2, nxt);
            cmItem2[2].sprite = ItemManager.instance.GetEquipmentSprite(2, nxt);
            cmItemNameText.text = ItemManager.instance.gloves[curItem].name;
            cmItemStatText.text = "ARM: " + ItemManager.instance.gloves[curItem].armor;
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.GLOVES, curItem)) {
				if (cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(false); }
				cmItem[0].color = Color.white;
				cmItem2[0].color = Color.white;
				cmPropArmsSr[0].color = Color.white;
                // An unlocked pair of gloves sets preview slots 10 and 11 to the same sprite.
                cmCharacterStats.gloves = curItem;
                cmCharacterSprites.SetCharacterSprite(10, ItemManager.instance.GetEquipmentSprite(2, curItem));
                cmCharacterSprites.SetCharacterSprite(11, ItemManager.instance.GetEquipmentSprite(2, curItem));
			} else {
				if (!cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(true); }
				cmItemLockReqText.text = "Score '" + GameMaster.instance.QFItemUnlockRequirement((int)ItemManager.Equipment.GLOVES, curItem) + "' in Arcade mode";
				cmItem[0].color = clrLocked;
				cmItem2[0].color = clrLocked;
				cmPropArmsSr[0].color = clrLocked;
			}
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.GLOVES, prv)) { cmItem[1].color = Color.gray; cmItem2[1].color = Color.gray; cmPropArmsSr[1].color = Color.gray; } else { cmItem[1].color = clrLocked; cmItem2[1].color = clrLocked; cmPropArmsSr[1].color = clrLocked; }
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.GLOVES, nxt)) { cmItem[2].color = Color.gray; cmItem2[2].color = Color.gray; cmPropArmsSr[2].color = Color.gray; } else { cmItem[2].color = clrLocked; cmItem2[2].color = clrLocked; cmPropArmsSr[2].color = clrLocked; }
        }
        else if (cmCurCategory == 6)
        {
            if (curItem == -1) { curItem = cmCharacterStats.pants; }
			totalItems = ItemManager.instance.pants.Length;
            curItem += _dir;
            if (curItem < 0) { curItem = (totalItems - 1); } else if (curItem > (totalItems - 1)) { curItem = 0; }
            // Pants use the same ring, and when unlocked they are drawn into preview slot 14.
            cmItem[0].sprite = ItemManager.instance.GetEquipmentSprite(5, curItem);
			int prv = curItem - 1;
            if (prv < 0) { prv = (totalItems - 1); } else if (prv > (totalItems - 1)) { prv = 0; }
            cmItem[1].sprite = ItemManager.instance.GetEquipmentSprite(5, prv);
			int nxt = curItem + 1;
            if (nxt < 0) { nxt = (totalItems - 1); } else if (nxt > (totalItems - 1)) { nxt = 0; }
            cmItem[2].sprite = ItemManager.instance.GetEquipmentSprite(5, nxt);
            cmItemNameText.text = ItemManager.instance.pants[curItem].name;
            cmItemStatText.text = "ARM: " + ItemManager.instance.pants[curItem].armor;
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.PANTS, curItem)) {
				if (cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(false); }
				cmItem[0].color = Color.white;
				cmPropLegsSr[0].color = Color.white;
                cmCharacterStats.pants = curItem;
                cmCharacterSprites.SetCharacterSprite(14, ItemManager.instance.GetEquipmentSprite(5, curItem));
			} else {
				if (!cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(true); }
				cmItemLockReqText.text = "Score '" + GameMaster.instance.QFItemUnlockRequirement((int)ItemManager.Equipment.PANTS, curItem) + "' in Arcade mode";
				cmItem[0].color = clrLocked;
				cmPropLegsSr[0].color = clrLocked;
			}
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.PANTS, prv)) { cmItem[1].color = Color.gray; cmPropLegsSr[1].color = Color.gray; } else { cmItem[1].color = clrLocked; cmPropLegsSr[1].color = clrLocked; }
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.PANTS, nxt)) { cmItem[2].color = Color.gray; cmPropLegsSr[2].color = Color.gray; } else { cmItem[2].color = clrLocked; cmPropLegsSr[2].color = clrLocked; }
        }
        else if (cmCurCategory == 7)
        {
            if (curItem == -1) { curItem = cmCharacterStats.shoes; }
			totalItems = ItemManager.instance.shoes.Length;
            curItem += _dir;
            if (curItem < 0) { curItem = (totalItems - 1); } else if (curItem > (totalItems - 1)) { curItem = 0; }
            // Shoes use the same ring, and when unlocked they are drawn into preview slot 15.
            cmItem[0].sprite = ItemManager.instance.GetEquipmentSprite(6, curItem);
			int prv = curItem - 1;
            if (prv < 0) { prv = (totalItems - 1); } else if (prv > (totalItems - 1)) { prv = 0; }
            cmItem[1].sprite = ItemManager.instance.GetEquipmentSprite(6, prv);
			int nxt = curItem + 1;
            if (nxt < 0) { nxt = (totalItems - 1); } else if (nxt > (totalItems - 1)) { nxt = 0; }
            cmItem[2].sprite = ItemManager.instance.GetEquipmentSprite(6, nxt);
            cmItemNameText.text = ItemManager.instance.shoes[curItem].name;
            cmItemStatText.text = "ARM: " + ItemManager.instance.shoes[curItem].armor;
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.SHOES, curItem)) {
				if (cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(false); }
				cmItem[0].color = Color.white;
				cmPropFeetSr[0].color = Color.white;
                cmCharacterStats.shoes = curItem;
                cmCharacterSprites.SetCharacterSprite(15, ItemManager.instance.GetEquipmentSprite(6, curItem));
			} else {
				if (!cmItemLockReq.activeSelf) { cmItemLockReq.SetActive(true); }
				cmItemLockReqText.text = "Score '" + GameMaster.instance.QFItemUnlockRequirement((int)ItemManager.Equipment.SHOES, curItem) + "' in Arcade mode";
				cmItem[0].color = clrLocked;
				cmPropFeetSr[0].color = clrLocked;
			}
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.SHOES, prv)) { cmItem[1].color = Color.gray; cmPropFeetSr[1].color = Color.gray; } else { cmItem[1].color = clrLocked; cmPropFeetSr[1].color = clrLocked; }
			if (GameMaster.instance.QFItemIsUnlocked((int)ItemManager.Equipment.SHOES, nxt)) { cmItem[2].color = Color.gray; cmPropFeetSr[2].color = Color.gray; } else { cmItem[2].color = clrLocked; cmPropFeetSr[2].color = clrLocked; }
        }
        // Shows a 1-based position, for example "3 / 8" for index 2 of 8.
        cmItemCounterText.text = (curItem + 1) + " / " + totalItems;
		// Ratings are recomputed only when the edited fighter is not in random-always mode, so
		// hidden fighters keep their "?" labels.
		if ((GameMaster.instance.qfP1Rand == false && cmEditingPlayer == 1) || (GameMaster.instance.qfP2Rand == false && cmEditingPlayer == 2)) {
	        cmCharacterStats.UpdateMeleeAndArmorStats();
	        cmAttRat.text = cmCharacterStats.GetAttackRating().ToString();
	        cmDefRat.text = cmCharacterStats.GetDefenseRating().ToString();
		}
		// Plays the scroll sound only on an actual step, so refreshes from SelectItemCategory and
		// RandomizePlayer stay silent.
		if (_dir != 0) { SoundManager.instance.UISound(2); }
    }

	/// <summary>
	/// _gs 0 is the arena and 1 is the javelin count. With the default _dir of 0, the stored value
	/// is re-applied without stepping.
	/// </summary>
	private void ChangeGameSetting(int _gs, int _dir = 0)
	{
		if (_gs == 0) {
			int arIndex = GameMaster.instance.qfArena;
			arIndex = arIndex + _dir;
			// Wraps over arenaName's length: 0 stepped -1 becomes 2, and 2 stepped +1 becomes 0.
			if (_dir == -1) {
				if (arIndex < 0) {
					arIndex = arenaName.Length - 1;
				}
			} else if (_dir == 1) {
				if (arIndex > arenaName.Length - 1) {
					arIndex = 0;
				}
			}
			GameMaster.instance.qfArena = arIndex;
			gsmArenaBtnText.text = arenaName[arIndex];
			// Only the selected arena's object stays active, and the camera background takes that
			// arena's colour from GameMaster. The activeSelf checks skip redundant SetActive
			// calls.
			for (int i = 0; i < arenaGo.Length; i++) {
				if (i == arIndex) {
					if (!arenaGo[i].activeSelf) { arenaGo[i].SetActive(true); }
					cam.backgroundColor = GameMaster.instance.arenaBgColor[arIndex];
				} else {
					if (arenaGo[i].activeSelf) { arenaGo[i].SetActive(false); }
				}
			}
			if (arIndex == 0) {
				weatherFx[0].SetActive(true);
			} else if (arIndex == 1) {
				weatherFx[0].SetActive(false);
			} else if (arIndex == 2) {
				weatherFx[0].SetActive(false);
			}
		} else if (_gs == 1) {
			// The javelin count cycles through 0 to 3. Stepping +1 from 3 gives 0, which is
			// labelled "None", and stepping -1 from 0 gives 3.
			int jvCount = GameMaster.instance.qfThrowables;
			jvCount = jvCount + _dir;
			if (_dir == -1) {
				if (jvCount < 0) {
					jvCount = 3;
				}
			} else if (_dir == 1) {
				if (jvCount > 3) {
					jvCount = 0;
				}
			}
			if (jvCount == 0) {
				gsmJavelinsBtnText.text = "Javelins: None";
			} else {
				gsmJavelinsBtnText.text = "Javelins: " + jvCount;
			}
			// The same count is written as the quick-fight setting and as both players' throwable
			// counts.
			GameMaster.instance.p1Throwables = GameMaster.instance.p2Throwables = GameMaster.instance.qfThrowables = jvCount;
		}
	}

	/// <summary>
	/// The bar is shown only when neither fighter is in random-always mode. Otherwise it is reset
	/// to neutral. Each fighter's rating is attack plus defense, and per is P1's share of the
	/// total.
	/// </summary>
	private void SetBalanceOfPower()
	{
		if (GameMaster.instance.qfP1Rand == false && GameMaster.instance.qfP2Rand == false) {
			int p1r = smP1Stats.GetAttackRating() + smP1Stats.GetDefenseRating();
			int p2r = smP2Stats.GetAttackRating() + smP2Stats.GetDefenseRating();
			int diff = p1r - p2r;
			int tot = p1r + p2r;
			float per = ((float)p1r / (float)tot);
			Vector2 pos = Vector2.zero;
			Vector3 scale = Vector3.one;
			// Example: with P1 at 30 and P2 at 20, per is 0.6 and the indicator moves to x =
			// Lerp(2, -2, 0.6) = -0.4 and is flipped. Mid bar 0 gets x scale Lerp(0, -2, 0.6) =
			// -1.2 and mid bar 1 gets Lerp(0, 2, 0.4) = 0.8. P1's side is tinted toward clrAdv and
			// P2's toward clrDis.
			if (diff > 0) {	// P1 has advantage
				pos.x = Mathf.Lerp(2f, -2f, per);
				scale.x = -1f;
				bopOverlaySr[0].color = Color.Lerp(clrEven, clrAdv, per);
				bopOverlaySr[2].color = Color.Lerp(clrEven, clrAdv, per);
				Vector3 s1 = Vector3.one;
				s1.x = Mathf.Lerp(0f, -2f, per);
				bopOverlayTr[0].localScale = s1;
				bopOverlaySr[1].color = Color.Lerp(clrDis, clrEven, 1f - per);
				bopOverlaySr[3].color = Color.Lerp(clrDis, clrEven, 1f - per);
				s1.x = Mathf.Lerp(0f, 2f, 1f - per);
				bopOverlayTr[1].localScale = s1;
			}
			else if (diff < 0) {	// P2 has advantage
				// P2 has the advantage. The indicator keeps its normal facing, and the colour
				// roles swap: P1's side blends from clrDis and P2's side toward clrAdv.
				pos.x = Mathf.Lerp(2f, -2f, per);
				bopOverlaySr[0].color = Color.Lerp(clrDis, clrEven, per);
				bopOverlaySr[2].color = Color.Lerp(clrDis, clrEven, per);
				Vector3 s1 = Vector3.one;
				s1.x = Mathf.Lerp(0f, -2f, per);
				bopOverlayTr[0].localScale = s1;
				bopOverlaySr[1].color = Color.Lerp(clrEven, clrAdv, 1f - per);
				bopOverlaySr[3].color = Color.Lerp(clrEven, clrAdv, 1f - per);
				s1.x = Mathf.Lerp(0f, 2f, 1f - per);
				bopOverlayTr[1].localScale = s1;
			} else {
				// Equal ratings give per 0.5. Scales of -1 and 1 match what the lerps above would
				// give at 0.5, and the indicator stays centred.
				bopOverlaySr[0].color = clrEven;
				bopOverlaySr[2].color = clrEven;
				Vector3 s1 = Vector3.one;
				s1.x = -1f;
				bopOverlayTr[0].localScale = s1;
				bopOverlaySr[1].color = clrEven;
				bopOverlaySr[3].color = clrEven;
				bopOverlayTr[1].localScale = Vector3.one;
			}
			// The bands are symmetric around 0.5. A share within 0.04 uses sprite 0, within 0.15
			// sprite 1, within 0.25 sprite 2, and anything further sprite 3. So per 0.6 picks
			// sprite 1.
			if (per < 0.54f && per > 0.46f) {
				bopIndSr.sprite = bopIndSprite[0];
			} else if (per < 0.65f && per > 0.35f) {
				bopIndSr.sprite = bopIndSprite[1];
			} else if (per < 0.75f && per > 0.25f) {
				bopIndSr.sprite = bopIndSprite[2];
			} else {
				bopIndSr.sprite = bopIndSprite[3];
			}
			bopIndTr.localPosition = pos;
			bopIndTr.localScale = scale;
		} else {
			// A hidden fighter would reveal its strength through the bar, so the bar is drawn
			// neutral. The indicator is centred with sprite 4.
			bopOverlaySr[0].color = clrEven;
			bopOverlaySr[2].color = clrEven;
			Vector3 s1 = Vector3.one;
			s1.x = -1f;
			bopOverlayTr[0].localScale = s1;
			bopOverlaySr[1].color = clrEven;
			bopOverlaySr[3].color = clrEven;
			bopOverlayTr[1].localScale = Vector3.one;
			bopIndSr.sprite = bopIndSprite[4];
			bopIndTr.localPosition = Vector2.zero;
			bopIndTr.localScale = Vector3.one;
		}
	}
}
