/*
 * Holds one fighter's identity, attributes, body-part sprite indexes and equipment indexes, and
 * turns that equipment into combat numbers by looking items up in the ItemManager tables.
 * RandomizeAll, ArcadePlayerLoadout, ArcadeEnemyRespawn or PasteCharacterStats fill a loadout.
 * None of them refresh the derived stats, so UpdateMeleeAndArmorStats must run afterward, before
 * TryDamage or the rating methods read torsoArmor, melee and the rest. TryDamage is the hit entry
 * point: it builds a multiplier from velocities, attack type and body part, sends armored parts to
 * CalculateDamage and shield hits to DamageShield, then lowers health and returns a severity code.
 */
using UnityEngine;

public class CharacterStats : MonoBehaviour {
    /// <summary>
    /// Sibling component found in Awake; it receives the lastDmgTaken and lastDmgAbsorbed records,
    /// reports the attack type used in the crit roll, and is told when the shield breaks.
    /// </summary>
    private CharacterMaster cMaster;
    /// <summary>
    /// Sibling motor; its rigidbody x velocity and dir feed the hit multiplier, and IsBlocking
    /// softens shield damage and picks the shield sound.
    /// </summary>
    private CharacterMotor cMotor;
    private CharacterSprites cSprites;

    // Character 
    public int race; // race of the character
    public string name;

    // Attributes
    public int strength; // dictates melee damage output and raw weight of character
    public int endurance; // dictates defense and overall health

    // Physical attributes, rely on race to determine their value
    public int stamina; // dictates how long a character can move or preform actions (currently unused)
    /// <summary>
    /// These body-part indexes are filled by ItemManager.GetRandomBodyPart with slot numbers 0 to
    /// 5, in the order torso, head, upperArm, lowerArm, legs, feet.
    /// </summary>
    public int torso;
    public int head;
    public int upperArm;
    public int lowerArm;
    public int legs;
    public int feet;

    // Equipment (using raw values as item indexes)
    public int armor; // index of armor.sprites from Itemmanager
    public int helmet; // index of helmet.sprites from Itemmanager
    public int gloves;  // index of gloves.sprites from Itemmanager
    public int shield;  // index of shield.sprites from Itemmanager
    public int shieldMat; // material of the shield: 0 = wood, 1 = metal
    public int weapon; // index of weapon.sprites from Itemmanager
    public int weaponType; // type of weapon: 0 = blunt, 1 = slash, 2 = pierce
    public int weaponMat; // material of the weapon: 0 = wood, 1 = metal
    public int pants; // index of pants.sprites from Itemmanager
    public int shoes; // index of shoes.sprites from Itemmanager

    // Derived stats, calculated from Attributes + Equipment
    public int health;
    public int melee; // derived from weapon type
    public float range; // derived from weapon type
    /// <summary>
    /// Current shield durability, loaded from the shield item by UpdateMeleeAndArmorStats and worn
    /// down by DamageShield; GetDefenseRating reads the current value, so a battered shield lowers
    /// the rating.
    /// </summary>
    public int shieldHealth;
    public float shieldRadius;
    public int headArmor; // derived from helmet because armor is removed from head
    public int torsoArmor; // derived from armor
    public int handArmor; // derived from gloves
    public int legArmor; // derived from pants
    public int feetArmor; // derived from shoes

    /// <summary>
    /// Caches sibling components once; TryDamage, CalculateDamage and DamageShield rely on cMaster
    /// and cMotor, so they must not be called before Awake has run.
    /// </summary>
    private void Awake() {
        cMaster = GetComponent<CharacterMaster>();
        cMotor = GetComponent<CharacterMotor>();
        cSprites = GetComponent<CharacterSprites>();
    }

