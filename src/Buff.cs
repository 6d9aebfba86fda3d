using System;

/// <summary>
/// A boost or effect on the hero. A timed one runs down in Tick and is removed when it ends; a disposable
/// one is not reset when the hero revives.
/// </summary>
public class Buff
{
	public event Action<Buff> onChanged = (buff) => { };
	public event Action<Buff> onReseted = (buff) => { };
	public event Action<Buff> onRemoved = (buff) => { };

	public HeroBuffTypes e { get; private set; }
	public bool disposable { get; private set; }

	public Buff(HeroBuffTypes thatType, bool thatDisposable)
	{
		e = thatType;
		disposable = thatDisposable;
	}

	public virtual void Reset()
	{
		onReseted(this);
	}

	/// <summary>
	/// False once the buff has ended.
	/// </summary>
	public virtual bool Tick(float deltaTime)
	{
		return true;
	}

	public void OnRemoved()
	{
		onRemoved(this);
	}

	protected void OnChanged()
	{
		onChanged(this);
	}
}
