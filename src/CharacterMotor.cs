/*
 * Drives one fighter's body in a two-dimensional duel. It handles physics movement through the
 * Rigidbody2D, jumps and knockback, plus a combat state machine with prepare, attack, throw and
 * cool-down phases. Public calls such as PrepareAction, PrepareThrow and Jump start actions, and
 * Update advances their timers, with cooling down checked before prepping, attacking and throwing.
 * Input that arrives while busy is kept as one buffered code and replayed when a cool-down runs
 * out. Attacks test the weapon tip against the enemy reached through cMaster, and FixedUpdate adds
 * steering force for one second after a jump and tracks ground contact.
 */
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    private CharacterMaster cMaster;

    //components
    private Transform tr;
    /// <summary>
    /// Public, but Awake overwrites it with the Rigidbody2D on this object.
    /// </summary>
    public Rigidbody2D rb;
    private ThrowableManager throwableManager;
    private Animator animTorso;
    private Animator animLegs;
    /// <summary>
    /// environmentMask is used only by the ground probe; hittableMask is used only by the weapon
    /// overlap circles in TryAttack.
    /// </summary>
    public LayerMask environmentMask;
    public LayerMask hittableMask;

    //movement
    private float jumpForce = 225;
    private float jumpTorque = 25;
    private Vector2 jumpVelocity;
    private Vector2 curVelocity;
    /// <summary>
    /// Set by SetPrefVelocity; it is read only while the post-jump steering window in FixedUpdate
    /// is open.
    /// </summary>
    private Vector2 prefVelocity;
    private Vector2 actionDir;
    private float torque;
    /// <summary>
    /// Reset to 0 at takeoff and counted up to 1 in FixedUpdate. Starting at 1 keeps steering off
    /// until the first jump.
    /// </summary>
    private float jumpTimer = 1;
    /// <summary>
    /// Cached contact state; FixedUpdate compares it with the live probe to detect takeoff and
    /// landing edges.
    /// </summary>
    private bool grounded = true;

    //attacketo
    private bool prepping;
    private float prepTimer;
    private bool attacking;
    private float attTimer;
    /// <summary>
    /// Attack codes: 1, 2 and 3 are light left, down and up; 6, 7 and 8 are the heavy versions; 0
    /// means none.
    /// </summary>
    private int attType;
    /// <summary>
    /// One buffered input: 1 left, 2 down, 3 up, 4 right, 5 throw, 6 neutral, 0 empty. A newer
    /// input overwrites an older one.
    /// </summary>
    private int stackedActType;
    public bool hStance;
    private bool coolingDown;
    private float coolDownTimer;

    //throwing
    private bool throwing;
    /// <summary>
    /// Release flag. After the throw timer runs out, the throw waits until this is true.
    /// </summary>
    private bool hasThrown;
    private float throwTimer;

    //defenso
    public bool hasShield;
    private bool alive;

    //directiono
    public int dir;

    //stats
    private float distToEnemy;
    /// <summary>
    /// Velocity caps enforced per axis by AddForce.
    /// </summary>
    private Vector2 maxVel = new Vector2(8f, 5f);
    private Vector2 horForce = new Vector2(200f, 100f);

    //fx
    private Transform weaponTip;
    private Transform shield;
    private ParticleSystem duster;
    [SerializeField]
    private Transform fx;
    private Animator fxAnim;
    /// <summary>
    /// Scratch vector shared by AddForce and GetStunned.
    /// </summary>
    private Vector2 v2;

    //shadow
    public Transform shadow;
    private SpriteRenderer shadowSr;

    //collision
    private Collider2D coll;

    //weapon color
    private SpriteRenderer weaponSR;

    private void Awake()
    {
        cMaster = GetComponent<CharacterMaster>();
        tr = GetComponent<Transform>();
        rb = GetComponent<Rigidbody2D>();
        throwableManager = FindObjectOfType<ThrowableManager>();
        // Each child path must exist, or Find returns null and the GetComponent call throws; fx
        // and shadow must already be assigned, since they are dereferenced here.
        animTorso = tr.Find("Torso").GetComponent<Animator>();
        animLegs = tr.Find("Legs").GetComponent<Animator>();
        weaponTip = tr.Find("Torso/UpperArmRight/LowerArmRight/HandRight/Weapon/WeaponTip").GetComponent<Transform>();
        shield = tr.Find("Torso/UpperArmLeft/LowerArmLeft/HandLeft/Shield").GetComponent<Transform>();
        duster = tr.Find("Duster").GetComponent<ParticleSystem>();
        fxAnim = fx.GetComponent<Animator>();
        shadowSr = shadow.GetComponent<SpriteRenderer>();
        weaponSR = tr.Find("Torso/UpperArmRight/LowerArmRight/HandRight/Weapon").GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        // A local centre of mass of zero makes torque turn the body about its transform pivot.
        rb.centerOfMass = Vector2.zero;
        alive = true;
    }

    private void Update()
    {
        // Once dead, the timers and the shadow stop updating, so the shadow stays where Die moved
        // it.
        if (alive)
        {
            //Shadow
            Vector2 shadowPos = tr.position;
            // The shadow is pinned to ground level, so the y difference below is the character's
            // height. At height 0.5 the scale is 0.35 and alpha 0.5; alpha reaches 0 at height 1.
            shadowPos.y = 0;
            shadow.position = shadowPos;
            Vector2 shadowScale = Vector3.one;
            shadowScale *= 0.3f + 0.1f * (tr.position.y - shadow.position.y);
            shadow.localScale = shadowScale;
            Color shadowColor = Color.white;
            shadowColor.a = 1 - 1 * (tr.position.y - shadow.position.y);
            shadowSr.color = shadowColor;

            //attack/stance - timers
            if (coolingDown)
            {
                if (coolDownTimer > 0)
                {
                    coolDownTimer -= Time.deltaTime;
                }
                else
                {
                    // The flag is cleared before replaying the buffer, because IsPrepReady refuses
                    // while cooling down.
                    coolingDown = false;
                    StackedAttack();
                }
            }
            else if (prepping)
            {
                if (prepTimer > 0)
                {
                    prepTimer -= Time.deltaTime;
                }
                else
                {
                    // prepping must be false before Attack, since Attack requires IsIdle.
                    prepping = false;
                    Attack();
                }
            }
            else if (attacking)
            {
                if (attTimer > 0)
                {
                    attTimer -= Time.deltaTime;
                    // Hit detection runs every frame of the 0.25 s swing.
                    TryAttack();
                }
                else
                {
                    // The swing ended without connecting, so it is reset and followed by a 0.3 s
                    // cool-down.
                    ResetCurrentAction();
                    CoolDown(0.3f);
                }
            }
            else if (throwing)
            {
                if (throwTimer > 0)
                {
                    throwTimer -= Time.deltaTime;
                }
                else if (hasThrown)
                {
                    ThrowWeapon();
                }
            }
        }
    }

    private void FixedUpdate()
    {
        //jump, idle and land
        if (jumpTimer < 0.5f)
        {
            jumpTimer += Time.fixedDeltaTime;
            if (jumpTimer > 0.5f)
            {
                jumpTimer = 0.5f;
            }
            Move();
            AddForce(prefVelocity * (jumpTimer * 2) * 20f);
        }
        else if (jumpTimer < 1)
        {
            jumpTimer += Time.fixedDeltaTime;
            if (jumpTimer > 1)
            {
                jumpTimer = 1;
            }
            Move();
            AddForce(prefVelocity * (2 - jumpTimer * 2) * 20f);
        }

        // Airborne runs only on leaving the ground and Landed only on touching it, not every step.
        if (grounded && !Grounded())
        {
            Airborne();
        }
        else if (!grounded && Grounded())
        {
            Landed();
        }
    }

    public void SetPrefVelocity(Vector2 velocity)
    {
        // Vertical input is damped before scaling: (1, 1) becomes (3, 0.3).
        velocity.y *= 0.1f;
        prefVelocity = velocity * 3f;
    }

    public void Jump(Vector2 direction)
    {
        // Uses the cached flag, so a jump is refused during the airborne steps before Landed runs.
        if (IsGrounded())
        {
            jumpVelocity = direction.normalized;
            // Example: direction (1, 0) gives x 0.75 and y clamp(1) = 1, which is a force of
            // (168.75, 225). Straight up (0, 1) gives y 2.
            jumpVelocity.x = Mathf.Clamp(jumpVelocity.x, -0.75f, 0.75f);
            jumpVelocity.y = Mathf.Clamp(jumpVelocity.y + 1, 1f, 3f);

            // Vertical velocity is cleared so a prior rise or fall does not change the jump
            // height.
            Vector2 velocity = rb.velocity;
            velocity.y = 0;
            rb.velocity = velocity;

            // If the jump is not already heading that way and the enemy is within 1 unit,
            // horizontal push is added. Example: dir > 0 with the enemy 0.5 to the right turns x 0
            // into 2.0.
            if (dir > 0 && jumpVelocity.x < 0.2f)
            {
                distToEnemy = GetDistanceToEnemy();
                if (distToEnemy < 1)
                {
                    jumpVelocity.x += 1.5f + GetRelDistanceToEnemy();
                }
            }
            else if (dir < 0 && jumpVelocity.x > -0.2f)
            {
                distToEnemy = GetDistanceToEnemy();
                if (distToEnemy < 1)
                {
                    jumpVelocity.x += -1.5f + GetRelDistanceToEnemy();
                }
            }
            AddForce(jumpVelocity * jumpForce);
            RotateUpright(jumpVelocity.x);

            animLegs.SetTrigger("Jump");
            // Opens the one-second steering window in FixedUpdate.
            jumpTimer = 0;
        }
    }

    /// <summary>
    /// rb.AddForce is applied during the next physics step, so the per-axis clamp here limits the
    /// velocity already present at the call.
    /// </summary>
    private void AddForce(Vector2 _force)
    {
        rb.AddForce(_force);
        v2 = rb.velocity;
        if (Mathf.Abs(v2.x) > maxVel.x)
        {
            v2.x = Mathf.Clamp(v2.x, -maxVel.x, maxVel.x);
        }
        if (Mathf.Abs(v2.y) > maxVel.y)
        {
            v2.y = Mathf.Clamp(v2.y, -maxVel.y, maxVel.y);
        }
        rb.velocity = v2;
    }

    private void Move()
    {
        // When moving against the preferred direction, counter-torque is applied, 10 on one side
        // and 5 on the other depending on dir, and spin is capped at ±50.
        if (dir > 0)
        {
            if (rb.velocity.x < 0 && prefVelocity.x > 0)
            {
                rb.AddTorque(-10f);
                rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -50f , 50f);
            }
            else if (rb.velocity.x > 0 && prefVelocity.x < 0)
            {
                rb.AddTorque(5f);
                rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -50f, 50f);
            }
        }
        else
        {
            if (rb.velocity.x < 0 && prefVelocity.x > 0)
            {
                rb.AddTorque(-5f);
                rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -50f, 50f);
            }
            else if (rb.velocity.x > 0 && prefVelocity.x < 0)
            {
                rb.AddTorque(10f);
                rb.angularVelocity = Mathf.Clamp(rb.angularVelocity, -50f, 50f);
            }
        }
    }

    /// <summary>
    /// Turns the angle into a signed offset and pushes back toward upright. Example: z 30 gives
    /// -15; with velX 0.75, subtracting 3.75 gives -18.75. z 330 gives +15.
    /// </summary>
    private void RotateUpright(float velX)
    {
        if (tr.rotation.eulerAngles.z < 180)
        {
            torque = -tr.rotation.eulerAngles.z;
        }
        else
        {
            torque = 360 - tr.rotation.eulerAngles.z;
        }
        torque *= 0.5f;
        torque -= velX * 5;
        rb.AddTorque(torque);
    }

    public void PrepareThrow(bool _autoThrow)
    {
        // When busy, the throw is buffered as code 5 whether or not javelins remain. When idle
        // with no javelins, nothing happens.
        if (IsPrepReady())
        {
            if (cMaster.javs > 0)
            {
                // With _autoThrow false, the throw waits for ReleaseThrow after its 0.5 s wind-up.
                hasThrown = _autoThrow;
                throwing = true;
                throwTimer = 0.5f;
                if (hStance)
                {
                    animTorso.SetTrigger("HPrep5");
                }
                else
                {
                    animTorso.SetTrigger("LPrep5");
                }

                throwableManager.PrepareThrow(dir);
                if (cMaster.GetHasShield())
                {
                    throwableManager.BreakOffOwnShieldJavs(dir);
                }
            }
        }
        else
        {
            stackedActType = 5;
        }
    }

    public void ReleaseThrow()
    {
        // Setting this early still waits for the wind-up timer in Update.
        hasThrown = true;
    }

    private void ThrowWeapon()
    {
        // throwing is cleared first, so Update stops calling this. The 0.3 s cool-down then also
        // replays any buffered input.
        throwing = false;
        if (hStance)
        {
            animTorso.SetTrigger("HAtt5");
        }
        else
        {
            animTorso.SetTrigger("LAtt5");
        }

        CoolDown(0.3f);

        throwableManager.Throw(dir, rb.velocity.x);
    }

    /// <summary>
    /// Callers pass false to toggle silently, as ResetCurrentAction does.
    /// </summary>
    public void SwitchStance(bool _playAnim)
    {
        if (hStance)
        {
            hStance = false;
            if (_playAnim)
            {
                animTorso.SetTrigger("LIdle");
                SoundManager.instance.Swoosh(2);
            }
        }
        else
        {
            hStance = true;
            if (_playAnim)
            {
                animTorso.SetTrigger("HIdle");
                SoundManager.instance.Swoosh(2);
            }
        }
    }

    /// <summary>
    /// The buffer is always cleared afterwards, even when the replayed call does nothing, such as
    /// code 4.
    /// </summary>
    private void StackedAttack()
    {
        if (stackedActType > 0)
        {
            if (stackedActType == 1)
            {
                PrepareAction(Vector2.left);
            }
            else if (stackedActType == 2)
            {
                PrepareAction(Vector2.down);
            }
            else if (stackedActType == 3)
            {
                PrepareAction(Vector2.up);
            }
            else if (stackedActType == 4)
            {
                PrepareAction(Vector2.right);
            }
            else if (stackedActType == 5)
            {
                PrepareThrow(true);
            }
            else if (stackedActType == 6)
            {
                PrepareAction(Vector2.zero);
            }
            stackedActType = 0;
        }
    }

    public void PrepareAction(Vector2 direction)
    {
        if (IsPrepReady())
        {
            // A zero vector stays zero and falls into the stance-switch branch.
            actionDir = direction.normalized;

            if (cMaster.GetHasShield())
            {
                throwableManager.BreakOffOwnShieldJavs(dir);
            }

            // The dominant axis chooses the attack, and ties swap stance. Diagonal (1, 1)
            // normalises to equal parts, so it switches stance.
            if (Mathf.Abs(actionDir.y) > Mathf.Abs(actionDir.x))
            {
                if (actionDir.y > 0) //up
                {
                    prepping = true;
                    if (hStance)
                    {
                        animTorso.SetTrigger("HPrep3");
                        attType = 8;
                        prepTimer = 0.33f;
                    }
                    else
                    {
                        animTorso.SetTrigger("LPrep3");
                        attType = 3;
                        prepTimer = 0.2f;
                    }
                    // Halves the current spin at the start of a wind-up.
                    rb.angularVelocity *= 0.5f;
                }
                else if (actionDir.y < 0) //down
                {
                    prepping = true;
                    if (hStance)
                    {
                        animTorso.SetTrigger("HPrep2");
                        attType = 7;
                        prepTimer = 0.6f;
                    }
                    else
                    {
                        animTorso.SetTrigger("LPrep2");
                        attType = 2;
                        prepTimer = 0.2f;
                    }
                    rb.angularVelocity *= 0.5f;
                }
            }
            else if (Mathf.Abs(actionDir.x) > Mathf.Abs(actionDir.y))
            {
                // Only a leftward horizontal input starts an attack; a rightward one does nothing
                // here.
                if (actionDir.x < 0) //left
                {
                    prepping = true;
                    if (hStance)
                    {
                        animTorso.SetTrigger("HPrep");
                        attType = 6;
                        prepTimer = 0.2f;
                    }
                    else
                    {
                        animTorso.SetTrigger("LPrep");
                        attType = 1;
                        prepTimer = 0.33f;
                    }
                    rb.angularVelocity *= 0.5f;
                }
            }
            else
            {
                SwitchStance(true);
            }
        }
        else
        {
            // While busy, the same mapping only records a buffer code for StackedAttack.
            actionDir = direction.normalized;
            if (Mathf.Abs(actionDir.y) > Mathf.Abs(actionDir.x))
            {
                if (actionDir.y > 0) //up
                {
                    stackedActType = 3;
                }
                else if (actionDir.y < 0) //down
                {
                    stackedActType = 2;
                }
            }
            else if (Mathf.Abs(actionDir.x) > Mathf.Abs(actionDir.y))
            {
                if (actionDir.x < 0) //left
                {
                    stackedActType = 1;
                }
            }
            else
            {
                stackedActType = 6;
            }
        }
    }

    public void Attack()
    {
        // Uses attType chosen by PrepareAction. An attType of 0 or any unmapped value starts
        // nothing.
        if (IsIdle())
        {
            rb.angularVelocity *= 0.5f;
            if (attType == 1)
            {
                attacking = true;
                attTimer = 0.25f;
                animTorso.SetTrigger("LAtt");
                SoundManager.instance.Swoosh(0);
            }
            else if (attType == 2)
            {
                attacking = true;
                attTimer = 0.25f;
                animTorso.SetTrigger("LAtt2");
                SoundManager.instance.Swoosh(0);
            }
            else if (attType == 3)
            {
                attacking = true;
                attTimer = 0.25f;
                animTorso.SetTrigger("LAtt3");
                SoundManager.instance.Swoosh(0);
            }
            else if (attType == 6)
            {
                attacking = true;
                attTimer = 0.25f;
                animTorso.SetTrigger("HAtt");
                SoundManager.instance.Swoosh(0);
            }
            else if (attType == 7)
            {
                attacking = true;
                attTimer = 0.25f;
                animTorso.SetTrigger("HAtt2");
                SoundManager.instance.Swoosh(0);
            }
            else if (attType == 8)
            {
                attacking = true;
                attTimer = 0.25f;
                animTorso.SetTrigger("HAtt3");
                SoundManager.instance.Swoosh(0);
            }
        }
    }

    private void TryAttack()
    {
        // Only codes 1 to 3 and 6 to 8 swing.
        if (attType < 4 || (attType > 5 && attType < 9))
        {
            //weapon collider check
            if (attTimer < 0.15f)
            {
                // Squared distance under 0.1, about 0.32 units, between the enemy's tip and a
                // point 0.2 back along this weapon.
                if (Mathf.Abs((cMaster.enemy.cMotor.weaponTip.position - (weaponTip.position +(weaponTip.up * -0.2f))).sqrMagnitude) < 0.1)
                {
                    if (!cMaster.enemy.IsCoolingDown())
                    {
                        cMaster.enemy.BlockWithWeapon(cMaster.cStats.weaponMat);
                        // A clash clears the buffer too, then cools down for 0.3 s.
                        ResetAllActions();
                        CoolDown(0.3f);
                        return;
                    }
                }
            }

            // The tip is probed first with radius 0.15; the point 0.5 back along the blade is
            // probed only when the tip finds nothing.
            coll = Physics2D.OverlapCircle(weaponTip.position, 0.15f, hittableMask);
            if (coll != null)
            {
                // Only the enemy's own root transform counts as a hit.
                if (cMaster.enemy != null && coll.transform == cMaster.enemy.tr)
                {
                    // Example: velocity.x -4 with dir 1 gives 0.4.
                    float atvel = rb.velocity.x * -dir * 0.1f;
                    int hit = cMaster.enemy.GetHit(attType, atvel, weaponTip.position + (weaponTip.up * -0.5f), cMaster.cStats.melee, cMaster.cStats.strength, 0, true);
                    // A result above 1 adds gore; a result of 0 against a blocking enemy stuns
                    // this fighter. Any connect ends the swing, so each swing lands at most once.
                    if (hit > 1)
                    {
                        cMaster.cGore.IncreaseWeaponGore();
                    }
                    else if (hit == 0 && cMaster.enemy.IsBlocking())
                    {
                        GetStunned();
                    }

                    ResetCurrentAction();
                    CoolDown(0.3f);
                }
            }
            else
            {
                coll = Physics2D.OverlapCircle(weaponTip.position + (weaponTip.up * -0.5f), 0.15f, hittableMask);
                if (coll != null)
                {
                    if (cMaster.enemy != null && coll.transform == cMaster.enemy.tr)
                    {
                        float atvel = rb.velocity.x * -dir * 0.1f;
                        int hit = cMaster.enemy.GetHit(attType, atvel, weaponTip.position + (weaponTip.up * -0.5f), cMaster.cStats.melee, cMaster.cStats.strength, 0, true);
                        if (hit > 1)
                        {
                            cMaster.cGore.IncreaseWeaponGore();
                        }
                        else if (hit == 0 && cMaster.enemy.IsBlocking())
                        {
                            GetStunned();
                        }

                        ResetCurrentAction();
                        CoolDown(0.3f);
                    }
                }
            }
        }
    }

    public void GetHit(int _bodyPartHit)
    {
        if (_bodyPartHit > -1)
        {
            // Example: combined velocity (0.5, 0) with dir 1 gives x 3.0, clamped into [1, 5], and
            // y 1.
            Vector2 knockback = cMaster.enemy.GetRbVelocity() + rb.velocity;
            knockback.x += dir * 2.5f;
            if (dir > 0)
            {
                knockback.x = Mathf.Clamp(knockback.x, 1, 5);
            }
            else
            {
                knockback.x = Mathf.Clamp(knockback.x, -5, -1);
            }
            knockback.y = Mathf.Clamp(knockback.y, 1, 2);
            // Hit type 3 knocks back harder, cancels the current action, cools down for 0.5 s and
            // drops a held javelin. Other hits only shove and spin.
            if (cMaster.lastHitType == 3)
            {
                rb.velocity *= 0.1f;
                AddForce(knockback * 75f);
                // Body-part codes below 6 spin one way and the rest spin the opposite way.
                if (_bodyPartHit < 6)
                {
                    rb.AddTorque(-25f * dir);
                }
                else
                {
                    rb.AddTorque(25f * dir);
                }
                attType = 0;
                ResetCurrentAction();
                CoolDown(0.5f);
                throwableManager.DropJavelinInHand(dir);
                if (hStance)
                {
                    animTorso.SetTrigger("HHit");
                }
                else
                {
                    animTorso.SetTrigger("LHit");
                }
            }
            else
            {
                rb.velocity *= 0.1f;
                AddForce(knockback * 50f);
                if (_bodyPartHit < 6)
                {
                    rb.AddTorque(-25f * dir);
                }
                else
                {
                    rb.AddTorque(25f * dir);
                }
            }
        }
        else if (_bodyPartHit == -1)
        {
            FX(0);
        }
        else if (_bodyPartHit == (int)BP.Shield)
        {
            FX(1);
        }
    }

    public void GetPommeled()
    {
        // Motion is zeroed so the pommel force (dir*500, 100) alone decides the recoil in the next
        // step.
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
        AddForce(new Vector2(dir*500f, 100));
        rb.AddTorque(-50f*dir);
        ResetAllActions();
        CoolDown(0.7f);
        animTorso.SetTrigger("Hit");
        SoundManager.instance.HitBody(2);
    }

    public void GetPushed(float _force)
    {
        // Example: _force 1 gives (300*dir, 50) after velocity is cut to 10%.
        rb.velocity *= 0.1f;
        AddForce(new Vector2(dir * _force * 300f, 50));
    }

    public void GetStunned()
    {
        if (hStance)
        {
            // A heavy down attack (7) is stunned longer, 0.8 s versus 0.5 s.
            if (attType == 7)
            {
                CoolDown(0.8f);
            }
            else
            {
                CoolDown(0.5f);
            }
            animTorso.SetTrigger("HStun");
        }
        else
        {
            CoolDown(0.5f);
            animTorso.SetTrigger("LStun");
        }
        // (200, 100) * 0.7 gives (140, 70), with x signed by dir.
        v2 = horForce * 0.7f;
        v2.x *= dir;
        AddForce(v2);
        // This clears attType before TryAttack calls ResetCurrentAction, so a stunned attack 3 or
        // 7 does not toggle stance.
        attType = 0;
    }

    public void Die(int _bodyPartHit)
    {
        if (_bodyPartHit > -1)
        {
            alive = false;
            ResetAllActions();
            // Physics stops. The shadow is lifted 10 units, where Update no longer moves it.
            rb.simulated = false;
        }
        else
        {
            alive = false;
            ResetAllActions();
            rb.simulated = false;
        }
        shadow.position = Vector2.up * 10;
    }

    public void CoolDown(float _coolDownTimer)
    {
        coolingDown = true;
        // Time is added, not replaced, so stacked cool-downs lengthen, and a leftover below zero
        // shortens the next one.
        coolDownTimer += _coolDownTimer;
    }

    public void ResetCurrentAction()
    {
        attacking = false;
        prepping = false;
        throwing = false;
        hasThrown = false;
        // When they end, light up attack 3 swaps to heavy stance and heavy down attack 7 swaps to
        // light stance.
        if (hStance)
        {
            if (attType == 7)
            {
                SwitchStance(false);
            }
        }
        else
        {
            if (attType == 3)
            {
                SwitchStance(false);
            }
        }
        attType = 0;
        attTimer = 0;
    }

    private void ResetAllActions()
    {
        ResetCurrentAction();
        // Also drops the buffered input, which ResetCurrentAction keeps.
        stackedActType = 0;
    }

    public void StopXMotion()
    {
        Vector2 velocity = rb.velocity;
        velocity.x = 0;
        rb.velocity = velocity;
    }

    public void ArcadeEnemyRespawn()
    {
        ResetAllActions();
        alive = true;
        // Restores physics and forces light stance after death.
        rb.simulated = true;
        if (hStance)
        {
            hStance = false;
        }
        animTorso.SetTrigger("LIdle");
    }

    private void Airborne()
    {
        grounded = false;
        duster.Clear();
        duster.Play();
    }

    private void Landed()
    {
        grounded = true;
        // Landing halves the velocity to damp sliding.
        rb.velocity *= 0.5f;
        duster.Clear();
        duster.Play();
        SoundManager.instance.Land(0);
    }

    private bool Grounded()
    {
        // The Collider2D result converts to true when non-null: any environment collider within
        // 0.1 of the pivot.
        return Physics2D.OverlapCircle(tr.position, 0.1f, environmentMask);
    }

    public bool IsGrounded()
    {
        return grounded;
    }

    public bool IsIdle()
    {
        // Ignores throwing, so a held throw still counts as idle and as blocking.
        if (!attacking && !prepping && !coolingDown)
        {
            return true;
        }
        return false;
    }

    public bool IsPrepReady()
    {
        if (!attacking && !prepping && !throwing && !coolingDown)
        {
            return true;
        }
        return false;
    }

    public bool IsPrepping()
    {
        return prepping;
    }

    public bool IsAttacking()
    {
        return attacking;
    }

    public bool IsBlocking()
    {
        return IsIdle();
    }

    public bool IsCoolingDown()
    {
        return coolingDown;
    }

    /// <summary>
    /// True while winding up or swinging, the states in which the weapon can parry.
    /// </summary>
    public bool CanWeaponBlock()
    {
        if (prepping || attacking)
        {
            return true;
        }
        return false;
    }

    public void SetWeaponRange(float _range)
    {
        // Places the tip straight out along the weapon's local y, which moves both hit probes and
        // the clash point.
        Vector3 wpPos = Vector3.zero;
        wpPos.y = _range;
        weaponTip.localPosition = wpPos;
    }

    public int GetAttType()
    {
        return attType;
    }

    public float GetDistanceToEnemy()
    {
        return Mathf.Abs(tr.position.x - cMaster.enemy.tr.position.x);
    }

    /// <summary>
    /// Signed: positive when the enemy has the larger x.
    /// </summary>
    private float GetRelDistanceToEnemy()
    {
        return cMaster.enemy.tr.position.x - tr.position.x;
    }

    public void FX(int _fx)
    {
        // Codes other than 0 and 1 do nothing.
        if (_fx == 0)
        {
            fx.position = weaponTip.position;
            fxAnim.SetTrigger("ImpS");
        }
        else if (_fx == 1)
        {
            fx.position = shield.position;
            fxAnim.SetTrigger("ImpS");
        }
    }

    public void WonBattle()
    {
        ResetAllActions();
        animTorso.SetTrigger("Celeb");
    }
}
