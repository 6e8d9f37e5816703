using UnityEngine;

/// <summary>
/// One pooled javelin. spawned, active, inInventory, stuck and beingPicked together form its state;
/// Unused treats it as free only when all four of spawned, active, inInventory and stuck are false.
/// </summary>
public class Throwable : MonoBehaviour {

	// Classes.
	public Transform tr;
	private Rigidbody2D rb;
	private BoxCollider2D coll;
	public SpriteRenderer sr;

	private GameObject stuckGo;
	private Transform stuckTr;
	private SpriteRenderer stuckSr;
	private SpriteRenderer tipSr;

	public int id;
	private ThrowableManager throwableManager;

	// Booleans.
	public bool spawned;
	public bool active;
	public bool inInventory;
	public bool broken;
	private bool stuck;

	// Integers.
	public int dir;
	public int stuckInPlayer;
	public int stuckInBodyPart;
	public bool stuckInRagdoll;

	// Colliders.
	[SerializeField] private LayerMask p1Mask;
	[SerializeField] private LayerMask p2Mask;
	[SerializeField] private LayerMask envMask;

	private RaycastHit2D hit;
	private Vector2 javCollSize = new Vector2 (0.15f, 1.4f);
	private Vector2 breakCollSize = new Vector2 (0.15f, 0.6f);

	// Pick up variables.
	private bool beingPicked = false;
	private float pickupTimer = 0f;
	private Vector2 pickPos;
	private Quaternion pickRot;
	private Transform picker;
	private Vector3 stuckPos;
	private Quaternion stuckRot;

	// ------------------------------------------------------------------------

	void Awake () {
		tr = GetComponent<Transform>();
		rb = GetComponent<Rigidbody2D>();
		coll = GetComponent<BoxCollider2D>();
		sr = GetComponent<SpriteRenderer>();

		stuckGo = tr.Find("Stuck").gameObject;
		stuckTr = stuckGo.GetComponent<Transform>();
		stuckSr = stuckGo.GetComponent<SpriteRenderer>();
		tipSr = tr.Find("Stuck/Tip").GetComponent<SpriteRenderer>();
		stuckPos = stuckTr.localPosition;
		stuckRot = stuckTr.localRotation;

		// The javelin must be a child of the ThrowableManager object when it wakes, as the manager
		// is found through the parent.
		throwableManager = tr.parent.GetComponent<ThrowableManager>();
	}

	void Update () {
		if (beingPicked) {
			if (pickupTimer < 1f) {
				// The rate of 10 per second makes the pickup glide last about a tenth of a second;
				// the clamp lands it exactly on the target.
				pickupTimer += 10f * Time.deltaTime;
				if (pickupTimer > 1f) {
					pickupTimer = 1f;
				}
				// The target sits 0.9 units along the picker's up axis and moves with the picker,
				// so the lerp follows a moving player.
				tr.position = Vector2.Lerp(pickPos, picker.position + picker.up * 0.9f, pickupTimer);
				tr.rotation = Quaternion.Lerp(pickRot, picker.rotation, pickupTimer);
			}
			else {
				// Handover happens on the frame after the timer reaches 1, so the final position
				// is drawn once before the manager takes over.
				beingPicked = false;
				inInventory = true;
				throwableManager.AddToInventory(id, dir);
				throwableManager.UpdateCharacterJavs(dir);
			}
		}
	}

	void FixedUpdate () {
		if (spawned) {
			if (active) {
				CheckForImpact ();
				// A javelin falling below y -10 is returned to the pool.
				if (tr.position.y < -10f) {
					Despawn ();
				}
			}
			// Check for pickup.
			else if (spawned && !inInventory && !stuck && !beingPicked) {
				// Pickup is only offered once physics has put the body to sleep, so a javelin
				// still sliding cannot be grabbed.
				if (rb.IsSleeping()) {
					throwableManager.CheckForPickup (id, tr.position);
				}
			}
		}
	}

