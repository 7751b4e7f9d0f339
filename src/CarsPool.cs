/*
 * Pool of cars built from random prefabs. Spawn reuses a random inactive car when one exists;
 * otherwise it instantiates a new one and deactivates it. Either way the car is parked at (1000,
 * 1000, 1000) and left inactive for the caller to place, initialise and enable.
 */
using UnityEngine;

public class CarsPool : Pool<CarController>
{
	public CarController[] carPrefabs;

	protected override CarController Instantiate()
	{
		CarController cc = null;

		if (parent != null)
			cc = Object.Instantiate((CarController)RandomUtility.GetRandom(carPrefabs), parent);
		else
			cc = Object.Instantiate((CarController)RandomUtility.GetRandom(carPrefabs));

		// Registering the car lets later Spawn calls reuse it.
		pool.Add(cc);

		return cc;
	}

	public override CarController Spawn()
	{
		ClearAllEmptyObjects();

		CarController result = null;

		var carsToSpawn = pool.FindAll(c => !c.gameObject.activeInHierarchy).ToArray();
		if (carsToSpawn.Length > 0)
		{
			var car = (CarController)RandomUtility.GetRandom(carsToSpawn);
			car.transform.position = new Vector3(1000, 1000, 1000);
			return car;
		}

		if (result == null)
		{
			result = Instantiate();
			result.gameObject.SetActive(false);
		}

		result.transform.position = new Vector3(1000, 1000, 1000);

		return result;
	}
}
