using UnityEngine;

/// <summary>
/// Marks a sound of SoundMgr's pack, with the object that last played it.
/// </summary>
public class SoundMarker : MonoBehaviour
{
	private int _ownerID;

	public void SetOwner(int instanceID)
	{
		_ownerID = instanceID;
	}

	public bool IsMine(GameObject go)
	{
		return null != go && go.GetInstanceID() == _ownerID;
	}
}
