/*
 * Runs a fixed pool of fourteen child javelins for a two-player fight. It hands javelins out into
 * three-slot inventories per player, tracks each player's count, moves one to the throwing hand
 * and throws it, and decides on impact whether it sticks in a body part, sticks in the shield,
 * goes through into the ragdoll or bounces off. Later combat events break shafts, unparent
 * javelins, move them onto ragdoll or limb transforms, and drop or despawn them, each by scanning
 * the whole pool for the right player's markers. Side is passed as a number whose meaning varies
 * by method: negative means P1 in the inventory methods, positive means P1 in Hit and the throw,
 * break and transfer methods, and exactly 1 means P1 in the drop methods. PrepareThrow must run
 * before Throw, which only launches the javelin PrepareThrow left in hand.
 */
using UnityEngine;

public class ThrowableManager : MonoBehaviour
{
    public Transform tr;

    private BattleMaster battleMaster;
    private BattleHUD battleHUD;
    private CharacterMaster cOne;
    private CharacterMaster cTwo;
    /// <summary>
    /// Pool of every javelin this manager drives. Awake fills it from children Javelin0 to
    /// Javelin13 and sets each id to its index, which AddToInventory and CheckForPickup then use to
    /// index back into the pool.
    /// </summary>
    private Throwable[] javelin = new Throwable[14];
    public Sprite[] javSprite = new Sprite[8];

    /// <summary>
    /// Javelins each player carries. Pickups stop at 3, PrepareThrow takes one off, and
    /// DropJavelinsInInventory resets it to 0; CanThrow reads only these counts.
    /// </summary>
    public int p1Javs = 0;
    public int p2Javs = 0;
    /// <summary>
    /// Javelin last moved to each player's hand by PrepareThrow; Throw launches whichever one is
    /// stored here.
    /// </summary>
    private Throwable p1InHandThrowable;
    private Throwable p2InHandThrowable;

    /// <summary>
    /// Three inventory slots per player; AddToInventory fills the lowest empty one and PrepareThrow
    /// empties the slot of the javelin it takes.
    /// </summary>
    private Throwable[] p1InvJav = new Throwable[3];
    private Throwable[] p2InvJav = new Throwable[3];

    /// <summary>
    /// Looks up objects by name. A missing object or child makes Find return null and the following
    /// GetComponent call throw, so the scene needs BattleMaster, HUD, P1, P2 and all fourteen
    /// Javelin children.
    /// </summary>
    private void Awake()
    {
        tr = GetComponent<Transform>();
        battleMaster = GameObject.Find("BattleMaster").GetComponent<BattleMaster>();
        battleHUD = GameObject.Find("HUD").GetComponent<BattleHUD>();
        cOne = GameObject.Find("P1").GetComponent<CharacterMaster>();
        cTwo = GameObject.Find("P2").GetComponent<CharacterMaster>();
        for (int i = 0; i < javelin.Length; i++)
        {
            javelin[i] = tr.Find("Javelin" + i).GetComponent<Throwable>();
            javelin[i].id = i;
        }
    }

