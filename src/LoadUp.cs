using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// First scene: fades the splash in while scene 1 loads in the background, then lets it activate.
/// </summary>
public class LoadUp : MonoBehaviour {

    Transform splashScreenTr; // Splash Screen Transform
    SpriteRenderer splashScreen; // Splash Screen Sprite Renderer
    Color transparent = new Color(1, 1, 1, 0); // Transparent Color
    Transform[] vignetteTr = new Transform[4]; // Vignette Effects

    void Awake ()
    {
        splashScreenTr = GameObject.Find("SplashScreen").GetComponent<Transform>();
        splashScreen = splashScreenTr.GetComponent<SpriteRenderer>();
        for (int c = 0; c < vignetteTr.Length; c++)
        {
            vignetteTr[c] = GameObject.Find("Vignette" + c).GetComponent<Transform>();
        }

        Vector3 vigPos = Vector3.zero;

        // Vignette corners follow the aspect ratio. Example: 1920x1080 gives aspectRatio of about
        // 1.78 and camSize of 2.7, so the corners sit at x of about ±4.85 and y of ±2.75.
        float aspectRatio = ((float)Screen.width / (float)Screen.height);
        float camSize = 1.5f * 1.8f;

        vigPos.x = -(aspectRatio * camSize) - 0.05f;
        vigPos.y = camSize + 0.05f;
        // Index 0 is top left, 3 bottom left, 1 top right and 2 bottom right.
        vignetteTr[0].localPosition = vigPos;
        vigPos.y = -camSize - 0.05f;
        vignetteTr[3].localPosition = vigPos;
        
        vigPos.x = (aspectRatio * camSize) + 0.05f;
        vigPos.y = camSize + 0.05f;
        vignetteTr[1].localPosition = vigPos;
        vigPos.y = -camSize - 0.05f;
        vignetteTr[2].localPosition = vigPos;
    }
	
    void Start ()
    {
        StartCoroutine(LoadGame());
    }

    IEnumerator LoadGame ()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(1);
        // Holding activation lets loading overlap the fade; while held, progress stops at 0.9 and
        // the new scene is not shown.
        async.allowSceneActivation = false;

        float t = 0;

        while (t < 1)
        {
            // At 2 per second the fade takes about half a second, then waits another 0.5 s before
            // the switch.
            t += 2 * Time.deltaTime;
            splashScreen.color = Color.Lerp(transparent, Color.white, t);
            yield return new WaitForEndOfFrame(); 
        }

        yield return new WaitForSeconds(0.5f);

        async.allowSceneActivation = true;
    }
}
