/*
 * Keeps a per-player ragdoll in step with the live character and layers gore sprites, bleeding
 * particles and weapon blood on top of both. Awake finds every part by hierarchy path: live parts
 * under this object, ragdoll parts under a scene object picked by this object's name. A hit is
 * first resolved by GetBodyPartHit to the nearest part, the weapon or the shield; GetHit then
 * raises that part's gore level. Die calls ToggleRagdoll(true, ...) to copy the pose and sprites,
 * may sever a limb, and then pushes the pieces with forces. bodyPartGoreLevel is shared by the
 * live and ragdoll gore, and ToggleRagdoll(false, ...) plus the reset methods clear state between
 * rounds.
 */
using UnityEngine;
using System.Collections;

public class CharacterGore : MonoBehaviour
{
	CharacterMaster cMaster;
	/// <summary>
	/// Root of the ragdoll. The serialized value is overwritten in Awake by a scene lookup.
	/// </summary>
	[SerializeField]
	GameObject go;
	Transform tr;
	Transform cTr;

	/// <summary>
	/// Body-part numbers: 0 torso, 1 head, 2 upper left arm, 3 lower left arm, 4 upper right arm, 5
	/// lower right arm, 6 legs, 7 feet. ragdoll and ragdollRb use the same order, so ToggleRagdoll
	/// can copy the pose index by index, and GetHit and Die switch on these numbers.
	/// </summary>
	Transform[] cBodyPart = new Transform[8];
	Transform[] ragdoll = new Transform[8];
	Rigidbody2D[] ragdollRb = new Rigidbody2D[8];
	/// <summary>
	/// Slots: 0 torso, 1 weapon, 2 shield, 3 severed arm, 4 severed feet.
	/// </summary>
	Droppable[] ragdollDroppable = new Droppable[5];
	/// <summary>
	/// Slot i is filled from GetCharacterSprite(i) in UpdateRagdollSprites, so the order set in
	/// Awake must match that sprite index order.
	/// </summary>
	SpriteRenderer[] sr = new SpriteRenderer[16];
	/// <summary>
	/// Slots 0 and 1 are the severed arm and its hand; slots 2 and 3 are the severed feet and their
	/// shoes.
	/// </summary>
	SpriteRenderer[] limbSr = new SpriteRenderer[4];

	Transform cShield;
	Transform cWeapon;
	Transform cWeaponTip;
	Transform cThrowHand;

	Transform ragdollWeapon;
	Rigidbody2D ragdollWeaponRb;
	Transform ragdollShield;
	Rigidbody2D ragdollShieldRb;
	SpriteRenderer ragdollShieldSr;
	CircleCollider2D ragdollShieldColl;
	GameObject ragdollArmLimbGo;
	Transform ragdollArmLimb;
	Rigidbody2D ragdollArmLimbRb;
	GameObject ragdollFeetLimbGo;
	Transform ragdollFeetLimb;
	Rigidbody2D ragdollFeetLimbRb;

	/// <summary>
	/// Gore option read in Start. 0 turns off bleeding and gore sprites, any value above 0 turns
	/// them on, and exactly 2 also allows dismemberment.
	/// </summary>
	int gore;
	Vector3 bleederRot = new Vector3(0, 0, 45);
	Transform bleederTr;
	ParticleSystem bleeder;
	Vector3 deathBleederRot = new Vector3(0, 0, 45);
	Transform deathBleederTr;
	ParticleSystem deathBleeder;

	/// <summary>
	/// When a limb is severed, slot 0 is moved onto the stump and slot 1 onto the loose limb.
	/// </summary>
	Transform[] bleederLimbTr = new Transform[2];
	ParticleSystem[] bleederLimb = new ParticleSystem[2];

	Transform weaponGoreTr;
	SpriteRenderer weaponGore;
	Transform ragdollWeaponTip;
	Transform ragdollWeaponGoreTr;
	SpriteRenderer ragdollWeaponGore;

	/// <summary>
	/// Gore slots, not body-part numbers: 0 torso, 1 head, 2 lower left arm, 3 lower right arm, 4
	/// legs, 5 feet, taken from body parts 0, 1, 3, 5, 6 and 7. ragdollGore uses the same slots.
	/// </summary>
	SpriteRenderer[] bodyPartGore = new SpriteRenderer[6];
	SpriteRenderer[] ragdollGore = new SpriteRenderer[6];
	SpriteRenderer[] limbGore = new SpriteRenderer[2];
	/// <summary>
	/// Index into the matching ItemManager gore sprite array for each gore slot. The live character
	/// and the ragdoll share it, so gore taken before death carries over to the ragdoll.
	/// </summary>
	int[] bodyPartGoreLevel = new int[6];

	/// <summary>
	/// Bone sprites for the left arm, the right arm and the legs. They are shown only on the stump
	/// left by a severed limb.
	/// </summary>
	GameObject[] boneGore = new GameObject[3];

	/// <summary>
	/// Ranges from 0 to 3. At 0 there is no blood sprite on the weapon.
	/// </summary>
	int weaponGoreLevel = 0;

	bool ragdollSpawned = false;
	bool shieldHasBeenDestroyed = false;
	int rand;

	ThrowableManager throwableManager;

