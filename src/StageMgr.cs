using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage being played: its property, its walls and the hero's place, the zombies and items on it, and
/// its managers.
/// </summary>
public class StageMgr : MonoBehaviour
{
	public event Action<PropEscapeArea> onOpenedEscapeArea = (area) => { };

	public Transform leftWall;
	public Transform rightWall;
	public Transform transformHero;
	public CameraAction cameraMgr;
	public ParentMgr parentMgr;
	public ReuseMgr reuseMgr;

	public StageProperty pty { get; private set; }
	public List<ZombiePropertyCache> activeZombies = new List<ZombiePropertyCache>();
	public List<PropItem> activePropItmes = new List<PropItem>();

	public void OnOpenedEscapeArea(PropEscapeArea area)
	{
		onOpenedEscapeArea(area);
	}
}
