// Stand-in for DOTween: the manager that runs the live tweens once a frame on UnityEngine.Headless.Frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            // Headless.Reset() clears the event's subscribers: subscribe again (once) with every new tween.
            Headless.Frame -= Update;
            Headless.Frame += Update;
            tweens.Add(t);
        }

        // Tweens made during this pass (in an OnComplete) start on the next frame.
        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target == null)
                {
                    t.active = false;
                    continue;
                }
                t.elapsed += Time.deltaTime;
                bool complete = t.duration <= 0 || t.elapsed >= t.duration - 1e-5f;
                try
                {
                    t.Apply(complete ? 1f : t.elapsed / t.duration);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogException(e);
                    continue;
                }
                if (!complete) continue;
                t.active = false;
                try
                {
                    t.onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
