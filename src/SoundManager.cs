using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton audio player. Music and ambience have their own sources; every other effect takes the
/// first idle source of a pool of 16, and is silently dropped when all are busy.
/// </summary>
public class SoundManager : MonoBehaviour {

	// Properties.
	public static SoundManager instance = null;

	// Classes.
	private Transform tr;

	// Misc. componnets.
	[SerializeField] private AudioSource[] audioSource = new AudioSource[16];
	[SerializeField] private AudioSource musicSource;
	[SerializeField] private AudioSource ambienceSource;

	private bool musicOn = true;
	private bool soundOn = true;

	private int musicPlaying = -1;

	private Coroutine fadeMusicEnum;

	// Audio clips.
	[SerializeField] private AudioClip[] music;
	[SerializeField] private AudioClip[] ambience;
	[SerializeField] private AudioClip chat;
	[SerializeField] private AudioClip[] land;
	[SerializeField] private AudioClip[] swoosh;
	[SerializeField] private AudioClip[] hitBody;
	[SerializeField] private AudioClip[] hitMat;
	[SerializeField] private AudioClip[] grunt;
	[SerializeField] private AudioClip[] pickup;
	[SerializeField] private AudioClip[] equip;
	[SerializeField] private AudioClip[] consume;
	[SerializeField] private AudioClip[] titleSound;
	[SerializeField] private AudioClip deathSlomo;
	[SerializeField] private AudioClip[] uiSound;
	private int rand;

	// ------------------------------------------------------------------------

	void Awake () {
		// The first instance wins and later copies destroy themselves, so a scene reload keeps one
		// player running.
		if (instance == null) {
			instance = this;
		}
		else if (instance != null) {
			Destroy (gameObject);
		}
		DontDestroyOnLoad (this);

		tr = GetComponent<Transform> ();
		// Each pooled source must be a child named AudioSource0, AudioSource1 and so on, one per
		// array slot; a missing child throws here.
		for (int i = 0; i < audioSource.Length; i++) {
			audioSource [i] = tr.Find ("AudioSource" + i).GetComponent<AudioSource> ();
		}
	}

	void Start () {
		// Option slot 2 is the sound setting and slot 3 the music setting; zero means off. This
		// runs in Start so GameMaster has had its Awake first.
		if (GameMaster.instance.option [2] == 0) {
			ToggleSound (false);
		}
		if (GameMaster.instance.option [3] == 0) {
			ToggleMusic (false);
		}
	}

	/// <summary> Music </summary>
	/// <param name="m"> Clip to play. </param>
	public void Music (int m) {
		// A new index swaps the track; the same index only resumes when the source has stopped.
		// While music is off, the request is ignored and the index is not recorded.
		if (musicOn) {
			if (m != musicPlaying) {
				musicPlaying = m;
				fadeMusicEnum = StartCoroutine (FadeToNewMusic ());
			}
			else if (!musicSource.isPlaying) {
				FadeInMusic ();
			}
		}
	}

	/// <summary>
	/// Stored in fadeMusicEnum like the other fades, so a later track change or fade stops it.
	/// </summary>
	IEnumerator FadeToNewMusic () {
		if (fadeMusicEnum != null) {
			StopCoroutine (fadeMusicEnum);
		}
		float t = 0f;
		while (t < 1f) {
			// Fades 0.3 to 0 over about one real second; unscaled time keeps the fade going during
			// slow motion or a zero time scale.
			musicSource.volume = Mathf.Lerp (0.3f, 0f, t);
			t += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame ();
		}
		// Volume is set back to 0.3 before playing, so the new track starts at full level with no
		// fade in. Music turned off meanwhile keeps the new clip unplayed.
		musicSource.volume = 0.3f;
		musicSource.clip = music [musicPlaying];
		if (musicOn) {
			musicSource.Play ();
		}
	}

	public void FadeInMusic () {
		if (musicOn) {
			if (fadeMusicEnum != null) {
				StopCoroutine (fadeMusicEnum);
			}
			fadeMusicEnum = StartCoroutine (FadeInMusicEnum ());
		}
	}
	
	IEnumerator FadeInMusicEnum () {
		float t = 0f;
		musicSource.UnPause ();
		while (t < 1f) {
			musicSource.volume = Mathf.Lerp (0f, 0.3f, t);
			// The half rate makes this fade in take about two real seconds.
			t += Time.unscaledDeltaTime * 0.5f;
			yield return new WaitForEndOfFrame ();
		}
	}

	public void FadeOutMusic () {
		if (musicOn) {
			if (fadeMusicEnum != null) {
				StopCoroutine (fadeMusicEnum);
			}
			fadeMusicEnum = StartCoroutine (FadeOutMusicEnum ());
		}
	}

	IEnumerator FadeOutMusicEnum () {
		float t = 0f;
		float volume = musicSource.volume;
		while (t < 1f) {
			// Starts from the level playing now, so there is no jump before the fall.
			musicSource.volume = Mathf.Lerp (volume, 0f, t);
			t += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame ();
		}
		// Pause, not Stop, so FadeInMusicEnum can resume from the same point with UnPause.
		musicSource.Pause ();
	}

	/// <summary> Ambience </summary>
	/// <param name="a"> Clip to play. </param>
	public void Ambience (int a) {
		if (soundOn) {
			ambienceSource.clip = ambience [a];
			ambienceSource.Play ();
		}
	}

