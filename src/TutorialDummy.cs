/*
 * Makes a static target catch javelins: Awake finds scene objects Javelin0 to Javelin2, and each
 * 2D collision with one whose stuckInPlayer is 0 sticks it into this transform as torso under
 * marker 2 and plays a straw hit sound.
 */
using UnityEngine;

public class TutorialDummy : MonoBehaviour
{
    Transform tr;
    private Throwable[] jav = new Throwable[3];

    private void Awake()
    {
        tr = GetComponent<Transform>();
        for (int i = 0; i < jav.Length; i++)
        {
            jav[i] = GameObject.Find("Javelin" + i).GetComponent<Throwable>();
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        for (int i = 0; i < jav.Length; i++)
        {
            if (col.transform == jav[i].tr && jav[i].stuckInPlayer == 0)
            {
                jav[i].GetStuckIn(tr, 2, (int)BP.Torso, 0);
                SoundManager.instance.HitBody((int)MatType.Straw);
            }
        }
    }
}
