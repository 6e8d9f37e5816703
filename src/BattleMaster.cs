using UnityEngine;

/// <summary>
/// Handles everything related to battle
/// </summary>
public class BattleMaster : MonoBehaviour
{
	#region Private Vars
	private BattleCamera battleCam;                                         // Camera for battle
	private BattleHUD battleHUD;                                            // HUD for battle
	private ThrowableManager throwableManager;								// Throwable manager for battle
	private ArenaMaster arenaMaster;										// Arena Master for battle

	/// <summary>
	/// cOne is always team 1 (P1) and cTwo team 2 throughout the battle flow.
	/// </summary>
	[SerializeField]														// Team 1 Charater Master
	private CharacterMaster cOne;                                           
	[SerializeField]                                                        // Team 2 Charater Master
	private CharacterMaster cTwo;

	private int winner;

	// Player stats: hits landed, full javelin hits, javelins blocked, damage taken and damage absorbed
	// NOTE: Indices [0] and [1] count for the attacking player, the others for the player that was hit
	public int[] p1Stat = new int[5];
	public int[] p2Stat = new int[5];
	#endregion

	#region Events
	public event System.Action<int> quickBattleEnd;                         // Send out result of quick battle: Winner
    public event System.Action<int> arcadeBattleEnd;                        // Send out result of arcade battle: Winner
    public event System.Action<int> careerBattleEnd;                        // Send out result of career battle: Winner
    #endregion

    // Use this for initialization
    void Awake () 
	{
        // Get refs
        battleCam = FindObjectOfType<BattleCamera>();                       // Camera for battle
		battleHUD = FindObjectOfType<BattleHUD>();							// HUD for battle
		throwableManager = FindObjectOfType<ThrowableManager>();			// Throwable manager for battle
		arenaMaster = FindObjectOfType<ArenaMaster>();						// Arena Master for battle
	}

	// Use this for initialization
	void Start ()
	{
		// Disable battle HUD
		ToggleHUD(false);

		// Set player throws
		throwableManager.SetPlayerThrowables(GameMaster.instance.p1Throwables, GameMaster.instance.p2Throwables);
	}

	/// <summary>
	/// Spawns the gladiators for the game mode
	/// </summary>
	/// <param name="_gameMode">Game mode</param>
	public void SpawnGladiators(int _gameMode)
	{
        // Career mode
		if(_gameMode == 0)
        {
            // Game mode 0 and 2 place the fighters 3 units to each side of the centre; team 1
            // always starts on the positive x side.
            cOne.Spawn(new Vector2(3f, 0f));
            cTwo.Spawn(new Vector2(-3f, 0f));
        }
        else if(_gameMode == 1)
        {
            cOne.Spawn(new Vector2(5f, 0f));
            // In mode 1 the second fighter starts at -2 if aHasPlayed is set, or far off at -14
            // otherwise.
            if (GameMaster.instance.aHasPlayed)
            {
                cTwo.Spawn(new Vector2(-2f, 0f));
            }
            else
            {
                cTwo.Spawn(new Vector2(-14f, 0f));
            }
        }
        else if(_gameMode == 2)
        {
            cOne.Spawn(new Vector2(3f, 0f));
            cTwo.Spawn(new Vector2(-3f, 0f));
        }
		else if(_gameMode == 9)
		{
			cOne.Spawn(new Vector2(6f, 0f));
			cTwo.Spawn(new Vector2(-3.5f, 0f));
		}
    }

	/// <summary>
	/// Start this battle
	/// </summary>
	public void StartBattle()
	{
        cOne.Freeze(false);
        cTwo.Freeze(false);
        ToggleHUD(true);
		battleCam.SetBattleCamFollow(true);
	}

