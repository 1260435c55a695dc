/*
 * Scrolls two backgrounds upward together each physics step, with Start setting the shared static
 * speed from moveSpeed.
 */
using UnityEngine;

public class ScrollEnvironment : MonoBehaviour {

	public float moveSpeed = 10f;

	public GameObject [] bg = new GameObject [2];
	public Transform [] spawns = new Transform [2];

	private int index = 1;
	private Vector3 pos;
	
	public static float speed = 0.5f;
	float startHeight;

	void Start () 
	{
		speed = moveSpeed;

		startHeight = bg [0].transform.position.y;
		pos = bg [1].transform.position;
	
	}
	
	void FixedUpdate () 
	{
		Vector3 s = new Vector3(0, speed * Time.deltaTime, 0);

		bg[0].transform.position += s;
		bg[1].transform.position += s;

		// Once the tracked background is within 2 units above the start height, the other moves to
		// its spawn point and becomes tracked.
		if (Mathf.Abs(bg[index].transform.position.y - startHeight) < 2)
		{
			if (bg [index].transform.position.y > startHeight)
			{
				pos = spawns [index].position;
				index = (index + 1) % 2;
				bg [index].transform.position = pos;
			}
		}
	}
}