	void Awake()
	{
		cMaster = GetComponent<CharacterMaster>();
		throwableManager = FindObjectOfType<ThrowableManager>();

		// Any name other than "P1" gets the second ragdoll.
		if (transform.name == "P1")
		{
			go = GameObject.Find("P1Ragdoll");
		}
		else
		{
			go = GameObject.Find("P2Ragdoll");
		}
		tr = go.GetComponent<Transform>();
		cTr = GetComponent<Transform>();

		// Here the live legs hang off the character root, while in the ragdoll they sit under the
		// torso. Only world positions are copied between the two, so this difference does not
		// matter.
		cBodyPart[0] = cTr.Find("Torso").GetComponent<Transform>();
		cBodyPart[1] = cTr.Find("Torso/Head").GetComponent<Transform>();
		cBodyPart[2] = cTr.Find("Torso/UpperArmLeft").GetComponent<Transform>();
		cBodyPart[3] = cTr.Find("Torso/UpperArmLeft/LowerArmLeft").GetComponent<Transform>();
		cBodyPart[4] = cTr.Find("Torso/UpperArmRight").GetComponent<Transform>();
		cBodyPart[5] = cTr.Find("Torso/UpperArmRight/LowerArmRight").GetComponent<Transform>();
		cBodyPart[6] = cTr.Find("Legs").GetComponent<Transform>();
		cBodyPart[7] = cTr.Find("Legs/Feet").GetComponent<Transform>();

		// The shield and the throwing hand both sit on the lower left arm.
		cShield = cBodyPart[3].Find("HandLeft/Shield").GetComponent<Transform>();
		cWeapon = cBodyPart[5].Find("HandRight/Weapon").GetComponent<Transform>();
		cWeaponTip = cWeapon.Find("WeaponTip").GetComponent<Transform>();
		cThrowHand = cBodyPart[3].Find("HandLeft").GetComponent<Transform>();

		ragdollArmLimbGo = tr.Find("ArmLimb").gameObject;
		ragdollFeetLimbGo = tr.Find("FeetLimb").gameObject;

		ragdoll[0] = tr.Find("Torso").GetComponent<Transform>();
		ragdoll[1] = tr.Find("Torso/Head").GetComponent<Transform>();
		ragdoll[2] = tr.Find("Torso/UpperArmLeft").GetComponent<Transform>();
		ragdoll[3] = tr.Find("Torso/UpperArmLeft/LowerArmLeft").GetComponent<Transform>();
		ragdoll[4] = tr.Find("Torso/UpperArmRight").GetComponent<Transform>();
		ragdoll[5] = tr.Find("Torso/UpperArmRight/LowerArmRight").GetComponent<Transform>();
		ragdoll[6] = tr.Find("Torso/Legs").GetComponent<Transform>();
		ragdoll[7] = tr.Find("Torso/Legs/Feet").GetComponent<Transform>();

		ragdollWeapon = tr.Find("Weapon").GetComponent<Transform>();
		ragdollShield = tr.Find("Shield").GetComponent<Transform>();
		ragdollArmLimb = ragdollArmLimbGo.GetComponent<Transform>();
		ragdollFeetLimb = ragdollFeetLimbGo.GetComponent<Transform>();

		ragdollDroppable[0] = ragdoll[0].GetComponent<Droppable>();
		ragdollDroppable[1] = ragdollWeapon.GetComponent<Droppable>();
		ragdollDroppable[2] = ragdollShield.GetComponent<Droppable>();
		ragdollDroppable[3] = ragdollArmLimb.GetComponent<Droppable>();
		ragdollDroppable[4] = ragdollFeetLimb.GetComponent<Droppable>();

		ragdollRb[0] = tr.Find("Torso").GetComponent<Rigidbody2D>();
		ragdollRb[1] = tr.Find("Torso/Head").GetComponent<Rigidbody2D>();
		ragdollRb[2] = tr.Find("Torso/UpperArmLeft").GetComponent<Rigidbody2D>();
		ragdollRb[3] = tr.Find("Torso/UpperArmLeft/LowerArmLeft").GetComponent<Rigidbody2D>();
		ragdollRb[4] = tr.Find("Torso/UpperArmRight").GetComponent<Rigidbody2D>();
		ragdollRb[5] = tr.Find("Torso/UpperArmRight/LowerArmRight").GetComponent<Rigidbody2D>();
		ragdollRb[6] = tr.Find("Torso/Legs").GetComponent<Rigidbody2D>();
		ragdollRb[7] = tr.Find("Torso/Legs/Feet").GetComponent<Rigidbody2D>();

		ragdollWeaponRb = ragdollWeapon.GetComponent<Rigidbody2D>();
		ragdollShieldRb = ragdollShield.GetComponent<Rigidbody2D>();
		ragdollArmLimbRb = ragdollArmLimbGo.GetComponent<Rigidbody2D>();
		ragdollFeetLimbRb = ragdollFeetLimbGo.GetComponent<Rigidbody2D>();

		ragdollShieldColl = ragdollShield.GetComponent<CircleCollider2D>();

		sr[0] = tr.Find("Torso").GetComponent<SpriteRenderer>();
		sr[1] = tr.Find("Torso/Head").GetComponent<SpriteRenderer>();
		sr[2] = tr.Find("Torso/UpperArmLeft").GetComponent<SpriteRenderer>();
		sr[3] = tr.Find("Torso/UpperArmLeft/LowerArmLeft").GetComponent<SpriteRenderer>();
		sr[4] = tr.Find("Torso/UpperArmRight").GetComponent<SpriteRenderer>();
		sr[5] = tr.Find("Torso/UpperArmRight/LowerArmRight").GetComponent<SpriteRenderer>();
		sr[6] = tr.Find("Torso/Legs").GetComponent<SpriteRenderer>();
		sr[7] = tr.Find("Torso/Legs/Feet").GetComponent<SpriteRenderer>();
		sr[8] = tr.Find("Torso/Armor").GetComponent<SpriteRenderer>();
		sr[9] = tr.Find("Torso/Head/Helmet").GetComponent<SpriteRenderer>();
		sr[10] = tr.Find("Torso/UpperArmLeft/LowerArmLeft/HandLeft").GetComponent<SpriteRenderer>();
		sr[11] = tr.Find("Torso/UpperArmRight/LowerArmRight/HandRight").GetComponent<SpriteRenderer>();
		sr[12] = tr.Find("Shield").GetComponent<SpriteRenderer>();
		sr[13] = tr.Find("Weapon").GetComponent<SpriteRenderer>();
		sr[14] = tr.Find("Torso/Legs/Pants").GetComponent<SpriteRenderer>();
		sr[15] = tr.Find("Torso/Legs/Feet/Shoes").GetComponent<SpriteRenderer>();

		limbSr[0] = tr.Find("ArmLimb").GetComponent<SpriteRenderer>();
		limbSr[1] = tr.Find("ArmLimb/Hand").GetComponent<SpriteRenderer>();
		limbSr[2] = tr.Find("FeetLimb").GetComponent<SpriteRenderer>();
		limbSr[3] = tr.Find("FeetLimb/Shoes").GetComponent<SpriteRenderer>();

		ragdollShieldSr = ragdollShield.GetComponent<SpriteRenderer>();

		// The upper arms (body parts 2 and 4) have no gore sprite, which is why gore slots 2 and 3
		// point at the lower arms.
		bodyPartGore[0] = cBodyPart[0].Find("Gore").GetComponent<SpriteRenderer>();
		bodyPartGore[1] = cBodyPart[1].Find("Gore").GetComponent<SpriteRenderer>();
		bodyPartGore[2] = cBodyPart[3].Find("Gore").GetComponent<SpriteRenderer>();
		bodyPartGore[3] = cBodyPart[5].Find("Gore").GetComponent<SpriteRenderer>();
		bodyPartGore[4] = cBodyPart[6].Find("Gore").GetComponent<SpriteRenderer>();
		bodyPartGore[5] = cBodyPart[7].Find("Gore").GetComponent<SpriteRenderer>();

		ragdollGore[0] = ragdoll[0].Find("Gore").GetComponent<SpriteRenderer>();
		ragdollGore[1] = ragdoll[1].Find("Gore").GetComponent<SpriteRenderer>();
		ragdollGore[2] = ragdoll[3].Find("Gore").GetComponent<SpriteRenderer>();
		ragdollGore[3] = ragdoll[5].Find("Gore").GetComponent<SpriteRenderer>();
		ragdollGore[4] = ragdoll[6].Find("Gore").GetComponent<SpriteRenderer>();
		ragdollGore[5] = ragdoll[7].Find("Gore").GetComponent<SpriteRenderer>();

		limbGore[0] = ragdollArmLimb.Find("Gore").GetComponent<SpriteRenderer>();
		limbGore[1] = ragdollFeetLimb.Find("Gore").GetComponent<SpriteRenderer>();

		// The bones hang on the upper arms and the legs, the parts that stay attached when the
		// lower piece is severed.
		boneGore[0] = ragdoll[2].Find("BoneArm").gameObject;
		boneGore[1] = ragdoll[4].Find("BoneArm").gameObject;
		boneGore[2] = ragdoll[6].Find("BoneLegs").gameObject;

		// Weapon blood is a child of the weapon tip, so it follows the tip when the tip is moved.
		weaponGoreTr = cTr.Find("Torso/UpperArmRight/LowerArmRight/HandRight/Weapon/WeaponTip/Gore");
		weaponGore = weaponGoreTr.GetComponent<SpriteRenderer>();
		ragdollWeaponTip = tr.Find("Weapon/WeaponTip").GetComponent<Transform>();
		ragdollWeaponGoreTr = tr.Find("Weapon/WeaponTip/Gore");
		ragdollWeaponGore = ragdollWeaponGoreTr.GetComponent<SpriteRenderer>();

		bleederTr = cTr.Find("Torso/Bleeder").GetComponent<Transform>();
		bleeder = bleederTr.GetComponent<ParticleSystem>();
		deathBleederTr = tr.Find("Torso/BleederDeath").GetComponent<Transform>();
		deathBleeder = deathBleederTr.GetComponent<ParticleSystem>();

		bleederLimbTr[0] = tr.Find("BleederLimb").GetComponent<Transform>();
		bleederLimbTr[1] = tr.Find("BleederLimb2").GetComponent<Transform>();

		bleederLimb[0] = bleederLimbTr[0].GetComponent<ParticleSystem>();
		bleederLimb[1] = bleederLimbTr[1].GetComponent<ParticleSystem>();
	}

