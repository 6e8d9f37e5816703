/*
 * Runs a start menu that turns screen touches into button actions: each new touch is raycast
 * through the UI camera, and a hit can start a battle, cycle the shown character, page through a
 * three-page description, go back, or open a leaderboard. Awake caches every child transform and
 * text mesh by its hierarchy path, and every other method relies on those references. Start sets
 * game mode 1, shows the stored high score and calls LoadCharacter(0). That call copies the stored
 * player stats into the on-screen character, fills in its stat texts and redraws the current
 * description page through LoadStoryPage. The onPage field is shared by Update and LoadStoryPage
 * and keeps paging between pages 0 and 2.
 */
using UnityEngine;

public class ArcadeMenus : MonoBehaviour {
    private Transform tr;
    private Camera uiCam;

    // objects

    private Transform smConfirmBtn;
    private Transform smBackBtn;
    private Transform smLeaderboardsBtn;
    private Transform smCharBtn;
    private Transform smNextPageBtn;
    private Transform smPrevPageBtn;

    private GameObject smPerksGo;

    private TextMesh smProsText;
    private TextMesh smConsText;
    private TextMesh smStoneText;
    private TextMesh smWineText;
    private TextMesh smShieldText;
    private TextMesh smPageCounter;

    private TextMesh smStrText;
    private TextMesh smEndText;
    private TextMesh smAttRating;
    private TextMesh smDefRating;
    private TextMesh smTitle;

    private TextMesh smDescText;
    private TextMesh smHighscoreText;

    // variables
    private SpriteRenderer[] smPageBtnSr = new SpriteRenderer[2];
    private SpriteRenderer[] smBtnSr = new SpriteRenderer[3];
    /// <summary>
    /// Index of the description page on show, from 0 to 2: 0 is the main story, 1 the character
    /// story, 2 the perks. Update checks it before paging, so LoadStoryPage is only asked for a
    /// page in that range.
    /// </summary>
    private int onPage;
    private string mainStory = "Oh no! A treacherous\nGallic tribe has risen up\nand is attacking the palace\nin a surprise attempt to\nassasinate the Emperor.\nThe only one there to\nstop them is... you--";
    /// <summary>
    /// These four arrays are indexed by the player's race in LoadStoryPage, and each holds three
    /// entries, so the race must be 0, 1 or 2 when a page is drawn.
    /// </summary>
    private string[] charClass = { "Roman Legionary", "Gallic Chieftain", "Nubian Mercenary" };
    private string[] charStory = {
        "--the toughest, bravest\nand most disciplined\nlegionary in the Empire.\nAt least that's what you\ntell yourself during guard\nduty. Suddenly, you hear\nshouts in the hallway...",
        "--the chieftain of a loyal\nGallic tribe. The Emperor\nand you are arguing over\nthe latest trends in loin-\ncloth fashion when you\nare interrupted by loud\nnoises from outside...",
        "--a sellsword from the\nedge of the Empire. In\ntown for the annual\nmercenary fair, you visit\nthe palace to see if there\nis something going on.\nTurns out there is..."
    };
    private string[] charPros = { "+ Chest armor\n+ Shield", "+ Strength\n+ Weapon", "+ Endurance\n+ Leg armor" };
    private string[] charCons = { "- Foot armor\n- Weapon", "- Endurance\n- No helmet", "- Strength\n- Foot armor" };

    private Transform smP1Btn;
    private TextMesh charName;
    private CharacterStats cStats;
    private CharacterSprites cSprites;

    private RaycastHit2D hit;
    private Touch touch;