	void CheckForImpact () {
		// The tip is 0.7 units along the shaft, half of the 1.4 collider length.
		Vector2 tipPos = tr.position + tr.up * 0.7f;

		// Player 1 hit.
		if (dir < 0) {
			if (Physics2D.OverlapCircle (tipPos, 0.1f, p2Mask)) {
				throwableManager.Hit (this, dir, tipPos, rb.velocity.magnitude);
			}
			// Environment hit.
			else if (Physics2D.OverlapCircle (tipPos, 0.1f, envMask)) {
				rb.velocity *= 0.05f;
				active = false;
			}
		}
		// Player 2 hit.
		else {
			if (Physics2D.OverlapCircle (tipPos, 0.1f, p1Mask)) {
				throwableManager.Hit (this, dir, tipPos, rb.velocity.magnitude);
			}
			// Environment hit.
			else if (Physics2D.OverlapCircle (tipPos, 0.1f, envMask)) {
				rb.velocity *= 0.05f;
				active = false;
			}
		}
	}

	/// <summary> Stick in player </summary>
	/// <param name="bodyPart"> Player transform to stick to. </param>
	/// <param name="pl"> Player number. </param>
	/// <param name="bp"> Body part ID. </param>
	/// <param name="_inRagdoll"> In ragdoll? </param>
	public void GetStuckIn (Transform bodyPart, int pl, int bp, float shieldRadius, bool _inRagdoll = false) {
		// Parenting first makes the local position relative to the hit body part, which the clamps
		// below rely on.
		tr.parent = bodyPart;
		Vector2 pos = tr.position;
		Vector2 localPos = tr.localPosition;
		// Shield.
		if (bp == (int)BP.Shield) {
			// Shield hit, bp -2: pushed 0.8 along the shaft, then rejected if past the radius plus
			// 0.1 on either axis; otherwise held within 70% of the radius, so with radius 0.5 it
			// stays within ±0.35.
			pos = tr.position + tr.up * 0.8f;
			tr.position = pos;
			pos = tr.localPosition;
			if (Mathf.Abs (pos.x) > shieldRadius + 0.1f || Mathf.Abs (pos.y) > shieldRadius + 0.1f) {
				tr.parent = null;
				BounceOff ();
				return;
			}
			else {
				pos.x = Mathf.Clamp (pos.x, -shieldRadius * 0.7f, shieldRadius * 0.7f);
				pos.y = Mathf.Clamp (pos.y, -shieldRadius * 0.7f, shieldRadius * 0.7f);
			}
		}
		// Arrow.
		else if (bp == 20) {
			// bp 20 is pushed in by the distance from the part's centre and set on its centre
			// line.
			pos = tr.position + tr.up * Mathf.Abs (localPos.x);
			tr.position = pos;
			pos = tr.localPosition;
			pos.x = 0f;
		}
		// Body stuck.
		else {
			pos = tr.position + tr.up * Mathf.Abs (localPos.x);
			tr.position = pos;
			pos = tr.localPosition;
			// Torso.
			if (bp == (int)BP.Torso) {
				pos.y = Mathf.Clamp (pos.y, -0.05f, 0.48f);
			}
			// Head.
			else if (bp == 1) {
				pos.y = Mathf.Clamp (pos.y, 0.05f, 0.35f);
			}
			// Arms.
			else if (bp > 1 && bp < 6) {
				pos.y = Mathf.Clamp (pos.y, -0.05f, 0.38f);
			}
			// Legs.
			else if (bp == 6) {
				pos.y = Mathf.Clamp (pos.y, -0.3f, -0.075f);
			}
			else if (bp == 7) {
				pos.y = Mathf.Clamp (pos.y, -0.2f, -0.01f);
			}
			// A random sideways offset keeps several javelins in one body part from overlapping
			// exactly.
			pos.x = Random.Range (-0.1f, 0.1f);
		}
		tr.localPosition = pos;

		stuckInPlayer = pl;
		stuckInBodyPart = bp;
		stuckInRagdoll = _inRagdoll;
		active = false;
		stuck = true;

		rb.angularVelocity = 0f;
        rb.velocity = Vector2.zero;
		rb.isKinematic = true;
		rb.simulated = false;
		coll.enabled = false;
		stuckGo.SetActive (true);

		// The thrown sprite is hidden and the Stuck child shows a shaft and tip, drawn in layers
		// so the tip appears behind the body or shield it entered.
		sr.sprite = null;
		if (bp == (int)BP.Shield) {
			stuckSr.sortingOrder = 60;

			tipSr.sortingLayerName = "Default";
			tipSr.sortingOrder = 53;

			stuckSr.sprite = throwableManager.javSprite[6];
			tipSr.sprite = throwableManager.javSprite [5];
		}
		else if (bp == 20) {
			stuckSr.sortingOrder = 11;

			tipSr.sortingLayerName = "Default";
			tipSr.sortingOrder = 9;

			stuckSr.sprite = throwableManager.javSprite[6];
			tipSr.sprite = throwableManager.javSprite [5];
		}
		else {
			stuckSr.sortingOrder = 43;

			tipSr.sortingLayerName = "Ragdoll";
			tipSr.sortingOrder = 1;

			stuckSr.sprite = throwableManager.javSprite[2];
			tipSr.sprite = throwableManager.javSprite [1];
		}
	}

