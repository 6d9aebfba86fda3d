/*
 * Exposes the world position of a child marker that Ready looks up.
 */
using UnityEngine;

public class Zone : MonoBehaviour
{
    private Transform _markZoneEnd;
    private float length;

    public Vector3 lastPos => _markZoneEnd.position;

    public void Ready()
    {
        _markZoneEnd = transform.Find("MarkZoneEnd");
    }
}
