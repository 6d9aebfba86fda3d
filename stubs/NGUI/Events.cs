// Stand-in for NGUI's event parts: EventDelegate (a callback, or a method named on a component with the
// parameters the inspector gives it), UIButton (onClick run on a click, enabled state, pressed sprite, colour), UIToggle (value, flipped by a
// click, onChange run when it changes, one of a group on at a time), UIEventTrigger (onPress/onRelease run on a press and a release) and NGUITools.soundVolume.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;
    public MonoBehaviour target;
    public string methodName;
    public object[] parameters;

    EventDelegate() { }

    public EventDelegate(Callback call) { callback = call; }

    public EventDelegate(MonoBehaviour target, string methodName, params object[] parameters)
    {
        this.target = target;
        this.methodName = methodName;
        this.parameters = parameters;
    }

    public void Execute()
    {
        if (callback != null) callback();
        else if (target != null)
            target.GetType().GetMethod(methodName).Invoke(target, parameters.Length == 0 ? null : parameters);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray()) d.Execute();
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool isEnabled = true;
    public string pressedSprite;
    public Color defaultColor = new Color(1f, 1f, 1f, 1f);

    // The button whose onClick is running; a click sent to a button from inside that run does nothing.
    public static UIButton current;

    // A click (or SendMessage("OnClick")) runs onClick while the button is enabled.
    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> all = new List<UIToggle>();

    public List<EventDelegate> onChange = new List<EventDelegate>();
    // Toggles of one group other than 0 are each other's choices: one turned on turns the others off.
    public int group;
    [SerializeField] bool mValue;

    void Awake() { all.Add(this); }
    void OnDestroy() { all.Remove(this); }

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            if (value && group != 0)
                foreach (var other in all.ToArray())
                    if (other != null && other != this && other.group == group) other.value = false;
            EventDelegate.Execute(onChange);
        }
    }

    void OnClick() { value = !value; }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnPress(bool pressed) { EventDelegate.Execute(pressed ? onPress : onRelease); }
}

public static class NGUITools
{
    public static float soundVolume = 1f;
}
