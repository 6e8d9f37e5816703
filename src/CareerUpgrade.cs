/*
 * Rolls a random piece of equipment from ItemManager.instance and copies its name, slot label,
 * stat value, price and sprite into public fields, so a caller can show or sell it after
 * RandomUpgrade returns. The roll first picks a slot number in type, then an index in item within
 * that slot's array, and one branch per slot reads the matching entry. Nothing is filled until
 * RandomUpgrade is called, since Awake is empty.
 */
using UnityEngine;

public class CareerUpgrade : MonoBehaviour {

    public string name;

    // Ints
    public int price;
    public int value;
    /// <summary>
    /// Slot number 0 to 6, each picking one branch in RandomUpgrade and one ItemManager array.
    /// </summary>
    public int type;
    /// <summary>
    /// Index into the ItemManager array chosen by type; never 0 after RandomUpgrade.
    /// </summary>
    public int item;

    public string typeName;

    public Sprite sprite;

    void Awake ()
    {
        
    }
	
    public void RandomUpgrade ()
    {
        // The integer Random.Range excludes its upper bound, so type is 0 to 6 and exactly one of
        // the seven branches below always runs.
        type = Random.Range(0, 7);

        // The slot number is passed so the returned index belongs to the array that the branch
        // below reads.
        item = ItemManager.instance.GetRandomEquipment(type);

        // A result of 0 becomes 1, so entry 0 of each equipment array is never offered here; 0 and
        // 1 are therefore both mapped to entry 1.
        if (item == 0)
        { item++; }

        // value holds a different stat per slot: armor for torso, head, hands, legs and feet,
        // health for the shield and melee for the weapon.
        if (type == 0)
        {
            name = ItemManager.instance.armor[item].name;
            typeName = "Torso";
            value = ItemManager.instance.armor[item].armor;
            price = ItemManager.instance.armor[item].price;
            sprite = ItemManager.instance.armor[item].sprite;
        }
        else if (type == 1)
        {
            name = ItemManager.instance.helmet[item].name;
            typeName = "Head";
            value = ItemManager.instance.helmet[item].armor;
            price = ItemManager.instance.helmet[item].price;
            sprite = ItemManager.instance.helmet[item].sprite;
        }
        else if (type == 2)
        {
            name = ItemManager.instance.gloves[item].name;
            typeName = "Hands";
            value = ItemManager.instance.gloves[item].armor;
            price = ItemManager.instance.gloves[item].price;
            sprite = ItemManager.instance.gloves[item].sprite;
        }
        else if (type == 3)
        {
            name = ItemManager.instance.shield[item].name;
            typeName = "Shield";
            value = ItemManager.instance.shield[item].health;
            price = ItemManager.instance.shield[item].price;
            sprite = ItemManager.instance.shield[item].sprite;
        }
        else if (type == 4)
        {
            name = ItemManager.instance.weapon[item].name;
            typeName = "Weapon";
            value = ItemManager.instance.weapon[item].melee;
            price = ItemManager.instance.weapon[item].price;
            sprite = ItemManager.instance.weapon[item].sprite;
        }
        else if (type == 5)
        {
            name = ItemManager.instance.pants[item].name;
            typeName = "Legs";
            value = ItemManager.instance.pants[item].armor;
            price = ItemManager.instance.pants[item].price;
            sprite = ItemManager.instance.pants[item].sprite;
        }
        else if (type == 6)
        {
            name = ItemManager.instance.shoes[item].name;
            typeName = "Feet";
            value = ItemManager.instance.shoes[item].armor;
            price = ItemManager.instance.shoes[item].price;
            sprite = ItemManager.instance.shoes[item].sprite;
        }
    }
}
