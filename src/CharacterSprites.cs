/*
 * Keeps sixteen body and equipment SpriteRenderers of one character in a fixed index table. It
 * fills them with sprites looked up through ItemManager, from the CharacterStats on the same
 * object or from a stats object passed in. Indices 0 to 7 hold body parts, which UpdateBodySprites
 * can refresh alone, and 8 to 15 hold worn items. A whole table can also be copied from another
 * instance or tinted in one call. Awake must run before any other method, since they all read the
 * table it fills.
 */
using UnityEngine;

public class CharacterSprites : MonoBehaviour
{
    private CharacterStats cStats;

    private Transform tr;
    /// <summary>
    /// The size is fixed at 16; the copy and tint loops rely on sr.Length matching every filled
    /// slot.
    /// </summary>
    private SpriteRenderer[] sr = new SpriteRenderer[16];

    private void Awake()
    {
        cStats = GetComponent<CharacterStats>();
        tr = GetComponent<Transform>();
        // Each child path must exist, or the GetComponent call on the null Find result throws.
        sr[0] = tr.Find("Torso").GetComponent<SpriteRenderer>();
        sr[1] = tr.Find("Torso/Head").GetComponent<SpriteRenderer>();
        sr[2] = tr.Find("Torso/UpperArmLeft").GetComponent<SpriteRenderer>();
        sr[3] = tr.Find("Torso/UpperArmLeft/LowerArmLeft").GetComponent<SpriteRenderer>();
        sr[4] = tr.Find("Torso/UpperArmRight").GetComponent<SpriteRenderer>();
        sr[5] = tr.Find("Torso/UpperArmRight/LowerArmRight").GetComponent<SpriteRenderer>();
        sr[6] = tr.Find("Legs").GetComponent<SpriteRenderer>();
        sr[7] = tr.Find("Legs/Feet").GetComponent<SpriteRenderer>();
        sr[8] = tr.Find("Torso/Armor").GetComponent<SpriteRenderer>();
        sr[9] = tr.Find("Torso/Head/Helmet").GetComponent<SpriteRenderer>();
        sr[10] = tr.Find("Torso/UpperArmLeft/LowerArmLeft/HandLeft").GetComponent<SpriteRenderer>();
        sr[11] = tr.Find("Torso/UpperArmRight/LowerArmRight/HandRight").GetComponent<SpriteRenderer>();
        sr[12] = tr.Find("Torso/UpperArmLeft/LowerArmLeft/HandLeft/Shield").GetComponent<SpriteRenderer>();
        sr[13] = tr.Find("Torso/UpperArmRight/LowerArmRight/HandRight/Weapon").GetComponent<SpriteRenderer>();
        sr[14] = tr.Find("Legs/Pants").GetComponent<SpriteRenderer>();
        sr[15] = tr.Find("Legs/Feet/Shoes").GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// i must be 0 to 15, or the array access throws.
    /// </summary>
    public Sprite GetCharacterSprite(int i)
    {
        return sr[i].sprite;
    }

    public Sprite GetBrokenShieldSprite()
    {
        // cStats.shield indexes ItemManager's shield table directly.
        return ItemManager.instance.shield[cStats.shield].broken;
    }

    public void SetCharacterSprite(int i, Sprite s)
    {
        sr[i].sprite = s;
    }

    public void UpdateAllSprites()
    {
        // Renderer index and part code differ: both arms reuse part codes 2 and 3 with the same
        // ids, and legs use part code 4 at renderer 6.
        SetCharacterSprite(0, ItemManager.instance.GetBodyPartSprite(cStats.race, 0, cStats.torso));
        SetCharacterSprite(1, ItemManager.instance.GetBodyPartSprite(cStats.race, 1, cStats.head));
        SetCharacterSprite(2, ItemManager.instance.GetBodyPartSprite(cStats.race, 2, cStats.upperArm));
        SetCharacterSprite(3, ItemManager.instance.GetBodyPartSprite(cStats.race, 3, cStats.lowerArm));
        SetCharacterSprite(4, ItemManager.instance.GetBodyPartSprite(cStats.race, 2, cStats.upperArm));
        SetCharacterSprite(5, ItemManager.instance.GetBodyPartSprite(cStats.race, 3, cStats.lowerArm));
        SetCharacterSprite(6, ItemManager.instance.GetBodyPartSprite(cStats.race, 4, cStats.legs));
        SetCharacterSprite(7, ItemManager.instance.GetBodyPartSprite(cStats.race, 5, cStats.feet));
        SetCharacterSprite(8, ItemManager.instance.GetEquipmentSprite(0, cStats.armor));
        SetCharacterSprite(9, ItemManager.instance.GetEquipmentSprite(1, cStats.helmet));
        // Both hands show the same glove sprite, from category 2.
        SetCharacterSprite(10, ItemManager.instance.GetEquipmentSprite(2, cStats.gloves));
        SetCharacterSprite(11, ItemManager.instance.GetEquipmentSprite(2, cStats.gloves));
        // The shield slot is addressed through CM_SPRITE_INDEX.SHIELD instead of a literal index.
        SetCharacterSprite((int)CM_SPRITE_INDEX.SHIELD, ItemManager.instance.GetEquipmentSprite(3, cStats.shield));
        SetCharacterSprite(13, ItemManager.instance.GetEquipmentSprite(4, cStats.weapon));
        SetCharacterSprite(14, ItemManager.instance.GetEquipmentSprite(5, cStats.pants));
        SetCharacterSprite(15, ItemManager.instance.GetEquipmentSprite(6, cStats.shoes));
    }

    public void UpdateBodySprites()
    {
        SetCharacterSprite(0, ItemManager.instance.GetBodyPartSprite(cStats.race, 0, cStats.torso));
        SetCharacterSprite(1, ItemManager.instance.GetBodyPartSprite(cStats.race, 1, cStats.head));
        SetCharacterSprite(2, ItemManager.instance.GetBodyPartSprite(cStats.race, 2, cStats.upperArm));
        SetCharacterSprite(3, ItemManager.instance.GetBodyPartSprite(cStats.race, 3, cStats.lowerArm));
        SetCharacterSprite(4, ItemManager.instance.GetBodyPartSprite(cStats.race, 2, cStats.upperArm));
        SetCharacterSprite(5, ItemManager.instance.GetBodyPartSprite(cStats.race, 3, cStats.lowerArm));
        SetCharacterSprite(6, ItemManager.instance.GetBodyPartSprite(cStats.race, 4, cStats.legs));
        SetCharacterSprite(7, ItemManager.instance.GetBodyPartSprite(cStats.race, 5, cStats.feet));
    }

    public void PasteAllSprites(CharacterSprites _copy)
    {
        // Copies by matching index, so _copy must also have run Awake.
        for (int i = 0; i < sr.Length; i++)
        {
            sr[i].sprite = _copy.sr[i].sprite;
        }
    }

    public void StatsToSprites(CharacterStats _stats)
    {
        // Same mapping as UpdateAllSprites, but it reads the stats passed in and leaves cStats
        // untouched.
        SetCharacterSprite(0, ItemManager.instance.GetBodyPartSprite(_stats.race, 0, _stats.torso));
        SetCharacterSprite(1, ItemManager.instance.GetBodyPartSprite(_stats.race, 1, _stats.head));
        SetCharacterSprite(2, ItemManager.instance.GetBodyPartSprite(_stats.race, 2, _stats.upperArm));
        SetCharacterSprite(3, ItemManager.instance.GetBodyPartSprite(_stats.race, 3, _stats.lowerArm));
        SetCharacterSprite(4, ItemManager.instance.GetBodyPartSprite(_stats.race, 2, _stats.upperArm));
        SetCharacterSprite(5, ItemManager.instance.GetBodyPartSprite(_stats.race, 3, _stats.lowerArm));
        SetCharacterSprite(6, ItemManager.instance.GetBodyPartSprite(_stats.race, 4, _stats.legs));
        SetCharacterSprite(7, ItemManager.instance.GetBodyPartSprite(_stats.race, 5, _stats.feet));
        SetCharacterSprite(8, ItemManager.instance.GetEquipmentSprite(0, _stats.armor));
        SetCharacterSprite(9, ItemManager.instance.GetEquipmentSprite(1, _stats.helmet));
        SetCharacterSprite(10, ItemManager.instance.GetEquipmentSprite(2, _stats.gloves));
        SetCharacterSprite(11, ItemManager.instance.GetEquipmentSprite(2, _stats.gloves));
        SetCharacterSprite((int)CM_SPRITE_INDEX.SHIELD, ItemManager.instance.GetEquipmentSprite(3, _stats.shield));
        SetCharacterSprite(13, ItemManager.instance.GetEquipmentSprite(4, _stats.weapon));
        SetCharacterSprite(14, ItemManager.instance.GetEquipmentSprite(5, _stats.pants));
        SetCharacterSprite(15, ItemManager.instance.GetEquipmentSprite(6, _stats.shoes));
    }

    public void ArcadeEnemyRespawn()
    {
        // Refreshes only body-part slots; the equipment sprites stay as they were.
        UpdateBodySprites();
    }

    public void ColorAllSprites(Color col)
    {
        for (int i = 0; i < sr.Length; i++)
        {
            // Overwrites the tint of every slot, equipment included.
            sr[i].color = col;
        }
    }
}
