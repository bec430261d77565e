using UnityEngine;

/// <summary>
/// On every truck prefab. The road has three trigger points, told apart by their object names: at
/// the load point the truck fills up, at the pay point it pays its gold, and at the exit point it
/// may leave the loop. TruckController knows the truck by its object name.
/// </summary>
public class Truck : MonoBehaviour
{
    public const string LoadPoint = "LoadPoint";
    public const string PayPoint = "PayPoint";
    public const string ExitPoint = "ExitPoint";

    /// <summary>
    /// Road units per second before boosts; TruckController turns it into the time of each route,
    /// and boosts only change the tween's timeScale.
    /// </summary>
    [Header("Values")]
    public float speed = 4;

    private TruckController truckController;

    /// <summary>
    /// A prefab cannot point at the scene, so the controller is found through the grid, which is
    /// tagged.
    /// </summary>
    private void Start()
    {
        truckController = GameObject.FindWithTag("GridController").GetComponent<GridController>().truckController;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        string point = other.gameObject.name;
        if (point == LoadPoint)
        {
            truckController.TruckStarted(name);
        }
        else if (point == PayPoint)
        {
            truckController.TruckPaid(name);
        }
        else if (point == ExitPoint)
        {
            truckController.TruckPassingExit(name);
        }
    }
}
