/*
 * Copies its follow target's position and rotation every LateUpdate while a target is set.
 */
using UnityEngine;

public class CameraFocusTarget : CameraFocus
{
		public void LateUpdate ()
		{
				if (null == followTarget) {
						return;
				}
				this.transform.position = followTarget.position;
				this.transform.rotation = followTarget.rotation;
		}
}
