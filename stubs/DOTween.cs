// Stand-in for DOTween (DG.Tweening): linear tweens from the value read on their first frame.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening;

public delegate void TweenCallback();
public enum Ease { Linear }

public class Tweener
{
    public TweenCallback onComplete;
    bool relative;

    internal Tweener(Func<Vector3> read, Action<Vector3> write, Vector3 to, float duration)
    {
        Engine.Run(Run());

        IEnumerator Run()
        {
            yield return null;
            var (from, elapsed) = (read(), 0f);
            if (relative) to += from;
            while ((elapsed += Time.deltaTime) < duration)
            {
                write(from + (to - from) * (elapsed / duration));
                yield return null;
            }
            write(to);
            onComplete?.Invoke();
        }
    }

    public Tweener SetRelative() { relative = true; return this; }
    /// <summary>
    /// SetEase is ignored and every tween here is linear; DOTween applies the chosen ease, and its
    /// default ease is OutQuad.
    /// </summary>
    public Tweener SetEase(Ease ease) => this;
}

public static class ShortcutExtensions
{
    public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration) => new(() => t.localEulerAngles, v => t.localEulerAngles = v, to, duration);
    public static Tweener DOLocalMoveX(this Transform t, float to, float duration) => new(() => t.localPosition, v => t.localPosition.x = v.x, new(to, 0, 0), duration);
    public static Tweener DOLocalMoveY(this Transform t, float to, float duration) => new(() => t.localPosition, v => t.localPosition.y = v.y, new(0, to, 0), duration);
    public static Tweener DOIntensity(this Light light, float to, float duration) => new(() => new(light.intensity, 0, 0), v => light.intensity = v.x, new(to, 0, 0), duration);
}
