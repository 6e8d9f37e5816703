/*
 * Starts the Animator at a random point with speed 0.25 to 1.
 */
using UnityEngine;

public class RandomStart : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GetComponent<Animator>().Play(0, 0, Random.Range(0f, 1f));
        GetComponent<Animator>().speed = Random.Range(0.25f, 1f);
    }
}
