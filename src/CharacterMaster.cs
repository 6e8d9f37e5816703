/*
 * Acts as the hub for one fighter. Awake caches the sibling motor, stats, sprite, gore, input and
 * AI components, and every other method forwards to them, so Awake must run before any call.
 * SetPlayer (or SetDummy) sets the player flag, which later decides whether BattleInput or
 * BattleAI is frozen or resumed, whether the throw button is touched, and whether a death is
 * reported to GameMaster. Incoming hits go through GetHit: gore finds the body part, stats turn it
 * into a damage result, and the outcome drives sounds, motor and gore reactions, and the hit or
 * death events. Equip methods copy ItemManager entries into the stats and sprites.
 */
using UnityEngine;

public class CharacterMaster : MonoBehaviour
{
    public Transform tr; 
    public CharacterMaster enemy;
    private ThrowableManager throwableManager;

    /// <summary>
    /// Only SetPlayer and SetDummy write this; Freeze, ToggleThrowBtn and Die branch on it.
    /// </summary>
    private bool player;
    public bool shieldDestroyed;
    /// <summary>
    /// Set by GetHit: 0 for a blocked hit, otherwise the stats damage result plus one; values of 4
    /// or more mean the hit killed.
    /// </summary>
    public int lastHitType;
    /// <summary>
    /// Body part index from cGore; a negative value marks a block, and -1 specifically a weapon
    /// block.
    /// </summary>
    public int lastBodyPartHit;
    
    // DEBUGGING
    public int lastDmgTaken;
    public int lastDmgAbsorbed;

    private Transform throwableTr;
    /// <summary>
    /// Javelin count, kept in step with the throw button by UpdateJavs.
    /// </summary>
    public int javs;

    public CharacterMotor cMotor;
    public CharacterStats cStats;
    public CharacterSprites cSprites;
    public CharacterGore cGore;
    private BattleInput battleInput;
    private BattleAI battleAI;

    /// <summary>
    /// Subscribers receive the show-damage-text flag passed to Die.
    /// </summary>
    public event System.Action<bool> deathEvent;

    /// <summary>
    /// Raised for every non-fatal hit and every block, with the show-damage-text flag.
    /// </summary>
    public event System.Action<bool> getHitEvent;

    void Awake()
    {
        tr = GetComponent<Transform>();
        throwableManager = FindObjectOfType<ThrowableManager>();

        cMotor = GetComponent<CharacterMotor>();
        cStats = GetComponent<CharacterStats>();
        cSprites = GetComponent<CharacterSprites>();
        cGore = GetComponent<CharacterGore>();
        battleInput = GetComponent<BattleInput>();
        battleAI = GetComponent<BattleAI>();
    }

    public void SetPlayer(bool _player, bool _singlePlayer)
    {
		player = _player;
        if (player)
        {
            battleInput.enabled = true;
            battleInput.AssignControl(_singlePlayer);
            battleAI.enabled = false;
        }
        else
        {
            // The button is hidden before input is disabled, so an AI never keeps a visible throw
            // button.
            battleInput.ToggleThrowBtn(false);
            battleInput.enabled = false;
            battleAI.enabled = true;
            // Index 0 is passed as the first limit and index 1 as the second.
            float[] xLimits = GameMaster.instance.GetArenaXLimits();
            battleAI.SetXLimits(xLimits[0], xLimits[1]);
        }
    }

    /// <summary>
    /// Leaves both controllers off; a later Freeze(false) enables battleAI, because player is false
    /// here.
    /// </summary>
    public void SetDummy()
    {
        player = false;
        battleInput.ToggleThrowBtn(false);
        battleInput.enabled = false;
        battleAI.enabled = false;
    }

    public void ToggleThrowBtn(bool tog)
    {
        if (player)
        {
            // Showing needs at least one javelin, hiding is always allowed, and a non-player's
            // button is never changed.
            if (tog && javs > 0)
            {
                battleInput.ToggleThrowBtn(tog);
            }
            else if (!tog)
            {
                battleInput.ToggleThrowBtn(tog);
            }
        }
    }

    public void Spawn(Vector2 _spawnPos)
    {
        tr.position = _spawnPos;
        tr.rotation = Quaternion.identity;
    }

