/*
 * Drives one pooled throwable item owned by a parent ConsumableManager through states: 0 inactive,
 * 1 held after SpawnAs, 2 flying after Throw, and 3 gliding into a hand after Pickup. While it
 * flies, FixedUpdate tests circle overlaps against player and environment layers; type 0 is
 * consumed on any contact, and types 1 and 2 are picked up by the player they touch. Consume
 * reports the effect to the manager, or plays a miss effect when no player was hit. Despawn then
 * deactivates the item and lowers the manager's count that SpawnAs raised.
 */
using UnityEngine;

public class Consumable : MonoBehaviour {
    // Components
    private Transform tr;
    private ConsumableManager consumableManager;

    private Rigidbody2D rb;
    private CircleCollider2D ccoll;
    private BoxCollider2D bcoll;
    private SpriteRenderer sr;

    // Parameters
    public int target;
    /// <summary>
    /// Records the player actually touched: 1 or 2, or 0 for none, which Consume treats as a miss.
    /// target sets whom the item may hit: 1 or 2 for one player, 0 for either, and -1 after
    /// Disable, which matches no one.
    /// </summary>
    private int collTarget;
    private Transform targetTr;
    [SerializeField]
    private LayerMask p1LayerMask;
    [SerializeField]
    private LayerMask p2LayerMask;
    [SerializeField]
    private LayerMask envLayerMask;

    public int type;
    private int itemId;
    public bool spawned;
    private bool landed;

    private int state;
    private float stateTimer;
    private Vector2 pickupPos;
    /// <summary>
    /// Overlap radius for hit tests, set per type in SpawnAs; Throw makes the physical collider 0.1
    /// smaller.
    /// </summary>
    private float range = 0.2f;

    // =============================
    // + Unity functions
    // =============================
    private void Awake() {
        tr = GetComponent<Transform>();
        // Needs a parent carrying ConsumableManager at Awake; SpawnAs later reparents the item,
        // but this reference is kept.
        consumableManager = tr.parent.GetComponent<ConsumableManager>();
        rb = GetComponent<Rigidbody2D>();
        ccoll = GetComponent<CircleCollider2D>();
        bcoll = GetComponent<BoxCollider2D>();
        sr = GetComponent<SpriteRenderer>();
    }

    private void Start() {
        this.spawned = false;
        // Items begin inactive and unspawned until SpawnAs.
        gameObject.SetActive(false);
    }

    private void Update() {
        if (spawned && state == 3) {
            // stateTimer climbs by 20 per second, so the lerp from the pickup point to the hand
            // takes about 0.05 s; the target position is reread every frame, so a moving hand is
            // followed.
            if (stateTimer < 1) {
                stateTimer += 20f * Time.deltaTime;
                if (stateTimer > 1)
                    stateTimer = 1;
                tr.position = Vector2.Lerp(pickupPos, targetTr.position, stateTimer);
            } 
            else {
                Consume();
            }
        }
    }

    private void FixedUpdate() {
        if (spawned && state == 2) {
            // Target contact is tested before the environment and is still tested after landing,
            // so an item lying on the ground can still be picked up or consumed.
            if (CollidedWithTarget()) {
                if (type == 0) {
                    Consume();
                }
                else {
                    Pickup();
                }
            }
            else if (!landed && CollidedWithEnv()) {
                // Only the first environment contact counts: type 0 is consumed there with
                // collTarget 0, which gives the miss effect, and the other types play a single
                // landing sound.
                if (type == 0) {
                    Consume();
                }
                else if (this.type == 1) {
                    SoundManager.instance.Land(5);
                }
                else if (this.type == 2) {
                    SoundManager.instance.Land(2);
                }

                landed = true;
            }
        }
    }

    // =============================
    // + Spawn and deletion functions
    // =============================
    public void SpawnAs(int _type, int _target, Transform _parent, int _itemId = 0) {
        // Resets all per-use state so a pooled item can be reused; physics and colliders stay off
        // while it is held, and the local offsets place it relative to _parent.
        this.spawned = true;
        this.landed = false;
        this.state = 1;
        this.type = _type;
        this.itemId = _itemId;
        this.target = _target;
        this.collTarget = 0;
        this.tr.parent = _parent;

        rb.isKinematic = true;
        rb.simulated = false;
        ccoll.enabled = false;
        bcoll.enabled = false;

        if (this.type == 0) {
            sr.sprite = consumableManager.consumableSprite[0];
            tr.localPosition = new Vector2(0.05f, -0.2f);
            tr.localRotation = Quaternion.identity;
            range = 0.2f;
        }
        else if (this.type == 1) {
            sr.sprite = consumableManager.consumableSprite[1];
            tr.localPosition = new Vector2(-0.1f, -0.2f);
            tr.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
            range = 0.3f;
        }
        else if (this.type == 2) {
            sr.sprite = ItemManager.instance.shield[itemId].sprite;
            // Type 2 takes the shield item's sprite and radius, so its hit range grows with the
            // shield.
            range = ItemManager.instance.shield[itemId].radius + 0.1f;
            tr.localPosition = new Vector2(0.05f, -0.2f);
            tr.localRotation = Quaternion.identity;
        }

        consumableManager.RegisterConsumable(1);

        SoundManager.instance.Swoosh(2);
    }