	void Start()
	{
		// The option is read once here, so a later change only takes effect the next time Start
		// runs.
		gore = GameMaster.instance.option[(int)OPTION_TYPES.GORE];

		weaponGore.sprite = null;
		ragdollWeaponGore.sprite = null;

		// Starts with the ragdoll hidden and its gore cleared. The -1 is not read on the false
		// branch.
		ToggleRagdoll(false, -1);
	}


	/// <summary>
	/// With toggle true, it shows the ragdoll, copies the live pose, weapon, shield and sprites
	/// onto it, moves the live body out of the way and may sever a limb. With toggle false, it
	/// undoes the severing, clears the ragdoll gore and hides the ragdoll root. The sprites are
	/// copied before the limb step, because the limb step reads them from sr.
	/// </summary>
	public void ToggleRagdoll(bool toggle, int _bodyPartHit)
	{
		if (toggle)
		{
			go.SetActive(true);
			UpdateRagdollSprites();
			SetRagdollWeaponGorePos();

			for (int i = 0; i < ragdoll.Length; i++)
			{
				ragdoll[i].position = cBodyPart[i].position;
				ragdoll[i].rotation = cBodyPart[i].rotation;
			}
			// After the pose is copied, the ragdoll feet are straightened relative to the ragdoll
			// legs.
			ragdoll[7].localRotation = Quaternion.identity;
			ragdollWeapon.position = cWeapon.position;
			ragdollWeapon.rotation = cWeapon.rotation;

			ragdollDroppable[0].ResetPlayed();
			ragdollDroppable[1].ResetPlayed();

			// The weapon tip is placed along the local up axis at the weapon's range. For example,
			// a range of 0.8 puts the tip and its blood 0.8 units from the weapon's pivot.
			Vector3 tipPos = Vector3.zero;
			tipPos.y = cMaster.cStats.range;
			ragdollWeaponTip.localPosition = tipPos;

			// Carries the live weapon's current blood level over to the dropped weapon.
			ragdollWeaponGore.sprite = GetWeaponGoreSprite();

			if (cMaster.GetHasShield())
			{
				ragdollShieldRb.simulated = true;
				ragdollShield.position = cShield.position;
				ragdollShield.rotation = cShield.rotation;
				// Half the shield radius is used here; a shield broken in DestroyShield uses 0.7
				// instead.
				ragdollShieldColl.radius = cMaster.cStats.shieldRadius * 0.5f;
				sr[(int)CM_SPRITE_INDEX.SHIELD].sprite = cMaster.cSprites.GetCharacterSprite((int)CM_SPRITE_INDEX.SHIELD);
				ragdollDroppable[2].ResetPlayed();
			}

				throwableManager.UnparentAllJavelins(cMaster.cMotor.dir);
				// Parks the live body 10 units up, for example at (0, 10), while the ragdoll
				// stands in for it.
				cTr.position = Vector2.up * 10f;
				// A limb comes off only on the gore-2 setting, and only when its gore slot is
				// already at level 1 or more, meaning it was wounded by an earlier hit.
				if (gore == 2)
				{
				switch (_bodyPartHit)
				{
					// Lower left arm: the loose limb takes that part's sprites, gore and pose, and
					// is pushed back and up against the facing direction. The ragdoll's own lower
					// arm is hidden. One bleeder sits 0.33 below the upper arm's pivot pointing
					// down, and the other sits at the limb's origin.
					case 3:
						if (bodyPartGoreLevel[2] >= 1)
						{
							ragdollArmLimbGo.SetActive(true);
							ragdollFeetLimbGo.SetActive(false);
							boneGore[0].SetActive(true);
							limbSr[0].sprite = sr[3].sprite;
							limbSr[1].sprite = sr[10].sprite;
							limbGore[0].sprite = bodyPartGore[2].sprite;
							ragdollArmLimb.position = ragdoll[3].position;
							ragdollArmLimb.rotation = ragdoll[3].rotation;
							// With dir = 1, the force is (-50, 50) and the torque is 5. With dir =
							// -1, the force is (50, 50) and the torque is -5.
							ragdollArmLimbRb.AddForce(new Vector2(cMaster.cMotor.dir * -50f, 50f));
							ragdollArmLimbRb.AddTorque(cMaster.cMotor.dir * 5f);
							throwableManager.TransferJavelinsToDismembered(cMaster.cMotor.dir, 3, ragdollArmLimb);
							ragdoll[3].gameObject.SetActive(false);
							bleederLimbTr[0].parent = ragdoll[2];
							bleederLimbTr[0].localPosition = Vector3.up * -0.33f;
							bleederLimbTr[0].localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
							bleederLimbTr[1].parent = ragdollArmLimb;
							bleederLimbTr[1].localPosition = Vector3.zero;
							bleederLimbTr[1].localRotation = Quaternion.identity;

							ragdollDroppable[3].ResetPlayed();
						}
						else
						{
							ragdollArmLimbGo.SetActive(false);
							ragdollFeetLimbGo.SetActive(false);
						}
						break;
					// Same as case 3 for the right arm: gore slot 3, bone slot 1 and hand sprite
					// 11.
					case 5:
						if (bodyPartGoreLevel[3] >= 1)
						{
							ragdollArmLimbGo.SetActive(true);
							ragdollFeetLimbGo.SetActive(false);
							boneGore[1].SetActive(true);
							limbSr[0].sprite = sr[5].sprite;
							limbSr[1].sprite = sr[11].sprite;
							limbGore[0].sprite = bodyPartGore[3].sprite;
							ragdollArmLimb.position = ragdoll[5].position;
							ragdollArmLimb.rotation = ragdoll[5].rotation;
							ragdollArmLimbRb.AddForce(new Vector2(cMaster.cMotor.dir * -50f, 50f));
							ragdollArmLimbRb.AddTorque(cMaster.cMotor.dir * 5f);
							throwableManager.TransferJavelinsToDismembered(cMaster.cMotor.dir, 5, ragdollArmLimb);
							ragdoll[5].gameObject.SetActive(false);
							bleederLimbTr[0].parent = ragdoll[4];
							bleederLimbTr[0].localPosition = Vector3.up * -0.33f;
							bleederLimbTr[0].localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
							bleederLimbTr[1].parent = ragdollArmLimb;
							bleederLimbTr[1].localPosition = Vector3.zero;
							bleederLimbTr[1].localRotation = Quaternion.identity;

							ragdollDroppable[3].ResetPlayed();
						}
						else
						{
							ragdollArmLimbGo.SetActive(false);
							ragdollFeetLimbGo.SetActive(false);
						}
						break;
					// A hit on the legs, once the legs gore slot (4) is wounded, detaches the feet
					// in the same way as case 7. It uses the feet gore sprite, and no force is
					// added to the feet.
					case 6:
						if (bodyPartGoreLevel[4] >= 1)
						{
							ragdollArmLimbGo.SetActive(false);
							ragdollFeetLimbGo.SetActive(true);
							boneGore[2].SetActive(true);
							limbSr[2].sprite = sr[7].sprite;
							limbSr[3].sprite = sr[15].sprite;
							limbGore[1].sprite = bodyPartGore[5].sprite;
							ragdollFeetLimb.position = ragdoll[7].position;
							ragdollFeetLimb.rotation = ragdoll[7].rotation;
							throwableManager.TransferJavelinsToDismembered(cMaster.cMotor.dir, 7, ragdollFeetLimb);
							ragdoll[7].gameObject.SetActive(false);
							bleederLimbTr[0].parent = ragdoll[6];
							bleederLimbTr[0].localPosition = Vector3.up * -0.33f;
							bleederLimbTr[0].localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
							bleederLimbTr[1].parent = ragdollFeetLimb;
							bleederLimbTr[1].localPosition = Vector3.zero;
							bleederLimbTr[1].localRotation = Quaternion.identity;

							ragdollDroppable[4].ResetPlayed();
						}
						else
						{
							ragdollArmLimbGo.SetActive(false);
							ragdollFeetLimbGo.SetActive(false);
						}
						break;
					case 7:
						if (bodyPartGoreLevel[5] >= 1)
						{
							ragdollArmLimbGo.SetActive(false);
							ragdollFeetLimbGo.SetActive(true);
							boneGore[2].SetActive(true);
							limbSr[2].sprite = sr[7].sprite;
							limbSr[3].sprite = sr[15].sprite;
							limbGore[1].sprite = bodyPartGore[5].sprite;
							ragdollFeetLimb.position = ragdoll[7].position;
							ragdollFeetLimb.rotation = ragdoll[7].rotation;
							throwableManager.TransferJavelinsToDismembered(cMaster.cMotor.dir, 7, ragdollFeetLimb);
							ragdoll[7].gameObject.SetActive(false);
							bleederLimbTr[0].parent = ragdoll[6];
							bleederLimbTr[0].localPosition = Vector3.up * -0.33f;
							bleederLimbTr[0].localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
							bleederLimbTr[1].parent = ragdollFeetLimb;
							bleederLimbTr[1].localPosition = Vector3.zero;
							bleederLimbTr[1].localRotation = Quaternion.identity;

							ragdollDroppable[4].ResetPlayed();

						}
						else
						{
							ragdollArmLimbGo.SetActive(false);
							ragdollFeetLimbGo.SetActive(false);
						}
						break;
					// Other parts (head, torso, upper arms, weapon, shield) never sever a limb.
					default:
							ragdollArmLimbGo.SetActive(false);
							ragdollFeetLimbGo.SetActive(false);
						break;
				}
				}

				// Runs whether or not gore is enabled.
				throwableManager.TransferJavelinsToRagdoll(cMaster.cMotor.dir);
		}
		else
		{
			// Undo: the parts hidden by severing are shown again, the limb and bone sprites are
			// hidden, and the ragdoll gore sprites are cleared so the next death starts clean.
			throwableManager.DespawnRagdollJavs(cMaster.cMotor.dir);

			for (int i = 0; i < ragdollGore.Length; i++)
			{
				ragdollGore[i].sprite = null;
			}
			ragdollArmLimbGo.SetActive(false);
			ragdollFeetLimbGo.SetActive(false);
			ragdoll[3].gameObject.SetActive(true);
			ragdoll[5].gameObject.SetActive(true);
			ragdoll[7].gameObject.SetActive(true);
			for (int i = 0; i < boneGore.Length; i++)
			{
				boneGore[i].SetActive(false);
			}
			go.SetActive(false);
		}
		ragdollSpawned = toggle;
	}

