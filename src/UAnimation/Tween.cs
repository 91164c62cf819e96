/*
 * The tween component. Make adds one to the animated object; the chained setters configure it and
 * hand it back, and Go starts it. After the delay it fires OnStart, calls Go on every action and then,
 * every frame, Update with the eased progress. Once ends at the last frame, calls onComplete and
 * removes itself; Clamp holds the end; Loop starts over; PingPong runs back and forth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UAnimation
{
    public enum EaseType
    {
        EaseOutQuad,
        EaseOutCubic,
        EaseOutElastic,
        EaseShake,
    }

    public class Tween : MonoBehaviour
    {
        /// <summary>
        /// Maps linear progress in 0..1 to the value handed to actions and OnUpdate; the result may
        /// leave 0..1 (elastic overshoots, shake goes negative).
        /// </summary>
        public delegate float EaseFunction(float t);

        public static class EaseFunc
        {
            public static float EaseLinear(float t)
            {
                return t;
            }

            public static float EaseOutQuad(float t)
            {
                // Example: t = 0.5 gives 1 - 0.25 = 0.75, so the quad curve is three quarters done
                // at the halfway time.
                return 1 - (1 - t) * (1 - t);
            }

            public static float EaseOutCubic(float t)
            {
                // Example: t = 0.5 gives 1 - 0.125 = 0.875, a sharper start than the quad curve.
                return 1 - (1 - t) * (1 - t) * (1 - t);
            }

            public static float EaseOutElastic(float t)
            {
                if (t <= 0) return 0;
                if (t >= 1) return 1;
                // Ends are pinned exactly to 0 and 1; in between the value oscillates around 1
                // with amplitude 2^(-10t). Example: t = 0.1 gives 0.5 * sin(pi/6) + 1 = 1.25, an
                // overshoot.
                return Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * (2 * Mathf.PI / 3)) + 1;
            }

            /// <summary>
            /// Swings out and back, dying down, and ends where it started.
            /// </summary>
            public static float EaseShake(float t)
            {
                // Three full sine cycles scaled by a linear fade, so t = 0 and t = 1 both give 0;
                // t = 1/12 gives 1 * 11/12, about 0.92.
                return Mathf.Sin(t * Mathf.PI * 6) * (1 - t);
            }
        }

        /// <summary>
        /// At most one action per type, created on demand by GetAction; Begin and Apply visit them
        /// in the dictionary's enumeration order.
        /// </summary>
        private readonly Dictionary<Type, IAction> _actions = new Dictionary<Type, IAction>();
        /// <summary>
        /// Checked in list order on every Apply; events sharing a time fire in the order they were
        /// added.
        /// </summary>
        private readonly List<TweenEvent> _events = new List<TweenEvent>();
        /// <summary>
        /// Seconds per cycle; zero or less makes Apply treat progress as 1, jumping straight to the
        /// end state.
        /// </summary>
        private float _duration = 1f;
        /// <summary>
        /// Counted down by Update before Begin runs, so after one delayed run it is no longer
        /// positive and a later Go starts at once.
        /// </summary>
        private float _delay;
        private float _timeScale = 1f;
        private bool _ignoreSystemTimeScale;
        private TweenMode _mode = TweenMode.Once;
        private EaseFunction _ease = EaseFunc.EaseLinear;
        private Action _onStart;
        private Action<float> _onUpdate;
        private Action _onComplete;
        private bool _running;
        private bool _started;
        private bool _completed;
        /// <summary>
        /// Set by GoInverse: time runs down toward 0, and the end test and event test are mirrored.
        /// </summary>
        private bool _inverse;

        public bool enableMatrix { get; private set; }
        /// <summary>
        /// Only set by SetMatrixSpace and SetMatrixWorld, which also raise enableMatrix; it stays
        /// identity until then.
        /// </summary>
        public Matrix4x4 matrix { get; private set; } = Matrix4x4.identity;
        /// <summary>
        /// Position in seconds within the current cycle; Go does not reset it, so a reused tween
        /// resumes from wherever it stopped.
        /// </summary>
        public float currentTime { get; set; }

        /// <summary>
        /// Each call adds another component, so several tweens can run side by side on one object.
        /// </summary>
        public static Tween Make(GameObject go)
        {
            return Make(go, false);
        }

        /// <summary>
        /// With removeOthers, the tweens already on the object are removed first.
        /// </summary>
        public static Tween Make(GameObject go, bool removeOthers)
        {
            if (removeOthers)
            {
                RemoveAllAnimations(go);
            }
            return go.AddComponent<Tween>();
        }

        public static void RemoveAllAnimations(GameObject go)
        {
            foreach (var tween in go.GetComponents<Tween>())
            {
                // Clearing the flag stops Update from stepping this tween while Unity's deferred
                // Destroy is still pending.
                tween._running = false;
                Destroy(tween);
            }
        }

        public T GetAction<T>() where T : IAction
        {
            return (T)GetAction(typeof(T));
        }

        public IAction GetAction(Type type)
        {
            IAction action;
            // The first request for a type builds it with Activator.CreateInstance, so the type
            // needs a public parameterless constructor; OnInit runs after the action is stored, so
            // it can look itself up again without creating a second one.
            if (!_actions.TryGetValue(type, out action))
            {
                action = (IAction)Activator.CreateInstance(type);
                _actions.Add(type, action);
                action.OnInit(this);
            }
            return action;
        }

        public Tween Duration(float duration)
        {
            _duration = duration;
            return this;
        }

        public Tween Delay(float delay)
        {
            _delay = delay;
            return this;
        }

        public Tween Mode(TweenMode mode)
        {
            _mode = mode;
            return this;
        }

        public Tween Ease(EaseFunction ease)
        {
            // A null delegate falls back to linear, so Apply never calls a null ease.
            _ease = ease ?? EaseFunc.EaseLinear;
            return this;
        }

        public Tween Ease(EaseType type)
        {
            // Resolves the EaseFunc method whose name equals the enum member's name, so every
            // EaseType member needs a public static float(float) method of the same name in
            // EaseFunc.
            return Ease((EaseFunction)Delegate.CreateDelegate(typeof(EaseFunction), typeof(EaseFunc).GetMethod(type.ToString())));
        }

        public Tween TimeScale(float timeScale)
        {
            _timeScale = timeScale;
            return this;
        }

        public Tween IgnoreSystemTimeScale(bool ignore)
        {
            _ignoreSystemTimeScale = ignore;
            return this;
        }

        /// <summary>
        /// Targets are then given in the space's coordinates and mapped into the object's parent space.
        /// </summary>
        public Tween SetMatrixSpace(Transform space)
        {
            // A point in the space's local coordinates goes to world through localToWorldMatrix,
            // then to the parent's local space. The product is taken once here, so later moves of
            // either transform are not reflected.
            matrix = ParentWorldToLocal() * space.localToWorldMatrix;
            enableMatrix = true;
            return this;
        }

        /// <summary>
        /// Targets are then given in world coordinates.
        /// </summary>
        public Tween SetMatrixWorld()
        {
            matrix = ParentWorldToLocal();
            enableMatrix = true;
            return this;
        }

        private Matrix4x4 ParentWorldToLocal()
        {
            // With no parent, local and world coordinates coincide, so identity is the conversion.
            return transform.parent == null ? Matrix4x4.identity : transform.parent.worldToLocalMatrix;
        }

        public Tween AddEvent(float time, Action action)
        {
            // The time is compared against the cycle time computed in Apply, in seconds, not
            // against eased progress.
            _events.Add(new TweenEvent(time, action));
            return this;
        }

        public Tween OnStart(Action onStart)
        {
            // Uses +=, so repeated calls add callbacks rather than replace them.
            _onStart += onStart;
            return this;
        }

        public Tween OnUpdate(Action<float> onUpdate)
        {
            _onUpdate += onUpdate;
            return this;
        }

        public Tween Go()
        {
            return Go(null);
        }

        public Tween Go(Action onComplete)
        {
            // Unlike OnStart and OnUpdate, this replaces any earlier completion callback,
            // including with null.
            _onComplete = onComplete;
            _inverse = false;
            Run();
            return this;
        }

        /// <summary>
        /// Plays backwards from currentTime to 0.
        /// </summary>
        public Tween GoInverse()
        {
            // Keeps the onComplete set by the last Go, which then fires when time reaches 0.
            _inverse = true;
            Run();
            return this;
        }

        /// <summary>
        /// Resets the run flags; with no delay pending, Begin runs inside this call, so OnStart and
        /// the first Apply happen before Go returns.
        /// </summary>
        private void Run()
        {
            _running = true;
            _started = false;
            _completed = false;
            if (_delay <= 0)
            {
                Begin();
            }
        }

        private void Begin()
        {
            _started = true;
            if (_onStart != null)
            {
                _onStart();
            }
            foreach (var action in _actions.Values)
            {
                action.Go();
            }
            // Applies the state at currentTime right away, so actions show the starting pose
            // before the first frame's Update.
            Apply();
        }

        private void Update()
        {
            if (!_running)
            {
                return;
            }
            float dt = (_ignoreSystemTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) * _timeScale;
            if (!_started)
            {
                _delay -= dt;
                if (_delay > 0)
                {
                    return;
                }
                // The overshoot past the delay is carried into the first step. Example: delay 0.1
                // and dt 0.25 leave _delay at -0.15, so time advances by 0.15 this frame.
                dt = -_delay;
                Begin();
            }
            if (_completed)
            {
                return;
            }

            currentTime += _inverse ? -dt : dt;
            // Loop wraps in both directions and clears all events so they fire again each cycle.
            // Example: duration 2 turns 2.5 into 0.5 and -0.3 into 1.7. PingPong is never wrapped
            // here; Apply folds its growing time instead.
            if (_mode == TweenMode.Loop && _duration > 0 && (currentTime > _duration || currentTime < 0))
            {
                currentTime = Mathf.Repeat(currentTime, _duration);
                foreach (var evt in _events)
                {
                    evt.Reset();
                }
            }
            if (_mode == TweenMode.Once || _mode == TweenMode.Clamp)
            {
                // Once and Clamp stop at the ends, so the end test below becomes true on the frame
                // the limit is reached.
                currentTime = Mathf.Clamp(currentTime, 0, _duration);
            }
            Apply();

            bool atEnd = _inverse ? currentTime <= 0 : currentTime >= _duration;
            if (atEnd && (_mode == TweenMode.Once || _mode == TweenMode.Clamp))
            {
                // Setting _completed makes later Updates return before stepping. A Clamp tween
                // keeps its component and keeps showing the final state; a Once tween goes on to
                // remove itself.
                _completed = true;
                if (_onComplete != null)
                {
                    _onComplete();
                }
                if (_mode == TweenMode.Once)
                {
                    _running = false;
                    Destroy(this);
                }
            }
        }

        /// <summary>
        /// Hands the eased progress at currentTime to the actions and fires the events passed.
        /// </summary>
        private void Apply()
        {
            // Zero or negative duration yields progress 1, which avoids dividing by zero.
            float t = _duration > 0 ? currentTime / _duration : 1f;
            if (_mode == TweenMode.PingPong && _duration > 0)
            {
                // Folds time into a forward-then-back progress. Example: duration 2 and
                // currentTime 3 give 1.5, which PingPong maps to 0.5.
                t = Mathf.PingPong(currentTime / _duration, 1f);
            }
            // Loop and PingPong already keep t inside 0..1; the clamp guards the remaining cases,
            // such as Clamp mode with a shrunk duration.
            float eased = _ease(Mathf.Clamp01(t));
            foreach (var action in _actions.Values)
            {
                action.Update(eased);
            }
            if (_onUpdate != null)
            {
                _onUpdate(eased);
            }
            // In PingPong, events are matched against the folded position, so an event at 0.5 s is
            // reached on the way out and again on the way back.
            float cycleTime = _mode == TweenMode.PingPong ? t * _duration : currentTime;
            foreach (var evt in _events)
            {
                // Only events whose fired flag is clear are checked; this class clears the flags
                // only on a Loop wrap, so in other modes an event fires once per component.
                if (!evt.fired && (_inverse ? cycleTime <= evt.time : cycleTime >= evt.time))
                {
                    evt.Invoke();
                }
            }
        }
    }
}
