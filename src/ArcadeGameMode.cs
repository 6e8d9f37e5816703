/*
 * Runs an arcade run of back-to-back gladiator fights. Awake caches scene objects by name. Start
 * hides the menus, sets up both fighters and the emperor, and starts the intro coroutine, which
 * hands control to BattleMaster. BattleMaster reports each fight's end through the arcadeBattleEnd
 * event. OnArcadeBattleEndEnum then either adds a point and respawns the enemy, or, at 20 points
 * or on the player's death, plays an ending that leads through an optional ad countdown to the
 * game-over menu. Update routes touches to the buttons of the current menuStage and animates the
 * score text after each kill.
 */
using UnityEngine;
using System.Collections;

public class ArcadeGameMode : MonoBehaviour {

  private ArenaMaster arenaMaster;
  private BattleMaster battleMaster;
  private BattleCamera battleCam;
  private Camera  uiCam;
  private BattleHUD  battleHUD;
  private CharacterMaster player;
  private CharacterMaster enemy;
    private GameObject enemyRagdoll;
    private Coroutine fadeOutEnemyRagdoll;
    private Trainer emperor;
    private GameObject emperorRagdoll;
    private Rigidbody2D emperorRagdollRb;
    private GameObject emperorRagdollGore;
    private ParticleSystem emperorRagdollBleeder;
    private Trainer gaulTrainer;

    private GameObject gameOverMenu;
    private GameObject pauseMenu;
    private GameObject preFightMenu;
    private GameObject title;
    private Animator titleAnim;
    private Transform pauseBtn;
    /// <summary>
    /// Game-over buttons in the order restart, back to menu, leaderboards; Update compares the
    /// touched transform against these slots.
    /// </summary>
    private Transform[] goBtn = new Transform[3];
    private SpriteRenderer[] goBtnSr = new SpriteRenderer[2];
    private TextMesh goResultText;
    private TextMesh goScoreTitle;
    private TextMesh goEmpReaction;
    private TextMesh goDesc;
    /// <summary>
    /// Pause-menu buttons in the order resume, back to menu, restart, matching the index checks in
    /// Update.
    /// </summary>
    private Transform[] pmBtn = new Transform[3];
    private SpriteRenderer[] pmBtnSr = new SpriteRenderer[3];
    private string[] pmDesc = new string[3]{
      "Resume Fight",
      "Quit to Menu",
      "Restart Fight"
    };
    private TextMesh pmDescText;
    private TextMesh scoreText;
    private Transform scoreTextTr;
    /// <summary>
    /// Enemies defeated in this run; it rises by one per win, and reaching 20 ends the run with a
    /// victory.
    /// </summary>
    private int score;
    private bool updatingScore;
    private float updatingScoreTimer;
    private bool setNewHighscore;
    /// <summary>
    /// Gates the pause button: it is false during the intro and while an end-of-fight sequence is
    /// running, and true once fighting is live.
    /// </summary>
    private bool pausable;
    /// <summary>
    /// Selects which buttons Update reacts to: 0 while fighting, 1 on the game-over menu, 2 on the
    /// pause menu.
    /// </summary>
    private int menuStage;

    private GameObject adPopup;
    private TextMesh adCountdown;
    private Coroutine adPopupEnum;

    /// <summary>
    /// Word pools for SetReactionTexts, which joins one adverb and one result word per score tier.
    /// </summary>
    private string[] negAdv = new string[]{
      "Horribly",
      "Sad &",
      "Miserably",
      "Awfully"
    };
    private string[] neuAdv = new string[]{
      "Utterly",
      "Incredibly",
      "Shockingly",
      "Very"
    };
    private string[] borAdv = new string[]{
      "Almost",
      "Nearly",
      "Kind of",
      "Relatively"
    };
    private string[] posAdv = new string[]{
      "Amazingly",
      "Heroically",
      "Bold &",
      "Daringly",
      "Fearlessly",
      "Valiantly"
    };
    private string[] vNegRes = new string[]{
      "appalling",
      "disastrous",
      "dreadful",
      "pitiful",
      "pathetic"
    };
    private string[] negRes = new string[]{
      "bad",
      "lousy",
      "feeble",
      "disappointing",
      "tame",
      "weak"
    };
    private string[] neuRes = new string[]{
      "average",
     "modest",
      "mediocre",
      "tolerable",
      "unexceptional"
    };
    private string[] posRes = new string[]{
      "good",
      "acceptable",
      "satisfactory",
      "adequate",
      "decent"
    };
    private string[] vPosRes = new string[]{
    "courageous",
      "heroic",
      "great",
      "awesome",
      "fantastic",
      "epic"
    };
    /// <summary>
    /// Indexed by score tier, from 0 for the lowest scores to 4 for the highest.
    /// </summary>
    private string[] empReaction = new string[]{
      "FURIOUS with",
      "DISAPPOINTED in",
      "UNIMPRESSED by",
      "PROUD of",
      "AMAZED by"
    };

