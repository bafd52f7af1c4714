// Stand-in for NGUI's widgets and events, written from the scripts' calls: labels, 2D sprites,
// buttons, toggles and their EventDelegate lists. Nothing is drawn; the host prints them.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UI2DSprite : MonoBehaviour
{
    public Sprite sprite2D;
    public int depth;
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback callback)
    {
        this.callback = callback;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate item in list.ToArray())
        {
            item.callback();
        }
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool isEnabled = true;

    private void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

/// <summary>
/// A checkbox or tab. Toggles that share a group other than 0 are exclusive: turning one on turns
/// the others off. While its onChange delegates run, current is the toggle that changed.
/// </summary>
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool? state;

    public bool value
    {
        get { return state ?? startsActive; }
        set
        {
            if (value == this.value)
            {
                return;
            }
            if (value && group != 0)
            {
                foreach (GameObject go in Engine.Objects)
                {
                    UIToggle other = go.GetComponent<UIToggle>();
                    if (other != null && other != this && other.group == group && other.value)
                    {
                        other.value = false;
                    }
                }
            }
            state = value;
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    private void OnClick()
    {
        if (group == 0 || !value)
        {
            value = !value;
        }
    }
}