    private void Despawn() {
        this.spawned = false;
        this.landed = false;
        this.state = 0;
        tr.parent = null;
        tr.position = Vector2.up * 10;

        gameObject.SetActive(false);
        consumableManager.RegisterConsumable(-1);
    }

    public void Disable() {
        // A flying item stops interacting, because FixedUpdate needs spawned, but keeps moving
        // under physics; in any other state the item despawns at once.
        if (this.state == 2) {
            // Don't despawn but don't interact either
            spawned = false;
            target = -1;
            collTarget = 0;
        }
        else {
            Despawn();
        }
    }

    // =============================
    // + Interaction functions
    // =============================
    private bool CollidedWithTarget() {
        if (target == 1) {
            // Look for p1 only
            if (Physics2D.OverlapCircle(tr.position, range, p1LayerMask)) {
                collTarget = 1;
                return true;
            }
        }
        else if (target == 2) {
            // Look for p2 only
            if (Physics2D.OverlapCircle(tr.position, range, p2LayerMask)) {
                collTarget = 2;
                return true;
            }
        }
        else if (target == 0) {
            // With target 0, player 1 is checked first, so an item overlapping both players
            // credits player 1.
            if (Physics2D.OverlapCircle(tr.position, range, p1LayerMask)) {
                collTarget = 1;
                return true;
            }

            if (Physics2D.OverlapCircle(tr.position, range, p2LayerMask)) {
                collTarget = 2;
                return true;
            }
        }

        return false;
    }

    private bool CollidedWithEnv() {
        return Physics2D.OverlapCircle(tr.position, range, envLayerMask);
    }

    // =============================
    // + Interaction results functions
    // =============================
    public void Throw() {
        this.state = 2;
        this.tr.parent = null;
        rb.isKinematic = false;
        rb.simulated = true;
        ccoll.enabled = true;
        // The physical collider is 0.1 smaller than the overlap range, so hit tests fire slightly
        // before bodies touch; bcoll stays off.
        ccoll.radius = range - 0.1f;

        Vector2 impulse = Vector2.zero;

        // Horizontal direction is the sign toward the target player's x, or toward x = 0 for any
        // other target; only the magnitude differs by type.
        if (target == 1) {
            impulse.x = Mathf.Sign(consumableManager.p1.tr.position.x - tr.position.x);
        }
        else if (target == 2) {
            impulse.x = Mathf.Sign(consumableManager.p2.tr.position.x - tr.position.x);
        }
        else {
            impulse.x = Mathf.Sign(0 - tr.position.x);
        }

        if (this.type == 0) {
            // Type 0 is a fast, nearly flat throw (14.5..15.5 sideways, 0.5..1.5 up); types 1 and
            // 2 are a slow lob of 3 sideways and 3 up.
            impulse *= Random.Range(14.5f, 15.5f);
            impulse.y += Random.Range(-0.5f, 0.5f);
            impulse.y += 1;
        }
        else if (this.type == 1) {
            impulse *= 3;
            impulse.y += 3;
        }
        else if (this.type == 2) {
            impulse *= 3;
            impulse.y += 3;
        }

        rb.AddForce(impulse, ForceMode2D.Impulse);
        // The spin's sign is opposite to the throw direction's sign.
        rb.AddTorque(Random.Range(5f, 10f) * -Mathf.Sign(impulse.x));

        SoundManager.instance.Swoosh(1);
    }

    private void Pickup() {
        this.state = 3;
        this.stateTimer = 0;

        rb.isKinematic = true;
        rb.simulated = false;
        ccoll.enabled = false;
        bcoll.enabled = false;

        pickupPos = tr.position;

        if (type == 1) {
            // The manager supplies the hand transform for the touched player; type 0 never reaches
            // here because FixedUpdate consumes it on contact.
            targetTr = consumableManager.GetPickupTr(collTarget, 1);
        }
        else if (type == 2) {
            targetTr = consumableManager.GetPickupTr(collTarget, (int)BP.Shield);
        }


        SoundManager.instance.Pickup(0);
    }

    private void Consume() {
        // collTarget is still 0 when the item hit only the environment, so instead of an effect it
        // plays a material sound and a miss effect, passing target.
        if (this.collTarget != 0) {
            consumableManager.ConsumableEffect(type, collTarget, tr.position, itemId);
        }
        else {
            SoundManager.instance.HitMaterial(9);
            consumableManager.FX(0, target, tr.position);
        }
        Despawn();
    }
}
