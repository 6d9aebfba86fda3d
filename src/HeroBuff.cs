using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buffs on the hero, one of each type: a new one replaces the old, a timed one is removed when it
/// ends.
/// </summary>
public class HeroBuff : MonoBehaviour
{
	public event Action<Buff> onAdded = (buff) => { };

	private List<Buff> _buffs = new List<Buff>();

	public void ApplyBuff(Buff buff)
	{
		_buffs.RemoveAll(b => b.e == buff.e);
		_buffs.Add(buff);
		onAdded(buff);
	}

	public T GetBuff<T>(HeroBuffTypes type) where T : Buff
	{
		return _buffs.Find(b => b.e == type) as T;
	}

	public void ForEach(Action<Buff> action)
	{
		foreach (Buff buff in _buffs.ToArray())
		{
			action(buff);
		}
	}

	void Update()
	{
		foreach (Buff buff in _buffs.ToArray())
		{
			if (false == buff.Tick(Time.deltaTime))
			{
				_buffs.Remove(buff);
				buff.OnRemoved();
			}
		}
	}
}