    /// <summary>
    /// transparent is the starting colour of the score pop animation in Update, which fades it up
    /// to white.
    /// </summary>
    Color semiTransparent = new Color(1, 1, 1, 0.6f);
    Color transparent = new Color(1, 1, 1, 0.2f);

    float t;
    Touch touch;
    RaycastHit2D hit;

  /// <summary>
  /// GameObject.Find only returns active objects, so these lookups run here, before Start
  /// deactivates the menus, title, ad popup and emperor ragdoll. Any missing name leaves a null
  /// that fails on first use.
  /// </summary>
  private void Awake(){
    arenaMaster = FindObjectOfType<ArenaMaster>();
    battleMaster = FindObjectOfType<BattleMaster>();
    battleCam = FindObjectOfType<BattleCamera>();
    uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
    battleHUD = FindObjectOfType<BattleHUD>();
    player = GameObject.Find("P1").GetComponent<CharacterMaster>();
    enemy = GameObject.Find("P2").GetComponent<CharacterMaster>();
    enemyRagdoll = GameObject.Find("P2Ragdoll");
    emperor = GameObject.Find("Emperor").GetComponent<Trainer>();
    emperorRagdoll = GameObject.Find("EmperorRagdoll");
    emperorRagdollRb = emperorRagdoll.GetComponent<Transform>().Find("Torso").GetComponent<Rigidbody2D>();
    emperorRagdollGore = emperorRagdoll.GetComponent<Transform>().Find("Torso/Gore").gameObject;
    emperorRagdollBleeder = emperorRagdoll.GetComponent<Transform>().Find("Torso/BleederDeath").GetComponent<ParticleSystem>();
    gaulTrainer = GameObject.Find("GaulTrainer").GetComponent<Trainer>();
    gameOverMenu = GameObject.Find("GameOverMenu");
    pauseMenu = GameObject.Find("PauseMenu");
    preFightMenu = GameObject.Find("PreFightMenu");
    title = GameObject.Find("Title");
    titleAnim = title.GetComponent<Animator>();
    pauseBtn = transform.Find("InGameBtns/PauseBtn");
    goBtn[0] = transform.Find("GameOverMenu/GORestartBtn");
    goBtn[1] = transform.Find("GameOverMenu/GOBackBtn");
    goBtn[2] = transform.Find("GameOverMenu/GOLeaderboardsBtn");
    goBtnSr[0] = goBtn[0].GetComponent<SpriteRenderer>();
    goBtnSr[1] = goBtn[1].GetComponent<SpriteRenderer>();
    goResultText = transform.Find("GameOverMenu/GOResultText").GetComponent<TextMesh>();
    goScoreTitle = transform.Find("GameOverMenu/GOScoreTitle").GetComponent<TextMesh>();
    goEmpReaction = transform.Find("GameOverMenu/GOEmpReaction").GetComponent<TextMesh>();
    goDesc = transform.Find("GameOverMenu/GODesc0").GetComponent<TextMesh>();
    pmBtn[0] = transform.Find("PauseMenu/PMResumeBtn");
    pmBtn[1] = transform.Find("PauseMenu/PMBackBtn");
    pmBtn[2] = transform.Find("PauseMenu/PMRestartBtn");
    pmBtnSr[0] = pmBtn[0].GetComponent<SpriteRenderer>();
    pmBtnSr[1] = pmBtn[1].GetComponent<SpriteRenderer>();
    pmBtnSr[2] = pmBtn[2].GetComponent<SpriteRenderer>();
    pmDescText = transform.Find("PauseMenu/Desc").GetComponent<TextMesh>();
    scoreTextTr = GameObject.Find("Score").GetComponent<Transform>();
    scoreText = scoreTextTr.GetComponent<TextMesh>();
    adPopup = GameObject.Find("AdPopup");
    adCountdown = GameObject.Find("AdCountdown").GetComponent<TextMesh>();
  }

