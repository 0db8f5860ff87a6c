using UnityEngine;

// A car driving through the level.
public class Car : MonoBehaviour
{
	public bool hasDecidedToCrossCrossing;
	public bool isOnMainRoad;

	public static void RemoveAllCars()
	{
		foreach (var car in FindObjectsOfType<Car>())
		{
			Destroy(car.gameObject);
		}
	}
}