	/// <summary>
	/// End this battle
	/// </summary>
	/// <param name="_winningTeam">Winning team</param>
	public void EndBattle(int _winningTeam)
	{
        // Career
		if(GameMaster.instance.gameMode == 0)
        {
            // Both fighters freeze, but only the winner has its horizontal motion stopped.
            cOne.Freeze(true);
            cTwo.Freeze(true);

            if(_winningTeam == 1)
            {
                cOne.StopXMotion();
            }
            else
            {
                cTwo.StopXMotion();
            }

            if (_winningTeam == 1)
            {
                winner = 1;
                // Events are raised without a null check, so a listener must be subscribed for the
                // current game mode or this throws.
                careerBattleEnd(1);
                // The argument -1 or 1 picks a side for the loser's javelins to drop; P1 winning
                // passes -1.
                throwableManager.DropJavelinsInInventory(-1);
                throwableManager.DropJavelinInHand(-1);
            }
            else
            {
                winner = 2;
                careerBattleEnd(2);
                throwableManager.DropJavelinsInInventory(1);
                throwableManager.DropJavelinInHand(1);
            }
        }
        // Arcade
        else if(GameMaster.instance.gameMode == 1)
        {
            if (_winningTeam == 1)
            {
                // When P1 wins arcade, P1 stays unfrozen and winner is not set here, so GetWinner
                // returns an earlier value.
                cTwo.Freeze(true);
                cOne.StopXMotion();
                throwableManager.DropJavelinsInInventory(-1);
                throwableManager.DropJavelinInHand(-1);
                arcadeBattleEnd(1);
            }
            else
            {
                cOne.Freeze(true);
                cTwo.Freeze(true);
                cTwo.StopXMotion();
                winner = 2;
                arcadeBattleEnd(2);
                throwableManager.DropJavelinsInInventory(1);
                throwableManager.DropJavelinInHand(1);
            }
        }
        // Quick Battle
        else if(GameMaster.instance.gameMode == 2)
        {
            cOne.Freeze(true);
            cTwo.Freeze(true);

            if (_winningTeam == 1)
            {
                cOne.StopXMotion();
            }
            else
            {
                cTwo.StopXMotion();
            }

            if (_winningTeam == 1)
            {
                GameMaster.instance.qfP1Wins++;
                winner = 1;
                quickBattleEnd(1);
                throwableManager.DropJavelinsInInventory(-1);
                throwableManager.DropJavelinInHand(-1);
            }
            else
            {
                GameMaster.instance.qfP2Wins++;
                winner = 2;
                quickBattleEnd(2);
                throwableManager.DropJavelinsInInventory(1);
                throwableManager.DropJavelinInHand(1);
            }
        }
    }

	/// <summary>
	/// Assigns input and accrual controls to the first gladiator
	/// </summary>
	/// <param name="_isPlayer">Is this player one?</param>
	/// <param name="_singlePLayer">Is this the only player left?</param>
	public void AssignTeamOneGladiator(bool _isPlayer, bool _singlePlayer)
	{
		// Handlers are added with +=, so calling this twice on one battle counts every hit twice.
		cOne.deathEvent += OnTeamOneGladiatorDeath;                                     // Death event
		cOne.getHitEvent += OnTeamOneGladiatorHit;                                      // Hit event
        // Shield
        if (cOne.cStats.shield > 0)
        {
            cOne.SetHasShield(true);
        }
        else
        {
            cOne.SetHasShield(false);
        }
        if(cOne.GetHasShield())
        {
            // A shield health of -1 tells the HUD the gladiator has no shield.
            battleHUD.SetP1StartHealth(100, cOne.cStats.health, cOne.cStats.shieldHealth);           
        }
        else
        {
            battleHUD.SetP1StartHealth(100, cOne.cStats.health, -1);
        }
		battleHUD.SetPlayerInfo(1, cOne.cStats.name);
		cOne.SetPlayer(_isPlayer, _singlePlayer);                                           // Normal player
		cOne.Freeze(true);                                                                  // Freeze
        cOne.cGore.SetWeaponGorePos();
    }

	/// <summary>
	/// Assigns AI and accrual control to the second gladiator
	/// </summary>
	/// <param name="_isPlayer">Is this player two?</param>
	/// <param name="_singlePlayer">Is this the only player left?</param>
	public void AssignTeamTwoGladiator(bool _isPlayer, bool _singlePlayer)
	{
		cTwo.deathEvent += OnTeamTwoGladiatorDeath;                                     // Death event
		cTwo.getHitEvent += OnTeamTwoGladiatorHit;                                      // Hit event
        // Shield
        if (cTwo.cStats.shield > 0)
        {
            cTwo.SetHasShield(true);
        }
        else
        {
            cTwo.SetHasShield(false);
        }
        if (cTwo.GetHasShield())
        {
            battleHUD.SetP2StartHealth(100, cTwo.cStats.health, cTwo.cStats.shieldHealth);
        }
        else
        {
            battleHUD.SetP2StartHealth(100, cTwo.cStats.health, -1);
        }
		battleHUD.SetPlayerInfo(2, cTwo.cStats.name);
		cTwo.SetPlayer(_isPlayer, _singlePlayer);                                           // Normal player
		cTwo.Freeze(true);                                                                  // Freeze
        cTwo.cGore.SetWeaponGorePos();
    }

