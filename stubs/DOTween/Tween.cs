// Stand-in for DOTween (the tween library), written for this project.
// Tweens are driven by the engine stand-in's frame (DOTween.Tick).
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;      // null for DOTween.To tweens
        internal bool hasTarget;
        internal float duration;
        internal float delay;
        internal Ease ease;                       // (Ease)0 = unset: DOTween's default ease (OutQuad)
        internal int loops = 1;                   // -1 = infinite
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal bool alive = true;               // false once killed or completed

        private bool started;
        private float delayElapsed;
        private double elapsed;                   // time since start (double: infinite loops)

        internal Tween() { }

        internal abstract void ReadStartValue();
        internal abstract void ApplyEased(float easedPosition);
        internal abstract void ApplyExact(bool atEnd);

        internal bool TargetDestroyed
        {
            get { return hasTarget && target == null; }   // UnityEngine.Object's overloaded ==
        }

        // One frame of this tween. Exceptions propagate to DOTween.Tick, which logs and kills.
        internal void Step(float deltaTime)
        {
            if (TargetDestroyed)
                alive = false;
            if (!alive)
                return;
            if (!started)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                    return;
                deltaTime = delayElapsed - delay;
                Start();
                if (TargetDestroyed)
                    alive = false;
                if (!alive)
                    return;
            }
            elapsed += deltaTime;

            bool infinite = loops < 0;
            int totalLoops = loops == 0 ? 1 : loops;
            if (duration <= 0f || (!infinite && elapsed >= (double)duration * totalLoops))
            {
                Finish();
                return;
            }

            long loopIndex = (long)Math.Floor(elapsed / duration);
            double inLoop = elapsed - (double)loopIndex * duration;
            float position = (float)(inLoop / duration);
            if (loopType == LoopType.Yoyo && (loopIndex & 1L) == 1L)
                position = 1f - position;
            ApplyEased(DOTween.Evaluate(ease, position));
            onUpdate?.Invoke();
        }

        private void Start()
        {
            started = true;
            ReadStartValue();
            onStart?.Invoke();
        }

        // Sets the exact end value of the last loop, then OnUpdate, then OnComplete.
        private void Finish()
        {
            int lastLoop = loops < 0 ? 0 : Math.Max(loops, 1) - 1;
            bool backward = loopType == LoopType.Yoyo && (lastLoop % 2) == 1;
            ApplyExact(!backward);
            onUpdate?.Invoke();
            if (!alive)
                return;   // killed inside OnUpdate
            alive = false;
            onComplete?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }

        // Fixes the value the tween starts from instead of reading it when it starts.
        public abstract Tweener ChangeStartValue(object newStartValue);
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private T startValue;
        private bool startValueGiven;

        internal TweenerCore(UnityEngine.Object target, Func<T> getter, Action<T> setter,
            T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.hasTarget = !ReferenceEquals(target, null);
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        public override Tweener ChangeStartValue(object newStartValue)
        {
            if (!(newStartValue is T))
                throw new ArgumentException("ChangeStartValue: expected a value of type " + typeof(T).Name);
            // This stub only replaces the start value; DOTween also rewinds the tween. On a
            // running tween, the next frame here lerps from the new start at the current position.
            startValue = (T)newStartValue;
            startValueGiven = true;
            return this;
        }

        internal override void ReadStartValue()
        {
            if (!startValueGiven)
                startValue = getter();
        }

        internal override void ApplyEased(float easedPosition)
        {
            setter(lerp(startValue, endValue, easedPosition));
        }

        internal override void ApplyExact(bool atEnd)
        {
            setter(atEnd ? endValue : startValue);
        }
    }
}