    public void Freeze(bool _toggle)
    {
        if (_toggle)
        {
            // The controller's own Freeze runs while it is still enabled, and only then is it
            // switched off.
            if (player)
            {
                battleInput.Freeze();
                battleInput.enabled = false;
            }
            else
            {
                battleAI.Freeze();
                battleAI.enabled = false;
            }
        }
        else
        {
            // Unfreezing only re-enables the controller; it makes no matching unfreeze call.
            if (player)
            {
                battleInput.enabled = true;
            }
            else
            {
                battleAI.enabled = true;
            }
        }
    }

    public void FreezeControls(bool _freeze)
    {
        // Only a player's input is affected; an AI keeps running.
        if (IsPlayer())
        {
            battleInput.enabled = !_freeze;
        }
    }

    /// <summary>
    /// Returns the resulting lastHitType, so callers can tell a block (0), a wound (1 to 3) or a
    /// kill (4 or more).
    /// </summary>
    public int GetHit(int _attType, float _attVel, Vector2 _hitPos, int _damage, int _strength, int _weapon = 0, bool _showDmgText = true)
    {   
        lastBodyPartHit = cGore.GetBodyPartHit(_hitPos);
        int dmgReceived = cStats.TryDamage(_attType, _attVel, lastBodyPartHit, _damage, _strength);
        // Runs for every hit, blocked or not, before the outcome is known.
        throwableManager.BreakOffJavelins(cMotor.dir, _attType, lastBodyPartHit);

        if (lastBodyPartHit >= 0)
        {
            // Example: a stats result of 2 gives lastHitType 3, a wound; a result of 3 gives 4,
            // which takes the Die branch.
            lastHitType = dmgReceived + 1;

            if (lastHitType < 4)
            {
                // Weapons 8 and 9 override the hit sound; otherwise type 1 plays sound 2, type 3
                // plays sound 1, and type 2 plays sound 0.
                if (_weapon == 8) SoundManager.instance.HitBody(3);
                else if (_weapon == 9) SoundManager.instance.HitBody(2);
                else if (lastHitType == 1) SoundManager.instance.HitBody(2);
                else if (lastHitType == 3) SoundManager.instance.HitBody(1);
                else SoundManager.instance.HitBody(0);

                // Integer Random.Range excludes the upper bound, so this grunt plays on half of
                // the wounds.
                if (Random.Range(0, 2) == 0)
                {
                    SoundManager.instance.Grunt(0);
                }

                cGore.GetHit(lastBodyPartHit);
                cMotor.GetHit(lastBodyPartHit);

                if(getHitEvent != null) getHitEvent(_showDmgText);
            }
            else 
            {
                // Die plays its own hit sound, so the wound sounds above are skipped for a kill.
                Die(lastBodyPartHit, _weapon, _showDmgText);
                SoundManager.instance.Grunt(1);
            }
        }
        else    // Blocked
        {
            // One chance in three, from the values 0, 1 and 2.
            if (Random.Range(0, 3) == 0)
            {
                SoundManager.instance.Grunt(0);
            }

            if (lastBodyPartHit == -1)      // Weapon block
            {
                // Reads the opponent's weapon material, so enemy must be assigned before a weapon
                // block can happen.
                BlockWithWeapon(enemy.cStats.weaponMat);
            }

            // A block always reports 0, whatever TryDamage returned.
            lastHitType = 0;

            cGore.GetHit(lastBodyPartHit);
            cMotor.GetHit(lastBodyPartHit);

            if(getHitEvent != null) getHitEvent(_showDmgText);
        }

        return lastHitType;
    }

    public void GetPommeled()
    {
        cMotor.GetPommeled();
    }

    public void GetPushed(float _force)
    {
        cMotor.GetPushed(_force);
    }

    public void GetStunned()
    {
        cMotor.GetStunned();
    }

    public void Heal(int _amount)
    {
        // Health stays in 0 to 100; a negative amount lowers it but never below 0.
        cStats.health = Mathf.Clamp(cStats.health + _amount, 0, 100);
    }

    public void BlockWithWeapon(int mat)
    {
        // Only whether a material is 0 matters: if either side's is 0 the wood sound plays,
        // otherwise material 1.
        if (mat == 0 || cStats.weaponMat == 0)
        {
            mat = (int)MatType.Wood;
        }
        else
        {
            mat = 1;
        }

        // Plays the same motor reaction as a weapon block inside GetHit.
        cMotor.GetHit(-1);
        SoundManager.instance.HitMaterial(mat);
    }

