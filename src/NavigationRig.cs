using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The back-key stack of the menu: each screen or popup pushes what the back key does while it is on top.
/// The back key pops the top entry and runs its back action, or else comes back to the entry below it.
/// </summary>
public class NavigationRig : MonoBehaviour
{
	private class Entry
	{
		public int id;
		public Action onBack;
		public Action onCome;
	}

	private List<Entry> _entries = new List<Entry>();
	private bool _isLocked;

	public void Reset()
	{
		_entries.Clear();
	}

	/// <summary>
	/// Puts the entry on top; an entry of the same id already in the stack moves up.
	/// </summary>
	public void Push(int id, Action onBack, Action onCome)
	{
		_entries.RemoveAll(e => e.id == id);
		_entries.Add(new Entry { id = id, onBack = onBack, onCome = onCome });
	}

	public void LockHWKey()
	{
		_isLocked = true;
	}

	public void UnlockHWKey()
	{
		_isLocked = false;
	}

	/// <summary>
	/// Drops the top entry without running it: what it stood for was closed another way.
	/// </summary>
	public void OnIgnoreBack()
	{
		if (0 < _entries.Count)
		{
			_entries.RemoveAt(_entries.Count - 1);
		}
	}

	void Update()
	{
		if (_isLocked || 0 >= _entries.Count || false == Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
		Entry top = _entries[_entries.Count - 1];
		_entries.RemoveAt(_entries.Count - 1);
		if (null != top.onBack)
		{
			top.onBack();
		}
		else if (0 < _entries.Count && null != _entries[_entries.Count - 1].onCome)
		{
			_entries[_entries.Count - 1].onCome();
		}
	}
}
