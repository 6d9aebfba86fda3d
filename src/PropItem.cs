using UnityEngine;

/// <summary>
/// Something lying on the stage for the hero to pick up.
/// </summary>
public class PropItem : MonoBehaviour
{
	public bool isPickable { get; protected set; }
}
