using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene: the boot canvas shows while the scene loads in the background, then the scene's music
/// plays and the scene starts in its mode.
/// </summary>
public class SceneLoader
{
	public string sceneName { get; private set; }
	public SceneLoadMode sceneMode { get; private set; }
	public string bgmName { get; private set; }

	private static Tweener _slowMotion;

	public static SceneLoader Loader()
	{
		return new SceneLoader();
	}

	public SceneLoader SetSceneName(string thatSceneName)
	{
		sceneName = thatSceneName;
		return this;
	}

	public SceneLoader SetSceneMode(SceneLoadMode thatSceneMode)
	{
		sceneMode = thatSceneMode;
		return this;
	}

	public SceneLoader SetBGM(string thatBgmName)
	{
		bgmName = thatBgmName;
		return this;
	}

	public static void AsyncLoadScene(SceneLoader loader)
	{
		Singleton<GameMgr>.Instance.StartCoroutine(loader.Load());
	}

	private IEnumerator Load()
	{
		GameMgr gameMgr = Singleton<GameMgr>.Instance;
		gameMgr.bootCanvas.gameObject.SetActive(true);
		gameMgr.bootCanvas.Ready();
		gameMgr.soundMgr.FadeOutBGM(0.3f);

		AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
		if (null != operation)
		{
			yield return operation;
		}
		gameMgr.bootCanvas.gameObject.SetActive(false);
		if (false == string.IsNullOrEmpty(bgmName))
		{
			gameMgr.soundMgr.PlayBGM(bgmName);
		}
		UIRootMain root = Object.FindObjectOfType<UIRootMain>();
		if (null != root)
		{
			root.StartCoroutine(root.Ready(sceneMode));
		}
	}

	/// <summary>
	/// Slows the game to beginScale and brings it back to endScale over duration seconds of real time.
	/// </summary>
	public static void TweenSlowMotion(float beginScale, float endScale, float duration)
	{
		if (null != _slowMotion)
		{
			_slowMotion.Kill();
		}
		_slowMotion = DOTween.To((float scale) => { Time.timeScale = scale; }, beginScale, endScale, duration).SetUpdate(true);
	}
}