	/// <summary>
	/// Copies every live sprite onto the ragdoll, treating the shield slot specially, then copies
	/// the gore of every slot whose level is above 0. Slots at level 0 keep their current ragdoll
	/// sprite, which is null after ToggleRagdoll(false, ...).
	/// </summary>
	public void UpdateRagdollSprites()
	{
		for (int i = 0; i < sr.Length; i++)
		{
			if (i != (int)CM_SPRITE_INDEX.SHIELD)
			{
				sr[i].sprite = cMaster.cSprites.GetCharacterSprite(i);
			}
			else
			{
				// A destroyed shield matches neither branch, so its broken sprite from
				// DestroyShield is kept.
				if (cMaster.GetHasShield() && !cMaster.shieldDestroyed)
				{
					if (!ragdollShield.gameObject.activeSelf)
					{
						ragdollShield.gameObject.SetActive(true);
					}
					sr[i].sprite = cMaster.cSprites.GetCharacterSprite(i);
				}
				else if (!cMaster.GetHasShield() && !cMaster.shieldDestroyed)
				{
					if (ragdollShield.gameObject.activeSelf)
					{
						ragdollShield.gameObject.SetActive(false);
					}
				}
			}
		}

		for (int i = 0; i < ragdollGore.Length; i++)
		{
			if (bodyPartGoreLevel[i] > 0)
			{
				ragdollGore[i].sprite = bodyPartGore[i].sprite;
			}
		}
	}

