/*
 * Looks up a CameraActionParam by GameEnums value and tweens targetTransform's local position out
 * to that param's endVal and back to zero with DOTween. The lookup table is built once in Awake
 * from the serialized array, and starting a new action kills any tween still running.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CameraAction : MonoBehaviour
{
		public Transform targetTransform;

		public CameraActionParam[] _cameraActionParams;

		private Dictionary<GameEnums,CameraActionParam> actionCaches = new Dictionary<GameEnums, CameraActionParam> ();

		void Awake ()
		{
				foreach (var action in _cameraActionParams) {
						// Dictionary.Add throws on a duplicate key, so two params that map to the
						// same enum value stop Awake at the second one.
						var enumVal = GameEnumUtil.StringToEnum (action.gameEnums);
						actionCaches.Add (enumVal, action);
				}
		}

		public void DoAction (GameEnums sign)
		{
				CameraActionParam action = null;
				// Signs with no configured param do nothing.
				if (actionCaches.TryGetValue (sign, out action)) {
						OnCameraAction (action);
				}
		}


		private DG.Tweening.Tweener cameraTweener;

		public void OnCameraAction (CameraActionParam actionParam)
		{

				if (null != cameraTweener && !cameraTweener.IsComplete ()) {
						cameraTweener.Kill ();
				}

				// Resetting to zero before each tween means every action starts and ends at rest,
				// even when an earlier one was cut off partway.
				targetTransform.localPosition = Vector3.zero;

				// Each leg takes half the duration, and two Yoyo loops return the transform to
				// zero. For example, a duration of 0.4 gives 0.2 s out and 0.2 s back.
				cameraTweener = targetTransform.DOLocalMove (actionParam.endVal, actionParam.duration * 0.5f)
						.SetEase (DG.Tweening.Ease.Linear)
						.SetLoops (2, DG.Tweening.LoopType.Yoyo);

		}
}