    /// <summary>
    /// Copies identity, attributes, body parts and equipment indexes from another character, but
    /// not health or any derived stat, so the receiver keeps its old melee, armor and shield values
    /// until UpdateMeleeAndArmorStats is called.
    /// </summary>
    public void PasteCharacterStats(CharacterStats pastedStats) {
        this.race = pastedStats.race; 
        this.name = pastedStats.name;

        this.strength = pastedStats.strength; 
        this.endurance = pastedStats.endurance;

        this.stamina = pastedStats.stamina; 
        this.torso = pastedStats.torso;
        this.head = pastedStats.head;
        this.upperArm = pastedStats.upperArm;
        this.lowerArm = pastedStats.lowerArm;
        this.legs = pastedStats.legs;
        this.feet = pastedStats.feet;

        this.armor = pastedStats.armor; 
        this.helmet = pastedStats.helmet;
        this.gloves = pastedStats.gloves;
        this.shield = pastedStats.shield;
        this.shieldMat = pastedStats.shieldMat;
        this.weapon = pastedStats.weapon;
        this.weaponType = pastedStats.weaponType;
        this.weaponMat = pastedStats.weaponMat;
        this.pants = pastedStats.pants;
        this.shoes = pastedStats.shoes;
    }    

    // =========================
    // - Derived stat functions
    // =========================

    public void UpdateMeleeAndArmorStats() {
        // Sets Damage Absorption from all pieces of armor
        this.melee = ItemManager.instance.weapon[weapon].melee;
        // Each equipment index is used directly as an index into the matching ItemManager table,
        // so an index past that table's end throws here; melee and range come from the weapon
        // entry.
        this.range = ItemManager.instance.weapon[weapon].range;

        // shieldHealth is reset to the full item value, which also restores a shield that
        // DamageShield wore down to 0.
        this.shieldHealth = ItemManager.instance.shield[shield].health;
        this.shieldRadius = ItemManager.instance.shield[shield].radius;

        this.headArmor = ItemManager.instance.helmet[helmet].armor;
        this.torsoArmor = ItemManager.instance.armor[armor].armor;
        this.handArmor = ItemManager.instance.gloves[gloves].armor;
        this.legArmor = ItemManager.instance.pants[pants].armor;
        this.feetArmor = ItemManager.instance.shoes[shoes].armor;
    }
    
