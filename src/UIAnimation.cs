using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Scales its object over time seconds: mode 0 grows it from nothing to its own scale, any other
/// mode shrinks it back. PingPong goes there and back, so it takes twice the time. The callback
/// runs once at the end; a looping play never ends.
/// </summary>
public class UIAnimation : MonoBehaviour
{
    public enum PlayMode
    {
        Once, PingPong
    }

    public PlayMode playMode = PlayMode.Once;
    public float time = 0.3f;

    private Vector3 fullScale;
    private bool hasScale;

    public void Play(Action onEnd, int mode, bool loop)
    {
        if (!hasScale)
        {
            hasScale = true;
            fullScale = transform.localScale;
        }
        StopAllCoroutines();
        StartCoroutine(Animate(onEnd, mode == 0 ? 0f : 1f, loop));
    }

    private IEnumerator Animate(Action onEnd, float from, bool loop)
    {
        do
        {
            yield return Tween(from, 1f - from);
            if (playMode == PlayMode.PingPong)
            {
                yield return Tween(1f - from, from);
            }
        } while (loop);
        if (onEnd != null)
        {
            onEnd();
        }
    }

    private IEnumerator Tween(float from, float to)
    {
        return HTimer.InTimingPa(time, delegate (float t)
        {
            transform.localScale = fullScale * Mathf.Lerp(from, to, t / time);
        });
    }
}
