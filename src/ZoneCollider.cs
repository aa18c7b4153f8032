using UnityEngine;

/// <summary>
/// Marks a collider (a base plate, a disk, a disk collection) with the stack zone it belongs to.
/// </summary>
public class ZoneCollider : MonoBehaviour
{
	public HanoiType type;
}