    public void DestroyShield()
    {   
        // Clears the motor's shield flag and moves javelins stuck in the shield onto the broken
        // one, by facing direction.
        SetHasShield(false);
        shieldDestroyed = true;
        cGore.DestroyShield();
        throwableManager.TransferJavelinsToBrokenShield(cMotor.dir);
    }

    public void Die(int _bodyPartHit, int _weapon = 0, bool _showDmgText = true)
    {
        // The opponent's horizontal motion is stopped first, so it does not keep moving into the
        // death.
        enemy.StopXMotion();

        cMotor.Die(_bodyPartHit);
        cGore.Die(_bodyPartHit);

        SoundManager.instance.DeathSlomo();
        SoundManager.instance.TitleSound(3);

        // Same weapon overrides as GetHit; every other kill plays sound 0.
        if (_weapon == 8) SoundManager.instance.HitBody(3);
        else if (_weapon == 9) SoundManager.instance.HitBody(2);
        else SoundManager.instance.HitBody(0);

        if(deathEvent != null) deathEvent(_showDmgText);

        // Only a non-player's death counts as a kill for GameMaster.
        if (!player)
        {
            GameMaster.instance.KilledEnemy();
        }
    }

    public void WonBattle()
    {
        cMotor.WonBattle();
    }

    public void StopXMotion()
    {
        cMotor.StopXMotion();
    }

    public bool IsPlayer()
    {
        return player;
    }

    public Transform GetThrowHand()
    {
        return cGore.GetThrowHand();
    }

    public Transform GetBodyPartTr(int bp)
    {
        return cGore.GetBodyPartTr(bp);
    }

    public Transform GetLastHitBodyPartTr()
    {
        return cGore.GetBodyPartTr(lastBodyPartHit);
    }

    /// <summary>
    /// A first spawn is a respawn with score 0.
    /// </summary>
    public void ArcadeEnemySpawn()
    {
        ArcadeEnemyRespawn(0);
    }

    public void ArcadeEnemyRespawn(int _score)
    {
        // Resets the second side's throwable count, places the fighter at x -18 and unfreezes it.
        // cStats is reset with the score before the Equip calls, because those read the item
        // indices from cStats.
        GameMaster.instance.p2Throwables = 0;
        Spawn(new Vector2(-18f, 0f));
        Freeze(false);
        cMotor.ArcadeEnemyRespawn();
        cStats.ArcadeEnemyRespawn(_score);
        EquipArmor(cStats.armor);
        EquipHelmet(cStats.helmet);
        EquipGloves(cStats.gloves);
        EquipWeapon(cStats.weapon);
        EquipShield(cStats.shield);
        EquipPants(cStats.pants);
        EquipShoes(cStats.shoes);
        cSprites.ArcadeEnemyRespawn();
        cGore.ArcadeEnemyRespawn();
    }

    public bool IsGrounded()
    {
        return cMotor.IsGrounded();
    }

    public bool IsPrepping()
    {
        return cMotor.IsPrepping();
    }

    public bool IsAttacking()
    {
        return cMotor.IsAttacking();
    }

    public bool IsBlocking()
    {
        return cMotor.IsBlocking();
    }

    public bool IsCoolingDown()
    {
        return cMotor.IsCoolingDown();
    }

    public void Jump(Vector2 _dir)
    {
        cMotor.Jump(_dir);
    }

    public void PrepareAction(Vector2 _dir)
    {
        cMotor.PrepareAction(_dir);
    }

    public void PrepareThrow(bool _autoThrow)
    {
        cMotor.PrepareThrow(_autoThrow);
    }

    public void ReleaseThrow()
    {
        cMotor.ReleaseThrow();
    }

    public void Attack()
    {
        cMotor.Attack();
    }

    public void SetPrefVelocity(Vector2 _vel)
    {
        cMotor.SetPrefVelocity(_vel);
    }

    public void SetHasShield(bool _hasShield)
    {
        cMotor.hasShield = _hasShield;
    }

    public bool GetHasShield()
    {
        return cMotor.hasShield;
    }

    public int GetHealth()
    {
        return cStats.health;
    }

