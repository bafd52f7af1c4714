// Stand-in for the GoKitLite tween library (Prime31), written from the scripts' calls: tweens move a
// transform's position, local position or scale each frame with an easing, then run their
// completion handler and start the tween chained with next.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.GoKitLite
{
    public class GoKitLite : MonoBehaviour
    {
        public enum TweenType
        {
            Position,
            LocalPosition,
            Scale,
            Action
        }

        public class Tween
        {
            internal Transform transform;
            internal TweenType type;
            internal float duration;
            internal float delay;
            internal float elapsed;
            internal Vector3 value;
            internal Vector3 start;
            internal Vector3 end;
            internal bool isRelative;
            internal bool isFrom;
            internal bool begun;
            internal Func<float, float> ease;
            internal Action<Transform, float> action;
            internal Action<Transform> completionHandler;
            internal Tween nextTween;

            public Tween setCompletionHandler(Action<Transform> handler)
            {
                completionHandler = handler;
                return this;
            }

            /// <summary>
            /// A tween of the same kind on the same transform that starts when this one ends.
            /// </summary>
            public Tween next(float duration, Vector3 target, float delay, Func<float, float> ease)
            {
                return next(type, duration, target, delay, ease, false);
            }

            public Tween next(TweenType type, float duration, Vector3 target, float delay, Func<float, float> ease, bool isRelative)
            {
                nextTween = new Tween { transform = transform, type = type, duration = duration, value = target, delay = delay, ease = ease, isRelative = isRelative };
                return nextTween;
            }
        }

        private static GoKitLite kit;
        private readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Made on first use and kept across scenes.
        /// </summary>
        public static GoKitLite instance
        {
            get
            {
                if (kit == null)
                {
                    var go = new GameObject("GoKitLite");
                    DontDestroyOnLoad(go);
                    kit = go.AddComponent<GoKitLite>();
                }
                return kit;
            }
        }

        public Tween positionTo(Transform trans, float duration, Vector3 target, float delay, Func<float, float> ease, bool isRelative = false)
        {
            return Add(trans, TweenType.Position, duration, target, delay, ease, isRelative, false);
        }

        /// <summary>
        /// Jumps to the given position and tweens back to where the transform was.
        /// </summary>
        public Tween positionFrom(Transform trans, float duration, Vector3 target, float delay, Func<float, float> ease, bool isRelative = false)
        {
            return Add(trans, TweenType.Position, duration, target, delay, ease, isRelative, true);
        }

        public Tween localPositionTo(Transform trans, float duration, Vector3 target, float delay, Func<float, float> ease, bool isRelative)
        {
            return Add(trans, TweenType.LocalPosition, duration, target, delay, ease, isRelative, false);
        }

        public Tween scaleTo(Transform trans, float duration, Vector3 target, float delay, Func<float, float> ease)
        {
            return Add(trans, TweenType.Scale, duration, target, delay, ease, false, false);
        }

        public Tween scaleFrom(Transform trans, float duration, Vector3 target, float delay, Func<float, float> ease)
        {
            return Add(trans, TweenType.Scale, duration, target, delay, ease, false, true);
        }

        /// <summary>
        /// Calls the action each frame with the progress from 0 to 1.
        /// </summary>
        public Tween customAction(Transform trans, float duration, Action<Transform, float> action, float delay)
        {
            Tween tween = Add(trans, TweenType.Action, duration, Vector3.zero, delay, t => t, false, false);
            tween.action = action;
            return tween;
        }

        /// <summary>
        /// With bringToCompletion every tween and its chain jumps to its end and runs its handler;
        /// without, they are dropped.
        /// </summary>
        public void stopAllTweens(bool bringToCompletion)
        {
            Tween[] running = tweens.ToArray();
            tweens.Clear();
            if (!bringToCompletion)
            {
                return;
            }
            foreach (Tween first in running)
            {
                for (Tween tween = first; tween != null && tween.transform != null; tween = tween.nextTween)
                {
                    Apply(tween, 1f);
                    tween.completionHandler?.Invoke(tween.transform);
                }
            }
        }

        private Tween Add(Transform trans, TweenType type, float duration, Vector3 target, float delay, Func<float, float> ease, bool isRelative, bool isFrom)
        {
            var tween = new Tween { transform = trans, type = type, duration = duration, value = target, delay = delay, ease = ease, isRelative = isRelative, isFrom = isFrom };
            tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.transform == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                if (tween.elapsed < tween.delay)
                {
                    continue;
                }
                float progress = tween.duration <= 0f ? 1f : Math.Min(1f, (tween.elapsed - tween.delay) / tween.duration);
                Apply(tween, progress);
                if (progress >= 1f && tweens.Remove(tween))
                {
                    tween.completionHandler?.Invoke(tween.transform);
                    if (tween.nextTween != null)
                    {
                        tweens.Add(tween.nextTween);
                    }
                }
            }
        }

        private static void Apply(Tween tween, float progress)
        {
            if (!tween.begun)
            {
                tween.begun = true;
                Vector3 current = Get(tween);
                Vector3 other = tween.isRelative ? current + tween.value : tween.value;
                tween.start = tween.isFrom ? other : current;
                tween.end = tween.isFrom ? current : other;
            }
            if (tween.type == TweenType.Action)
            {
                tween.action(tween.transform, progress);
                return;
            }
            float eased = tween.ease(progress);
            Vector3 now = tween.start + (tween.end - tween.start) * eased;
            switch (tween.type)
            {
                case TweenType.Position: tween.transform.position = now; break;
                case TweenType.LocalPosition: tween.transform.localPosition = now; break;
                case TweenType.Scale: tween.transform.localScale = now; break;
            }
        }

        private static Vector3 Get(Tween tween)
        {
            switch (tween.type)
            {
                case TweenType.LocalPosition: return tween.transform.localPosition;
                case TweenType.Scale: return tween.transform.localScale;
                default: return tween.transform.position;
            }
        }
    }

    public static class GoKitLiteActions
    {
        /// <summary>
        /// Shakes the transform around where it is now, less as the action runs, and puts it back
        /// at the end.
        /// </summary>
        public static Action<Transform, float> shakePosition(Transform trans, float magnitude)
        {
            Vector3 origin = trans.position;
            return (target, progress) =>
            {
                Vector3 offset = UnityEngine.Random.insideUnitSphere * (magnitude * (1f - progress));
                target.position = progress >= 1f ? origin : origin + new Vector3(offset.x, offset.y, 0f);
            };
        }
    }
}
