using UnityEngine;

public class Controller : MonoBehaviour {

	public GameMaster master;
	public GameObject[] sizes;
	public float speed;

	string curAnim = "Idle";
	bool movingLeft  = false, movingRight = false;

	/// <summary>
	/// -1 marks "no decay timer running"; it is set only while the size is above 1 after eating.
	/// </summary>
	float lastFoodTime = -1f;
	int curSize = 1;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
		// Movement Control
		if (Input.GetKey(KeyCode.Space) || Input.touchCount > 0)
		{	
			movingLeft = false;
			// Holding input moves the character right, up to x 1.2; letting go moves it left, down to x -1.2.
			if (transform.position.x < 1.2f) {
				transform.Translate(speed * Time.deltaTime, 0, 0);
				movingRight = true;
			} else {
				movingRight = false;
			}
		}
		else 
		{
			movingRight = false;
			if (transform.position.x > -1.2f) {
				transform.Translate(-1 * speed * Time.deltaTime, 0, 0);
				movingLeft = true;
			} else {
				movingLeft = false;
			}
		}

		// Overheight Restart
		if (transform.position.y > 5)
		{
			print ("Game Over!");
			master.GameOver();
			Destroy(this.gameObject);
		}
		else if (transform.position.y < -7.5)
		{
			print("Haha :P");
			transform.position = new Vector3(transform.position.x, 1.8f, transform.position.z);
		}

		// Show animation / char size
		sizes[curSize - 1].SetActive(true);
		// Assumes exactly three size objects; curSize stays in 1..3, so index curSize-1 is always
		// valid.
		for (int i = 0; i < 3; i++)
		{
			if (i != curSize - 1)
			{
				sizes[i].SetActive(false);
			}
		}

		// Size fading with time
		if (lastFoodTime != -1f && Time.time - lastFoodTime > 3)
		{
			if (curSize > 1)
			{
				curSize--;
				lastFoodTime = Time.time;
			}

			if (curSize == 1)
			{
				lastFoodTime = -1f;
			}
		}

		// Extra control for testing
		if(Input.GetKey(KeyCode.W)){
			transform.Translate(0, 5 * Time.deltaTime, 0);
		}
		if(Input.GetKey(KeyCode.S)){
			transform.Translate(0, -5 * Time.deltaTime, 0);
		}
	}

	void OnTriggerEnter (Collider c) {
		if (c.name.Contains("Food"))
		{
			lastFoodTime = Time.time;
			if (curSize < 3)
			{
				curSize++;
			}
			// Food pulls the character down one unit and obstacles push it up one, so obstacle
			// hits drive it toward the y 5 limit.
			transform.position = new Vector3(transform.position.x, transform.position.y - 1, transform.position.z);
			// Any trigger whose name contains "Food" must carry a FoodController.
			master.AddScore(c.GetComponent<FoodController>().foodPoints);
			Destroy(c.gameObject);
		} else
		{
			transform.position = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
			Destroy(c.gameObject);
		}
	}
}
