/*
 * Runs a pool of ten Consumable children, two floating damage and heal labels, and two impact
 * effects for a two-player battle. EquipConsumable activates a free pooled object and returns its
 * index, which ThrowConsumable then uses. ConsumableEffect damages, heals or shields player 1 or
 * 2, refreshes the HUD and starts a label through ConsumableText, which Update animates and hides.
 * Awake must run first, since it finds children, cameras, HUD and players by name.
 */
using UnityEngine;

public class ConsumableManager : MonoBehaviour
{
	private Transform tr;
	private BattleHUD battleHUD;

	/// <summary>
	/// Awake fills this from children named Consumable0 to Consumable9, so the scene must contain
	/// all ten.
	/// </summary>
	Consumable[] consumable = new Consumable[10];

	Camera cam;
	Camera uiCam;

	public CharacterMaster p1;
	public CharacterMaster p2;

	public Sprite[] consumableSprite;

	int activeConsumables;

	//Consumable FX
	Transform fx1;
	Animator fx1Anim;
	Transform fx2;
	Animator fx2Anim;

    void Awake()
    {
		tr = GetComponent<Transform>();
		battleHUD = GameObject.Find("HUD").GetComponent<BattleHUD>();

		for (int i = 0; i < consumable.Length; i++)
		{
			consumable[i] = tr.Find("Consumable" + i).GetComponent<Consumable>();
		}

		cam = GameObject.Find("Camera").GetComponent<Camera>();
		uiCam = GameObject.Find("UICamera").GetComponent<Camera>();

		p1 = GameObject.Find("P1").GetComponent<CharacterMaster>();
		p2 = GameObject.Find("P2").GetComponent<CharacterMaster>();

		//Consumable Text
		for (int j = 0; j < consumeableTextTr.Length; j++)
		{
			// The text arrays are already sized to two by their field initializers, so this finds
			// ConsumeableText0 and ConsumeableText1.
			consumeableTextTr[j] = tr.Find("ConsumeableText" + j);
			consumeableText[j] = consumeableTextTr[j].GetComponent<TextMesh>();
		}

		//Consumable FX
		fx1 = tr.Find("ConsumeFX1").GetComponent<Transform>();
		fx1Anim = fx1.GetComponent<Animator>();
		fx2 = tr.Find("ConsumeFX2").GetComponent<Transform>();
		fx2Anim = fx2.GetComponent<Animator>();
	}

    // Update is called once per frame
    void Update()
    {
		for (int i = 0; i < consumeableText.Length; i++)
		{
			if (consumeableTextActive[i])
			{
				if (consumeableTextTimer[i] < 1)	//Increase timer to 1
				{
					// At 2 per second a label runs from 0 to 1 in about half a second.
					consumeableTextTimer[i] += 2.0f * Time.deltaTime;
					if (consumeableTextTimer[i] > 1)	//If timer is more than 1, set it to 1
					{
						consumeableTextTimer[i] = 1;
					}

					t = consumeableTextTimer[i];
					// Eases the linear timer: 0.25 becomes 0.0625 * 2.5 = 0.15625 and 0.5 stays
					// 0.5, so motion starts and ends slowly.
					t = t * t * (3f - 2f * t);	//Smoothstep

					consumeableTextTr[i].position = Vector3.Lerp(consumeableTextPos[i], consumeableTextPos[i] + Vector2.up * 0.3f, t);
					consumeableTextTr[i].localScale = Vector3.Lerp(Vector3.one * 1.3f, Vector3.one * 0.8f, t);

					//Type 0: Damage Text; Type 1: Heal Text
					if (consumeableTextType[i] == 0)	//Change text color to damageColor
					{
						consumeableText[i].color = Color.Lerp(dmgTextClrO, dmgTextClrT, t);
					}
					else	//Change text color to healColor
					{
						consumeableText[i].color = Color.Lerp(healTextClrO, healTextClrT, t);
					}
				}
				else
				{
					// Reached on the frame after the timer hits 1, which frees the slot for
					// ConsumableText.
					consumeableTextActive[i] = false;
					consumeableTextTr[i].gameObject.SetActive(false);
				}
			}
		}
    }

	/// <summary>
	/// Uses the first inactive slot in index order and returns its index, or -1 when all ten are
	/// active.
	/// </summary>
	public int EquipConsumable(int _type, int _target, Transform _equipper, int _shieldId = 1)
	{
		for (int i = 0; i < consumable.Length; i++)
		{
			if (!consumable[i].gameObject.activeSelf)
			{
				consumable[i].gameObject.SetActive(true);
				consumable[i].SpawnAs(_type, _target, _equipper, _shieldId);
				return i;
			}
		}

		return -1;
	}

	public void DisableConsumables()
	{
		for (int i = 0; i < consumable.Length; i++)
		{
			// Only the active consumables are passed to Disable; the pooled ones are already off.
			if (consumable[i].gameObject.activeSelf)
			{
				consumable[i].Disable();
			}
		}
	}

	public bool ConsumableExists(int team, int type)
	{
		for (int i = 0; i < consumable.Length; i++)
		{
			// Wine and shields are aimed at their own team.
			if (consumable[i].type == type && consumable[i].spawned && consumable[i].target == team)
			{
				return true;
			}
		}

		return false;
	}

	public void ThrowConsumable(int _consumableId)
	{
		// The id is an index returned by EquipConsumable.
		consumable[_consumableId].Throw();
	}

	public void RegisterConsumable(int _reg)
	{
		activeConsumables += _reg;
	}

