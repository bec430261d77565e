using UnityEngine;

/// <summary>
/// The scene holds this manager, but nothing calls it.
/// </summary>
public class Facebook_Manager : MonoBehaviour
{
}
