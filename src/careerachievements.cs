/*
 * Shows a post-battle list of achievements using three reusable rows. ListItemRow maps each
 * achievement number to a row, and ShowAchievement fills that row's icon, title and colors,
 * enlarges it and returns the previous row to normal size. Awake finds the rows by name under this
 * object and hides them, and HideAchievements clears all three between groups. A row is drawn
 * white when BattleMaster reports the achievement as earned, and for achievement 0 in every case;
 * otherwise it is gray. The reward getters supply the amounts that the battle result screen adds
 * and animates.
 */
using UnityEngine;

public class CareerAchievements : MonoBehaviour {
    // managers
    private BattleMaster battleMaster;

    // objects
    private GameObject[] aGo = new GameObject[3];
    private TextMesh[] aName = new TextMesh[3];
    private TextMesh[] aFame = new TextMesh[3];
    private TextMesh[] aGold = new TextMesh[3];
    private SpriteRenderer[] aIcon = new SpriteRenderer[3];
    private SpriteRenderer[] aFameIcon = new SpriteRenderer[3];
    private SpriteRenderer[] aGoldIcon = new SpriteRenderer[3];

    // variables
    [SerializeField]
    private Sprite[] aSprite = new Sprite[9];

    void Awake() {
        battleMaster = GameObject.Find("BattleMaster").GetComponent<BattleMaster>();
        // The rows are named Achievement0 to Achievement2, and each has Title, UIFame/FameText,
        // UICoin/CoinText and AchievementIcon children.
        for(int i = 0; i < aGo.Length; ++i) {
            aGo[i] = transform.Find("Achievement" + i).gameObject;
            aName[i] = transform.Find("Achievement" + i + "/Title").GetComponent<TextMesh>();
            aFame[i] = transform.Find("Achievement" + i + "/UIFame/FameText").GetComponent<TextMesh>();
            aGold[i] = transform.Find("Achievement" + i + "/UICoin/CoinText").GetComponent<TextMesh>();
            aIcon[i] = transform.Find("Achievement" + i + "/AchievementIcon").GetComponent<SpriteRenderer>();
            aFameIcon[i] = transform.Find("Achievement" + i + "/UIFame").GetComponent<SpriteRenderer>();
            aGoldIcon[i] = transform.Find("Achievement" + i + "/UICoin").GetComponent<SpriteRenderer>();
            // Rows start hidden, and ShowAchievement turns them on one at a time.
            aGo[i].SetActive(false);
        }
    }

    public void ShowAchievement(int _achievement) {
        int _index = ListItemRow(_achievement);
        aGo[_index].SetActive(true);
        aIcon[_index].sprite = aSprite[_achievement];

        if(_index == 0) {
            // The active row grows by 2 percent (1 + 0.5 × 0.04 = 1.02), and the row before it
            // goes back to scale 1. Row 0 resets nothing, since it starts a new group of three.
            aGo[0].transform.localScale = Vector3.one * (1f + (0.5f * 0.04f));
        } else if(_index == 1) {
            aGo[0].transform.localScale = Vector3.one;
            aGo[1].transform.localScale = Vector3.one * (1f + (0.5f * 0.04f));
        } else if(_index == 2) {
            aGo[1].transform.localScale = Vector3.one;
            aGo[2].transform.localScale = Vector3.one * (1f + (0.5f * 0.04f));
        }

        // Achievement 0 is always drawn white, so both the victory and the defeat title appear at
        // full color.
        if(battleMaster.CheckAchievement(_achievement) || _achievement == 0) {
            aName[_index].color = Color.white;
            aFame[_index].color = Color.white;
            aGold[_index].color = Color.white;
            aIcon[_index].color = Color.white;
            aFameIcon[_index].color = Color.white;
            aGoldIcon[_index].color = Color.white;
        } else {
            aName[_index].color = Color.gray;
            aFame[_index].color = Color.gray;
            aGold[_index].color = Color.gray;
            aIcon[_index].color = Color.gray;
            aFameIcon[_index].color = Color.gray;
            aGoldIcon[_index].color = Color.gray;
        }

        if(_achievement == 0) {
            // Achievement 0 has one row for the battle result, titled by whether BattleMaster
            // reports it as earned.
            if(battleMaster.CheckAchievement(_achievement)) {
                aName[_index].text = "VICTORY";
            } else {
                aName[_index].text = "DEFEAT";
            }
        } else if(_achievement == 1) {
            aName[_index].text = "FIRST BLOOD";
            if(battleMaster.CheckAchievement(_achievement)) {
            } else {
            }
        } else if(_achievement == 2) {
            aName[_index].text = "BRUTAL FINISH";
            if(battleMaster.CheckAchievement(_achievement)) {
            } else {
            }
        } else if(_achievement == 3) {
            aName[_index].text = "CRITICAL HITS x";
            if(battleMaster.CheckAchievement(_achievement)) {
            } else {
                // A count achievement that is not earned shows 0 after the x.
                aName[_index].text += "0";
            }
        } else if(_achievement == 4) {
            aName[_index].text = "ACTIVE BLOCKS x";
            if(battleMaster.CheckAchievement(_achievement)) {
            } else {
                aName[_index].text += "0";
            }
        } else if(_achievement == 5) {
            aName[_index].text = "ACHIEVEMENT " + _achievement;
            if(battleMaster.CheckAchievement(_achievement)) {
            } else {
            }
        } else if(_achievement == 6) {
            aName[_index].text = "ACHIEVEMENT " + _achievement;
            if(battleMaster.CheckAchievement(_achievement)) {
            } else {
            }
        } else if(_achievement == 7) {
            aName[_index].text = "ACHIEVEMENT " + _achievement;
            if(battleMaster.CheckAchievement(_achievement)) {
            } else {
            }
            } else if(_achievement == 8) {
            aName[_index].text = "ACHIEVEMENT " + _achievement;
            if(battleMaster.CheckAchievement(_achievement)) {
            } else {
            }
        }
    }

    public void HideAchievements() {
        for(int i = 0; i < aGo.Length; ++i) {
            aGo[i].SetActive(false);
        }
    }

    public int GetFameReward(int _reward) {
        // Unity's integer Random.Range excludes its upper bound, so this returns a whole number
        // from 5 to 25.
        return Random.Range(5, 26);
    }

    public int GetTotalFameReward() {
        // A fixed total that CareerBattleMenus adds to the saved fame after each battle; the gold
        // total below is used the same way.
        return 25;
    }

    public int GetGoldReward(int _reward) {
        return Random.Range(5, 26);
    }

    public int GetTotalGoldReward() {
        return 25;
    }

    /// <summary>
    /// For achievements 0 to 8 the row equals the number modulo 3: 0, 3 and 6 go to row 0, and 1, 4
    /// and 7 to row 1. Any other number, including 2, 5 and 8, goes to row 2.
    /// </summary>
    public int ListItemRow(int _achievement) {
        if(_achievement == 0 || _achievement == 3 || _achievement == 6) {
            return 0;
        } else if(_achievement == 1 || _achievement == 4 || _achievement == 7) {
            return 1;
        } else {
            return 2;
        }
    }
}
