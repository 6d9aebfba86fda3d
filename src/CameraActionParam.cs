using System;
using UnityEngine;

/// <summary>
/// A camera action: the GameEnums member it answers (by name), how far it moves the camera and for how long.
/// </summary>
[Serializable]
public class CameraActionParam
{
	public string gameEnums;
	public Vector3 endVal;
	public float duration;
}