	/// <summary>
	/// Assigns the second gladiator to be a training dummy
	/// </summary>
	public void AssignTeamTwoDummy()
	{
		cTwo.SetDummy();                                                                    // Assign dummy life
	}

	/// <summary>
	/// Recieves info from the event in the character master script
	/// </summary>
	/// <param name="_showDmgText">Should display damage amount</param>
	public void OnTeamOneGladiatorHit(bool _showDmgText)
	{
		// lastHitType: 0 is a blocked javelin, 1 a limb hit, 3 a full javelin hit, other values
		// above 1 body hits; blood only above 1.
		if (cOne.lastHitType > 1)
		{
			arenaMaster.SpawnBlood(cOne.tr.position.x, cOne.cMotor.dir);
		}
		if (cOne.lastHitType == 0)
		{
			battleHUD.SetShieldHealth(1, cOne.cStats.shieldHealth, false);
			AddPlayerStat(1, 2, -1);
			EZCameraShake.CameraShaker.Instance.ShakeOnce(1.5f, 2f, 0f, 2f);  // Javelin blocked
		}
		else if (cOne.lastHitType > 0)
		{
			battleHUD.SetP1Health(cOne.cStats.health, cOne.lastHitType, cOne.lastDmgTaken, _showDmgText);
			battleHUD.Vignette(true, 1, cOne.IsPlayer(), cOne.cStats.health);
            // The hit counts for the attacker (P2), while damage taken and absorbed count for P1
            // who was hit.
            AddPlayerStat(2, 0, -1);
            AddPlayerStat(1, 3, cOne.lastDmgTaken);
            AddPlayerStat(1, 4, cOne.lastDmgAbsorbed);
            if(cOne.lastHitType == 3)
			{
                AddPlayerStat(2, 1, -1);
				EZCameraShake.CameraShaker.Instance.ShakeOnce(2.5f, 2f, 0f, 2.5f);  // Javelin full hit
			}
			else if (cOne.lastHitType == 1)
			{
				EZCameraShake.CameraShaker.Instance.ShakeOnce(1f, 2f, 0f, 2f);      // Limb hit
			}
			else
			{
				EZCameraShake.CameraShaker.Instance.ShakeOnce(2f, 2f, 0f, 2f);      // Body hit
			}
		}
	}

	/// <summary>
	/// Recieves info from the event in the character master script
	/// </summary>
	/// <param name="_showDmgText">Should display damage amount</param>
	public void OnTeamTwoGladiatorHit(bool _showDmgText)
	{
		if (cTwo.lastHitType > 1)
		{
			arenaMaster.SpawnBlood(cTwo.tr.position.x, cTwo.cMotor.dir);
		}
		if (cTwo.lastHitType == 0)
		{
			battleHUD.SetShieldHealth(2, cTwo.cStats.shieldHealth, false);
			AddPlayerStat(2, 2, -1);                                                          // Javelin blocked
			EZCameraShake.CameraShaker.Instance.ShakeOnce(1.5f, 2f, 0f, 2f);  // Javelin blocked
		}
		else if (cTwo.lastHitType > 0)
		{
			battleHUD.SetP2Health(cTwo.cStats.health, cTwo.lastHitType, cTwo.lastDmgTaken, _showDmgText);
			battleHUD.Vignette(true, 2, cTwo.IsPlayer(), cTwo.cStats.health);
            // The attacker here is P1, so hits go to p1Stat and damage to p2Stat.
            AddPlayerStat(1, 0, -1);
			AddPlayerStat(2, 3, cTwo.lastDmgTaken);
			AddPlayerStat(2, 4, cTwo.lastDmgAbsorbed);
			if (cTwo.lastHitType == 3)
			{
                AddPlayerStat(1, 1, -1);
				EZCameraShake.CameraShaker.Instance.ShakeOnce(2.5f, 2f, 0f, 2.5f);  // Javelin full hit
			}
			else if (cTwo.lastHitType == 1)
			{
				EZCameraShake.CameraShaker.Instance.ShakeOnce(1f, 2f, 0f, 2f);      // Limb hit
			}
			else
			{
				EZCameraShake.CameraShaker.Instance.ShakeOnce(2f, 2f, 0f, 2f);      // Body hit
			}
		}
	}

