/*
 * Pins four vignette sprites to the corners of the menu view. Awake caches the transforms of
 * objects named Vignette0 to Vignette3, and Start places them using GameMaster's screen-edge
 * distances, so GameMaster.instance must exist by then.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour
{

    Transform[] vignetteTr;

    void Awake()
    {
        vignetteTr = new Transform[4];

        for (int i = 0; i < vignetteTr.Length; i++)
        {
            vignetteTr[i] = GameObject.Find("Vignette" + i).GetComponent<Transform>();
        }
    }

    // Use this for initialization
    void Start()
    {
        SetVignetteAspectPositions();
    }

    /// <summary>
    /// Indices run clockwise from top left (0, 1 top right, 2 bottom right, 3 bottom left). Each
    /// sits 0.05 past the edge; for example, 16:9 gives top left (-4.85, 2.75).
    /// </summary>
    void SetVignetteAspectPositions()
    {
        Vector3 pos = Vector3.zero;

        float xPos = GameMaster.instance.GetDistToScreenXEdge();
        float yPos = GameMaster.instance.GetDistToScreenYEdge();

        //Top left.
        pos.x = -xPos - 0.05f;
        pos.y = yPos + 0.05f;
        vignetteTr[0].localPosition = pos;

        //Bottom left.
        pos.y = -yPos - 0.05f;
        vignetteTr[3].localPosition = pos;

        //Top right.
        pos.x = xPos + 0.05f;
        pos.y = yPos + 0.05f;
        vignetteTr[1].localPosition = pos;

        //Bottom right.
        pos.y = -yPos - 0.05f;
        vignetteTr[2].localPosition = pos;
    }
}