	private void Start(){
    GameMaster.instance.gameMode = 1;
    // Apply the screen aspect ratio to positions
    Vector2 pBtnTmpPos = Vector2.up * -1;
    // Places the pause button 0.7 units inside the right screen edge and one unit down, so it
    // stays on screen at any aspect ratio.
    pBtnTmpPos.x = GameMaster.instance.GetDistToScreenXEdge() - 0.7f;
    pauseBtn.localPosition = pBtnTmpPos;

    // Every overlay starts hidden; the intro and battle-end sequences turn them on as needed.
    gameOverMenu.SetActive(false);
    pauseMenu.SetActive(false);
    preFightMenu.SetActive(false);
    title.SetActive(false);
    scoreText.color = Color.white;
    scoreText.gameObject.SetActive(false);
    pauseBtn.gameObject.SetActive(false);
    adPopup.SetActive(false);
    emperorRagdoll.SetActive(false);

  // Both fighters are configured and handed to BattleMaster before SpawnGladiators runs, and only
  // then does the intro start.
  AssignPlayerGladiator();
  AssignEnemyGladiator();
  battleMaster.SpawnGladiators(1);
  StartArcadeBattle();

  // BattleMaster calls OnArcadeBattleEnd through this event with the winning team's number at the
  // end of every fight.
  battleMaster.arcadeBattleEnd += OnArcadeBattleEnd;

  
    // Emperor trainer settings depend on the player's race; races other than 0, 1 and 2 leave the
    // emperor as it was.
    if(player.cStats.race == 0){
      emperor.SetTrainerType(0, 10, 5, 0);
      emperor.SetTrainerShield(8);
    }else if(player.cStats.race == 1){
      emperor.SetTrainerType(0, 5, 3, 1);
      emperor.SetTrainerShield(4);
    }else if(player.cStats.race == 2){
      emperor.SetTrainerType(0, 25, 1, 3);
      emperor.SetTrainerShield(6);
    }
    gaulTrainer.SetTrainerType(1, 99, 3, 1);
    GameMaster.instance.gameMode = 1;
	}
  private void Update(){
    // Only touches in their Began phase count, so holding a finger down fires a button once.
    for (int i = 0; i < Input.touches.Length; i++) {
      touch = Input.GetTouch(i);
      if (touch.phase == TouchPhase.Began) {
        // A zero-direction 2D raycast returns the collider under the touch point in UI-camera
        // world space.
        hit = Physics2D.Raycast(uiCam.ScreenToWorldPoint(touch.position), Vector2.zero);

        if(menuStage == 0){
          if (hit.transform == pauseBtn) {
            if(pausable){
              SoundManager.instance.UISound(0);
              PauseBattle();
            }else{
              SoundManager.instance.UISound(1);
            }
          }

        }else if(menuStage == 1){
          if (hit.transform == goBtn[0]) {
            SoundManager.instance.UISound(0);
            RestartBattle();
          } else if (hit.transform == goBtn[1]){
            SoundManager.instance.UISound(1);
            GameMaster.instance.ToMenuScene(1, 0);
          } else if (hit.transform == goBtn[2]){
            SoundManager.instance.UISound(0);
            GameMaster.instance.ShowLeaderboard(0);
          }

        }else if(menuStage == 2){
          if (hit.transform == pmBtn[0]) {
            ResumeBattle();
            SoundManager.instance.UISound(0);
          } else if (hit.transform == pmBtn[1]){
            // Time.timeScale is global and stays in effect across scene loads, so it is set back
            // to 1 before leaving the paused state.
            Time.timeScale = 1;
            GameMaster.instance.ToMenuScene(1, 0);
            SoundManager.instance.UISound(1);
          } else if (hit.transform == pmBtn[2]){
            Time.timeScale = 1;
            RestartBattle();
            SoundManager.instance.UISound(0);
          }
        }
      }
    }
    // Score pop animation started by IncreaseScore. It uses unscaled time so it keeps its speed
    // during slow motion, and the timer rises by 2 per second, so it lasts half a real second.
    if(updatingScore){
      if(updatingScoreTimer < 1){
        updatingScoreTimer += 2 * Time.unscaledDeltaTime;
        if(updatingScoreTimer > 1){
          updatingScoreTimer = 1;
        }
        t = updatingScoreTimer;
        // Smoothstep easing: a timer of 0.25 gives 0.25²·(3−0.5) = 0.156, and 0.5 gives 0.5, so
        // the text starts slowly and settles gently.
        t = t*t*(3.0f - 2.0f*t);
        scoreText.color = Color.Lerp(transparent, Color.white, t);
        scoreTextTr.localScale = Vector3.Lerp(Vector3.one * 2, Vector3.one, t);
        scoreTextTr.localPosition = Vector3.Lerp(Vector3.up * 2.3f, Vector3.up * 2.4f, t);
      }else{
        updatingScore = false;
      }
    }
  }