    // +++++++++++++++++++++++++++++++++
    // + Attack & Damage Functions
    // +++++++++++++++++++++++++++++++++
    public int TryDamage(int _attType, float _attVel, int _bodyPartHit, int _damage, int _oppStrength) {
        // Penalties and bonuses to defense
        float multi = 1;

        // (velocity)
        multi += _attVel + cMotor.rb.velocity.x * -cMotor.dir * 0.1f;

        // (attack type)
        if (_attType == 2 || _attType == 3 || _attType == 6) {
            // Attack types 2, 3 and 6 lower the multiplier by 0.2, type 7 raises it by 1 and type
            // 5 lowers it by 1. Before this, multi started at 1 plus _attVel plus this character's
            // x velocity times -dir times 0.1; for example _attVel 0.5, velocity.x 2 and dir 1
            // give 1 + 0.5 - 0.2 = 1.3.
            multi -= 0.2f;
        }
        else if (_attType == 7) {
            multi += 1f;
        }
        else if (_attType == 5) {
            multi -= 1f;
        }

        // Possible directions to be hit in
        if (_bodyPartHit == 2) {
            // Part 2 is resolved at random: Random.Range(0, 3) yields 0, 1 or 2, so two times in
            // three it becomes a torso hit (0) and one time in three it becomes part 3; part 4
            // below does the same with part 5.
            int rando = Random.Range(0, 3);
            if (rando < 2)
                _bodyPartHit = 0;
            else
                _bodyPartHit = 3;
        }
        else if (_bodyPartHit == 4) {
            int rando = Random.Range(0, 3);
            if (rando < 2)
                _bodyPartHit = 0;
            else
                _bodyPartHit = 5;
        }

        // (maybe unnecessary code) prevents damage from being 0
        if (_damage == 0) {
            // A zero damage input becomes -99; on an armored part this subtracts about 9.9 from
            // the multiplier in CalculateDamage, so the result drops to its floor of 5.
            _damage = -99;
        }

        // We need to check what body part has been hit
        // (-2) Shield
        if (_bodyPartHit == (int)BP.Shield) {
            // Shield hits add 0.2 per point of attacker strength over this character's endurance
            // (negative when below), and attack type 5 adds 3 raw damage before the scaled amount
            // goes to the shield. _damage is then zeroed, so health is untouched and TryDamage
            // returns -1.
            multi += (_oppStrength - this.endurance) * 0.2f;
            if (_attType == 5) _damage += 3;
            DamageShield(Mathf.RoundToInt(_damage * multi));
            _damage = 0;
        }
        // (-1) Hit Environment, backed away from attack
        else if (_bodyPartHit == -1) {
            // An environment hit also zeroes damage, so the method returns -1.
            _damage = 0;
        }

        // (0)  Torso
        else if (_bodyPartHit == 0) {
            // Each body part shifts the multiplier before CalculateDamage and uses its own armor
            // value: head +0.2, torso +0.1, arms -0.2, legs -0.1, feet -0.3. Any part number not
            // handled here keeps _damage exactly as it was passed in.
            multi += 0.1f;
            _damage = CalculateDamage(multi, _damage, this.torsoArmor, _oppStrength, this.endurance);
        }
        // (1)  Head
        else if (_bodyPartHit == 1) {
            multi += 0.2f;
            _damage = CalculateDamage(multi, _damage, this.headArmor, _oppStrength, this.endurance);
        }
        // (3,5) Arms
        else if (_bodyPartHit == 3 || _bodyPartHit == 5) {
            multi -= 0.2f;
            _damage = CalculateDamage(multi, _damage, this.handArmor, _oppStrength, this.endurance);
        }
        // (6) Legs
        else if (_bodyPartHit == 6) {
            multi -= 0.1f;
            _damage = CalculateDamage(multi, _damage, this.legArmor, _oppStrength, this.endurance);
        }
        // (7) Feet
        else if (_bodyPartHit == 7) {
            multi -= 0.3f;
            _damage = CalculateDamage(multi, _damage, this.feetArmor, _oppStrength, this.endurance);
        }

        // Additional code to calculate if the hit is considered massive (result will be saved to return value)
        if (_damage > 0) {
            // The first crit roll succeeds when Random.Range(0, 30) is below the strength gap plus
            // one, clamped to 1..10: attacker strength 8 against endurance 8 gives 1 in 30, and 14
            // against 9 gives 6 in 30. Failing that, a 3 in 4 roll applies when this character's
            // own CharacterMaster reports attack type 7. Either crit adds 8 to 11 damage.
            bool crit = false;

            if (Random.Range(0, 30) < Mathf.Clamp(_oppStrength + 1 - endurance, 1, 10)) {
                crit = true;
                _damage += Random.Range(8, 12);
            }
            else if (cMaster.GetAttType() == 7 && Random.Range(0, 4) < 3) {
                crit = true;
                _damage += Random.Range(8, 12);
            }

            // Final damage is clamped to 5..99 after the crit bonus, then taken from health.
            _damage = Mathf.Clamp(_damage, 5, 99);
            this.health -= _damage;

            //Last damage taken is recorded for use in the ArcadeLogMaster
            cMaster.lastDmgTaken = _damage;

            //Normal, Massive, Killing Blow, (Survived), Normal Killing blow, Massive Killing blow
            if (this.health > 0) {
                // Survived: 0 for under 10 damage (tested before crit, so it takes precedence), 1
                // for a normal hit, 2 for a crit. A killing blow floors health at 0 and returns 3,
                // or 4 for a crit.
                if (_damage < 10)
                    return 0;
                else if (!crit)
                    return 1;
                else
                    return 2;
            }
            else {
                this.health = 0;
                if (!crit)
                    return 3;
                else
                    return 4;
            }
        }

        // Reached when damage is 0 or negative, which covers shield and environment hits.
        return -1;
    }

