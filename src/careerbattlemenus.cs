/*
 * Runs a career battle scene from setup to the result screen. Start builds the player gladiator
 * from the saved career stats and a random enemy, spawns both and starts an intro coroutine that
 * plays camera and title animations before BattleMaster.StartBattle. Start also subscribes to
 * BattleMaster's careerBattleEnd event. When that event fires, a coroutine slows time for the
 * finishing moment, updates saved health, shows the victory or defeat title and then the result
 * panel. On that panel two coroutines count up fame and gold and step through the achievement
 * rows. The menuStage field tells Update whether to ignore touches or watch for the forward
 * button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CareerBattleMenus : MonoBehaviour {
  // managers and characters
  private GameMaster gm;
  private ArenaMaster arenaMaster;
  private BattleMaster battleMaster;
  private BattleCamera battleCam;
  private Camera uiCam;
  private CareerAchievements careerAchievements;

  private CharacterMaster player;
  private CharacterMaster enemy;

  // objects
  private GameObject title;
  private Transform titleTr;
  private Animator titleAnim;

  // variables
  private int menuStage;

  private GameObject careerBattleEnded;
  private Transform beBtnForward;
  private Transform beBtnQuit;
  private TextMesh cpFameText;
  private TextMesh cpGoldText;
  private Transform cpProgressBar;

  private Touch touch;
  private RaycastHit2D hit;

  /// <summary>
  /// P1 is taken as the player and P2 as the enemy for the rest of the scene.
  /// </summary>
  void Awake() {
    // managers and characters
    gm = FindObjectOfType<GameMaster>();
    arenaMaster = FindObjectOfType<ArenaMaster>();
    battleMaster = FindObjectOfType<BattleMaster>();
    battleCam = FindObjectOfType<BattleCamera>();
    uiCam = GameObject.Find("UICamera").GetComponent<Camera>();

    player = GameObject.Find("P1").GetComponent<CharacterMaster>();
    enemy = GameObject.Find("P2").GetComponent<CharacterMaster>();

    // objects
    title = GetComponent<Transform>().Find("Title").gameObject;
    titleTr = title.GetComponent<Transform>();
    titleAnim = title.GetComponent<Animator>();

    careerBattleEnded = GetComponent<Transform>().Find("CareerBattleEnded").gameObject;
    careerAchievements = careerBattleEnded.GetComponent<CareerAchievements>();
    beBtnForward = careerBattleEnded.GetComponent<Transform>().Find("Forward").GetComponent<Transform>();
    beBtnQuit = careerBattleEnded.GetComponent<Transform>().Find("Quit").GetComponent<Transform>();
    cpFameText = careerBattleEnded.transform.Find("FameText").GetComponent<TextMesh>();
    cpGoldText = careerBattleEnded.transform.Find("Gold").GetComponent<TextMesh>();
    cpProgressBar = careerBattleEnded.transform.Find("FameText/ProgressBarBG/ProgressBar").GetComponent<Transform>();
  }

  void Start() {
    AssignPlayerGladiator();
    AssignEnemyGladiator();
    battleMaster.SpawnGladiators(0);

    careerBattleEnded.SetActive(false);
    title.SetActive(false);

    StartCareerBattle();
    // The handler is added after the intro coroutine starts. Both paths of that coroutine yield
    // before StartBattle, so the handler is in place before the battle can begin.
    battleMaster.careerBattleEnd += OnCareerBattleEnd;

    GameMaster.instance.FadeIn(4f);
  }

  void Update() {
    if(menuStage == 1) { // battle ended, career battle ended
      for(int i = 0; i < Input.touches.Length; ++i) {
        touch = Input.GetTouch(i);
        if(touch.phase == TouchPhase.Began) {
          hit = Physics2D.Raycast(uiCam.ScreenToWorldPoint(touch.position), Vector2.zero);
          if(menuStage == 1 && hit.transform == beBtnForward) {
            GameMaster.instance.ToMenuScene(0, 1);
          }
        }
      }
    }
  }

  // title animation methods
  public void PlayTitleAnim(int _anim) {
    title.SetActive(true);
    if(_anim == 0) {
      titleAnim.SetTrigger("fight");
      StartCoroutine(StopTitleAnim(1f));
    } else if(_anim == 1) {
      titleAnim.SetTrigger("vic");
      StartCoroutine(StopTitleAnim(2f));
    } else if(_anim == 2) {
      titleAnim.SetTrigger("def");
      StartCoroutine(StopTitleAnim(2f));
    }
  }

  public void PlayMapTitleAnim(int _anim) { // only under specific circumstances
    title.SetActive(true);
    if(_anim == 0) {
      titleAnim.SetTrigger("map1");
      StartCoroutine(StopTitleAnim(2f));
    }
  }

  IEnumerator StopTitleAnim(float _time) {
    yield return new WaitForSeconds(_time);
    title.SetActive(false);
  }

  // start battle methods
  private void StartCareerBattle() {
    StartCoroutine(StartCareerBattleEnum());
  }

  /// <summary>
  /// On a map change this fades in over 1 second, places the camera in the sky, waits, moves it
  /// down to the arena, waits, then plays the fight title. It clears cNewMap so the next battle on
  /// the same map takes the shorter path. Otherwise it fades in and plays the fight title after
  /// half a second.
  /// </summary>
  IEnumerator StartCareerBattleEnum() {
    // on map change
    if(GameMaster.instance.cNewMap) {
      GameMaster.instance.FadeIn(1f);
      battleCam.SkyPos();
      // PlayMapTitleAnim fires a trigger only for map index 0; for any other map it shows the
      // title object for 2 seconds with no trigger.
      PlayMapTitleAnim(GameMaster.instance.cCurMap);
      yield return new WaitForSeconds(1f);
      battleCam.DownToArena();
      yield return new WaitForSeconds(1f);
      PlayTitleAnim(0); // fight
      GameMaster.instance.cNewMap = false;
    } else { // first battleScene load
      GameMaster.instance.FadeIn(4f);
      yield return new WaitForSeconds(0.5f);
      PlayTitleAnim(0);
    }

    battleMaster.StartBattle();
  }

  public void AssignPlayerGladiator() { // main character for career mode
    // Saved health is clamped to 1 to 100, so the player never enters a battle at zero health.
    player.cStats.health = Mathf.Clamp(GameMaster.instance.cPlayerStats.health, 1, 100);
    player.EquipArmor(GameMaster.instance.cPlayerStats.armor);
    player.EquipHelmet(GameMaster.instance.cPlayerStats.helmet);
    player.EquipGloves(GameMaster.instance.cPlayerStats.gloves);
    player.EquipWeapon(GameMaster.instance.cPlayerStats.weapon);
    player.EquipShield(GameMaster.instance.cPlayerStats.shield);
    player.EquipPants(GameMaster.instance.cPlayerStats.pants);
    player.EquipShoes(GameMaster.instance.cPlayerStats.shoes);
    player.cStats.UpdateMeleeAndArmorStats();
    
    battleMaster.AssignTeamOneGladiator(true, true);
  }

  public void AssignEnemyGladiator() { // random enemies for career mode
    // enemy stats
    enemy.cStats.health = 100;

    // Unity's integer Random.Range excludes the maximum, so the race can be any index from 0 to
    // races minus 1. Each equipment pick below works the same way and can land on any entry of its
    // ItemManager array.
    int _race = Random.Range(0, ItemManager.instance.races);
    enemy.cStats.race = _race;
    enemy.cStats.name = ItemManager.instance.GetRandomName(_race);
    enemy.cStats.strength = ItemManager.instance.GetStrength(_race);
    enemy.cStats.endurance = ItemManager.instance.GetEndurance(_race);

    enemy.cStats.torso = ItemManager.instance.GetRandomBodyPart(_race, 0);
    enemy.cStats.head = ItemManager.instance.GetRandomBodyPart(_race, 1);
    enemy.cStats.upperArm = ItemManager.instance.GetRandomBodyPart(_race, 2);
    enemy.cStats.lowerArm = ItemManager.instance.GetRandomBodyPart(_race, 3);
    enemy.cStats.legs = ItemManager.instance.GetRandomBodyPart(_race, 4);
    enemy.cStats.feet = ItemManager.instance.GetRandomBodyPart(_race, 5);

    // Body sprites are refreshed after all six body parts are set and before the equipment goes
    // on.
    enemy.cSprites.UpdateBodySprites();

    enemy.cStats.armor = Random.Range(0, ItemManager.instance.armor.Length);
    enemy.cStats.helmet = Random.Range(0, ItemManager.instance.helmet.Length);
    enemy.cStats.gloves = Random.Range(0, ItemManager.instance.gloves.Length);
    enemy.cStats.shield = Random.Range(0, ItemManager.instance.shield.Length);
    enemy.cStats.weapon = Random.Range(0, ItemManager.instance.weapon.Length);
    enemy.cStats.pants = Random.Range(0, ItemManager.instance.pants.Length);
    enemy.cStats.shoes = Random.Range(0, ItemManager.instance.shoes.Length);

    enemy.EquipArmor(enemy.cStats.armor);
    enemy.EquipHelmet(enemy.cStats.helmet);
    enemy.EquipGloves(enemy.cStats.gloves);
    enemy.EquipWeapon(enemy.cStats.weapon);
    enemy.EquipShield(enemy.cStats.shield);
    enemy.EquipPants(enemy.cStats.pants);
    enemy.EquipShoes(enemy.cStats.shoes);


    battleMaster.AssignTeamTwoGladiator(false, true);
  }

  // career battle ended methods
  public void OnCareerBattleEnd(int _winner) {
    StartCoroutine(CareerBattleEndedEnum(_winner));
  }

  /// <summary>
  /// Saved health is stored first, clamped to 1 to 100. After a short delay and one fixed-update
  /// step, time runs at a tenth of normal speed while the winner's WonBattle plays and the death
  /// camera follows the loser. WaitForSeconds counts scaled time, so the 0.3 second wait lasts
  /// about 3 real seconds before normal speed returns.
  /// </summary>
  IEnumerator CareerBattleEndedEnum(int _winner) {
    GameMaster.instance.cPlayerStats.health = Mathf.Clamp(player.cStats.health, 1, 100);

    yield return new WaitForSeconds(0.2f);
    yield return new WaitForFixedUpdate();
    Time.timeScale = 0.1f;

    // Winner 1 is the player; any other value counts as an enemy win.
    if(_winner == 1) {
      player.WonBattle();
      battleCam.SetDeathCamera(enemy.GetDeathFollowTr());
    } else {
      enemy.WonBattle();
      battleCam.SetDeathCamera(player.GetDeathFollowTr());
    }

    yield return new WaitForSeconds(0.3f);
    Time.timeScale = 1f;

    if(_winner == 1) {
      PlayTitleAnim(1);
      // A win heals 30 health, capped at 100: saved health 85 becomes 115 and is cut to 100. A
      // loss restores full health.
      GameMaster.instance.cPlayerStats.health += 30;
      if(GameMaster.instance.cPlayerStats.health > 100) {
        GameMaster.instance.cPlayerStats.health = 100;
      }
    } else {
      PlayTitleAnim(2);
      GameMaster.instance.cPlayerStats.health = 100;
    }

    yield return new WaitForSeconds(2f);

    CareerBattleEndedMenu();

    // hud
    battleMaster.ToggleHUD(false);
  }

  /// <summary>
  /// The panel first shows fame and gold from before this battle's rewards, and CareerProgress then
  /// adds the rewards and animates toward the new totals.
  /// </summary>
  void CareerBattleEndedMenu() {
    careerBattleEnded.SetActive(true);
    menuStage = 1;

    cpFameText.text = GameMaster.instance.cCurFame + " / " + GameMaster.instance.cNextFameLevel;
    Vector3 scale = Vector3.one;
    // The bar's x scale is the fraction of the next fame level reached, clamped to 0 to 1, so 60
    // of 100 gives 0.6. The float cast avoids integer division, which would give 0 for any fame
    // below the level.
    scale.x = Mathf.Clamp((float)GameMaster.instance.cCurFame / GameMaster.instance.cNextFameLevel, 0f, 1f);
    cpProgressBar.localScale = scale;
    // The n0 format adds group separators and no decimals, so 12345 shows as 12,345 in an English
    // culture.
    cpGoldText.text = GameMaster.instance.gold.ToString("n0");

    StartCoroutine(CareerProgress());
    StartCoroutine(CareerAchievements());
  }

  /// <summary>
  /// The fixed rewards are added to the saved fame and gold at once, before the animation. The
  /// shown numbers then move from the old totals to the new ones.
  /// </summary>
  IEnumerator CareerProgress() {
    float _timer = 0f;
    int _curFame = GameMaster.instance.cCurFame;
    int _fame = _curFame;
    int _lastFame = _fame;
    int _fameReward = careerAchievements.GetTotalFameReward();
    int _nextFameLevel = GameMaster.instance.cNextFameLevel;
    int _curGold = GameMaster.instance.gold;
    int _gold = _curGold;
    int _lastGold = _gold;
    int _goldReward = careerAchievements.GetTotalGoldReward();
    Vector3 _progress = Vector3.one;

    GameMaster.instance.cCurFame += _fameReward; // updated total fame progress
    GameMaster.instance.gold += _goldReward; // updated total gold

    yield return new WaitForSeconds(0.5f);
    while(_timer < 1f) {
      // The timer grows by 0.2 per second, so the count-up takes about 5 seconds after the
      // half-second delay. It is capped at exactly 1, so the last frame shows the full reward. For
      // example, with fame 40, a reward of 25 and timer 0.6, the text shows 40 + 15 = 55.
      _timer += 0.2f * Time.deltaTime;
      if(_timer > 1f) {
        _timer = 1f;
      }

      _fame = _curFame + Mathf.RoundToInt(_fameReward * _timer);
      // The bar stops at full width once the level is reached, while the text can still show fame
      // above the level.
      _progress.x = Mathf.Clamp((float)_fame / _nextFameLevel, 0f, 1f);
      cpProgressBar.localScale = _progress;
      // The text is rebuilt only when the rounded number changes, not on every frame.
      if(_fame != _lastFame) {
        cpFameText.text = _fame + " / " + _nextFameLevel;
      }
      _lastFame = _fame;

      _gold = _curGold + Mathf.RoundToInt(_goldReward * _timer);
      if(_gold != _lastGold) {
        cpGoldText.text = _gold.ToString("n0");
      }
      _lastGold = _gold;

      yield return new WaitForEndOfFrame();
    }
  }

  /// <summary>
  /// Shows achievements 0 to 8, one every 0.3 seconds. The first row appears at 0.4 seconds, just
  /// before the fame count starts at 0.5. After each row-2 entry it waits another 0.5 seconds and
  /// hides all rows so the next group of three starts empty, which also leaves every row hidden at
  /// the end.
  /// </summary>
  IEnumerator CareerAchievements() {
    int _achievement = 0;
    
    yield return new WaitForSeconds(0.4f);
    while(_achievement < 9) {
      careerAchievements.ShowAchievement(_achievement);
      yield return new WaitForSeconds(0.3f);

      if(careerAchievements.ListItemRow(_achievement) == 2) {
        yield return new WaitForSeconds(0.5f);
        careerAchievements.HideAchievements();
      }

      _achievement++;
    }
  }
}