	/// <summary> Chat </summary>
	public void Chat () {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					audioSource [i].clip = chat;
					audioSource [i].pitch = Random.Range (0.9f, 1.1f);
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Land </summary>
	/// <param name="s"> Clip to play. </param>
	public void Land (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					if (s == 0) {
						// Random.Range with ints excludes the upper bound, so s 0 picks one of
						// land 0 to 2; s 1 to 5 map to land 3 to 7. Any other s keeps the clip the
						// source last held.
						rand = Random.Range (0, 3);
						audioSource [i].clip = land [rand];
					}
					else if (s == 1) {
						audioSource [i].clip = land [3];
					}
					else if (s == 2) {
						audioSource [i].clip = land [4];
					}
					else if (s == 3) {
						audioSource [i].clip = land [5];
					}
					else if (s == 4) {
						audioSource [i].clip = land [6];
					}
					else if (s == 5) {
						audioSource [i].clip = land [7];
					}
					// A random pitch from 0.8 to 1.2 keeps repeats of the same clip from sounding
					// identical.
					audioSource [i].pitch = Random.Range (0.8f, 1.2f);
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Swoosh </summary>
	/// <param name="s"> Clip to play. </param>
	public void Swoosh (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					if (s == 0) {
						audioSource [i].clip = swoosh [0];
					}
					else if (s == 1) {
						audioSource [i].clip = swoosh [1];
					}
					else if (s == 2) {
						audioSource [i].clip = swoosh [2];
					}
					audioSource [i].pitch = Random.Range (0.8f, 1.2f);
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Hit body </summary>
	/// <param name="s"> Clip to play. </param>
	public void HitBody (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					if (s == 0) {
						rand = Random.Range (0, 3);
						audioSource [i].clip = hitBody [rand];
					}
					else if (s == 1) {
						audioSource [i].clip = hitBody [3];
					}
					else if (s == 2) {
						audioSource [i].clip = hitBody [4];
					}
					else if (s == 3) {
						audioSource [i].clip = hitBody [5];
					}
					audioSource [i].pitch = Random.Range (0.8f, 1.2f);
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Hit material </summary>
	/// <param name="s"> Clip to play. </param>
	public void HitMaterial (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					audioSource [i].clip = hitMat [s];
					audioSource [i].pitch = Random.Range (0.8f, 1.2f);
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Grunt </summary>
	/// <param name="s"> Clip to play. </param>
	public void Grunt (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					if (s == 0) {
						rand = Random.Range (0, 3);
						audioSource [i].clip = grunt [rand];
					}
					else if (s == 1) {
						// s 1 picks grunt 3 to 5 and s 2 picks grunt 6 or 7, since the upper bound
						// is excluded.
						rand = Random.Range (3, 6);
						audioSource [i].clip = grunt [rand];
					}
					else if (s == 2) {
						rand = Random.Range (6, 8);
						audioSource [i].clip = grunt [rand];
					}
					audioSource [i].pitch = Random.Range (0.8f, 1.2f);
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Pickup </summary>
	/// <param name="s"> Clip to play. </param>
	public void Pickup (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					if (s == 0) {
						audioSource [i].clip = pickup [0];
					}
					else if (s == 1) {
						audioSource [i].clip = pickup [1];
					}
					else if (s == 2) {
						audioSource [i].clip = pickup [2];
					}
					audioSource [i].pitch = Random.Range (0.8f, 1.2f);
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Equip </summary>
	/// <param name="s"> Clip to play. </param>
	public void Equip (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					if (s == 0) {
						audioSource [i].clip = equip [0];
					}
					else if (s == 1) {
						audioSource [i].clip = equip [1];
					}
					else if (s == 2) {
						audioSource [i].clip = equip [2];
					}
					else if (s == 3) {
						audioSource [i].clip = equip [3];
					}
					else if (s == 4) {
						audioSource [i].clip = equip [4];
					}
					// Pitch is reset to 1 because the pooled source may still hold a random pitch
					// from an earlier effect.
					audioSource [i].pitch = 1f;
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Consume </summary>
	/// <param name="s"> Clip to play. </param>
	public void Consume (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					if (s == 0) {
						audioSource [i].clip = consume [0];
					}
					audioSource [i].pitch = 1f;
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Death Slomo </summary>
	public void DeathSlomo () {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					audioSource [i].pitch = 1f;
					audioSource [i].clip = deathSlomo;
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Title sound </summary>
	/// <param name="s"> Clip to play. </param>
	public void TitleSound (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					audioSource [i].pitch = 1f;
					audioSource [i].clip = titleSound [s];
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Sound: UI </summary>
	/// <param name="s"> Clip to play. </param>
	public void UISound (int s) {
		if (soundOn) {
			for (int i = 0; i < audioSource.Length; i++) {
				if (!audioSource [i].isPlaying) {
					audioSource [i].pitch = 1f;
					audioSource [i].clip = uiSound [s];
					audioSource [i].Play ();
					break;
				}
			}
		}
	}

	/// <summary> Toggle: music </summary>
	/// <param name="tog"> True/false toggle. </param>
	public void ToggleMusic (bool tog) {
		musicOn = tog;
		if (tog) {
			// Turning music on restarts whatever clip the music source holds, at 0.4.
			musicSource.Play ();
			musicSource.volume = 0.4f;
		}
		else {
			musicSource.Stop ();
			musicSource.volume = 0f;
		}
	}

	/// <summary> Toggle: sound </summary>
	/// <param name="tog"> True/false toggle. </param>
	public void ToggleSound (bool tog) {
		soundOn = tog;
		if (tog) {
			// Sound off also silences ambience, and Ambience calls are ignored until sound is back
			// on.
			ambienceSource.Play ();
			ambienceSource.volume = 0.3f;
		}
		else {
			ambienceSource.Stop ();
			ambienceSource.volume = 0f;
		}
	}
}