	/// <summary>
	/// Recieves info from the event in the character master script
	/// </summary>
	/// <param name="_showDmgText">Should display damage amount</param>
	public void OnTeamOneGladiatorDeath(bool _showDmgText)
	{
		battleHUD.SetP1Health(0, cOne.lastHitType, cOne.lastDmgTaken, _showDmgText);        // Force update healthbar
		// The blood is spawned at the other fighter's x position with direction 0.
		arenaMaster.SpawnBlood(cTwo.tr.position.x, 0);                                      // Arena blood generation
		if (cOne.lastHitType == 0)
        {
            AddPlayerStat(1, 2, -1);
        }
		if (cOne.lastHitType > 0)
		{
            AddPlayerStat(2, 0, -1);
            AddPlayerStat(1, 3, cOne.lastDmgTaken);
            AddPlayerStat(1, 4, cOne.lastDmgAbsorbed);
            // On death a full javelin hit is tested as type 5, not the 3 used by the hit handler.
            if (cOne.lastHitType == 5)
            {
                AddPlayerStat(2, 1, -1);
            }
        }
		// Both vignette channels are cleared before the battle ends.
		battleHUD.Vignette(true, 0, false, 0);												// Set loss and gain vignette to zero
		battleHUD.Vignette(false, 0, false, 0);												// Set loss and gain vignette to zero
		// The battle ends before the kill shake, so the end handlers run before the camera reacts.
		EndBattle(2);                                                                       // End battle
		EZCameraShake.CameraShaker.Instance.ShakeOnce(3f, 2f, 0f, 4f);                      // Player killed
	}

	/// <summary>
	/// Recieves info from the event in the character master script
	/// </summary>
	/// <param name="_showDmgText">Should display damage amount</param>
	public void OnTeamTwoGladiatorDeath(bool _showDmgText)
	{
		battleHUD.SetP2Health(0, cTwo.lastHitType, cTwo.lastDmgTaken, _showDmgText);        // Force update healthbar
		arenaMaster.SpawnBlood(cOne.tr.position.x, 0);                                      // Arena blood
		if (cTwo.lastHitType == 0)
        {
            AddPlayerStat(2, 2, -1);
        }
		if (cTwo.lastHitType > 0)
		{
            AddPlayerStat(1, 0, -1);
            AddPlayerStat(2, 3, cTwo.lastDmgTaken);
            AddPlayerStat(2, 4, cTwo.lastDmgAbsorbed);
            if (cTwo.lastHitType == 5)
            {
                AddPlayerStat(1, 1, -1);
            }
        }
		battleHUD.Vignette(true, 0, false, 0);                                              // Set loss and gain vignette to zero
		battleHUD.Vignette(false, 0, false, 0);                                             // Set loss and gain vignette to zero
		EndBattle(1);																		// End battle
		EZCameraShake.CameraShaker.Instance.ShakeOnce(3f, 2f, 0f, 4f);                      // Player killed
	}

	/// <summary>
	/// Adds to a player stat
	/// </summary>
	/// <param name="_player">Player whos stat to add to</param>
	/// <param name="_stat">Stat to add to</param>
	/// <param name="_value">Value to add, -1 for increment</param>
	public void AddPlayerStat(int _player, int _stat, int _value)
	{
        // P1
		if(_player == 1)
		{
			// -1 means increment by one, so a real value of -1 can never be added.
			if(_value == -1)
			{
                p1Stat[_stat]++;
			}
			else
			{
                p1Stat[_stat] += _value;
			}
		}
        // P2
		else
		{
			// Any _player other than 1 counts for P2.
			if (_value == -1)
			{
				p2Stat[_stat]++;
			}
			else
			{
				p2Stat[_stat] += _value;
			}
		}
	}

	/// <summary>
	/// Check for completing an achievement
	/// </summary>
	/// <param name="_achievement">Index of achievement</param>
	/// <returns>Did P1 complete this achievement</returns>
	public bool CheckAchievement(int _achievement)
	{
		// Only achievement 0 is checked, against the winner; any other index returns true.
		if(_achievement == 0)
		{
			// Check if P1 won the battle
			if(winner == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Toggle HUD
	/// </summary>
	public void ToggleHUD(bool _tog)
	{
		battleHUD.ToggleHUD(_tog);
	}

	// GETTERS
	public int GetWinner()
	{
		return winner;
	}
}