  public void AssignPlayerGladiator(){
    // Stored health is clamped to 1–100 so a fighter never starts dead or overhealed.
    player.cStats.health = Mathf.Clamp(GameMaster.instance.aPlayerStats.health, 1, 100);
    player.cStats.strength = 9;
    player.cStats.endurance = 9;

    // Paste the stats class
    player.cStats.PasteCharacterStats(GameMaster.instance.aPlayerStats);
    // Equip equipment
    player.EquipArmor(GameMaster.instance.aPlayerStats.armor);
    player.EquipHelmet(GameMaster.instance.aPlayerStats.helmet);
    player.EquipGloves(GameMaster.instance.aPlayerStats.gloves);
    player.EquipWeapon(GameMaster.instance.aPlayerStats.weapon);
    player.EquipShield(GameMaster.instance.aPlayerStats.shield);
    player.EquipPants(GameMaster.instance.aPlayerStats.pants);
    player.EquipShoes(GameMaster.instance.aPlayerStats.shoes);
    player.cStats.UpdateMeleeAndArmorStats();
    player.cSprites.UpdateAllSprites();

    // Assign gladiator to battleMaster
    battleMaster.AssignTeamOneGladiator(true, true);
  }
  public void AssignEnemyGladiator(){
    enemy.ArcadeEnemySpawn();
    // Assign gladiator to battleMaster
    battleMaster.AssignTeamTwoGladiator(false, true);
  }
  

