/*
 * Tracks the follow target each LateUpdate but stops at colliders tagged PlayerWall. On entering
 * one, it parks itself just beside the wall, turned sideways, and copies the target again only on
 * frames where the target is farther from the wall than the parked point, or after the trigger is
 * exited.
 */
using UnityEngine;

public class CameraFocusPlayer : CameraFocus
{
		private float forceDist;
		private float pointXOfWall;
		private float absDistOfWall;

		void Awake ()
		{
				SphereCollider thatSphereCollider = this.GetComponent<SphereCollider> ();
				if (null != thatSphereCollider) {
						// The sphere radius becomes the gap kept from the wall; without a
						// SphereCollider, forceDist stays 0.
						forceDist = thatSphereCollider.radius;
				}

		}

		public void OnTriggerEnter (Collider c)
		{
				if (c.CompareTag ("PlayerWall")) {
						_isFollow = false;
						pointXOfWall = c.transform.position.x;

						int sign = -GHelper.CheckSign ((pointXOfWall - this.transform.position.x));


						Vector3 vector3 = this.transform.position;
						// Places the focus at the wall's x, offset by half the wall width plus
						// forceDist in the direction of sign. For example, wall x 10, width 2,
						// radius 0.5 and sign -1 give x 8.5.
						vector3.x = pointXOfWall + forceDist * sign + (c.bounds.size.x * 0.5f) * sign;

						this.transform.position = vector3;

						this.transform.rotation = Quaternion.Euler (90 * Vector3.up * (-sign));


						// absDistOfWall keeps that parked distance (1.5 in the example) as the
						// threshold LateUpdate compares against.
						float centdist = pointXOfWall - this.transform.position.x;

						absDistOfWall = Mathf.Abs (centdist);

				}
		}

		public void OnTriggerExit (Collider c)
		{
				if (c.CompareTag ("PlayerWall")) {

						_isFollow = true;
						
				}
		}


		public void LateUpdate ()
		{
				if (null == followTarget) {
						return;
				}
				if (!_isFollow) {

						// _isFollow stays false here, so tracking resumes only for frames where
						// the target is past the threshold.
						if (absDistOfWall < Mathf.Abs (pointXOfWall - followTarget.transform.position.x)) {
								this.transform.position = followTarget.transform.position;
								this.transform.rotation = followTarget.transform.rotation;
						}


				} else {
						this.transform.position = followTarget.transform.position;
						this.transform.rotation = followTarget.transform.rotation;
				}
		}

}
