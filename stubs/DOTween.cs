// Replacement for DOTween (DG.Tweening), written from its callers: linear moves of a transform
// with the engine's frame clock, completion callbacks, kills and a camera shake.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed, shake;
        internal TweenCallback complete;

        public Tweener OnComplete(TweenCallback action)
        {
            complete = action;
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        static readonly Random random = new Random();

        public static void Init() { }

        internal static Tweener Add(Tweener tween)
        {
            tween.from = tween.target.position;
            tweens.Add(tween);
            return tween;
        }

        // A tween reaches its end after its duration, a 0 s one on the next frame; a tween whose
        // object is destroyed is dropped.
        internal static void Update(float step)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween)) continue;
                if (!tween.target)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += step;
                bool done = tween.elapsed >= tween.duration;
                float t = done ? 1 : tween.elapsed / tween.duration;
                if (tween.shake > 0)
                {
                    float angle = (float)(random.NextDouble() * 2 * Math.PI), strength = done ? 0 : tween.shake * (1 - t);
                    tween.target.position = tween.from + new Vector3(MathF.Cos(angle), MathF.Sin(angle)) * strength;
                }
                else
                {
                    tween.target.position = tween.from + (tween.to - tween.from) * t;
                }
                if (done)
                {
                    tweens.Remove(tween);
                    if (tween.complete != null) Engine.Invoke(() => tween.complete());
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(new Tweener { target = target, to = endValue, duration = duration });

        // Stops the transform's tweens where they are, without their completion callbacks.
        public static int DOKill(this Transform target) => DOTween.tweens.RemoveAll(t => t.target == target);

        // Moves the transform by random offsets that fade out over the duration, then puts it back.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90) =>
            DOTween.Add(new Tweener { target = target, duration = duration, shake = strength });
    }
}
