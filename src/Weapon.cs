using UnityEngine;

public class Weapon : MonoBehaviour
{
	public Item controller;
	public GameObject bullet;

	private float lastFire;

	public float speed = 5;

	public int damage = 2;

	public float reloadTime = 1;

	void Start()
	{
		// The Item's speed is added, e.g. 3 + 5 gives shots at 8.
		speed = controller.speed + speed;
	}

	void Update()
	{
		// Shots are spaced at least reloadTime apart, the first after reloadTime.
		if (Time.time < lastFire + reloadTime)
			return;
		
		GameObject obj = Instantiate (bullet, 
			ItemGenerator.mainItemGenerator.spawnerParent.transform, false);
		obj.transform.position = transform.position;
		obj.transform.rotation = Quaternion.identity;

		Item item = obj.GetComponent<Item> ();
		item.ammount = damage;
		item.speed = speed;

		lastFire = Time.time;
	}
}