	/// <summary>
	/// Adds live gore and restarts the bleeder only when gore is on and lastHitType is above 1. For
	/// a body part not listed here (upper arms, weapon, shield), the switch does nothing, but the
	/// bleeder still replays at its last position.
	/// </summary>
	public void GetHit(int _bodyPartHit)
	{
		if (gore > 0 && cMaster.lastHitType > 1)
		{
			switch (_bodyPartHit)
			{
				case 0:
					AddCharacterGore(0);
					// The torso bleeder sits 0.2 units along the torso's up axis. Limb bleeders
					// sit 0.3 units against it, toward the lower end of the part.
					bleederTr.position = cBodyPart[0].position + cBodyPart[0].up * 0.2f;
					break;
				case 1:
					AddCharacterGore(1);
					bleederTr.position = cBodyPart[1].position;
					break;
				case 3:
					AddCharacterGore(2);
					bleederTr.position = cBodyPart[3].position + cBodyPart[3].up * -0.3f;
					break;
				case 5:
					AddCharacterGore(3);
					bleederTr.position = cBodyPart[5].position + cBodyPart[5].up * -0.3f;
					break;
				case 6:
					AddCharacterGore(4);
					bleederTr.position = cBodyPart[6].position + cBodyPart[6].up * -0.3f;
					break;
				case 7:
					AddCharacterGore(5);
					bleederTr.position = cBodyPart[7].position + cBodyPart[7].up * -0.3f;
					break;
			}
			// The position is set in world space and then the rotation is reset to a fixed local
			// 45 degrees.
			bleederTr.localRotation = Quaternion.Euler(bleederRot);
			// Clear followed by Play restarts the burst even if the previous one is still playing.
			bleeder.Clear();
			bleeder.Play();
		}
	}

