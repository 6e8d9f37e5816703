/*
 * Drives a sideline helper for one team that, while switched on, loops between waiting and
 * throwing consumables. Update counts down a timer, DecideAction picks a stone for the enemy or a
 * wine or shield for its own side, PrepThrow equips it in the hand and starts a 0.4 second windup,
 * and Throw launches it and schedules the next decision. The type set through SetTrainerType
 * selects the rules, waits and idle drinking odds, and the stock counters limit only type 0. The
 * trainer starts off and is stopped, with consumables disabled, by the battle-end event chosen in
 * Start from the game mode.
 */
using UnityEngine;
using System;

public class Trainer : MonoBehaviour
{
    public Transform tr;
    private ConsumableManager consumableManager;
    private BattleMaster battleMaster;
    private CharacterMaster friend;
    private CharacterMaster enemy;
    private Animator anim;
    private Transform rHand;

    /// <summary>
    /// Side this trainer helps: 1 pairs it with P1 and targets P2, and any other value pairs it
    /// with P2 and targets P1.
    /// </summary>
    [SerializeField]
    private int team;
    private int enemyTeam;

    /// <summary>
    /// Centre of the arena's x limits, set in Start; limits -10 and 20 give 5.
    /// </summary>
    private float midPoint;

    private bool alive = false;
    /// <summary>
    /// 0 waits for the next decision and 1 waits out the throw windup; stateTimer counts down
    /// whichever applies.
    /// </summary>
    private int state = 0;
    private float stateTimer = 0;
    private int trainerType = 0;

    private int actionsTaken = 0;
    /// <summary>
    /// Decisions to skip: each one spent idles instead of throwing.
    /// </summary>
    private int coolDowns = 0;

    private int stones = 0;
    private int wines = 0;
    private int shields = 0;
    private int shield = 0;

    /// <summary>
    /// Handle returned by EquipConsumable. A negative value means nothing was equipped, and Throw
    /// passes the stored handle to ThrowConsumable.
    /// </summary>
    private int consumable = -1;

    private void Awake()
    {
        tr = GetComponent<Transform>();
        consumableManager = GameObject.FindObjectOfType<ConsumableManager>();
        battleMaster = GameObject.FindObjectOfType<BattleMaster>();

        if (team == 1)
        {
            friend = GameObject.Find("P1").GetComponent<CharacterMaster>();
            enemy = GameObject.Find("P2").GetComponent<CharacterMaster>();
            enemyTeam = 2;
        }
        else
        {
            friend = GameObject.Find("P2").GetComponent<CharacterMaster>();
            enemy = GameObject.Find("P1").GetComponent<CharacterMaster>();
            enemyTeam = 1;
        }
        rHand = tr.Find("Torso/UpperArmLeft/LowerArmLeft/HandLeft");
        anim = tr.Find("Torso").GetComponent<Animator>();
    }

    /// <summary>
    /// Subscribes to exactly one battle-end event by game mode: 1 is arcade, 0 is career, and
    /// anything else is quick battle.
    /// </summary>
    private void Start()
    {
        if (GameMaster.instance.gameMode == 1)
        {
            battleMaster.arcadeBattleEnd += OnArcadeBattleEnded;
        }
        else if (GameMaster.instance.gameMode == 0)
        {
            battleMaster.careerBattleEnd += OnRegularBattleEnded;
        }
        else
        {
            battleMaster.quickBattleEnd += OnRegularBattleEnded;
        }

        midPoint = (GameMaster.instance.GetArenaXLimits()[0] + GameMaster.instance.GetArenaXLimits()[1]) * 0.5f;
    }

    /// <summary>
    /// Nothing runs until ToggleTrainer(true). When the timer runs out, state 0 decides and state 1
    /// throws; every one of those paths resets state and timer, so only one action fires per
    /// expiry.
    /// </summary>
    private void Update()
    {
        if (alive)
        {
            if (state == 0)
            {
                if (stateTimer > 0)
                {
                    stateTimer -= Time.deltaTime;
                }
                else
                {
                    DecideAction();
                }
            }
            else if (state == 1)
            {
                if (stateTimer > 0)
                {
                    stateTimer -= Time.deltaTime;
                }
                else
                {
                    Throw();
                }
            }
        }
    }

    /// <summary>
    /// In arcade, a team 2 trainer stops when team 2 wins, and a team 1 trainer stops when anyone
    /// but 1 wins. So with winner 1 neither trainer stops, and with winner 2 both do.
    /// </summary>
    private void OnArcadeBattleEnded(int _winner)
    {
        if (_winner == team)
        {
            if (team == 2)
            {
                alive = false;
                consumableManager.DisableConsumables();
            }
        }
        else
        {
            if (team == 1)
            {
                alive = false;
                consumableManager.DisableConsumables();
            }
        }
    }

    /// <summary>
    /// Career and quick battles stop the trainer on any result.
    /// </summary>
    private void OnRegularBattleEnded(int _winner)
    {
        alive = false;
        consumableManager.DisableConsumables();
    }