    /// <summary>
    /// Damage is a random -6..6 plus 10 times a multiplier that gains 0.2 per point of strength
    /// over endurance and 0.1 per point of incoming damage over armor. Example: multiplier 1.1,
    /// strength 8 against endurance 8, damage 12 against armor 4 give 1.1 + 0 + 0.8 = 1.9, so 19
    /// plus -6..6 = 13..25, kept within 5..99 and rounded. The armor value is recorded as
    /// lastDmgAbsorbed.
    /// </summary>
    private int CalculateDamage(float _multiplier, int _dmg, int _arm, int _str, int _end) {
        // Damage calculating function
        int baseDamage = 10;


        float damage = 0;
        _multiplier += (_str - _end) * 0.2f;
        _multiplier += (_dmg - _arm) * 0.1f;

        cMaster.lastDmgAbsorbed = _arm;


        //Add random before clamp
        int rando = Random.Range(-6, 7);
        // The random offset is added before the multiplied base, and both come before the clamp,
        // so a low roll cannot push the result under 5.
        damage += rando;


        damage += baseDamage * _multiplier;
        damage = Mathf.Clamp(damage, 5, 99);
        return Mathf.RoundToInt(damage);
    }

    /// <summary>
    /// Blocking cuts shield damage to 75% before the clamp to 1..100, so every shield hit, even one
    /// with zero or negative incoming damage, costs at least 1 durability.
    /// </summary>
    private void DamageShield(int _dmg) {
        if (cMotor.IsBlocking()) {
            _dmg = Mathf.RoundToInt(_dmg * 0.75f);
        }

        shieldHealth -= Mathf.Clamp(_dmg, 1, 100);

        // At 0 or below, durability is floored at 0 and CharacterMaster.DestroyShield is called;
        // the break sound depends only on shieldMat, while a shield that survives picks one of
        // four sounds by material and by whether the character is blocking.
        if (shieldHealth <= 0) {
            shieldHealth = 0;
            cMaster.DestroyShield();

            if (this.shieldMat == 0) {
                SoundManager.instance.HitMaterial(2);
            }
            else {
                SoundManager.instance.HitMaterial(8);
            }
        }
        else {
            if (shieldMat == 0) {
                if (cMotor.IsBlocking()) {
                    SoundManager.instance.HitMaterial(0);
                }
                else {
                    SoundManager.instance.HitMaterial(3);
                }
            }
            else {
                if (cMotor.IsBlocking()) {
                    SoundManager.instance.HitMaterial(6);
                }
                else {
                    SoundManager.instance.HitMaterial(7);
                }
            }
        }
    }

    // ===========================
    // Character creation & editing
    // ===========================

    public void RandomizeAll() {
        // Race is drawn from 0 up to but excluding ItemManager.races; strength, endurance, body
        // parts and name all follow from it, so race must be set first.
        this.race = Random.Range(0, ItemManager.instance.races);
        this.strength = ItemManager.instance.GetStrength(race);
        this.endurance = ItemManager.instance.GetEndurance(race);

        this.torso = ItemManager.instance.GetRandomBodyPart(race, 0);
        this.head = ItemManager.instance.GetRandomBodyPart(race, 1);
        this.upperArm = ItemManager.instance.GetRandomBodyPart(race, 2);
        this.lowerArm = ItemManager.instance.GetRandomBodyPart(race, 3);
        this.legs = ItemManager.instance.GetRandomBodyPart(race, 4);
        this.feet = ItemManager.instance.GetRandomBodyPart(race, 5);

        this.name = ItemManager.instance.GetRandomName(race);

        // Each equipment roll draws below the count GameMaster.qfItemUnlocked holds for that slot,
        // since the int form of Random.Range excludes its maximum. The helmet has an even chance
        // of taking the same roll shifted up by 12.
        if (Random.Range(0,2) == 0)
            this.helmet = Random.Range(0, GameMaster.instance.qfItemUnlocked[(int)ItemManager.Equipment.HELMET]);
        else
            this.helmet = Random.Range(0, GameMaster.instance.qfItemUnlocked[(int)ItemManager.Equipment.HELMET]) + 12;

        this.armor = Random.Range(0, GameMaster.instance.qfItemUnlocked[(int)ItemManager.Equipment.ARMOR]);
        // Weapon rolls start at 1, so index 0 is never chosen here. None of these rolls touches
        // derived stats or health.
        this.weapon = Random.Range(1, GameMaster.instance.qfItemUnlocked[(int)ItemManager.Equipment.WEAPON]);
        this.shield = Random.Range(0, GameMaster.instance.qfItemUnlocked[(int)ItemManager.Equipment.SHIELD]);
        this.gloves = Random.Range(0, GameMaster.instance.qfItemUnlocked[(int)ItemManager.Equipment.GLOVES]);
        this.pants = Random.Range(0, GameMaster.instance.qfItemUnlocked[(int)ItemManager.Equipment.PANTS]);
        this.shoes = Random.Range(0, GameMaster.instance.qfItemUnlocked[(int)ItemManager.Equipment.SHOES]);
    }

