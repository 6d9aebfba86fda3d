/*
 * Base camera focus point. Setting followTarget snaps this object to the target's position and
 * rotation, and _isFollow lets subclasses pause tracking.
 */
using UnityEngine;

/**
 * 镜头焦点，表征镜头的当前位置
 */
public class CameraFocus : MonoBehaviour
{
		private Transform _followTarget;

		public Transform followTarget {
				get { return _followTarget;}
				set { 
						_followTarget = value;

						this.transform.position = _followTarget.position;
						this.transform.rotation = _followTarget.rotation;
				}
		}


		protected bool _isFollow = true;
}