    /// <summary>
    /// Returns to state 0 with a random wait by type: 3-5 s for type 0, 1.5-2.5 s for type 1, and
    /// 4-6 s for types 2 and 3. Any other type value leaves stateTimer as it was.
    /// </summary>
    private void WaitToDecideAction()
    {
        state = 0;
        if (trainerType == 0)
        {
            stateTimer = UnityEngine.Random.Range(3f, 5f);
        }
        else if (trainerType == 1)
        {
            stateTimer = UnityEngine.Random.Range(1.5f, 2.5f);
        }
        else if (trainerType == 2)
        {
            stateTimer = UnityEngine.Random.Range(4f, 6f);
        }
        else if (trainerType == 3)
        {
            stateTimer = UnityEngine.Random.Range(4f, 6f);
        }
    }

    /// <summary>
    /// Type 0 checks in priority order. It picks wine when its fighter is under 60 health, wines
    /// remain and no team wine consumable already exists; then a shield when the fighter has none;
    /// then a stone when the enemy is within 8 units on x. Health 50 with 2 wines and no wine out
    /// picks wine even with the enemy close. Types 1 to 3 each have one rule and don't check the
    /// stock counters. If nothing applies, it idles.
    /// </summary>
    private void DecideAction()
    {
        if (coolDowns > 0)
        {
            IdleAction();
            coolDowns--;
        }
        else
        {
            bool throwing = false;
            if (trainerType == 0)
            {
                if (friend.GetHealth() < 60 && wines > 0 && !consumableManager.ConsumableExists(team, 1))
                {
                    PrepThrow(1);
                    throwing = true;
                }
                else if (!friend.GetHasShield() && shields > 0 && !consumableManager.ConsumableExists(team, 2))
                {
                    PrepThrow(2, shield);
                    throwing = true;
                }
                else if (Mathf.Abs(tr.position.x - enemy.tr.position.x) < 8 && stones > 0)
                {
                    PrepThrow(0);
                    throwing = true;
                }
            }
            else if (trainerType == 1)
            {
                if (Mathf.Abs(tr.position.x - enemy.tr.position.x) < 10)
                {
                    PrepThrow(0);
                    throwing = true;
                }
            }
            else if (trainerType == 2)
            {
                if (friend.GetHealth() < 80 && !consumableManager.ConsumableExists(team, 1))
                {
                    PrepThrow(1);
                    throwing = true;
                }
            }
            else if (trainerType == 3)
            {
                if (!friend.GetHasShield() && !consumableManager.ConsumableExists(team, 2))
                {
                    PrepThrow(2, shield);
                    throwing = true;
                }
            }
            if(!throwing)
            {
                IdleAction();
            }
            
        }
    }

    /// <summary>
    /// Plays the Drink trigger with chance 1 in 3, 1 in 4, 1 in 2 and 1 in 2 for types 0 to 3,
    /// since the integer Random.Range excludes its upper bound, then schedules the next decision.
    /// </summary>
    private void IdleAction()
    {
        if (trainerType == 0)
        {
            if (UnityEngine.Random.Range(0, 3) == 0)
            {
                anim.SetTrigger("Drink");
            }
        }
        else if (trainerType == 1)
        {
            if (UnityEngine.Random.Range(0, 4) == 0)
            {
                anim.SetTrigger("Drink");
            }
        }
        else if (trainerType == 2)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                anim.SetTrigger("Drink");
            }
        }
        else if (trainerType == 3)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                anim.SetTrigger("Drink");
            }
        }
        WaitToDecideAction();
    }

    /// <summary>
    /// Stones go to enemyTeam, and wine and shields to the trainer's own team; a shield item id of
    /// 0 becomes 1. The stock counter drops before the equip result is known. On success the
    /// trainer enters state 1 with a 0.4 s windup; on failure it stays in state 0 and tries again
    /// after 5 s.
    /// </summary>
    private void PrepThrow(int type, int itemId = 0)
    {
        if(type == 0)
        {
            consumable = consumableManager.EquipConsumable(type, enemyTeam, rHand, 1);
            stones--;
        }
        else if(type == 1)
        {
            consumable = consumableManager.EquipConsumable(type, team, rHand, 1);
            wines--;
        }
        else if(type == 2)
        {
            if(itemId == 0)
            {
                itemId = 1;
            }
            consumable = consumableManager.EquipConsumable(type, team, rHand, itemId);
            shields--;
        }
        if (consumable >= 0)
        {
            state = 1;
            stateTimer = 0.4f;
            anim.SetTrigger("Prep5");
        }
        else
        {
            stateTimer = 5;
        }
    }

    /// <summary>
    /// Releases the handle equipped by PrepThrow; consumable keeps that value afterwards until the
    /// next PrepThrow replaces it.
    /// </summary>
    private void Throw()
    {
        anim.SetTrigger("Att5");
        consumableManager.ThrowConsumable(consumable);
        WaitToDecideAction();
    }

    /// <summary>
    /// Chooses behaviour and stock; unless given, stones default to 99, wines to 3 and shields to
    /// 1. It does not start the trainer; ToggleTrainer does.
    /// </summary>
    public void SetTrainerType(int type, int _stones = 99, int _wines = 3, int _shields = 1)
    {
        trainerType = type;
        stones = _stones;
        wines = _wines;
        shields = _shields;
    }

    /// <summary>
    /// Item id for shields thrown later; PrepThrow treats 0 as 1.
    /// </summary>
    public void SetTrainerShield(int _shield)
    {
        shield = _shield;
    }

    public void ToggleTrainer(bool tog)
    {
        alive = tog;
    }

    /// <summary>
    /// Fires any trigger on the torso Animator, outside the decision loop.
    /// </summary>
    public void Animate(string trigger)
    {
        anim.SetTrigger(trigger);
    }
}