    /// <summary>
    /// Rerolls only the six body-part sprites for the current race, leaving attributes and
    /// equipment alone.
    /// </summary>
    public void RandomBody() {
        this.torso = ItemManager.instance.GetRandomBodyPart(race, 0);
        this.head = ItemManager.instance.GetRandomBodyPart(race, 1);
        this.upperArm = ItemManager.instance.GetRandomBodyPart(race, 2);
        this.lowerArm = ItemManager.instance.GetRandomBodyPart(race, 3);
        this.legs = ItemManager.instance.GetRandomBodyPart(race, 4);
        this.feet = ItemManager.instance.GetRandomBodyPart(race, 5);
    }

    // +++++++++++++++++++++++++++++
    // + Arcade Mode functions
    // +++++++++++++++++++++++++++++

    public void ArcadePlayerLoadout(int _race) {
        // Sets race, then rerolls name and body for it before giving fixed attributes and
        // equipment for races 0, 1 and 2. Any other race value gets a new body and name but keeps
        // its previous attributes and equipment. Race 1 takes its helmet from
        // GetRandomBarbarianHair instead of a fixed index.
        this.race = _race;

        this.name = ItemManager.instance.GetRandomName(race);
        this.torso = ItemManager.instance.GetRandomBodyPart(race, 0);
        this.head = ItemManager.instance.GetRandomBodyPart(race, 1);
        this.upperArm = ItemManager.instance.GetRandomBodyPart(race, 2);
        this.lowerArm = ItemManager.instance.GetRandomBodyPart(race, 3);
        this.legs = ItemManager.instance.GetRandomBodyPart(race, 4);
        this.feet = ItemManager.instance.GetRandomBodyPart(race, 5);

        if (_race == 0) {
            this.strength = 8;
            this.endurance = 8;

            this.armor = 15;
            this.helmet = 19;
            this.gloves = 2;
            this.shield = 8;

            this.weapon = 8;

            this.pants = 6;
            this.shoes = 3;
        }
        else if (_race == 1) {
            this.strength = 9;
            this.endurance = 7;

            this.armor = 12;
            this.helmet = ItemManager.instance.GetRandomBarbarianHair();
            this.gloves = 7;
            this.shield = 4;

            this.weapon = 12;

            this.pants = 8;
            this.shoes = 9;
        }
        else if (_race == 2) {
            this.strength = 7;
            this.endurance = 9;

            this.armor = 11;
            this.helmet = 17;
            this.gloves = 5;
            this.shield = 6;

            this.weapon = 10;

            this.pants = 8;
            this.shoes = 4;
        }
    }

