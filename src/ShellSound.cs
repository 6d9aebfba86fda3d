/*
 * Plays the assigned shell clip through the game's sound manager when this object collides with
 * anything tagged Terrain; nothing plays without a clip.
 */
using UnityEngine;

public class ShellSound : MonoBehaviour
{
    public AudioClip audioShell;

    void OnCollisionEnter(Collision c)
    {
        if (null != audioShell && c.transform.CompareTag("Terrain"))
        {
            SoundMarker soundMarker = Singleton<GameMgr>
                .Instance.soundMgr
                .FindSource(this.audioShell);

            SoundMgr.PlaySound(this.gameObject, soundMarker, true);
        }
    }
}