  void StartArcadeBattle(){
    pausable = false;
    StartCoroutine(StartArcadeBattleEnum());
  }
  /// <summary>
  /// On the first run the full cinematic intro plays; once aHasPlayed is set, later runs take the
  /// short branch with a 0.1 s pause.
  /// </summary>
  IEnumerator StartArcadeBattleEnum(){
    GameMaster.instance.FadeIn(1f);

    if(GameMaster.instance.aHasPlayed){
      battleCam.ArcadePos(1);
      yield return new WaitForSeconds(0.1f);
    }else{
      battleCam.ToggleCinemaBars(true);
      battleCam.ArcadePos(0);
      battleCam.ArcadeIntro(0);
      yield return new WaitForSeconds(0.5f);
      emperor.Animate("Drink");
      SoundManager.instance.Consume(0);
      yield return new WaitForSeconds(0.5f);
      PlayMapTitleAnim();
      yield return new WaitForSeconds(2f);
      battleCam.ArcadeIntro(1);
      yield return new WaitForSeconds(0.5f);
      yield return new WaitForSeconds(0.5f);
      enemy.Freeze(false);
      yield return new WaitForSeconds(1f);
      battleCam.ArcadeIntro(2);
      yield return new WaitForSeconds(1f);
      battleCam.CinemaBarsCutscene(0f, false);
      GameMaster.instance.aHasPlayed = true;
    }
    LoadPreFightMenu();
  }
  /// <summary>
  /// The pre-fight menu is opened and closed in the same frame, so the fight begins as soon as the
  /// intro finishes.
  /// </summary>
  void LoadPreFightMenu(){
    preFightMenu.SetActive(true);
    ClosePreFightMenu();
  }
  /// <summary>
  /// Enters the live-fight state: it unlocks pausing, starts BattleMaster, shows the in-fight UI
  /// with a score of 0 and plays the "fight" title.
  /// </summary>
  void ClosePreFightMenu(){
    menuStage = 0;
    preFightMenu.SetActive(false);
    pausable = true;
    battleMaster.StartBattle();
    pauseBtn.gameObject.SetActive(true);
    player.ToggleThrowBtn(true);
    scoreText.gameObject.SetActive(true);
    scoreText.text = "0";
    emperor.ToggleTrainer(true);
    gaulTrainer.ToggleTrainer(true);
    PlayTitleAnim(0);
  }
  public void OnArcadeBattleEnd(int _winner){
    StartCoroutine(OnArcadeBattleEndEnum(_winner));
  }
  /// <summary>
  /// _winner 1 means team one, the player, won; any other value runs the defeat sequence. Pausing
  /// is locked for the whole sequence and only unlocked again when a new enemy is ready.
  /// </summary>
  IEnumerator OnArcadeBattleEndEnum(int _winner){
    pausable = false;
    if(_winner == 1){
      IncreaseScore();
      yield return new WaitForSeconds(0.2f);
      // Wait for transform to process necessary variables upon death
      yield return new WaitForFixedUpdate();

      // Below 20 points the run goes on with a fresh enemy scaled by the current score. At 20
      // points the victory ending plays.
      if(score < 20){

        // Team one wins, respawn team 2
        enemy.ArcadeEnemyRespawn(score);
        // Stopping a still-running fade keeps two fades from toggling the same ragdoll when kills
        // come close together.
        if(fadeOutEnemyRagdoll != null){
          StopCoroutine(fadeOutEnemyRagdoll);
        }
        fadeOutEnemyRagdoll = StartCoroutine(FadeOutEnemyRagdoll());
        // WaitForSeconds runs on scaled time, so 0.1 s at a time scale of 0.3 lasts about 0.33
        // real seconds of slow motion.
        Time.timeScale = 0.3f;
        yield return new WaitForSeconds(0.1f);
        Time.timeScale = 1f;
        // Hud display
        if(enemy.GetHasShield()){
          battleHUD.SetP2StartHealth(100, enemy.cStats.health, enemy.cStats.shieldHealth);
        }else{
          battleHUD.SetP2StartHealth(100, enemy.cStats.health, -1);
        }
        battleHUD.SetPlayerInfo(2, enemy.cStats.name);

        pausable = true;
      }else{
        // Destroy enemy death as usual
        battleCam.RestCamera();
        player.Freeze(true);
        player.StopXMotion();
        gaulTrainer.ToggleTrainer(false);
        emperor.ToggleTrainer(false);
        SoundManager.instance.FadeOutMusic();
        battleCam.SetDeathCamera(enemy.GetDeathFollowTr());
        player.WonBattle();
        // At a time scale of 0.1 this 0.3 s wait lasts about 3 real seconds of slow motion on the
        // final kill.
        Time.timeScale = 0.1f;
        yield return new WaitForSeconds(0.3f);
        Time.timeScale = 1f;
        PlayTitleAnim(1);
        SoundManager.instance.TitleSound(1);
        // Stored health is reset to 100 on both endings, so the next run's AssignPlayerGladiator
        // starts the player at full health.
        GameMaster.instance.aPlayerStats.health = 100;
        yield return new WaitForSeconds(2f);
        battleMaster.ToggleHUD(false);
        // Disable throw btn etc
        pauseBtn.gameObject.SetActive(false);
        player.ToggleThrowBtn(false);

        // Either ending path goes through the ad countdown when GameMaster asks for one; the
        // countdown then opens the same game-over menu.
        if(GameMaster.instance.ShouldShowAd()){
          AdPopup();
        }else{
          ArcadeBattleEndedMenu();
        }
      }
    }else{
      // Defeat path: after the player's death the camera restages the scene, the enemy turns on
      // the emperor, and the emperor is swapped for a physics ragdoll.
      battleCam.RestCamera();
      emperor.Animate("Cower");
      SoundManager.instance.FadeOutMusic();
      battleCam.SetDeathCamera(player.GetDeathFollowTr());
      yield return new WaitForSeconds(0.2f);
      // Wait for transform to process necessary variables upon death
      yield return new WaitForFixedUpdate();
      Time.timeScale = 0.1f;
      yield return new WaitForSeconds(0.3f);
      Time.timeScale = 1f;
      PlayTitleAnim(2);
      SoundManager.instance.TitleSound(2);
      GameMaster.instance.aPlayerStats.health = 100;
      yield return new WaitForSeconds(1.5f);
      GameMaster.instance.FadeOut(2);
      yield return new WaitForSeconds(0.5f);
      GameMaster.instance.FadeIn(4);
      battleCam.ToggleCinemaBars(true);
      battleCam.ArcadePos(2);
      battleCam.RestCamera();
      battleMaster.ToggleHUD(false);
      // Put the dude back in the original positions
      enemy.cMotor.rb.velocity = Vector2.zero;
      enemy.cMotor.rb.angularVelocity = 0f;
      enemy.tr.localRotation = Quaternion.identity;
      enemy.tr.localPosition = new Vector2(5.5f, 0f);
      emperor.tr.position = new Vector2(6.6f, 0f);
      yield return new WaitForSeconds(0.2f);
      // The enemy's attack direction depends on its current stance.
      if(enemy.HighStance()){
        enemy.PrepareAction(Vector2.left);
      }else{
        enemy.PrepareAction(Vector2.up);
      }
      yield return new WaitForSeconds(0.4f);
      // Then replace the emperor with a ragdoll
      emperor.gameObject.SetActive(false);
      emperorRagdoll.SetActive(true);
      emperorRagdollRb.AddForce(new Vector2(Random.Range(40f, 60f), Random.Range(80f, 110f)));
      emperorRagdollRb.AddTorque(Random.Range(-20f, -40f));
      SoundManager.instance.HitBody(0);
      SoundManager.instance.Grunt(1);
      // Blood particles play only when the gore option is above 0; otherwise the ragdoll's gore
      // object is hidden.
      if(GameMaster.instance.option[(int)OPTION_TYPES.GORE] > 0){
        emperorRagdollBleeder.Play();
      }else{
        emperorRagdollGore.SetActive(false);
      }
      yield return new WaitForSeconds(0.2f);
      Time.timeScale = 0.1f;
      // Slow mo finish the enemy
      enemy.WonBattle();
      yield return new WaitForSeconds(0.1f);
      Time.timeScale = 1f;
      battleCam.ToggleCinemaBars(false);
      pauseBtn.gameObject.SetActive(false);
      player.ToggleThrowBtn(false);

      if(GameMaster.instance.ShouldShowAd()){
        AdPopup();
      }else{
        ArcadeBattleEndedMenu();
      }
    }
  }
  /// <summary>
  /// Opens the game-over menu, moves the score text into the menu layout at 1.4× size, and switches
  /// touch handling to menuStage 1.
  /// </summary>
  void ArcadeBattleEndedMenu(){
    SoundManager.instance.FadeInMusic();

    gameOverMenu.SetActive(true);
    SetReactionTexts();
    scoreText.color = Color.white;
    scoreTextTr.localPosition = Vector3.up * 0.6f;
    scoreTextTr.localScale = Vector3.one * 1.4f;
    menuStage = 1;
    // A score of exactly 20 can only come from the victory ending, so this extra line appears only
    // after a full run.
    if(score == 20){
      goDesc.text = "... and grateful for surviving. For now.";
    }

    // update highscore
    if(score > GameMaster.instance.aHighscore){
      GameMaster.instance.SaveArcadeHighscore(score);
      goScoreTitle.text = "New Highscore:";
      SoundManager.instance.TitleSound(4);
    }else{
      goScoreTitle.text = "Rebels defeated:";
      SoundManager.instance.TitleSound(3);
    }
  }
  /// <summary>
  /// Score tiers, from the top: 15+, 14, 11–13, 10, 7–10 minus the tiers above, and so on down to
  /// 0–1. Several tiers pick their adverb pool at random, and the result word and emperor reaction
  /// follow the tier.
  /// </summary>
  void SetReactionTexts(){
    // Set the Emperor's reaction and comment on player performance
    string resultString = string.Empty;
    string reactionString = "The Emperor was\n";
    // Random.Range with ints excludes the upper bound, so this is 0, 1 or 2, and the branches that
    // test for 0 take it one time in three.
    int fiftyFiftyFate = Random.Range(0, 3);
    if(score >= 15){
      if(fiftyFiftyFate == 0){
        resultString += neuAdv[Random.Range(0, neuAdv.Length)] + " ";
      }else{
        resultString += posAdv[Random.Range(0, posAdv.Length)] + " ";
      }
      resultString += vPosRes[Random.Range(0, vPosRes.Length)] + "!";
      reactionString += empReaction[4] + " you...";
    }else if(score >= 14){
      resultString += borAdv[Random.Range(0, borAdv.Length)] + " ";
      resultString += vPosRes[Random.Range(0, vPosRes.Length)] + "!";
      reactionString += empReaction[4] + " you...";
    }else if(score >= 11){
      if(fiftyFiftyFate == 0){
        resultString += posAdv[Random.Range(0, posAdv.Length)] + " ";
      }else{
        resultString += neuAdv[Random.Range(0, neuAdv.Length)] + " ";
      }
      resultString += posRes[Random.Range(0, posRes.Length)] + "!";
      reactionString += empReaction[3] + " you...";
    }else if(score >= 10){
      resultString += borAdv[Random.Range(0, borAdv.Length)] + " ";
      resultString += posRes[Random.Range(0, posRes.Length)] + "!";
      reactionString += empReaction[3] + " you...";
    }else if(score >= 7){
      if(fiftyFiftyFate == 0){
        resultString += negAdv[Random.Range(0, negAdv.Length)] + " ";
      }else{
        resultString += neuAdv[Random.Range(0, neuAdv.Length)] + " ";
      }
      resultString += neuRes[Random.Range(0, neuRes.Length)] + "!";
      reactionString += empReaction[2] + " you...";
    }else if(score >= 6){
      resultString += borAdv[Random.Range(0, borAdv.Length)] + " ";
      resultString += neuRes[Random.Range(0, neuRes.Length)] + "!";
      reactionString += empReaction[2] + " you...";
    }else if(score >= 5){
      resultString += borAdv[Random.Range(0, borAdv.Length)] + " ";
      resultString += negRes[Random.Range(0, negRes.Length)] + "!";
      reactionString += empReaction[1] + " you...";
    }else if(score >= 3){
      if(fiftyFiftyFate == 0){
        resultString += neuAdv[Random.Range(0, neuAdv.Length)] + " ";
      }else{
        resultString += negAdv[Random.Range(0, negAdv.Length)] + " ";
      }
      resultString += negRes[Random.Range(0, negRes.Length)] + "!";
      reactionString += empReaction[1] + " you...";
    }else if(score >= 2){
      resultString += borAdv[Random.Range(0, borAdv.Length)] + " ";
      resultString += vNegRes[Random.Range(0, vNegRes.Length)] + "!";
      reactionString += empReaction[0] + " you...";
    }else{
      resultString += negAdv[Random.Range(0, negAdv.Length)] + " ";
      resultString += vNegRes[Random.Range(0, vNegRes.Length)] + "!";
      reactionString += empReaction[0] + " you...";
    }
    // Text size shrinks for longer strings: "Very good!" (10 characters) gets 0.24, while
    // "Fearlessly courageous!" (22 characters) gets 0.2.
    if(resultString.Length < 16){
      goResultText.characterSize = 0.24f;
    }else if(resultString.Length < 22){
      goResultText.characterSize = 0.22f;
    }else{
      goResultText.characterSize = 0.2f;
    }
    goResultText.text = resultString;
    goEmpReaction.text = reactionString;
  }