    /// <summary>
    /// Builds the next arcade opponent from _score. The tiers are below 2, 2-4, 5-7, 8-9, 10-12,
    /// exactly 13, 14-16, exactly 17, exactly 18, and anything above 18 falls to the last branch.
    /// Health resets to 100, but derived stats still need UpdateMeleeAndArmorStats.
    /// </summary>
    public void ArcadeEnemyRespawn(int _score) {
        int rando = 0;

        // Randomize race
        if (_score != 17) {
            this.race = 1;
            this.head = ItemManager.instance.GetRandomBodyPart(race, 1);
        }
        else {
            this.race = 0;
            this.head = 3;
        }

        this.health = 100;

        // Randomize body
        this.torso = ItemManager.instance.GetRandomBodyPart(race, 0);
        this.upperArm = ItemManager.instance.GetRandomBodyPart(race, 2);
        this.lowerArm = ItemManager.instance.GetRandomBodyPart(race, 3);
        this.legs = ItemManager.instance.GetRandomBodyPart(race, 4);
        this.feet = ItemManager.instance.GetRandomBodyPart(race, 5);

        if (_score < 2) { 
            // Peasant -- for first two opponents
            this.name = "Peasant";

            this.strength = 4;
            this.endurance = 6;

            // Random.Range(0, 2) yields 0 or 1, so each two-way choice in these tiers is an even
            // split; Range(0, 3) and Range(0, 4) split three and four ways in the same way.
            rando = Random.Range(0, 2);
            if (rando == 0)
                this.armor = 0;
            else
                this.armor = 1;
            rando = Random.Range(0, 2);
            if (rando == 0)
                this.helmet = ItemManager.instance.GetRandomBarbarianHair();
            else
                this.helmet = 12;
            this.gloves = 0;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.weapon = 1;
            else
                this.weapon = 2;
            this.shield = 0;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.pants = 1;
            else
                this.pants = 2;

            this.shoes = 1;
        }
        else if (_score < 5) {
            // Tribesman
            this.name = "Tribesman";

            this.strength = 6;
            this.endurance = 7;

            rando = Random.Range(0, 4);
            if (rando == 0)
                this.armor = 1;
            else if (rando == 1)
                this.armor = 2;
            else if (rando == 2)
                this.armor = 3;
            else
                this.armor = 4;

            this.helmet = ItemManager.instance.GetRandomBarbarianHair();

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.gloves = 1;
            else
                this.gloves = 2;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.weapon = 2;
            else
                this.weapon = 4;

            // Within this tier, scores 3 and 4 get shield 1 and score 2 gets none.
            if (_score > 2)
                this.shield = 1;
            else
                this.shield = 0;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.pants = 3;
            else
                this.pants = 4;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.shoes = 1;
            else
                this.shoes = 2;
        }
        else if (_score < 8) {
            // Warrior
            this.name = "Warrior";

            this.strength = 8;
            this.endurance = 8;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.armor = 5;
            else
                this.armor = 6;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.helmet = ItemManager.instance.GetRandomBarbarianHair();
            else
                this.helmet = 13;

            this.gloves = 2;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.weapon = 4;
            else
                this.weapon = 5;

            // Scores 6 and 7 get shield 3; score 5 gets shield 1.
            if (_score > 5)
                this.shield = 3;
            else
                this.shield = 1;

            rando = Random.Range(0, 3);
            if (rando == 0)
                this.pants = 3;
            else if (rando == 1)
                this.pants = 4;
            else
                this.pants = 5;

            rando = Random.Range(0, 3);
            if (rando == 0)
                this.shoes = 2;
            else if (rando == 1)
                this.shoes = 3;
            else
                this.shoes = 4;
        }
        else if (_score < 10) {
            // Fanatic
            this.name = "Fanatic";

            this.strength = 12;
            this.endurance = 6;

            this.armor = 0;
            this.helmet = 0;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.gloves = 0;
            else
                this.gloves = 4;

            rando = Random.Range(0, 3);
            if (rando == 0)
                this.weapon = 6;
            else if (rando == 1)
                this.weapon = 7;
            else
                this.weapon = 9;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.shield = 3;
            else
                this.shield = 5;

            this.pants = 0;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.shoes = 5;
            else
                this.shoes = 6;
        }
        else if (_score < 13) {
            // Elite Warrior
            this.name = "Elite Warrior";

            this.strength = 10;
            this.endurance = 9;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.armor = 6;
            else
                this.armor = 8;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.helmet = 15;
            else
                this.helmet = 16;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.gloves = 3;
            else
                this.gloves = 4;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.weapon = 9;
            else
                this.weapon = 11;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.shield = 3;
            else
                this.shield = 7;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.pants = 5;
            else
                this.pants = 8;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.shoes = 4;
            else
                this.shoes = 6;
        }
        else if (_score == 13) {
            // Battle Druid
            this.name = "Battle Druid";

            this.strength = 18;
            this.endurance = 9;

            this.armor = 5;
            this.helmet = 14;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.gloves = 0;
            else
                this.gloves = 4;

            this.weapon = 2;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.shield = 3;
            else
                this.shield = 5;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.pants = 5;
            else
                this.pants = 8;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.shoes = 2;
            else
                this.shoes = 4;
        }
        else if (_score < 17) {
            // Noble
            this.name = "Nobleman";

            this.strength = 14;
            this.endurance = 9;

            this.armor = 12;
            this.helmet = 18;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.gloves = 5;
            else
                this.gloves = 7;

            rando = Random.Range(0, 3);
            if (rando == 0)
                this.weapon = 11;
            else if (rando == 1)
                this.weapon = 12;
            else
                this.weapon = 9;

            this.shield = 7;

            rando = Random.Range(0, 2);
            if (rando == 0)
                this.pants = 5;
            else
                this.pants = 8;

            rando = Random.Range(0, 3);
            if (rando == 0)
                this.shoes = 6;
            else if (rando == 1)
                this.shoes = 7;
            else
                this.shoes = 9;
        }
        else if (_score == 17) {
            // Conspirator
            this.name = "Conspirator";

            this.strength = 20;
            this.endurance = 9;

            this.armor = 13;
            this.helmet = 7;

            this.gloves = 6;

            this.weapon = 13;

            this.shield = 8;

            this.pants = 9;

            this.shoes = 9;
        }
        else if (_score == 18) {
            // Bodyguard
            this.name = "Warlord's Bodyguard";

            this.strength = 25;
            this.endurance = 9;

            // Fixed indexes overwrite the head, torso and upperArm rolled above; lowerArm, legs
            // and feet stay random.
            this.head = 3;
            this.torso = 2;
            this.upperArm = 1;

            this.armor = 0;
            this.helmet = 20;

            this.gloves = 7;

            this.shield = 7;

            this.weapon = 12;

            this.pants = 9;

            this.shoes = 8;
        }
        else {
            // Warlord
            this.name = "Rebel Warlord";

            this.strength = 30;
            this.endurance = 9;

            // Fixed head and upperArm overwrite the random roll; torso, lowerArm, legs and feet
            // stay random.
            this.head = 2;
            this.upperArm = 2;

            this.armor = 14;
            this.helmet = 11;

            this.gloves = 7;

            this.shield = 7;

            this.weapon = 12;

            this.pants = 9;

            this.shoes = 8;
        }
    }

    /// <summary>
    /// Adds melee to range times 10 (rounded), then scales by half the strength and rounds: melee
    /// 5, range 1.2 and strength 8 give (5 + 12) × 4 = 68. It reads derived stats, so
    /// UpdateMeleeAndArmorStats must have run first.
    /// </summary>
    public int GetAttackRating() {
        int rating = this.melee + Mathf.RoundToInt(this.range * 10);
        rating = Mathf.RoundToInt(rating * (this.strength * 0.5f));

        return rating;
    }

    /// <summary>
    /// Divides the five summed armor values by 3 and rounds, adds shieldHealth × shieldRadius
    /// rounded, then scales by half the endurance. Armor 2+1+1+2+1 = 7 gives 2, shield 20 × 0.5
    /// gives 10, and endurance 8 gives 12 × 4 = 48.
    /// </summary>
    public int GetDefenseRating() {
        int rating = Mathf.RoundToInt((this.torsoArmor + this.headArmor + this.handArmor + this.legArmor + this.feetArmor) / 3f) 
                + Mathf.RoundToInt(this.shieldHealth * this.shieldRadius);
        rating = Mathf.RoundToInt(rating * (this.endurance * 0.5f));

        return rating;
    }
}
