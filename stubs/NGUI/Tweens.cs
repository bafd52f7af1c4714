// Stand-in for NGUI's tweeners: while enabled they move a label's alpha or the local position from
// 'from' to 'to' over 'duration' seconds, then turn themselves off.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    private float factor;

    public void ResetToBeginning()
    {
        factor = 0f;
        Sample(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    private void Update()
    {
        factor = duration <= 0f ? 1f : Math.Min(1f, factor + Time.deltaTime / duration);
        Sample(factor);
        if (factor >= 1f)
        {
            enabled = false;
        }
    }

    protected abstract void Sample(float progress);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float progress)
    {
        GetComponent<UILabel>().alpha = from + (to - from) * progress;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float progress)
    {
        transform.localPosition = from + (to - from) * progress;
    }
}
