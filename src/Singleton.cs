using UnityEngine;

/// <summary>
/// The one instance of T: the one in the scene, or a new GameObject carrying T when there is none. It is
/// kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	/// <summary>
	/// Set once the application quits, so that nothing makes a new instance while objects are torn down.
	/// </summary>
	public static bool isQuitting { get; private set; }

	public static T Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = FindObjectOfType<T>();
				if (null == _instance)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		if (null == _instance)
		{
			_instance = this as T;
			DontDestroyOnLoad(gameObject);
		}
		isQuitting = false;
	}

	protected virtual void OnApplicationQuit()
	{
		isQuitting = true;
	}
}
