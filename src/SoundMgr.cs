/*
 * Manages pooled sound sources found under this object and a single background-music source. Ready
 * walks the child hierarchy, gives each AudioSource a SoundMarker, indexes markers by clip name in
 * soundPack, and moves each into its own container object. FindSourceCopy hands out an idle
 * sibling from that container or clones the marker so the same clip can overlap, and the clones
 * are tracked in cloneSounds until ReleaseCloneSounds destroys them. The BGM is picked from
 * soundPack and faded with DOTween, and the static PlaySound and StopSound helpers reach this
 * manager through the GameMgr singleton and respect its saved sound flag.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SoundMgr : MonoBehaviour
{
    public Dictionary<string,SoundMarker> soundPack = new Dictionary<string, SoundMarker>();
    public List<GameObject> cloneSounds = new List<GameObject>();

    public string bgmName { get { return (null != _bgm) ? _bgm.clip.name : string.Empty; } }

    private SaveGameMgr _savedData;
    private AudioSource _bgm;
    
    /// <summary>
    /// Must run before any lookup; the search finishes before any object is moved, and each indexed
    /// marker is then reparented under a new container named by its clip name.
    /// </summary>
    public void Ready(SaveGameMgr savedData)
    {
        _savedData = savedData;
        SearchRecursive(transform, soundPack);
        foreach (KeyValuePair<string,SoundMarker> each in soundPack)
        {
            GameObject container = new GameObject(each.Key);
            container.transform.SetParent(transform);
            each.Value.transform.SetParent(container.transform);
        }
    }

    /// <summary>
    /// Depth-first: children are searched before their parent is checked, so nested sources are
    /// found too.
    /// </summary>
    private static void SearchRecursive(Transform tr, Dictionary<string, SoundMarker> soundMarkers)
    {
        foreach (Transform child in tr)
        {
            SearchRecursive(child, soundMarkers);
            if (null == child.GetComponent<AudioSource>())
            {
                continue;
            }
            // A marker is added even to sources without a clip, but only those with a clip enter
            // the dictionary; clip names must be unique here because Dictionary.Add throws on a
            // repeated key.
            SoundMarker soundMarker = child.gameObject.AddComponent<SoundMarker>();
            AudioSource audioSource = child.gameObject.GetComponent<AudioSource>();
            audioSource.playOnAwake = false;
            if (null == audioSource.clip)
            {
                continue;
            }
            soundMarkers.Add(audioSource.clip.name, soundMarker);
        }
    }

    public SoundMarker FindSource(AudioClip audioClip)
    {
        if (null == audioClip)
            return null;

        return FindSource(audioClip.name);
    }

    public SoundMarker FindSource(string objectName)
    {
        if (true == soundPack.ContainsKey(objectName))
            return soundPack[objectName];

        return null;
    }

    public SoundMarker FindSourceCopy(AudioClip audioClip)
    {        
        if (null == audioClip)
            return null;

        return FindSourceCopy(audioClip.name);
    }

    /// <summary>
    /// Returns the first child of the clip's container that is not playing, which may be the
    /// original marker; every child is expected to carry an AudioSource and SoundMarker.
    /// </summary>
    public SoundMarker FindSourceCopy(string soundName)
    {
        if (true == soundPack.ContainsKey(soundName))
        {
            SoundMarker soundMarker = soundPack[soundName];
            foreach (Transform node in soundMarker.transform.parent)
            {
                if (node.GetComponent<AudioSource>().isPlaying)
                {                    
                    continue;
                }
                return node.GetComponent<SoundMarker>();
            }            
            
            // All copies are busy, so a new clone joins the same container and the container is
            // renamed with its child count, for example "Hit : 3" after the original and one
            // earlier clone.
            GameObject goInstantiate = Instantiate(soundMarker.gameObject, Vector3.zero, Quaternion.identity);
            goInstantiate.transform.SetParent(soundMarker.transform.parent);

            soundMarker.transform.parent.gameObject.name = GHelper.TryStringFormat("{0} : {1}", soundMarker.name, soundMarker.transform.parent.childCount);
            cloneSounds.Add(goInstantiate);
            
            return goInstantiate.GetComponent<SoundMarker>();            
        }
        return null;
    }

    public void ReleaseCloneSounds()
    {
        foreach(GameObject cgoClone in cloneSounds)
        {
            // Deactivating first silences the clone at once, since Unity's Destroy takes effect
            // only at the end of the frame.
            cgoClone.SetActive(false);
            Destroy(cgoClone);
        }
        cloneSounds.Clear();
    }

    /// <summary>
    /// Stops every active, playing registered source except the current BGM, then every tracked
    /// clone.
    /// </summary>
    public void StopEFXSound()
    {
        foreach (KeyValuePair<string, SoundMarker> each in soundPack)
        {
            if (false == each.Value.gameObject.activeSelf)
            {
                continue;
            }
            if (false == each.Value.GetComponent<AudioSource>().isPlaying)
            {
                continue;
            }
            if (_bgm == each.Value.GetComponent<AudioSource>())
            {
                continue;
            }
            each.Value.GetComponent<AudioSource>().Stop();
        }	
        foreach (GameObject cgoClone in cloneSounds)
        {
            cgoClone.GetComponent<AudioSource>().Stop();
        }
    }

    /// <summary>
    /// Starts or stops the current track without checking the saved BGM flag.
    /// </summary>
    public void BGM(bool onoff)
    {
        if (null == _bgm)
        {
            return;
        }
        if (false == onoff)
        {
            _bgm.Stop();
        }
        else
        {
            _bgm.Play();
        }
    }

    /// <summary>
    /// Requesting the track that is already playing is a no-op, so it does not restart; an unknown
    /// name still stops a playing track but leaves _bgm pointing at it.
    /// </summary>
    public void PlayBGM(string bgmName)
    {
        if (null != _bgm && true == _bgm.isPlaying)
        {
            if (true == soundPack.ContainsKey(bgmName) && _bgm == soundPack[bgmName].GetComponent<AudioSource>())
            {
                return;
            }
            _bgm.Stop();
        }
        if (true == soundPack.ContainsKey(bgmName))
        {
            _bgm = soundPack[bgmName].GetComponent<AudioSource>();
            if (false == _bgm.loop)
            {
                _bgm.loop = true;
            }
            // Volume is reset to full, overriding any earlier fade-out.
            _bgm.volume = 1f;
            // With the BGM flag off, the track is selected but stays silent until BGM(true) is
            // called.
            if (true == _savedData.HasSavedStatus(SavedFlags.eSavedFlagBGM))
            {
                _bgm.Play();
            }
        }
    }

    /// <summary>
    /// Fades to silence; FadeInBGM below is the one that raises volume from 0 to 1. Running tweens
    /// are killed first so two fades never fight over volume.
    /// </summary>
    public void FadeOutBGM(float fadeTime)
    {
        if (null != _bgm)
        {
            if (DOTween.IsTweening(_bgm))
            {
                _bgm.DOKill();
            }
            _bgm.DOFade(0f, fadeTime);
        }
    }

    public void FadeInBGM(float fadeTime)
    {
        if (null != _bgm)
        {
            if (DOTween.IsTweening(_bgm))
            {
                _bgm.DOKill();
            }
            // Starts from silence so the fade always runs the full 0-to-1 range.
            _bgm.volume = 0f;
            _bgm.DOFade(1f, fadeTime);
        }
    }

    /// <summary>
    /// Picks one clip at random and returns a pooled copy through FindSourceCopy, so repeated calls
    /// can overlap; a null entry at the chosen index gives null.
    /// </summary>
    public static SoundMarker RandomSoundMarker(params AudioClip[] audioClip)
    {
        if (audioClip != null && 0 < audioClip.Length)
        {
            int idx = MT19937.Range(0, audioClip.Length);
            if (null == audioClip[idx])
            {
                return null;
            }
            return Singleton<GameMgr>.Instance.soundMgr.FindSourceCopy(audioClip[idx]);
        }
        return null;
    }

    /// <summary>
    /// Does nothing while quitting, without a manager, with the sound flag off, or with a null
    /// marker or owner.
    /// </summary>
    public static void PlaySound(GameObject goOwner, SoundMarker soundMarker, bool reposition = true)
    {
        if (Singleton<GameMgr>.isQuitting)
            return;

        if (null == Singleton<GameMgr>.Instance.soundMgr)
            return;

        if (false == Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagSound))
            return;

        if (null == soundMarker || null == goOwner)
            return;

        AudioSource audioSource = soundMarker.GetComponent<AudioSource>();

		// A source that is already playing is stopped so the clip restarts from the beginning.
		if (audioSource.isPlaying)
			audioSource.Stop();

        if (true == reposition)
        {
			audioSource.transform.position = goOwner.transform.position;
        }
		audioSource.Play();

        // Records the owner's instance ID so StopSound can later tell whether this marker still
        // belongs to that owner.
        soundMarker.SetOwner(goOwner.GetInstanceID());
    }

    /// <summary>
    /// Tracks one sound per caller slot: the previous marker held in outMarker is stopped only if
    /// it belongs to goOwner, then the slot takes the new marker; a null soundMarker leaves the
    /// slot unchanged.
    /// </summary>
    public static void StopSound(SoundMarker soundMarker, GameObject goOwner, ref SoundMarker outMarker)
    {
        if (null == soundMarker)
            return;

        if (null != outMarker)
        {
            if (outMarker.IsMine(goOwner))
            {
                outMarker.GetComponent<AudioSource>().Stop();
            }
        }

        outMarker = soundMarker;
    }
}