  /// <summary>
  /// A countdown that is still running is stopped first so two countdowns never run at once. The
  /// score text is hidden while the popup shows.
  /// </summary>
  void AdPopup(){
    if(adPopupEnum != null){
      StopCoroutine(adPopupEnum);
    }
    scoreText.gameObject.SetActive(false);
    adPopup.SetActive(true);
    adCountdown.text = "3";
    adPopupEnum = StartCoroutine(AdPopupEnum());
  }
  /// <summary>
  /// The count runs 3→2→1→0 over 1.6 s, then the ad break is requested. One second later the popup
  /// closes and the game-over menu opens.
  /// </summary>
  IEnumerator AdPopupEnum(){
    yield return new WaitForSeconds(0.2f);
    adCountdown.text = "2";
    yield return new WaitForSeconds(0.7f);
    adCountdown.text = "1";
    yield return new WaitForSeconds(0.7f);
    adCountdown.text = "0";
    GameMaster.instance.AdBreak();
    yield return new WaitForSeconds(1f);
    adPopup.SetActive(false);
    scoreText.gameObject.SetActive(true);
    ArcadeBattleEndedMenu();
  }

  /// <summary>
  /// The highscore title plays only on the kill that puts the score exactly one above a nonzero
  /// stored highscore. With a highscore of 7 it plays at 8 and not again at 9.
  /// </summary>
  void IncreaseScore(){
    score++;
    if(GameMaster.instance.aHighscore > 0){
      if(score - GameMaster.instance.aHighscore == 1){
        PlayTitleAnim(3);
        SoundManager.instance.TitleSound(4);
      }
    }
    scoreText.text = score.ToString();
    // The score text is set to its enlarged, lower starting pose and the timer is reset, so Update
    // replays the pop from the start.
    scoreTextTr.localScale = Vector3.one * 2f;
    updatingScore = true;
    updatingScoreTimer = 0f;
    scoreTextTr.localPosition = Vector3.up * 2.3f;
  }

