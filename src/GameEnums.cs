// Numbering shared by the scripts, named where they use it.

/// <summary>Body parts as CharacterGore numbers them (0 torso, 1 head, 2-5 arms, 6 legs, 7 feet; -1 weapon, -2 shield).</summary>
public enum BP
{
    Torso = 0,
    Chest = 0,
    Shield = -2
}

/// <summary>SoundManager's hit sounds: HitMaterial's wood, HitBody's straw dummy.</summary>
public enum MatType
{
    Straw = 2,
    Wood = 4
}

/// <summary>CharacterStats.weaponType: 0 blunt, 1 slash, 2 pierce.</summary>
public enum WP_TYPES
{
    MACE = 0,
    SWORD = 1
}

/// <summary>CharacterSprites' renderer slots.</summary>
public enum CM_SPRITE_INDEX
{
    SHIELD = 12
}

/// <summary>GameMaster.option slots.</summary>
public enum OPTION_TYPES
{
    GORE = 0
}