    /// <summary>
    /// White with zero alpha. It is assigned to a page arrow to hide it at the first or last page,
    /// but the arrow's collider still takes hits, which is why Update checks the page bounds
    /// itself.
    /// </summary>
    private Color transparent = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Every reference is found by a fixed path under this object or by a global object name. A
    /// path that is not found leaves Find returning null, and the chained GetComponent call then
    /// throws.
    /// </summary>
    void Awake() {
        tr = GetComponent<Transform>();
        uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
        smConfirmBtn = tr.Find("StartMenu/SMConfirmBtn");
        smBackBtn = tr.Find("StartMenu/SMBackBtn");
        smLeaderboardsBtn = tr.Find("StartMenu/SMLeaderboardsBtn");
        smCharBtn = tr.Find("StartMenu/SMP1Btn");

        smNextPageBtn = tr.Find("StartMenu/SMDescriptionArea/SMNextPage");
        smPrevPageBtn = tr.Find("StartMenu/SMDescriptionArea/SMPrevPage");

        smPerksGo = tr.Find("StartMenu/SMDescriptionArea/Perks").gameObject;
        smProsText = smPerksGo.GetComponent<Transform>().Find("SMPros").GetComponent<TextMesh>();
        smConsText = smPerksGo.GetComponent<Transform>().Find("SMCons").GetComponent<TextMesh>();
        smStoneText = smPerksGo.GetComponent<Transform>().Find("SMStoneText").GetComponent<TextMesh>();
        smWineText = smPerksGo.GetComponent<Transform>().Find("SMWineText").GetComponent<TextMesh>();
        smShieldText = smPerksGo.GetComponent<Transform>().Find("SMShieldText").GetComponent<TextMesh>();
        smPageCounter = tr.Find("StartMenu/SMDescriptionArea/SMPageCounter").GetComponent<TextMesh>();

        // Slot 0 is the next-page arrow and slot 1 the previous-page arrow; LoadStoryPage shows or
        // hides them by these indices.
        smPageBtnSr[0] = smNextPageBtn.GetComponent<SpriteRenderer>();
        smPageBtnSr[1] = smPrevPageBtn.GetComponent<SpriteRenderer>();

        smStrText = smCharBtn.Find("StrText").GetComponent<TextMesh>();
        smEndText = smCharBtn.Find("EndText").GetComponent<TextMesh>();
        smAttRating = smCharBtn.Find("AttRating").GetComponent<TextMesh>();
        smDefRating = smCharBtn.Find("DefRating").GetComponent<TextMesh>();

        smTitle = tr.Find("StartMenu/SMDescriptionArea/SMTitle").GetComponent<TextMesh>();
        smDescText = tr.Find("StartMenu/SMDescriptionArea/SMDescription").GetComponent<TextMesh>();
        smHighscoreText = tr.Find("StartMenu/SMHighscore").GetComponent<TextMesh>();

        smBtnSr[0] = smConfirmBtn.GetComponent<SpriteRenderer>();
        smBtnSr[1] = smBackBtn.GetComponent<SpriteRenderer>();
        smBtnSr[2] = smCharBtn.GetComponent<SpriteRenderer>();

        smP1Btn = GameObject.Find("SMP1Btn").GetComponent<Transform>();
        charName = GameObject.Find("CharName").GetComponent<TextMesh>();
        cStats = GameObject.Find("Character").GetComponent<CharacterStats>();
        cSprites = GameObject.Find("Character").GetComponent<CharacterSprites>();
    }

    void Start() {
        if(GameMaster.instance.gameMode != 1) {
            GameMaster.instance.gameMode = 1;
        }
        smHighscoreText.text = GameMaster.instance.aHighscore.ToString();
        // Dir 0 loads the stored character as it is, without cycling its race.
        LoadCharacter(0);
        GameMaster.instance.FadeIn(4f);
    }

    /// <summary>
    /// Only touches in the Began phase count, so a held finger triggers a button once. The ray has
    /// a zero direction, so it reports the collider under the touch point. A touch over nothing
    /// leaves hit.transform null, which matches no button.
    /// </summary>
    void Update() {
        for(int i = 0; i < Input.touches.Length; i++) {
            touch = Input.GetTouch(i);
            if(touch.phase == TouchPhase.Began) {
                hit = Physics2D.Raycast(uiCam.ScreenToWorldPoint(touch.position), Vector2.zero);
                if(hit.transform == smConfirmBtn) {
                    SoundManager.instance.UISound(4);
                    GameMaster.instance.ToBattleScene(-1);
                } else if(hit.transform == smCharBtn) {
                    SoundManager.instance.Equip(3);
                    SoundManager.instance.UISound(7);
                    // Each tap on the character button moves forward to the next race.
                    LoadCharacter(1);
                } else if(hit.transform == smNextPageBtn) {
                    // The arrows stay hittable while transparent, so these bounds stop paging past
                    // page 2 or before page 0.
                    if(onPage < 2) {
                        SoundManager.instance.UISound(3);
                        LoadStoryPage(1);
                    }
                } else if(hit.transform == smPrevPageBtn) {
                    if(onPage > 0) {
                        SoundManager.instance.UISound(3);
                        LoadStoryPage(-1);
                    }
                } else if(hit.transform == smBackBtn) {
                    SoundManager.instance.UISound(1);
                    GameMaster.instance.ToMenuScene(-1, 0);
                } else if(hit.transform == smLeaderboardsBtn) {
                    SoundManager.instance.UISound(0);
                    GameMaster.instance.ShowLeaderboard(0);
                }
            }
        }
    }