  /// <summary>
  /// The ragdoll stays visible for 2 s, then blinks off and on with shorter gaps before the enemy's
  /// ragdoll mode is switched off.
  /// </summary>
  IEnumerator FadeOutEnemyRagdoll(){
    if(!enemyRagdoll.activeSelf){
      enemyRagdoll.SetActive(true);
    }
    yield return new WaitForSeconds(2);
    enemyRagdoll.SetActive(false);
    yield return new WaitForSeconds(0.1f);
    enemyRagdoll.SetActive(true);
    yield return new WaitForSeconds(0.3f);
    enemyRagdoll.SetActive(false);
    yield return new WaitForSeconds(0.1f);
    enemyRagdoll.SetActive(true);
    yield return new WaitForSeconds(0.2f);
    enemyRagdoll.SetActive(false);
    yield return new WaitForSeconds(0.1f);
    enemyRagdoll.SetActive(true);
    yield return new WaitForSeconds(0.1f);
    enemy.cGore.ToggleRagdoll(false, -1);
  }

  /// <summary>
  /// Each trigger shows the title object and hides it again after 1 s for "fight" or 2 s for the
  /// others; only "fight" plays its title sound here.
  /// </summary>
  public void PlayTitleAnim(int _anim){ 
    title.SetActive(true);
    if(_anim == 0){
      titleAnim.SetTrigger("fight");
      StartCoroutine(StopTitleAnim(1f));
      SoundManager.instance.TitleSound(0);
    }else if(_anim == 1){
      titleAnim.SetTrigger("vic");
      StartCoroutine(StopTitleAnim(2f));
    }else if(_anim == 2){
      titleAnim.SetTrigger("def");
      StartCoroutine(StopTitleAnim(2f));
    }else if(_anim == 3){
      titleAnim.SetTrigger("hs");
      StartCoroutine(StopTitleAnim(2f));
    }
  }
  public void PlayMapTitleAnim(){ 
    title.SetActive(true);
    titleAnim.SetTrigger("map6");
    StartCoroutine(StopTitleAnim(2f));
  }
  /// <summary>
  /// WaitForSeconds uses scaled time, so while the game is paused at time scale 0 this wait does
  /// not advance; PauseBattle hides the title directly.
  /// </summary>
  IEnumerator StopTitleAnim(float _time){ 
    yield return new WaitForSeconds(_time);
    title.SetActive(false);
  }