    /// <summary>
    /// Resolves a javelin striking a player, and only while GetWinner returns 0. A positive dir
    /// targets P1 using P2's strength and stick marker 1; any other dir targets P2 using P1's
    /// strength and marker 2. Velocity is cut to a tenth before damage is computed. The branches
    /// are tried in order, so a hit body part taking 2 or 3 damage sticks with zero radius before
    /// the shield test runs. For example, damage 5 on a limb goes through and attaches to the gore
    /// ragdoll part, while damage 1 on a limb bounces off.
    /// </summary>
    public void Hit(Throwable throwable, int dir, Vector2 pos, float vel)
    {
        if (battleMaster.GetWinner() == 0)
        {
            if (dir > 0)
            {
                vel *= 0.1f;
                int damage = cOne.GetHit(5, vel, pos, 1, cTwo.cStats.strength, 8, true);
                int bp = cOne.lastBodyPartHit;

                if (bp != -1 && damage > 1 && damage < 4) // STUCK IN PLAYER
                {
                    throwable.GetStuckIn(cOne.GetLastHitBodyPartTr(), 1, bp, 0);
                }
                else if (bp == (int)BP.Shield) // HIT ON SHIELD
                {
                    throwable.GetStuckIn(cOne.GetLastHitBodyPartTr(), 1, bp, cOne.cStats.shieldRadius);
                    // Checked after the javelin sticks, so once the defender has no shield, the
                    // javelins in the shield move with it to its ragdoll part.
                    if (!cOne.GetHasShield())
                    {
                        TransferJavelinsToBrokenShield(1);
                    }
                }
                else if (bp != -1 && damage > 3) // SLICE THROUGH
                {
                    throwable.GetStuckIn(cOne.cGore.GetRagdollPartTr(bp), 1, bp, 0, true);
                }
                else
                {
                    throwable.BounceOff();
                }
            }
            else
            {
                // Same damage thresholds as the P1 branch, mirrored onto P2 with stick marker 2.
                vel *= 0.1f;
                int damage = cTwo.GetHit(5, vel, pos, 1, cOne.cStats.strength, 8, true);
                int bp = cTwo.lastBodyPartHit;

                if (bp != -1 && damage > 1 && damage < 4)
                {
                    throwable.GetStuckIn(cTwo.GetLastHitBodyPartTr(), 2, bp, 0);
                }
                else if (bp == (int)BP.Shield) // HIT ON SHIELD
                {
                    throwable.GetStuckIn(cTwo.GetLastHitBodyPartTr(), 2, bp, cTwo.cStats.shieldRadius);
                    if (!cTwo.GetHasShield())
                    {
                        TransferJavelinsToBrokenShield(-1);
                    }
                }
                else if (bp != -1 && damage > 3) // CUTTHROUGH
                {
                    throwable.GetStuckIn(cTwo.cGore.GetRagdollPartTr(bp), 2, bp, 0, true);
                }
                else
                {
                    throwable.BounceOff();
                }
            }
        }
    }

    /// <summary>
    /// Returns P1's chest transform for 1 and P2's for any other value.
    /// </summary>
    public Transform GetPlayerTorso(int _p)
    {
        if (_p == 1)
        {
            return cOne.GetBodyPartTr((int)BP.Chest);
        }
        else
        {
            return cTwo.GetBodyPartTr((int)BP.Chest);
        }
    }

    // Starting Picks
    public void SetPlayerThrowables(int _p1Javs, int _p2Javs)
    {
        // Requested counts are clamped to 0..3, so 5 becomes 3 and -2 becomes 0, and P1 is side -1
        // here. The characters are told the clamped counts, while p1Javs and p2Javs grow only by
        // the javelins actually found unused in the pool.
        _p1Javs = Mathf.Clamp(_p1Javs, 0, 3);
        _p2Javs = Mathf.Clamp(_p2Javs, 0, 3);
        ThrowablesToInventory(-1, _p1Javs);
        ThrowablesToInventory(1, _p2Javs);
        cOne.UpdateJavs(_p1Javs);
        cTwo.UpdateJavs(_p2Javs);
    }

