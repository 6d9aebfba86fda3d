/*
 * Builds a display-only hero model the first time the panel is enabled after the data manager
 * exists, and keeps it for later enables. The model is placed at trSpawnPoint and handed to any
 * SpinWithMouse in a parent so it can be turned. It is then stripped of movement, input,
 * colliders, skills, weapons and effects before a HeroSummary component is added and readied with
 * its HeroPropertyCache.
 */
using UnityEngine;

public class UIHeroSummary : MonoBehaviour
{
	public GameObject				prefabSummaryHero;
	public Transform				trSpawnPoint;
	GameObject						goSummaryHero;

	//------------------------------ MonoBehaviour Methods ------------------------------//
	private void OnEnable()
	{
		if(null == Singleton<GameMgr>.Instance.dataMgr)
		{
			// Not ready yet.
			return;
		}

		if(null == goSummaryHero)
		{
			goSummaryHero			= GameObject.Instantiate(prefabSummaryHero);
			goSummaryHero.transform.SetParent(transform);
			// World position comes from the spawn point, but rotation and scale copy its local
			// values.
			goSummaryHero.transform.position		= trSpawnPoint.position;
			goSummaryHero.transform.localRotation	= trSpawnPoint.localRotation;
			goSummaryHero.transform.localScale		= trSpawnPoint.localScale;
			if(false == goSummaryHero.activeSelf)
			{
				goSummaryHero.SetActive(true);
			}

			SpinWithMouse spinWithMouse	= GetComponentInParent<SpinWithMouse>();
			if(null != spinWithMouse)
			{
				spinWithMouse.target	= goSummaryHero.transform;
			}

			HeroPropertyCache heroPropertyCache			= goSummaryHero.GetComponent<HeroPropertyCache>();
			heroPropertyCache.motor.enabled				= false;
			heroPropertyCache.keyCommander.enabled		= false;
			heroPropertyCache.colliderLanding.gameObject.SetActive(false);
			heroPropertyCache.colliderDamage.gameObject.SetActive(false);
			heroPropertyCache.skillCommander.gameObject.SetActive(false);
			heroPropertyCache.meleeWpn.gameObject.SetActive(false);
			heroPropertyCache.holster.gameObject.SetActive(false);
			heroPropertyCache.efx.gameObject.SetActive(false);

			HeroSummary heroSummary		= goSummaryHero.AddComponent<HeroSummary>();
			heroSummary.Ready(heroPropertyCache);
		}
	}
	//------------------------------ MonoBehaviour Methods ------------------------------//
}