	public void BounceOff () {
		// Keeps 10% of the speed and adds spin in the throw direction.
		rb.velocity *= 0.1f;
		rb.AddTorque (dir * Random.Range (10f, 30f));
		active = false;
	}

	/// <summary> Breaks the shaft of the javelin. </summary>
	public void BreakShaft () {
		if (stuckInBodyPart == (int)BP.Shield || stuckInBodyPart == 20) {
			stuckSr.sprite = throwableManager.javSprite[7];
		}
		else {
			stuckSr.sprite = throwableManager.javSprite[3];
		}
		broken = true;
		// The stuck shaft part stays on the body while the javelin itself becomes a short loose
		// piece with the smaller collider.
		stuckTr.parent = tr.parent;
		tr.parent = null;
		coll.enabled = true;
		coll.size = breakCollSize;
		rb.simulated = true;
		rb.isKinematic = false;
		sr.sprite = throwableManager.javSprite[4];
		rb.AddTorque (-dir * Random.Range (-10f, 20f));
		Vector2 pos = Vector2.one;
		pos.x *= 0.5f * -dir;
		rb.AddForce (pos * Random.Range (10f, 150f));
	}

	/// <summary> Sends javelin to players inventory </summary>
	/// <param name="_dir"> Direction of player the javelin will go to. </param>
	/// <param name="_invPos"> Position in inventory. </param>
	public void ToInventory (int _dir, int _invPos) {
		dir = _dir;
		spawned = false;
		active = false;
		coll.enabled = false;
		rb.isKinematic = true;
		rb.simulated = false;
		beingPicked = false;
		inInventory = true;
		stuckGo.SetActive (false);
		sr.sortingOrder = 0;
		if (dir == -1) {
			tr.parent = throwableManager.GetPlayerTorso (1);
		}
		if (dir == 1) {
			tr.parent = throwableManager.GetPlayerTorso (2);
		}
		Vector3 pos = Vector3.zero;
		Vector3 rot = Vector3.zero;
		// Slot n sits 0.05 lower, 0.1 further along and 5 degrees more tilted per slot; slot 2
		// gives (0.2, 0.2) at -30 degrees.
		pos.y = 0.3f - 0.05f * _invPos;
		pos.x = 0.1f * _invPos;
		rot.z = -20f - 5f * _invPos;
		tr.localPosition = pos;
		tr.localRotation = Quaternion.Euler (rot);
	}

