using UnityEngine;

/*
 * This script represents the food controller.
 * 
 * Every frame it moves the object along the Y axis and checks if the object has reached a certain point (Y = 10).
 * If so, it destroys the object, since it is no longer needed in the scene.
*/

public class FoodController : MonoBehaviour {
	/// <summary>
	/// Unity does not serialize static fields, so this stays 0 until set from code. At 0 or below,
	/// objects never reach Y = 10 and are never removed.
	/// </summary>
	public static float speed;		// 1. We define a static variable of type float with name "speed".
									/* 2. "Static" prefix just means the property is shared among all instances of this object, not that it is some constant
									 * value.
									*/

	private Transform myTransform;	// 3. We define object of the built-in type "Transform" that is of access type - "private", i.e. other objects in the game may not access it.

	public int foodPoints = 10;		// 4. We define a variable of type int and name "foodPoints". Because this variable is not qualified with "static" prefix, the value will be tied to this specific instance of the object created
									// and it will not be shared with other food objects.

	public float displacement = 0.3f;	// 5. We define a float variable with name "displacement". The default value of 0.3 we set in code will be overriden by the value set in the Editor.

	void Start () {
		myTransform = GetComponent<Transform>();	// 6. We store the Transform component attached to this object in our variable, so we can use it everywhere in our program.
	}

	void Update () {
		if (myTransform.position.y >= 10){ 	// 7. Every object in the game has a Transform with a position represented as a three dimensional vector
			Destroy(gameObject);			// with X, Y and Z components. On this line we check if the object has reached a point, if so we destroy the object as there is no point in having it in the scene.
		}
		// Translate defaults to local space, so a rotated object moves along its own up axis.
		// Destroy only takes effect after this frame, so this step still runs once more.
		myTransform.Translate(0,speed*Time.deltaTime,0);	// 8. On this line we keep the X and Z coordinates unchanged and move the object along the Y axis by "speed" times the time elapsed since the last frame in seconds (stored into Time.deltaTime).
	}
}
