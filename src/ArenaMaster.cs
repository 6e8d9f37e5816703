/*
 * Keeps a pool of 18 blood-stain sprites under the arena and places them on the floor when
 * SpawnBlood is called, but only while the gore option read in Start is above zero. A hit near an
 * existing stain thickens that stain rather than adding a new one. Otherwise the first unused slot
 * is taken, and once all slots are in use they are recycled in turn.
 */
using UnityEngine;

public class ArenaMaster : MonoBehaviour
{
	Transform tr;

	int gore;

	[SerializeField]
	Sprite[] bloodStainSprite;
	/// <summary>
	/// All per-slot arrays share this length of 18 and the same index; Awake looks up each slot's
	/// object by name.
	/// </summary>
	GameObject[] bloodStain = new GameObject[18];
	Transform[] bloodStainTr = new Transform[18];
	SpriteRenderer[] bloodStainSr = new SpriteRenderer[18];
	bool[] bloodStainSpawned = new bool[18];
	int[] bloodStainVariation = new int[18];
	/// <summary>
	/// Levels 0 to 2 pick one of three sprites for the slot's variation; levels 3 to 5 keep the
	/// last sprite and only raise alpha.
	/// </summary>
	int[] bloodStainLevel = new int[18];
	Vector3 bloodStainPos = new Vector3(0f, 0.01f, 0f);
	/// <summary>
	/// One Color is shared by every slot, and its alpha is rewritten before each assignment.
	/// </summary>
	Color bloodStainColor = new Color(1f, 1f, 1f, 0.7f);
	int lastSpawnedBlood;

	void Awake(){
		tr = GetComponent<Transform> ();
		for (int x = 0; x < bloodStain.Length; x++) {
			bloodStain [x] = tr.Find ("BloodStains/BloodStain" + x).gameObject;
			bloodStainTr [x] = bloodStain [x].GetComponent<Transform> ();
			bloodStainSr [x] = bloodStain [x].GetComponent<SpriteRenderer> ();
			// This gives variation x mod 3, so slots cycle 0, 1, 2 and the sprite array needs 9
			// entries.
			if (x == 0 || x == 3 || x == 6 || x == 9 || x == 12 || x == 15) {
				bloodStainVariation [x] = 0;
			} else if (x == 1 || x == 4 || x == 7 || x == 10 || x == 13 || x == 16) {
				bloodStainVariation [x] = 1;
			} else { 
				bloodStainVariation [x] = 2;
			}
			bloodStainSr [x].color = bloodStainColor;
			bloodStain [x].SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {
		gore = GameMaster.instance.option [(int)OPTION_TYPES.GORE];
	}
	
	public void SpawnBlood(float _xPos, int _dir){
		if (gore > 0) {
			for (int x = 0; x < bloodStain.Length; x++) {
				if (bloodStainSpawned [x]) {
					// The stain sits 0.3 units behind the hit along _dir: an _xPos of 2 with a
					// _dir of 1 gives 1.7, and any spawned stain within 0.5 of that point is
					// thickened instead.
					if (Mathf.Abs (_xPos + -0.3f * _dir - bloodStainTr[x].position.x) < 0.5f){
						IncreaseBloodDensity (x);
						return;
					}
				} 
			}
			for (int x = 0; x < bloodStain.Length; x++){
				if (!bloodStainSpawned [x]) {
					bloodStainSpawned [x] = true;
					bloodStainLevel [x] = 0;
					bloodStain [x].SetActive (true);
					int index = bloodStainVariation [x] * 3 + bloodStainLevel [x];
					bloodStainSr [x].sprite = bloodStainSprite [index];
					bloodStainPos.x = _xPos + -0.3f * _dir;
					bloodStainPos.z = Random.Range (-0.3f, 0.3f);
					bloodStainTr [x].position = bloodStainPos;
					lastSpawnedBlood = x;
					return;
				}
			}
			// Only reached when all 18 slots are spawned; the slot after the last one written is
			// overwritten.
			lastSpawnedBlood++;
			if (lastSpawnedBlood >= bloodStain.Length) {
				lastSpawnedBlood = 0;
			}
			bloodStainLevel [lastSpawnedBlood] = 0;
			// A reused stain starts again at the first level's alpha.
			bloodStainColor.a = 0.7f;
			bloodStainSr [lastSpawnedBlood].color = bloodStainColor;
			bloodStainSr [lastSpawnedBlood].sprite = bloodStainSprite [bloodStainVariation[lastSpawnedBlood]*3];
			bloodStainPos.x = _xPos + -0.3f * _dir;
			bloodStainPos.z = Random.Range (-0.3f, 0.3f);
			bloodStainTr [lastSpawnedBlood].position = bloodStainPos;
		}
	}

	void IncreaseBloodDensity(int _blood){
		if (bloodStainLevel [_blood] < 2) {
			bloodStainLevel [_blood]++;
			int index = bloodStainVariation [_blood] * 3 + bloodStainLevel [_blood];
			bloodStainSr [_blood].sprite = bloodStainSprite [index];
		} else if (bloodStainLevel [_blood] < 5) {
			bloodStainLevel [_blood]++;
			// Alpha steps up by 0.1 per level, so level 3 gives 0.8, level 4 gives 0.9 and level 5
			// gives 1.0; hits after that change nothing.
			bloodStainColor.a = 0.7f + (bloodStainLevel [_blood] * 0.1f -0.2f);
			bloodStainSr [_blood].color = bloodStainColor;
		}
		return;
	}
}
