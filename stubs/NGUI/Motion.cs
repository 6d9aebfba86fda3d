// Stand-in for NGUI's moving parts: UIGrid (lays its active children out in cells, in name order), UIScrollView
// (an offset from where the content started), SpringPanel (eases a panel to a position), UITweener (a tween of
// its own factor on the player's clock, with onFinished) and the example script SpinWithMouse (its target).
using System;
using System.Collections.Generic;
using System.Linq;
using AnimationOrTween;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        var list = transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.name, StringComparer.Ordinal).ToList();
        for (int i = 0; i < list.Count; i++)
            list[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(i * cellWidth, 0, list[i].localPosition.z)
                : new Vector3(0, -i * cellHeight, list[i].localPosition.z);
    }

    public bool RemoveChild(Transform t)
    {
        if (t == null || t.parent != transform) return false;
        t.SetParent(null);
        return true;
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 origin;
    bool placed;

    // The content's start is taken the first time the view is moved or reset.
    void Place()
    {
        if (placed) return;
        origin = transform.localPosition;
        placed = true;
    }

    public void ResetPosition() { Place(); transform.localPosition = origin; }

    // Moves the content by delta (a wheel's worth); a negative delta moves it up.
    public void Scroll(float delta)
    {
        Place();
        transform.localPosition += new Vector3(0, -delta, 0);
    }

    // The content has no size here, so it is always within bounds.
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical) { return false; }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        var p = transform.localPosition;
        p = Vector3.Lerp(p, target, strength * Time.unscaledDeltaTime);
        if ((p - target).sqrMagnitude < 0.01f) { p = target; enabled = false; }
        transform.localPosition = p;
    }
}

public class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    Direction direction = Direction.Forward;

    // Plays while enabled, on unscaled time; at the end it stops (disables itself) and runs onFinished.
    void Update()
    {
        float step = duration > 0 ? Time.unscaledDeltaTime / duration : 1f;
        tweenFactor = Mathf.Clamp01(tweenFactor + step * (int)direction);
        if (tweenFactor > 0 && tweenFactor < 1) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    public void PlayForward() { Play(Direction.Forward); }

    public void PlayReverse() { Play(Direction.Reverse); }

    void Play(Direction d)
    {
        direction = d;
        enabled = true;
    }

    public void ResetToBeginning() { tweenFactor = direction == Direction.Forward ? 0f : 1f; }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        onFinished.Add(new EventDelegate(del));
    }
}

public class SpinWithMouse : MonoBehaviour
{
    public Transform target;
}