	/// <summary> Sends javelin to players hand, ready to throw. </summary>
	/// <param name="hand"> Hand transform the javelin is parented to. </param>
	/// <param name="zRot"> Rotation to show for the javelin. </param>
	public void ToHand (Transform hand, float zRot) {
		gameObject.SetActive (true);
		stuckGo.SetActive (false);

		spawned = true;
		sr.sortingOrder = 49;
		tr.parent = hand;
		tr.localPosition = Vector3.up * -0.14f;
		tr.localRotation = Quaternion.Euler (new Vector3 (0, 0, zRot));
		SoundManager.instance.Equip (2);
	}

	/// <summary> Javelin Despawn game object ready for next spawn. </summary>
	public void Despawn () {
		spawned = false;
		active = false;
		broken = false;
		stuck = false;
		stuckInPlayer = 0;
		stuckInBodyPart = 0;
		stuckInRagdoll = false;
		coll.size = javCollSize;
		coll.enabled = false;
		sr.sprite = throwableManager.javSprite[0];
		tipSr.sprite = null;
		stuckSr.sprite = null;
		rb.isKinematic = true;
		rb.simulated = false;
		beingPicked = false;
		inInventory = false;
		tr.parent = null;
		// A shaft that broke off comes back from the body it stayed in.
		stuckTr.parent = tr;
		stuckTr.localPosition = stuckPos;
		stuckTr.localRotation = stuckRot;
		// Parked at y 10 and deactivated until reused.
		tr.position = Vector2.up * 10f;
		gameObject.SetActive (false);
	}

	/// <summary> Life Jav drops on death </summary>
	/// <param name="pos"> Position to drop at </param>
	public void Drop (Vector2 pos) {
		// Despawn first resets every flag and sprite, then the javelin is revived loose with a
		// random upward toss.
		Despawn ();
		gameObject.SetActive (true);
		tr.position = pos;
		coll.enabled = true;
		rb.simulated = true;
		rb.isKinematic = false;
		Vector2 force = new Vector2 (Random.Range (-50f, 50f), Random.Range (100f, 200f));
		rb.AddForce (force);
		rb.AddTorque (Random.Range (-50f, 50f));
		spawned = true;
	}

	/// <summary> Triggers the javelin to get picked up </summary>
	/// <param name="_dir"> Players new inventory. </param>
	/// <param name="_picker"> Player to transfer to. </param>
	public void GetPickedUp (int _dir, Transform _picker) {
		dir = _dir;
		coll.enabled = false;
		rb.isKinematic = true;
		rb.simulated = false;
		beingPicked = true;
		pickupTimer = 0f;
		pickPos = tr.position;
		pickRot = tr.rotation;
		picker = _picker;
		SoundManager.instance.Pickup (0);
	}

	/// <summary> Move's jav to specified ragdoll </summary>
	/// <param name="bp"> Body Transform to transfer to. </param>
	public void TransferToRagdoll (Transform bp) {
		if (broken) {
			stuckTr.parent = bp;
		}
		else {
			tr.parent = bp;
		}
		stuckInRagdoll = true;
	}

	/// <summary> Throw it specified amount. </summary>
	/// <param name="xVel"> X velocity amount. </param>
	public void Throw (float xVel) {
		tr.parent = throwableManager.tr;
		coll.enabled = true;
		rb.simulated = true;
		rb.isKinematic = false;
		// xVel scales a fixed force of 750 along the shaft, so a negative value throws it
		// backwards.
		rb.AddRelativeForce (Vector2.up * 750f * xVel);
		rb.AddTorque (-5f * dir);
		active = true;
		inInventory = false;
		SoundManager.instance.Swoosh (1);
	}

	/// <summary> Is this able to be used? </summary>
	/// <returns> True/False. </returns>
	public bool Unused () {
		// A javelin stuck in a body is never free for reuse until Despawn clears stuck.
		if (!spawned && !active && !inInventory && !stuck) {
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary> Unparent game object. </summary>
	public void Unparent () {
		// A broken javelin's stuck part is what remains on the body, so that part is the one
		// moved.
		if (broken) {
			stuckTr.parent = null;
		}
		else {
			tr.parent = null;
		}
	}

}