    /// <summary>
    /// Freezing both fighters' controls and setting the time scale to 0 stops the fight. Touches
    /// still work because Update reads input every frame whatever the time scale.
    /// </summary>
    public void PauseBattle(){
      menuStage = 2;
      if(title.activeSelf){
        title.SetActive(false);
      }
      pauseMenu.SetActive(true);
      battleMaster.ToggleHUD(false);
      pauseBtn.gameObject.SetActive(false);
      player.ToggleThrowBtn(false);
      scoreTextTr.gameObject.SetActive(false);
      player.FreezeControls(true);
      enemy.FreezeControls(true);
      Time.timeScale = 0f;
    }
    /// <summary>
    /// Undoes every step of PauseBattle, restoring the time scale first so the fight resumes at
    /// normal speed.
    /// </summary>
    public void ResumeBattle(){
      Time.timeScale = 1f;
      menuStage = 0;
      pauseBtn.gameObject.SetActive(true);
      player.ToggleThrowBtn(true);
      scoreTextTr.gameObject.SetActive(true);
      pauseMenu.SetActive(false);
      battleMaster.ToggleHUD(true);
      player.FreezeControls(false);
      enemy.FreezeControls(false);
      
    }
    /// <summary>
    /// Restart goes through GameMaster's battle scene load instead of resetting fields here, so
    /// every field above starts again from its declared value.
    /// </summary>
    public void RestartBattle(){
      SoundManager.instance.UISound(4);
      GameMaster.instance.ToBattleScene(-1);
    }
}