    public bool HighStance()
    {
        return cMotor.hStance;
    }

    public int GetAttType()
    {
        return cMotor.GetAttType();
    }

    public Vector2 GetRbVelocity()
    {
        return cMotor.rb.velocity;
    }

    public void FX(int _fx)
    {
        cMotor.FX(_fx);
    }

    public void UpdateJavs(int _javs)
    {
        // Example: going from 0 to 2 sets the count and shows the button, going to 0 hides it, and
        // going from 2 to 3 only stores the new count.
        if (javs <= 0 && _javs > 0)
        {
            javs = _javs;
            ToggleThrowBtn(true);
        }
        else if (_javs <= 0)
        {
            javs = _javs;
            ToggleThrowBtn(false);
        }
        else
        {
            javs = _javs;
        }
    }

    public Transform GetDeathFollowTr()
    {
        // The chest ragdoll part is returned, so anything tracking the death follows the body, not
        // the live rig.
        return cGore.GetRagdollPartTr((int)BP.Chest);
    }    

    /// <summary>
    /// Each Equip method indexes an ItemManager array by _item and stores the index back in cStats.
    /// Sprite slots are 8 armor, 9 helmet, 10 and 11 gloves, 13 weapon, 14 pants and 15 shoes.
    /// </summary>
    public void EquipArmor(int _item)
    {
        cStats.armor = _item;
        cStats.torsoArmor = ItemManager.instance.armor[_item].armor;
        Sprite _s = ItemManager.instance.armor[_item].sprite;
        SetCharacterSprite(8, _s);
    }

    public void EquipHelmet(int _item)
    {
        cStats.helmet = _item;
        cStats.headArmor = ItemManager.instance.helmet[_item].armor;
        Sprite _s = ItemManager.instance.helmet[_item].sprite;
        SetCharacterSprite(9, _s);
    }

    public void EquipGloves(int _item)
    {
        cStats.gloves = _item;
        cStats.handArmor = ItemManager.instance.gloves[_item].armor;
        Sprite _s = ItemManager.instance.gloves[_item].sprite;
        SetCharacterSprite(10, _s);
        SetCharacterSprite(11, _s);
    }

    public void EquipShield(int _item)
    {
        cStats.shield = _item;
        cStats.shieldMat = ItemManager.instance.shield[_item].mat;
        cStats.shieldHealth = ItemManager.instance.shield[_item].health;
        cStats.shieldRadius = ItemManager.instance.shield[_item].radius;
        Sprite _s = ItemManager.instance.shield[_item].sprite;
        SetCharacterSprite((int)CM_SPRITE_INDEX.SHIELD, _s);
        
        // Item 0 means no shield, so the motor's shield flag is cleared.
        if (_item > 0)
        {
            SetHasShield(true);
        } else {
            SetHasShield(false);
        }
    }

    public void EquipWeapon(int _item)
    {
        cStats.weapon = _item;
        cStats.weaponType = ItemManager.instance.weapon[_item].type;
        cStats.weaponMat = ItemManager.instance.weapon[_item].mat;
        cStats.melee = ItemManager.instance.weapon[_item].melee;
        cStats.range = ItemManager.instance.weapon[_item].range;

        // The new range is pushed to the motor as well, so attack reach follows the equipped
        // weapon.
        cMotor.SetWeaponRange(cStats.range);

        Sprite _s = ItemManager.instance.weapon[_item].sprite;
        SetCharacterSprite(13, _s);
    }

    public void EquipPants(int _item)
    {
        cStats.pants = _item;
        cStats.legArmor = ItemManager.instance.pants[_item].armor;
        Sprite _s = ItemManager.instance.pants[_item].sprite;
        SetCharacterSprite(14, _s);
    }
    
    public void EquipShoes(int _item) 
    {
        cStats.shoes = _item;
        cStats.feetArmor = ItemManager.instance.shoes[_item].armor;
        Sprite _s = ItemManager.instance.shoes[_item].sprite;
        SetCharacterSprite(15, _s);
    }

    /// <summary>
    /// _sr is a slot index in cSprites, matching the numbers used by the Equip methods.
    /// </summary>
    public void SetCharacterSprite(int _sr, Sprite _s)
    {
        cSprites.SetCharacterSprite(_sr, _s);
    }
}