	public void ConsumableEffect(int _type, int _player, Vector2 _pos, int _itemId = 0)
	{
		// Type 0 damages, 1 heals 25, 2 equips a shield. For a player other than 1 or 2, no stats
		// change, but the sound still plays, plus the label for types 1 and 2.
		if (_type == 0)
		{
			if (_player == 1)
			{
				// Health is read before and after GetHit so the label shows what was really lost,
				// e.g. 100 then 93 shows -7; no label appears when nothing was lost.
				int health = p1.cStats.health;

				p1.GetHit(5, 1, _pos, 10, 5, 9, false);
				
				health -= p1.cStats.health;
				if (health > 0)
				{
					ConsumableText(0, "-" + health, _pos);
				}
			}
			else if (_player == 2)
			{
				int health = p2.cStats.health;

				p2.GetHit(5, 1, _pos, 10, 5, 9, false);

				health -= p2.cStats.health;
				if (health > 0)
				{
					ConsumableText(0, "-" + health, _pos);
				}
			}

			SoundManager.instance.HitMaterial(9);
		}
		else if (_type == 1)
		{
			if (_player == 1)
			{
				p1.Heal(25);
				battleHUD.SetP1Health(p1.cStats.health, 0, 0, false);
			}
			else if (_player == 2)
			{
				p2.Heal(25);
				battleHUD.SetP2Health(p2.cStats.health, 0, 0, false);
			}

			ConsumableText(1, "+25", _pos);
			SoundManager.instance.Consume(0);
		}
		else if (_type == 2)
		{
			if (_player == 1)
			{
				p1.EquipShield(_itemId);
				battleHUD.SetShieldHealth(1, p1.cStats.shieldHealth, true);
			}
			else if (_player == 2)
			{
				p2.EquipShield(_itemId);
				battleHUD.SetShieldHealth(2, p2.cStats.shieldHealth, true);
			}

			ConsumableText(1, "+Shield", _pos);
			SoundManager.instance.Equip(1);
		}
	}

	//Consumable Damage and Heal text
	Color dmgTextClrO = new Color(1, 0, 0, 1);
	Color dmgTextClrT = new Color(1, 0, 0, 0);

	Color healTextClrO = new Color(0, 1, 0, 1);
	Color healTextClrT = new Color(0, 1, 0, 0);

	/// <summary>
	/// Index i of each of these arrays describes the same label; ConsumableText fills a slot and
	/// Update animates and frees it.
	/// </summary>
	bool[] consumeableTextActive = new bool[2];
	int[] consumeableTextType = new int[2];

	float[] consumeableTextTimer = new float[2];
	TextMesh[] consumeableText = new TextMesh[2];
	Transform[] consumeableTextTr = new Transform[2];
	
	Vector2[] consumeableTextPos = new Vector2[2];
	float t;	//Used for smoothstep

	void ConsumableText(int _type, string _text, Vector2 _pos)
	{
		// Fallback when both labels are busy: the one with the largest timer, closest to
		// finishing; if every timer is 0 it stays slot 0.
		int leastActiveText = 0;
		float leastActiveTimer = 0;

		for (int i = 0; i < consumeableText.Length; i++)
		{
			if (!consumeableTextActive[i])
			{
				consumeableTextActive[i] = true;
				consumeableTextTr[i].gameObject.SetActive(true);
				consumeableTextTr[i].localScale = Vector3.one * 1.3f;
				consumeableTextTimer[i] = 0;
				consumeableTextPos[i] = _pos;
				// World point to screen with the main camera, then back to world with the UI
				// camera, so the label drawn by the UI camera sits over the hit.
				consumeableTextPos[i] = cam.WorldToScreenPoint(consumeableTextPos[i]);
				consumeableTextPos[i] = uiCam.ScreenToWorldPoint(consumeableTextPos[i]);
				consumeableTextType[i] = _type;
				consumeableText[i].text = _text;
				return;
			}
			else if (consumeableTextTimer[i] > leastActiveTimer)
			{
				leastActiveText = i;
				leastActiveTimer = consumeableTextTimer[i];
			}
		}

		consumeableTextActive[leastActiveText] = true;
		consumeableTextTr[leastActiveText].gameObject.SetActive(true);
		consumeableTextTr[leastActiveText].localScale = Vector3.one * 1.3f;
		consumeableTextTimer[leastActiveText] = 0;
		consumeableTextPos[leastActiveText] = _pos;
		consumeableTextPos[leastActiveText] = cam.WorldToScreenPoint(consumeableTextPos[leastActiveText]);
		consumeableTextPos[leastActiveText] = uiCam.ScreenToWorldPoint(consumeableTextPos[leastActiveText]);
		consumeableTextType[leastActiveText] = _type;
		consumeableText[leastActiveText].text = _text;
	}

	/// <summary>
	/// Returns a body part of player 1 or 2, or null for any other target.
	/// </summary>
	public Transform GetPickupTr(int _target, int _bp)
	{
		if (_target == 1)
		{
			return p1.cGore.GetBodyPartTr(_bp);
		}
		else if (_target == 2)
		{
			return p2.cGore.GetBodyPartTr(_bp);
		}

		return null;
	}

	public void FX(int _fx, int _target, Vector2 pos)
	{
		if (_fx == 0)
		{
			// Target 1 plays on fx2 and target 2 on fx1; only effect 0 does anything.
			if (_target == 1)
			{
				fx2.position = pos;
				fx2Anim.SetTrigger("ImpS");
			}
			else if (_target == 2)
			{
				fx1.position = pos;
				fx1Anim.SetTrigger("ImpS");
			}
		}
	}
}