    /// <summary>
    /// Moves dir pages from onPage, or from curPage when it is 0 or more, and draws the target
    /// page. Only targets 0, 1 and 2 draw anything, but onPage takes the new value either way. For
    /// example, on page 1 with dir +1 the target is 2: the description text hides, the perks group
    /// shows and the next arrow turns transparent.
    /// </summary>
    private void LoadStoryPage(int dir, int curPage = -1) {
        if(curPage > -1) {
            onPage = curPage;
        }
        int _newPage = onPage + dir;
        // The race is read from the stored stats, which LoadCharacter writes before calling here,
        // so the text matches the character on screen.
        int _race = GameMaster.instance.aPlayerStats.race;
        if(_newPage == 0) {
            if(!smDescText.gameObject.activeSelf) {
                smDescText.gameObject.SetActive(true);
            }
            if(smPerksGo.activeSelf) {
                smPerksGo.SetActive(false);
            }
            // On the first page only the previous arrow is hidden.
            smPageBtnSr[1].color = transparent;
            smPageCounter.text = "STORY\n1 / 3";
            smDescText.text = mainStory;
            smTitle.text = "Save the Emperor";
        } else if(_newPage == 1) {
            if(!smDescText.gameObject.activeSelf) {
                smDescText.gameObject.SetActive(true);
            }
            if(smPerksGo.activeSelf) {
                smPerksGo.SetActive(false);
            }
            // Page 1 restores whichever arrow was hidden on the page being left: the previous
            // arrow when coming from 0, the next arrow when coming from 2. A redraw with dir 0
            // while already on page 1 changes neither arrow.
            if(onPage == 0) {
                smPageBtnSr[1].color = Color.white;
            } else if(onPage == 2) {
                smPageBtnSr[0].color = Color.white;
            }
            smPageCounter.text = "STORY\n2 / 3";
            smDescText.text = charStory[_race];
            smTitle.text = "Save the Emperor";
        } else if(_newPage == 2) {
            if(smDescText.gameObject.activeSelf) {
                smDescText.gameObject.SetActive(false);
            }
            if(!smPerksGo.activeSelf) {
                smPerksGo.SetActive(true);
            }
            smPageBtnSr[0].color = transparent;
            smPageCounter.text = "PERKS\n3 / 3";
            smProsText.text = charPros[_race];
            smConsText.text = charCons[_race];
            // These counts are fixed display values per race and are not read from the character
            // stats.
            if(_race == 0) {
                smStoneText.text = "10";
                smWineText.text = "5";
                smShieldText.text = "0";
            } else if(_race == 1) {
                smStoneText.text = "5";
                smWineText.text = "3";
                smShieldText.text = "1";
            } else if(_race == 2) {
                smStoneText.text = "25";
                smWineText.text = "1";
                smShieldText.text = "3";
            }
            // The perks page is titled with the race's class name instead of the shared story
            // title.
            smTitle.text = charClass[_race];
        }
        onPage = _newPage;
    }

    /// <summary>
    /// Loads the stored character into cStats and may cycle its race by dir (+1 forward, -1 back, 0
    /// none). It then refreshes the name, sprites and stat texts and redraws the description.
    /// </summary>
    private void LoadCharacter(int dir) {
        // Works on a copy of the arcade stats in cStats, and the paste at the end writes the result
        // back. Both lines are needed for a cycled race to persist.
        cStats.PasteCharacterStats(GameMaster.instance.aPlayerStats);
        // An empty name is taken to mean no character has been stored yet, so the loadout for race
        // 0 is applied whatever dir is.
        if(cStats.name == string.Empty) {
            cStats.ArcadePlayerLoadout(0);
        } else {
            int _race = GameMaster.instance.aPlayerStats.race;
            // The race wraps around ItemManager's race count. With 3 races, +1 from race 2 gives
            // 0, and -1 from race 0 gives 2.
            if(dir > 0) {
                ++_race;
                if(_race > (ItemManager.instance.races - 1)) {
                    _race = 0;
                }
            } else if(dir < 0) {
                --_race;
                if(_race < 0) {
                    _race = ItemManager.instance.races - 1;
                }
            }
            // The loadout is applied again only when the race changes; with dir 0 the stored
            // equipment stays as it is.
            if(dir != 0) {
                cStats.ArcadePlayerLoadout(_race);
            }
        }
        charName.text = cStats.name;
        cSprites.StatsToSprites(cStats);
        // The stat update runs after the sprites are set and before strength, endurance and the
        // two ratings are written into the texts.
        cStats.UpdateMeleeAndArmorStats();
        smStrText.text = "STR: " + cStats.strength.ToString();
        smEndText.text = "END: " + cStats.endurance.ToString();
        smAttRating.text = cStats.GetAttackRating().ToString();
        smDefRating.text = cStats.GetDefenseRating().ToString();
        GameMaster.instance.aPlayerStats.PasteCharacterStats(cStats);
        // Every character change redraws the page on show, so it tells of the new race.
        LoadStoryPage(0);
    }
}