	/// <summary>
	/// ToggleRagdoll runs first, because the death bleeder below is placed from ragdoll transforms
	/// that only have the right pose after it.
	/// </summary>
	public void Die(int _bodyPartHit)
	{
		ToggleRagdoll(true, _bodyPartHit);

		// DestroyShield detached the ragdoll shield from any parent, so here it is put back under
		// the ragdoll root.
		if (shieldHasBeenDestroyed)
		{
			ragdollShield.parent = tr;
		}

		if (gore > 0)
		{
			switch (_bodyPartHit)
			{
				case 0:
					AddRagdollGore(0);
					deathBleederTr.position = ragdoll[0].position + ragdoll[0].up * 0.2f;
					break;
				case 1:
					AddRagdollGore(1);
					deathBleederTr.position = ragdoll[1].position;
					break;
				case 3:
					AddRagdollGore(2);
					deathBleederTr.position = ragdoll[3].position + ragdoll[3].up * -0.3f;
					break;
				case 5:
					AddRagdollGore(3);
					deathBleederTr.position = ragdoll[5].position + ragdoll[5].up * -0.3f;
					break;
				case 6:
					AddRagdollGore(4);
					deathBleederTr.position = ragdoll[6].position + ragdoll[6].up * -0.3f;
					break;
				case 7:
					AddRagdollGore(5);
					deathBleederTr.position = ragdoll[7].position + ragdoll[7].up * -0.3f;
					break;
			}
			deathBleederTr.localRotation = Quaternion.Euler(deathBleederRot);
			deathBleeder.Clear();
			deathBleeder.Play();
		}
		// The enemy's velocity is clamped so that x is between 2 and 10 in this character's facing
		// direction, and y is between 2 and 10. For example, with dir = 1 an enemy velocity of
		// (-3, 0) becomes (2, 2).
		Vector2 _enemyVel = cMaster.enemy.GetRbVelocity();
		if (cMaster.cMotor.dir > 0)
		{
			_enemyVel.x = Mathf.Clamp(_enemyVel.x, 2f, 10f);
		}
		else
		{
			_enemyVel.x = Mathf.Clamp(_enemyVel.x, -10f, -2f);
		}
		_enemyVel.y = Mathf.Clamp(_enemyVel.y, 2f, 10f);
		DeathAnimateRagdoll(cMaster.GetRbVelocity(), _enemyVel, _bodyPartHit);

		// The dropped weapon gets a random push upward and to either side, plus a small random
		// spin.
		ragdollWeaponRb.AddForce(new Vector2(Random.Range(-10f, 10f), Random.Range(10f, 25f)));
		ragdollWeaponRb.AddTorque(Random.Range(-2f, 2f));

		// Without a shield, the ragdoll shield is hidden unless it was destroyed; a destroyed
		// shield stays as debris.
		if (cMaster.GetHasShield())
		{
			ragdollShieldRb.AddForce(new Vector2(1f * cMaster.cMotor.dir, 20f));
			ragdollShieldRb.AddTorque(0.5f * cMaster.cMotor.dir);
		}
		else
		{
			if (!cMaster.shieldDestroyed)
			{
				ragdollShield.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Picks one of three fall styles (Random.Range with int bounds returns 0, 1 or 2). The
	/// combined velocity is clamped to between 2 and 8 in the facing direction for x, and between 2
	/// and 5 for y. For example, with dir = 1, (1, 0) + (4, 3) = (5, 3), and style 0 applies (100,
	/// 60) to the torso.
	/// </summary>
	void DeathAnimateRagdoll(Vector2 _vel, Vector2 _enemyVel, int _bodyPartHit)
	{
		int random = Random.Range(0, 3);
		Vector2 addForce = _vel + _enemyVel;
		if (cMaster.cMotor.dir < 0)
		{
			addForce.x = Mathf.Clamp(addForce.x, -8f, -2f);
		}
		else
		{
			addForce.x = Mathf.Clamp(addForce.x, 2f, 8f);
		}
		addForce.y = Mathf.Clamp(addForce.y, 2f, 5f);
				if (random == 0)
				{
					ragdollRb[0].AddForce(addForce * 20f);
					ragdollRb[2].AddTorque(-10f * cMaster.cMotor.dir);
					ragdollRb[3].AddTorque(-2f * cMaster.cMotor.dir);
					ragdollRb[4].AddTorque(-10f * cMaster.cMotor.dir);
					ragdollRb[5].AddTorque(-2f * cMaster.cMotor.dir);
					// Torso spin depends on the hit: any value below 2 (head, torso, and negative
					// values such as the weapon) spins one way, and legs or feet spin the other.
					// Arm hits add no torso spin.
					if (_bodyPartHit < 2)
					{
						ragdollRb[0].AddTorque(Random.Range(-35f, -10f) * cMaster.cMotor.dir);
					}
					else if (_bodyPartHit > 5)
					{
						ragdollRb[0].AddTorque(Random.Range(10f, 30f) * cMaster.cMotor.dir);
					}
				}
				else if (random == 1)
				{
					ragdollRb[0].AddForce(addForce * 10f);
					if (_bodyPartHit < 2)
					{
						ragdollRb[0].AddTorque(Random.Range(5f, 20f) * cMaster.cMotor.dir);
					}
					else if (_bodyPartHit > 5)
					{
						ragdollRb[0].AddTorque(Random.Range(-20f, -5f) * cMaster.cMotor.dir);
					}
				} 
				else
				{
					ragdollRb[0].AddForce(addForce * 2f);
					ragdollRb[2].AddTorque(-20f * cMaster.cMotor.dir);
					ragdollRb[4].AddTorque(-20f * cMaster.cMotor.dir);
				}
				// With gore on, there is a 1-in-4 chance of the delayed twitching.
				if (gore > 0 && Random.Range(0, 4) == 0)
				{
					StartCoroutine(DeathJerks());
				}
	}

	/// <summary>
	/// A twitch sequence over about 1.2 seconds. After 0.6 s, torso speed drops to a tenth, an
	/// upward kick and a spin are applied, and the death bleeder is moved 0.65 units up its parent,
	/// turned 90 degrees and replayed with a grunt. Smaller upward kicks follow at 1.0 s and 1.2 s.
	/// </summary>
	IEnumerator DeathJerks()
	{
		yield return new WaitForSeconds(0.6f);
		ragdollRb[0].velocity *= 0.1f;
		ragdollRb[0].AddForce(Vector2.up * Random.Range(30f, 60f));
		ragdollRb[0].AddTorque(Random.Range(20f, 40f) * cMaster.cMotor.dir);
		deathBleederTr.localPosition = Vector2.up * 0.65f;
		Vector3 rot = Vector3.zero;
		rot.z = 90f;
		deathBleederTr.localRotation = Quaternion.Euler(rot);
		deathBleeder.Play();
		SoundManager.instance.Grunt(2);
		yield return new WaitForSeconds(0.4f);
		ragdollRb[0].AddForce(Vector2.up * Random.Range(20f, 50f));
		yield return new WaitForSeconds(0.2f);
		ragdollRb[0].AddForce(Vector2.up * Random.Range(10f, 40f));
		deathBleeder.Play();
	}

	/// <summary>
	/// Turns the ragdoll shield into broken debris at the live shield's pose. It clears the live
	/// shield sprite and sets shieldHasBeenDestroyed, so that Die later puts the debris back under
	/// the ragdoll root.
	/// </summary>
	public void DestroyShield()
	{
		ragdollShield.parent = null;
		ragdollShield.gameObject.SetActive(true);
		ragdollShieldRb.simulated = true;
		ragdollShield.position = cShield.position;
		ragdollShield.rotation = cShield.rotation;
		ragdollShieldColl.radius = cMaster.cStats.shieldRadius * 0.7f;
		cMaster.cSprites.SetCharacterSprite((int)CM_SPRITE_INDEX.SHIELD, null);
		sr[(int)CM_SPRITE_INDEX.SHIELD].sprite = cMaster.cSprites.GetBrokenShieldSprite();
		ragdollDroppable[2].ResetPlayed();
		shieldHasBeenDestroyed = true;
	}

	/// <summary>
	/// Raises a gore slot by one level, capped at its sprite array's last index, then shows that
	/// sprite. For example, with 3 torso sprites, hits move the level 0 → 1 → 2 → 2. Both arm slots
	/// use the same hand sprites.
	/// </summary>
	void AddCharacterGore(int _bodyPart)
	{
		if (_bodyPart == 0)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreTorso.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] += 1;
			}
			bodyPartGore[_bodyPart].sprite = ItemManager.instance.goreTorso[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 1)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreHead.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] += 1;
			}
			bodyPartGore[_bodyPart].sprite = ItemManager.instance.goreHead[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 2)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreHand.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] += 1;
			}
			bodyPartGore[_bodyPart].sprite = ItemManager.instance.goreHand[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 3)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreHand.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] += 1;
			}
			bodyPartGore[_bodyPart].sprite = ItemManager.instance.goreHand[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 4)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreLegs.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] += 1;
			}
			bodyPartGore[_bodyPart].sprite = ItemManager.instance.goreLegs[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 5)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreFeet.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] += 1;
			}
			bodyPartGore[_bodyPart].sprite = ItemManager.instance.goreFeet[bodyPartGoreLevel[_bodyPart]];
		}
	}

	/// <summary>
	/// Writes to the ragdoll sprite and not the live one. Any level below the array's last index is
	/// set to 2 rather than incremented. For example, with 4 sprites, levels 0 to 2 become 2 and
	/// level 3 stays at 3. The shared level is changed as well.
	/// </summary>
	void AddRagdollGore(int _bodyPart)
	{
		if (_bodyPart == 0)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreTorso.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] = 2;
			}
			ragdollGore[_bodyPart].sprite = ItemManager.instance.goreTorso[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 1)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreHead.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] = 2;
			}
			ragdollGore[_bodyPart].sprite = ItemManager.instance.goreHead[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 2)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreHand.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] = 2;
			}
			ragdollGore[_bodyPart].sprite = ItemManager.instance.goreHand[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 3)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreHand.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] = 2;
			}
			ragdollGore[_bodyPart].sprite = ItemManager.instance.goreHand[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 4)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreLegs.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] = 2;
			}
			ragdollGore[_bodyPart].sprite = ItemManager.instance.goreLegs[bodyPartGoreLevel[_bodyPart]];
		}
		else if (_bodyPart == 5)
		{
			if (bodyPartGoreLevel[_bodyPart] < ItemManager.instance.goreFeet.Length - 1)
			{
				bodyPartGoreLevel[_bodyPart] = 2;
			}
			ragdollGore[_bodyPart].sprite = ItemManager.instance.goreFeet[bodyPartGoreLevel[_bodyPart]];
		}
	}

	/// <summary>
	/// Each kill step adds one level, up to 3. Nothing changes when gore is off.
	/// </summary>
	public void IncreaseWeaponGore()
	{
		if (gore > 0)
		{
			if (weaponGoreLevel < 3)
			{
				weaponGoreLevel += 1;
				weaponGore.sprite = GetWeaponGoreSprite();
			}
		}
	}

	/// <summary>
	/// Clears only the live character's gore; the ragdoll gore is cleared by ToggleRagdoll(false,
	/// ...).
	/// </summary>
	public void ResetCharacterGore()
	{
		for (int i = 0; i < bodyPartGore.Length; i++)
		{
			bodyPartGoreLevel[i] = 0;
			bodyPartGore[i].sprite = null;
		}
	}

	public void ResetWeaponGore()
	{
		weaponGoreLevel = 0;
		weaponGore.sprite = null;
	}

	/// <summary>
	/// goreWeapon is laid out in three blocks of three: sword 0 to 2, mace 3 to 5, any other type 6
	/// to 8. For example, a mace at level 2 gives 3 + 2 - 1 = 4.
	/// </summary>
	Sprite GetWeaponGoreSprite()
	{
		if (weaponGoreLevel == 0)
		{
			return null;
		}  
		else
		{
			if (cMaster.cStats.weaponType == (int)WP_TYPES.SWORD)
			{
				return ItemManager.instance.goreWeapon[Mathf.Clamp(weaponGoreLevel - 1, 0, 2)];
			}
			else if (cMaster.cStats.weaponType == (int)WP_TYPES.MACE)
			{
				return ItemManager.instance.goreWeapon[Mathf.Clamp(3 + weaponGoreLevel - 1, 3, 5)];
			}
			else
			{
				return ItemManager.instance.goreWeapon[Mathf.Clamp(6 + weaponGoreLevel - 1, 6, 8)];
			}
		}
	}

	public Transform GetThrowHand()
	{
		return cThrowHand;
	}

	/// <summary>
	/// bp is a gore slot (0 to 5), not a body-part number.
	/// </summary>
	public Sprite GetBodyPartGore(int bp)
	{
		return bodyPartGore[bp].sprite;
	}

	public Sprite GetRagdollBodyPartGore(int bp)
	{
		return ragdollGore[bp].sprite;
	}

	/// <summary>
	/// Returns the nearest of body parts 0, 1, 3, 5, 6 and 7 (the upper arms are skipped), with a
	/// one-in-three chance of moving a head hit to the torso or a feet hit to the legs. A weapon
	/// tip that can block or a held shield overrides this and returns -1 or BP.Shield.
	/// </summary>
	public int GetBodyPartHit(Vector2 _hitPos)
	{
		int bpHit = 0;
		// Starting bound is 100² + 100² = 20000 squared units, so any part within reach wins.
		float smallestDist = (Vector2.one * 100).sqrMagnitude;
		Vector2 tempPos = Vector2.zero;
		for (int i = 0; i < cBodyPart.Length; i++)
		{
			if (i != 2 && i != 4)
			{
				tempPos = cBodyPart[i].position;
				if (Mathf.Abs((tempPos - _hitPos).sqrMagnitude) < smallestDist)
				{
					bpHit = i;
					smallestDist = Mathf.Abs((tempPos - _hitPos).sqrMagnitude);
				}
			}
		}

		if (bpHit == 1)
		{
			if (Random.Range(0,3) == 0)
			{
				bpHit = 0;
			}
		}
		else if (bpHit == 7)
		{
			if (Random.Range(0, 3) == 0)
			{
				bpHit = 6;
			}
		}

		// The stored value is squared again before the block checks. For example, a nearest part
		// at squared distance 0.25 becomes 0.0625. A tip at squared distance 0.09 with radius²
		// 0.04 then scores 0.05, which is below 0.0625, so the weapon is returned as -1.
		smallestDist *= smallestDist;
		float d;

		if (cMaster.cMotor.CanWeaponBlock())
		{
			tempPos = cWeaponTip.position;
			float radius = 0.2f;
			if (cMaster.IsBlocking())
			{
				radius += 0.15f;
			}
			radius *= radius;
			d = Mathf.Abs((tempPos - _hitPos).sqrMagnitude);
			if (d - radius < 0 || (d - radius) < smallestDist)
			{
				bpHit = -1;
				smallestDist = d - radius;
			}
		}

		// The shield is checked after the weapon, against the possibly lowered bound, so it wins
		// whenever it scores lower than the weapon did.
		if (cMaster.GetHasShield())
		{
			tempPos = cShield.position;
			float radius = cMaster.cStats.shieldRadius;
			if (cMaster.IsBlocking())
			{
				radius += 0.3f;
			}
			radius *= radius;
			d = Mathf.Abs((tempPos - _hitPos).sqrMagnitude);
			if (d - radius < 0 || (d - radius) < smallestDist)
			{
				bpHit = (int)BP.Shield;
				smallestDist = d - radius;
			}
		}

		return bpHit;
	}

	/// <summary>
	/// Arm parts 2 to 5 map to the torso, and parts 0, 1, 6 and 7 map to themselves. A negative
	/// value returns the live shield if it equals BP.Shield, and null otherwise.
	/// </summary>
	public Transform GetBodyPartTr(int bp)
	{
		if (bp > 1 && bp < 6)
		{
			return cBodyPart[0];
		}
		else
		{
			if (bp > -1)
			{
				return cBodyPart[bp];
			}
			else
			{
				if (bp == (int)BP.Shield)
				{
					return cShield;
				}
				else
				{
					return null;
				}
			}
		}
	}

	/// <summary>
	/// Same mapping as GetBodyPartTr, applied to the ragdoll.
	/// </summary>
	public Transform GetRagdollPartTr(int bp)
	{
		if (bp > 1 && bp < 6)
		{
			return ragdoll[0];
		}
		else
		{
			if (bp > -1)
			{
				return ragdoll[bp];
			}
			else
			{
				if (bp == (int)BP.Shield)
				{
					return ragdollShield;
				}
				else
				{
					return null;
				}
			}
		}
	}

	/// <summary>
	/// Local offset of the blood sprite from the weapon tip, indexed by weaponType. The third type
	/// sits slightly below the tip.
	/// </summary>
	Vector2[] weaponGorePos = { new Vector2(0, 0.15f), new Vector2(0, 0.15f), new Vector2(0, -0.105f) };

	public void SetWeaponGorePos()
	{
		weaponGoreTr.localPosition = weaponGorePos[cMaster.cStats.weaponType];
	}

	public void SetRagdollWeaponGorePos()
	{
		ragdollWeaponGoreTr.localPosition = weaponGorePos[cMaster.cStats.weaponType];
	}

	/// <summary>
	/// Clears the live character's gore and weapon blood, repositions the weapon blood, and clears
	/// the destroyed-shield flag. It does not touch the ragdoll.
	/// </summary>
	public void ArcadeEnemyRespawn()
	{
		ResetCharacterGore();
		ResetWeaponGore();
		SetWeaponGorePos();
		shieldHasBeenDestroyed = false;
	}
}
