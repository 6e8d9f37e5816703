/*
 * Sets up the opening scene: Start dresses the two fighters P1 and P2, giving P1 a random race, P2
 * the next race in order and both a fixed set of equipment indices, then starts IntroEnum to fade
 * the splash screen out and later choose the music. Update waits for a new touch and hands off to
 * LoadGame, which picks the menu scene or a battle scene from GameMaster.instance.stat[1]. Awake
 * must find the Camera, P1, P2 and SplashScreen objects by name before Start runs, or these
 * lookups throw.
 */
using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour {

    Transform cam; // Camera
    CharacterStats p1Stats; // Player/Enemy 1
    CharacterStats p2Stats; // Player/Enemy 2
    CharacterSprites p1Sprites; // P1 Sprite Manager
    CharacterSprites p2Sprites; // P2 Sprite Manager
    Transform splashScreenTr; // Splash Screen
    SpriteRenderer splashScreen; // Splash Screen Sprite

    Color transparent = new Color(1, 1, 1, 0); // Transparent Color
    bool gameLoading; // Game is Loading Bool
    bool introDone; // Intro is Done Bool
    Touch touch;

    void Awake ()
    {
        cam = GameObject.Find("Camera").GetComponent<Transform>();
        p1Stats = GameObject.Find("P1").GetComponent<CharacterStats>();
        p2Stats = GameObject.Find("P2").GetComponent<CharacterStats>();
        p1Sprites = GameObject.Find("P1").GetComponent<CharacterSprites>();
        p2Sprites = GameObject.Find("P2").GetComponent<CharacterSprites>();
        splashScreenTr = GameObject.Find("SplashScreen").GetComponent<Transform>();
        splashScreen = splashScreenTr.GetComponent<SpriteRenderer>();
    }
	
    void Start()
    {
        // The integer Random.Range excludes its upper bound, so race is 0 to races - 1.
        p1Stats.race = Random.Range(0, ItemManager.instance.races);
        p1Stats.RandomBody();
        p1Stats.helmet = 14;
        p1Stats.weapon = 6;
        p1Stats.armor = 1;
        p1Stats.pants = 8;
        p1Stats.shoes = 5;

        // Stats are recalculated after all equipment indices are set, and sprites are refreshed
        // after that so they show the new equipment.
        p1Stats.UpdateMeleeAndArmorStats();
        p1Sprites.UpdateAllSprites();

        // P2 takes the next race and wraps to 0 past the last one. Example: races 4 and P1 race 3
        // gives 4, which exceeds 3, so P2 becomes race 0.
        p2Stats.race = p1Stats.race + 1;
        if(p2Stats.race > (ItemManager.instance.races - 1))
        {
            p2Stats.race = 0;
        }

        p2Stats.RandomBody();
        p2Stats.helmet = 20;
        p2Stats.weapon = 3;
        // Only P2 is given a shield here; P1's shield is left as it was.
        p2Stats.shield = 1;
        p2Stats.armor = 3;
        p2Stats.pants = 1;
        p2Stats.shoes = 3;

        p2Stats.UpdateMeleeAndArmorStats();
        p2Sprites.UpdateAllSprites();

        StartCoroutine(IntroEnum());
        cam.position = new Vector3(0, 0.9f, -7);
    }

    IEnumerator IntroEnum ()
    {
        // t grows by 3 per second, so the fade from white to clear takes about a third of a
        // second; Color.Lerp clamps t, so the final step past 1 ends fully transparent.
        float t = 0;        
        while (t < 1)
        {
            t += 3.0f * Time.deltaTime;
            splashScreen.color = Color.Lerp(Color.white, transparent, t);
            yield return new WaitForEndOfFrame();
        }

        // Music starts five seconds after the fade ends, choosing track 1 when stat[1] is 1 and
        // track 0 otherwise.
        yield return new WaitForSeconds(5);

        if (GameMaster.instance.stat[1] == 1)
        { SoundManager.instance.Music(1); }
        else
        { SoundManager.instance.Music(0); }
    }
	
    void Update ()
    {
        // The first new touch calls LoadGame; later touches are ignored once the game is loading.
        for (int i = 0; i < Input.touches.Length; i++)
        {
            // Every touch is checked each frame, but only a touch in its Began phase counts.
            touch = Input.GetTouch(i);
        
            if (touch.phase == TouchPhase.Began && !gameLoading)
            {
                SoundManager.instance.UISound(8);
                LoadGame();
            }
        }
    }

    void LoadGame ()
    {
        // The social platform is launched before the scene change is requested.
        GameMaster.instance.LaunchSocialPlatform();

        // When stat[1] is 1, the main menu scene is opened; otherwise the game goes straight to
        // battle scene 3, the same call the main menu makes for mode index 3. MainMenus.Start sets
        // stat[1] to 1 and saves it.
        if (GameMaster.instance.stat[1] == 1)
        { GameMaster.instance.ToMenuScene(-1, 0); }
        else
        { GameMaster.instance.ToBattleScene(3); }
        
        // Set after the scene call, so later touches, including others in the same frame, see it
        // and do nothing.
        gameLoading = true;
    }
}
