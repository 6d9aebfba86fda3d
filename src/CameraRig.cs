/*
 * Each LateUpdate, eases a separate camera transform toward a point offset from a CameraFocus.
 * Nothing moves until SetCameraFocusAndTransform has supplied both the focus and the camera.
 */
using UnityEngine;

public class CameraRig : MonoBehaviour
{
		public float _distance = 7;
		public float _vertical = 1.2f;
		public float _horizontal = 0.5f;
		public float _rotationX;
		public float _rotationY = 10;

		public float _damping = 0.4f;

		public float _dummyDamping = 0.0001f;


		private Transform cameraTrans;
		private CameraFocus cameraFocus;

		private int _preDir;

		public void SetCameraFocusAndTransform (CameraFocus thatCameraFocus, Transform thatCameraTransform)
		{
				cameraFocus = thatCameraFocus;
				this.cameraTrans = thatCameraTransform;
				cameraTrans.transform.position = cameraFocus.transform.position;
		}


		void FollowCamera ()
		{
				// The value taken from the rotation quaternion's y component scales both the
				// sideways offset and the yaw, flipping which side the camera frames from.
				int sign = GHelper.CheckSign (cameraFocus.transform.rotation.y);
				Vector3 targetPos = cameraFocus.transform.position;
				targetPos.x += _horizontal * sign;
				// Height ignores the focus's y and is fixed at 0.5 + _vertical, which is 1.7 with
				// the defaults.
				targetPos.y = 0.5f + _vertical;
				targetPos.z -= _distance;
				// The blend fraction is deltaTime over total damping: at 60 fps with the defaults,
				// about 0.0167 / 0.4001 ≈ 0.042 of the gap per frame. _dummyDamping keeps the
				// divisor above zero when _damping is 0.
				targetPos = Vector3.Lerp (cameraTrans.position, targetPos, Time.deltaTime / (_dummyDamping + _damping));
				cameraTrans.position = targetPos;
				cameraTrans.rotation = Quaternion.Slerp (
					cameraTrans.rotation, 
					Quaternion.Euler (_rotationX, _rotationY * sign, 0), 
					Time.deltaTime / (_dummyDamping + _damping));
		}


		void LateUpdate ()
		{
				if (null != cameraFocus && null != cameraTrans) {
						FollowCamera ();
				}

		}
}