    /// <summary>
    /// Walks the pool in index order and gives the side each Unused javelin until javs reaches 0,
    /// with negative dir meaning P1. The count field rises once per javelin handed over, so if
    /// fewer unused javelins remain than were asked for, the side gets only those.
    /// </summary>
    private void ThrowablesToInventory(int dir, int javs)
    {
        for (int i = 0; i < javelin.Length; i++)
        {
            if (javs > 0)
            {
                if (javelin[i].Unused())
                {
                    AddToInventory(i, dir);
                    javs--;
                    if (dir < 0)
                    {
                        p1Javs++;
                    }
                    else
                    {
                        p2Javs++;
                    }
                }
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Puts pool javelin id into the lowest free slot of that side (negative is P1) and tells the
    /// javelin its slot index. With all three slots taken, the javelin is dropped where it is
    /// instead. Counts are not touched here; callers adjust them.
    /// </summary>
    public void AddToInventory(int id, int dir)
    {
        if (dir < 0)
        {
            if (p1InvJav[0] == null)
            {
                p1InvJav[0] = javelin[id];
                javelin[id].ToInventory(dir, 0);
            }
            else if (p1InvJav[1] == null)
            {
                p1InvJav[1] = javelin[id];
                javelin[id].ToInventory(dir, 1);
            }
            else if (p1InvJav[2] == null)
            {
                p1InvJav[2] = javelin[id];
                javelin[id].ToInventory(dir, 2);
            }
            else
            {
                javelin[id].Drop(javelin[id].tr.position);
            }
        }
        else
        {
            if (p2InvJav[0] == null)
            {
                p2InvJav[0] = javelin[id];
                javelin[id].ToInventory(dir, 0);
            }
            else if (p2InvJav[1] == null)
            {
                p2InvJav[1] = javelin[id];
                javelin[id].ToInventory(dir, 1);
            }
            else if (p2InvJav[2] == null)
            {
                p2InvJav[2] = javelin[id];
                javelin[id].ToInventory(dir, 2);
            }
            else
            {
                javelin[id].Drop(javelin[id].tr.position);
            }
        }
    }

    /// <summary>
    /// Gives a loose javelin to a player standing within 1 unit of it (squared distance below 1).
    /// P1 is tested first and the P2 test is an else-if, so when P1 is in range but already holds
    /// 3, P2 is not considered even if also in range. Nothing happens when neither player is close.
    /// </summary>
    public void CheckForPickup(int id, Vector3 pos)
    {
        if ((pos - cOne.tr.position).sqrMagnitude < 1)
        {
            if (p1Javs < 3)
            {
                p1Javs++;
                javelin[id].GetPickedUp(-1, cOne.tr);
            }
        }
        else if ((pos - cTwo.tr.position).sqrMagnitude < 1)
        {
            if (p2Javs < 3)
            {
                p2Javs++;
                javelin[id].GetPickedUp(1, cTwo.tr);
            }
        }
    }

    // THROW PREPARATION

    public void PrepareThrow(int dir)
    {
        // Positive dir selects P1, whose javelins carry dir -1. Takes the first matching javelin
        // in pool order, not slot order, puts it in the throw hand, records it as in hand, lowers
        // the count, refreshes the character and clears whichever slot held it. With no matching
        // javelin nothing changes, so callers should check CanThrow first.
        if (dir > 0)
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].inInventory && javelin[i].dir == -1)
                {
                    javelin[i].ToHand(cOne.GetThrowHand(), 270);
                    p1InHandThrowable = javelin[i];
                    p1Javs--;
                    cOne.UpdateJavs(p1Javs);
                    if (p1InvJav[0] == javelin[i])
                    {
                        p1InvJav[0] = null;
                    }
                    else if (p1InvJav[1] == javelin[i])
                    {
                        p1InvJav[1] = null;
                    }
                    else if (p1InvJav[2] == javelin[i])
                    {
                        p1InvJav[2] = null;
                    }
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].inInventory && javelin[i].dir == 1)
                {
                    javelin[i].ToHand(cTwo.GetThrowHand(), 270);
                    p2InHandThrowable = javelin[i];
                    p2Javs--;
                    cTwo.UpdateJavs(p2Javs);
                    if (p2InvJav[0] == javelin[i])
                    {
                        p2InvJav[0] = null;
                    }
                    else if (p2InvJav[1] == javelin[i])
                    {
                        p2InvJav[1] = null;
                    }
                    else if (p2InvJav[2] == javelin[i])
                    {
                        p2InvJav[2] = null;
                    }
                    break;
                }
            }
        }
    }

    // THROW

    public void Throw(int dir, float xVel)
    {
        // Turns the thrower's horizontal speed into a multiplier for the javelin: P1 gets 1 - 0.05
        // * xVel and P2 gets 1 + 0.05 * xVel, so xVel 4 gives 0.8 for P1 and 1.2 for P2. Does
        // nothing if PrepareThrow has not stored a javelin for that side.
        if (dir > 0)
        {
            xVel *= -0.05f;
            xVel += 1f;
            if (p1InHandThrowable != null)
            {
                p1InHandThrowable.Throw(xVel);
            }

        }
        else
        {
            xVel *= 0.05f;
            xVel += 1f;
            if (p2InHandThrowable != null)
            {
                p2InHandThrowable.Throw(xVel);
            }
        }
    }

    /// <summary>
    /// Depends only on the count: positive dir asks about P1, any other value about P2, and the
    /// result is true when at least one javelin is carried.
    /// </summary>
    public bool CanThrow(int dir)
    {
        if (dir > 0)
        {
            if (p1Javs > 0)
            {
                return true;
            }
        }
        else
        {
            if (p2Javs > 0)
            {
                return true;
            }
        }
        return false;
    }

    // THROW JAV

    public void UpdateCharacterJavs(int _dir)
    {
        // Pushes the stored count to the character. Negative selects P1 and zero or positive
        // selects P2, the opposite sign convention to CanThrow.
        if (_dir < 0)
        {
            cOne.UpdateJavs(p1Javs);
        }
        else
        {
            cTwo.UpdateJavs(p2Javs);
        }
    }

    // THROW TOUCHES PLAYER
    public void BreakOffJavelins(int pDir, int attType, int bodyPart)
    {
        // Breaks shafts of javelins stuck in the struck player (positive pDir is P1, marker 1).
        // Attack types 3, 6 and 7 on a body part index of 0 or more break every unbroken javelin
        // in that player, wherever it sits. Types 1, 2 and 8 break only those in the struck body
        // part, and never when that part is the torso. Any other combination breaks nothing, and
        // the wood sound plays once however many break.
        bool broke = false;
        if (pDir > 0)
        {
            if (attType == 3 || attType == 6 || attType == 7) // breakingjav [chopp, bash, slice]
            {
                if (bodyPart >= 0) //bodypart, not shield
                {
                    for (int i = 0; i < javelin.Length; i++)
                    {
                        if (javelin[i].stuckInPlayer == 1 && !javelin[i].broken)
                        {
                            javelin[i].BreakShaft();
                            if (!broke)
                            {
                                broke = true;
                            }
                        }
                    }
                }
            }
            else if (bodyPart != (int)BP.Torso)
            {
                if (attType == 1 || attType == 2 || attType == 8) // breakingjav [stab, thrust, shieldslam]
                {
                    for (int i = 0; i < javelin.Length; i++)
                    {
                        if (javelin[i].stuckInPlayer == 1 && !javelin[i].broken && javelin[i].stuckInBodyPart == bodyPart)
                        {
                            javelin[i].BreakShaft();
                            if (!broke)
                            {
                                broke = true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (attType == 3 || attType == 6 || attType == 7) // breakingjav [chopp, bash, slice]
            {
                if (bodyPart >= 0) //bodypart, not shield
                {
                    for (int i = 0; i < javelin.Length; i++)
                    {
                        if (javelin[i].stuckInPlayer == 2 && !javelin[i].broken)
                        {
                            javelin[i].BreakShaft();
                            if (!broke)
                            {
                                broke = true;
                            }
                        }
                    }
                }
            }
            else if (bodyPart != (int)BP.Torso)
            {
                if (attType == 1 || attType == 2 || attType == 8) // breakingjav [stab, thrust, shieldslam]
                {
                    for (int i = 0; i < javelin.Length; i++)
                    {
                        if (javelin[i].stuckInPlayer == 2 && !javelin[i].broken && javelin[i].stuckInBodyPart == bodyPart)
                        {
                            javelin[i].BreakShaft();
                            if (!broke)
                            {
                                broke = true;
                            }
                        }
                    }
                }
            }
        }
        if (broke)
        {
            SoundManager.instance.HitMaterial((int)MatType.Wood);
        }
    }

    /// <summary>
    /// Breaks every unbroken javelin stuck in the given player's shield (positive pDir is P1) and
    /// plays the wood sound once if any broke.
    /// </summary>
    public void BreakOffOwnShieldJavs(int pDir)
    {
        bool broke = false;
        if (pDir > 0)
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 1 && javelin[i].stuckInBodyPart == (int)BP.Shield && !javelin[i].broken)
                {
                    javelin[i].BreakShaft();
                    if (!broke)
                    {
                        broke = true;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 2 && javelin[i].stuckInBodyPart == (int)BP.Shield && !javelin[i].broken)
                {
                    javelin[i].BreakShaft();
                    if (!broke)
                    {
                        broke = true;
                    }
                }
            }
        }
        if (broke)
        {
            SoundManager.instance.HitMaterial((int)MatType.Wood);
        }
    }

    // PLAYER HITS THROW

    public void DropJavelinsInInventory(int dir)
    {
        // 1 selects P1, whose inventory javelins have dir -1. All of them drop at the death-follow
        // point, the slots empty and the count goes to 0. Nothing happens when it is already 0.
        if (dir == 1)
        {
            if (p1Javs > 0)
            {
                for (int i = 0; i < javelin.Length; i++)
                {
                    if (javelin[i].dir == -dir && javelin[i].inInventory)
                    {
                        javelin[i].Drop(cOne.GetDeathFollowTr().position);
                    }
                }
                p1Javs = 0;
                p1InvJav = new Throwable[3];
                cOne.UpdateJavs(p1Javs);
            }
        }
        else
        {
            // Any dir other than 1 reaches this branch, and javelins are matched on dir == -dir,
            // so only dir -1 picks P2's javelins, which carry dir 1.
            if (p2Javs > 0)
            {
                for (int i = 0; i < javelin.Length; i++)
                {
                    if (javelin[i].dir == -dir && javelin[i].inInventory)
                    {
                        javelin[i].Drop(cTwo.GetDeathFollowTr().position);
                    }
                }
                p2Javs = 0;
                p2InvJav = new Throwable[3];
                cTwo.UpdateJavs(p2Javs);
            }
        }
    }

    /// <summary>
    /// Drops the first javelin in pool order that belongs to the side (1 selects P1, matched on
    /// -dir) and is both spawned and flagged inInventory, leaving it at its current position.
    /// Counts and slot arrays are left as they are; the character is only re-sent the current
    /// count, even when nothing matched.
    /// </summary>
    public void DropJavelinInHand(int dir)
    {
        if (dir == 1)
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].dir == -dir && javelin[i].spawned && javelin[i].inInventory)
                {
                    javelin[i].Drop(javelin[i].tr.position);
                    break;
                }
            }
            cOne.UpdateJavs(p1Javs);
        }
        else
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].dir == -dir && javelin[i].spawned && javelin[i].inInventory)
                {
                    javelin[i].Drop(javelin[i].tr.position);
                    break;
                }
            }
            cTwo.UpdateJavs(p2Javs);
        }
    }

    /// <summary>
    /// Detaches every javelin marked as stuck in the given player, broken ones included; positive
    /// pDir is P1.
    /// </summary>
    public void UnparentAllJavelins(int pDir)
    {
        if (pDir > 0)
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 1)
                {
                    javelin[i].Unparent();
                }
            }
        }
        else
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 2)
                {
                    javelin[i].Unparent();
                }
            }
        }
    }

    /// <summary>
    /// Moves each javelin stuck in the player onto the gore ragdoll part with the same body-part
    /// index it was stuck in.
    /// </summary>
    public void TransferJavelinsToRagdoll(int pDir)
    {
        if (pDir > 0)
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 1)
                {
                    javelin[i].TransferToRagdoll(cOne.cGore.GetRagdollPartTr(javelin[i].stuckInBodyPart));
                }
            }
        }
        else
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 2)
                {
                    javelin[i].TransferToRagdoll(cTwo.cGore.GetRagdollPartTr(javelin[i].stuckInBodyPart));
                }
            }
        }
    }

    /// <summary>
    /// Moves only the javelins in body part bp onto the given limbTr transform; the player's other
    /// javelins stay where they are.
    /// </summary>
    public void TransferJavelinsToDismembered(int pDir, int bp, Transform limbTr)
    {
        if (pDir > 0)
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 1 && javelin[i].stuckInBodyPart == bp)
                {
                    javelin[i].TransferToRagdoll(limbTr);
                }
            }
        }
        else
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 2 && javelin[i].stuckInBodyPart == bp)
                {
                    javelin[i].TransferToRagdoll(limbTr);
                }
            }
        }
    }

    /// <summary>
    /// Moves the javelins in the player's shield onto the shield's ragdoll part; Hit calls this
    /// when a javelin strike leaves the defender without a shield.
    /// </summary>
    public void TransferJavelinsToBrokenShield(int pDir)
    {
        if (pDir > 0)
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 1 && javelin[i].stuckInBodyPart == (int)BP.Shield)
                {
                    javelin[i].TransferToRagdoll(cOne.cGore.GetRagdollPartTr(javelin[i].stuckInBodyPart));
                }
            }
        }
        else
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 2 && javelin[i].stuckInBodyPart == (int)BP.Shield)
                {
                    javelin[i].TransferToRagdoll(cTwo.cGore.GetRagdollPartTr(javelin[i].stuckInBodyPart));
                }
            }
        }
    }

    /// <summary>
    /// Despawns javelins that are both stuck in the player and flagged stuckInRagdoll; those
    /// without the ragdoll flag are left.
    /// </summary>
    public void DespawnRagdollJavs(int pDir)
    {
        if (pDir > 0)
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 1 && javelin[i].stuckInRagdoll)
                {
                    javelin[i].Despawn();
                }
            }
        }
        else
        {
            for (int i = 0; i < javelin.Length; i++)
            {
                if (javelin[i].stuckInPlayer == 2 && javelin[i].stuckInRagdoll)
                {
                    javelin[i].Despawn();
                }
            }
        }
    }
}
