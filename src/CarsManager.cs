/*
 * Drives each registered car: logical movement on the physics step and smoothed rendering every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarsManager : Singletone<CarsManager>
{
	public List<CarController> cars = new List<CarController>();

	private void FixedUpdate()
	{
		for (int i = 0; i < cars.Count; i++)
		{
		    cars[i].Move();
		}
	}

	private void Update ()
	{
		for (int i = 0; i < cars.Count; i++)
		{
		    cars[i].SmoothMoveUpdate();
		}
	}
}
