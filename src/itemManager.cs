/*
 * Holds the character and equipment catalogue as a singleton that survives scene loads, and
 * answers lookups by integer code. Races are coded 0 Roman, 1 Gaul and 2 Nubian, and body parts 0
 * torso to 5 feet. Callers get a random index from one method, then pass it back to fetch a
 * sprite, name or stat. Random heads are bounded by GameMaster.qfItemUnlocked[0], which keeps its
 * value until GameMaster.UnlockQFItems recounts it. Unknown race or body-part codes return 0, null
 * or a placeholder string, while unknown equipment codes are treated as shoes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ItemManager : MonoBehaviour
{
    public static ItemManager instance = null;  //Static instance of ItemManager which allows it to be accessed by any other script.

    /// <summary>Equipment categories as GameMaster.qfItemUnlocked counts them.</summary>
    public enum Equipment { HELMET = 1, ARMOR, WEAPON, SHIELD, GLOVES, PANTS, SHOES }

    public int races = 1;

    /// <summary>
    /// One catalogue per race, chosen by race code 0, 1 or 2 in every lookup below. Each holds
    /// parallel sprite arrays per body part, a name list and base stats.
    /// </summary>
    public Roman roman;
    public Gaul gaul;
    public Nubian nubian;
    /// <summary>
    /// GetRandomEquipment and GetEquipmentSprite address these by slot codes 0 armor, 1 helmet, 2
    /// gloves, 3 shield, 4 weapon, 5 pants, and anything else shoes. That numbering differs from
    /// the Equipment enum, where 3 is WEAPON and 4 is SHIELD.
    /// </summary>
    public Armor[] armor;
    /// <summary>
    /// GameMaster counts a fixed 12 helmet unlocks and folds helmet indices above 11 back by 12, so
    /// index 14 shares the unlock of index 2.
    /// </summary>
    public Helmet[] helmet;
    public Gloves[] gloves;
    public Weapon[] weapon;
    public Shield[] shield;
    public Pants[] pants;
    public Shoes[] shoes;

    public Sprite[] goreTorso;
    public Sprite[] goreHead;
    public Sprite[] goreHand;
    public Sprite[] goreLegs;
    public Sprite[] goreFeet;
    public Sprite[] goreWeapon;

    //STRUCT DATATYPES//
    [System.Serializable]
    public struct Armor
    {
        public string name;
        public int price;
        public int armor;
        public Sprite sprite;
    }
    [System.Serializable]
    public struct Gaul
    {
        public Sprite[] torso;
        public Sprite[] head;
        public Sprite[] upperArm;
        public Sprite[] lowerArm;
        public Sprite[] legs;
        public Sprite[] feet;
        /// <summary>
        /// GetCharacterName indexes this with a head index, so it needs an entry for every head
        /// index a caller passes, or the lookup throws.
        /// </summary>
        public string[] name;

        /// <summary>
        /// Base stats returned by GetStrength, GetEndurance and GetStamina for this race.
        /// </summary>
        public int strength;
        public int endurance;
        public int stamina;
    }
    [System.Serializable]
    public struct Gloves
    {
        public string name;
        public int price;
        public int armor;
        public Sprite sprite;
    }
    [System.Serializable]
    public struct Helmet
    {
        public string name;
        public int price;
        public int armor;
        public Sprite sprite;
    }
    [System.Serializable]
    public struct Nubian
    {
        public Sprite[] torso;
        public Sprite[] head;
        public Sprite[] upperArm;
        public Sprite[] lowerArm;
        public Sprite[] legs;
        public Sprite[] feet;
        public string[] name;

        public int strength;
        public int endurance;
        public int stamina;
    }
    [System.Serializable]
    public struct Pants
    {
        public string name;
        public int price;
        public int armor;
        public Sprite sprite;
    }
    [System.Serializable]
    public struct Roman
    {
        public Sprite[] torso;
        /// <summary>
        /// GameMaster.UnlockQFItems loops over this array's length to count unlocked heads, and
        /// that one count bounds random head picks for all three races.
        /// </summary>
        public Sprite[] head;
        public Sprite[] upperArm;
        public Sprite[] lowerArm;
        public Sprite[] legs;
        public Sprite[] feet;
        public string[] name;

        public int strength;
        public int endurance;
        public int stamina;
    }

    [System.Serializable]
    public struct Shield
    {
        public string name;
        public int price;
        public float radius;
        public int health;
        public int mat;
        public Sprite sprite;
        /// <summary>
        /// GetEquipmentSprite only ever returns sprite, never this one.
        /// </summary>
        public Sprite broken;
    }

    [System.Serializable]
    public struct Shoes
    {
        public string name;
        public int price;
        public int armor;
        public Sprite sprite;
    }

    [System.Serializable]
    public struct Weapon
    {
        public string name;
        public int type;
        public int mat;
        public int price;
        public int melee;
        public float range;
        public Sprite sprite;
    }

    /// <summary>
    /// The first ItemManager to wake becomes instance and persists across scene loads. Any later
    /// copy destroys its own GameObject, so every script keeps using the first catalogue.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);    
        }

        DontDestroyOnLoad(this);
    }

    void Start()
    {
        
    }

//_____________ GLOBAL FUNCTIONS AVAILABLE TO ANY SCRIPT _______________ 
    public int GetRandomBodyPart(int _race, int _bodyPart)
    {
        // Returns a random index into one of the race's body-part arrays, with codes 0 torso, 1
        // head, 2 upper arm, 3 lower arm, 4 legs, 5 feet. Integer Random.Range excludes the upper
        // bound, so a five-sprite torso array gives 0 to 4. An unknown race or part returns 0.
        if (_race == 0)
        {
            if (_bodyPart == 0)
            {
                return Random.Range(0, roman.torso.Length);
            }
            else if (_bodyPart == 1)
            {
                // Heads draw from 0 up to GameMaster's unlocked-head count instead of head.Length,
                // so a count of 6 yields 0 to 5. A count of 0 makes Random.Range(0, 0) return 0.
                return Random.Range(0, GameMaster.instance.qfItemUnlocked[0]);
            }
            else if (_bodyPart == 2)
            {
                return Random.Range(0, roman.upperArm.Length);
            }
            else if (_bodyPart == 3)
            {
                return Random.Range(0, roman.lowerArm.Length);
            }
            else if (_bodyPart == 4)
            {
                return Random.Range(0, roman.legs.Length);
            }
            else if (_bodyPart == 5)
            {
                return Random.Range(0, roman.feet.Length);
            }
        }
        else if (_race == 1)
        {
            if (_bodyPart == 0)
            {
                return Random.Range(0, gaul.torso.Length);
            }
            else if (_bodyPart == 1)
            {
                // Same count as for Roman heads, computed from roman.head, bounding Gaul heads
                // too.
                return Random.Range(0, GameMaster.instance.qfItemUnlocked[0]);
            }
            else if (_bodyPart == 2)
            {
                return Random.Range(0, gaul.upperArm.Length);
            }
            else if (_bodyPart == 3)
            {
                return Random.Range(0, gaul.lowerArm.Length);
            }
            else if (_bodyPart == 4)
            {
                return Random.Range(0, gaul.legs.Length);
            }
            else if (_bodyPart == 5)
            {
                return Random.Range(0, gaul.feet.Length);
            }
        }
        else if (_race == 2)
        {
            if (_bodyPart == 0)
            {
                return Random.Range(0, nubian.torso.Length);
            }
            else if (_bodyPart == 1)
            {
                return Random.Range(0, GameMaster.instance.qfItemUnlocked[0]);
            }
            else if (_bodyPart == 2)
            {
                return Random.Range(0, nubian.upperArm.Length);
            }
            else if (_bodyPart == 3)
            {
                return Random.Range(0, nubian.lowerArm.Length);
            }
            else if (_bodyPart == 4)
            {
                return Random.Range(0, nubian.legs.Length);
            }
            else if (_bodyPart == 5)
            {
                return Random.Range(0, nubian.feet.Length);
            }
        }
        return 0;
    }


    public Sprite GetBodyPartSprite(int _race, int _bodyPart, int _s)
    {
        // Uses the same race and body-part codes as GetRandomBodyPart. _s must lie inside the
        // chosen array or the indexer throws IndexOutOfRangeException, while an unknown race or
        // part returns null.
        if (_race == 0)
        {
            if (_bodyPart == 0)
            {
                return roman.torso[_s];
            }
            else if (_bodyPart == 1)
            {
                return roman.head[_s];
            }
            else if (_bodyPart == 2)
            {
                return roman.upperArm[_s];
            }
            else if (_bodyPart == 3)
            {
                return roman.lowerArm[_s];
            }
            else if (_bodyPart == 4)
            {
                return roman.legs[_s];
            }
            else if (_bodyPart == 5)
            {
                return roman.feet[_s];
            }
        }
        else if (_race == 1)
        {
            if (_bodyPart == 0)
            {
                return gaul.torso[_s];
            }
            else if (_bodyPart == 1)
            {
                return gaul.head[_s];
            }
            else if (_bodyPart == 2)
            {
                return gaul.upperArm[_s];
            }
            else if (_bodyPart == 3)
            {
                return gaul.lowerArm[_s];
            }
            else if (_bodyPart == 4)
            {
                return gaul.legs[_s];
            }
            else if (_bodyPart == 5)
            {
                return gaul.feet[_s];
            }
        }
        else if (_race == 2)
        {
            if (_bodyPart == 0)
            {
                return nubian.torso[_s];
            }
            else if (_bodyPart == 1)
            {
                return nubian.head[_s];
            }
            else if (_bodyPart == 2)
            {
                return nubian.upperArm[_s];
            }
            else if (_bodyPart == 3)
            {
                return nubian.lowerArm[_s];
            }
            else if (_bodyPart == 4)
            {
                return nubian.legs[_s];
            }
            else if (_bodyPart == 5)
            {
                return nubian.feet[_s];
            }
        }
        return null;
    }

    public string GetRandomName(int _race)
    {
        // Picks uniformly from the race's name list without tying the name to a head. Unknown
        // races get the literal "Null".
        if (_race == 0)
        {
            return roman.name[Random.Range(0, roman.name.Length)];
        }
        else if (_race == 1)
        {
            return gaul.name[Random.Range(0, gaul.name.Length)];
        }
        else if (_race == 2)
        {
            return nubian.name[Random.Range(0, nubian.name.Length)];
        }

        return "Null";
    }

    public string GetCharacterName(int _race, int _head)
    {
        // Uses the head index as the name index, so each head sprite is paired with the name at
        // the same position. Unknown races return "Null".
        if (_race == 0)
        {
            return roman.name[_head];
        }
        else if (_race == 1)
        {
            return gaul.name[_head];
        }
        else if (_race == 2)
        {
            return nubian.name[_head];
        }

        return "Null";
    }

    public string GetNameOfRace(int _race)
    {
        // Display name for a race code, using the same 0 to 2 mapping as the catalogue fields.
        if (_race == 0)
        {
            return "Roman";
        }
        else if (_race == 1)
        {
            return "Gaul";
        }
        else if (_race == 2)
        {
            return "Nubian";
        }
        return "Unknown";
    }

    public int GetStrength(int _race)
    {
        // Any code outside 0 to 2 yields 0, as GetEndurance and GetStamina also do.
        if (_race == 0)
        {
            return roman.strength;
        }
        else if (_race == 1)
        {
            return gaul.strength;
        }
        else if (_race == 2)
        {
            return nubian.strength;
        }
        return 0;
    }

    public int GetEndurance(int _race)
    {
        if (_race == 0)
        {
            return roman.endurance;
        }
        else if (_race == 1)
        {
            return gaul.endurance;
        }
        else if (_race == 2)
        {
            return nubian.endurance;
        }
        return 0;
    }

    public int GetStamina(int _race)
    {
        if (_race == 0)
        {
            return roman.stamina;
        }
        else if (_race == 1)
        {
            return gaul.stamina;
        }
        else if (_race == 2)
        {
            return nubian.stamina;
        }
        return 0;
    }


    public int GetRandomEquipment(int _e)
    {
        // Slot codes follow the field comment above rather than the Equipment enum. There is no
        // range check, so 6, 7 or a negative code all fall through to shoes.
        if (_e == 0)
        {
            return Random.Range(0, armor.Length);

        }

        if (_e == 1)
        {
            return Random.Range(0, helmet.Length);
        }
        if (_e == 2)
        {
            return Random.Range(0, gloves.Length);
        }
        if (_e == 3)
        {
            return Random.Range(0, shield.Length);
        }
        if (_e == 4)
        {
            return Random.Range(0, weapon.Length);
        }
        if (_e == 5)
        {
            return Random.Range(0, pants.Length);
        }
        return Random.Range(0, shoes.Length);
    }

    public Sprite GetEquipmentSprite(int _e, int _s)
    {
        // Same slot codes and shoes fallback as GetRandomEquipment. _s must index the chosen
        // array.
        if (_e == 0)
        {
            return armor[_s].sprite;

        }

        if (_e == 1)
        {
            return helmet[_s].sprite;
        }
        if (_e == 2)
        {
            return gloves[_s].sprite;
        }
        if (_e == 3)
        {
            return shield[_s].sprite;
        }
        if (_e == 4)
        {
            return weapon[_s].sprite;
        }
        if (_e == 5)
        {
            return pants[_s].sprite;
        }
        return shoes[_s].sprite;
    }


    public int GetRandomBarbarianHair()
    {
        // Random.Range(0, 5) gives 0 to 4 with equal odds, mapped to one of the fixed indices 0,
        // 3, 6, 9 or 11, so each has a one-in-five chance.
        int _r = Random.Range(0, 5);
        if (_r == 0)
            return 0;
        if (_r == 1)
            return 3;
        if (_r == 2)
            return 6;
        if (_r == 3)
            return 9;
        return 11;
    }
}
