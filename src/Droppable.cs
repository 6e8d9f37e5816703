/*
 * Plays a landing sound once the object is within 0.5 units of an Environment or RagdollCollider
 * collider, checked every physics step until played is set; ResetPlayed rearms it.
 */
using UnityEngine;

public class Droppable : MonoBehaviour
{
	private Transform tr;
	[SerializeField] private int soundType;

	private bool played;

	private LayerMask layerMask;

    void Awake()
    {
		tr = GetComponent<Transform>();

		layerMask = LayerMask.GetMask("Environment", "RagdollCollider");
    }

	void FixedUpdate()
	{
		if (!played)
		{
			CheckForImpact();
		}
	}

	public void ResetPlayed()
	{
		played = false;
	}

	public void Disable()
	{
		played = true;
	}

	void CheckForImpact()
	{
		if (Physics2D.OverlapCircle(tr.position, 0.5f, layerMask))
		{
			SoundManager.instance.Land(soundType);
			Disable();
		}
	}
}
