/*
 * Drives a pooled unit controller one tick at a time. NextTick does nothing once the controller is
 * terminated. Otherwise it stores the tick as deltaTime, advances the timers by the tick
 * multiplied by the time scale, and then steps the sequence from GetNext once. SetTimeScale stores
 * the new scale and then calls OnTimeScale so the subclass can react.
 */
using System.Collections;
using Core.Utils;
namespace App.Unit
{
    public abstract class BaseCtrl : PooledObject
    {
        protected App.Enum.UNIT_GENERIC eGENERIC;


        protected TimerList timers = new TimerList();

        protected bool isTerminated = false;
        public bool IsTerminated { get { return isTerminated; } }

        public abstract void Free();

        public float deadTTL = 0f;
        public float _DEADTTL = 3.0f;
        protected IEnumerator iNext;

        private float _timeScale = 1f;
        private float _deltaTime;

        protected abstract IEnumerator GetNext();
        protected abstract void OnTimeScale();

        public BaseCtrl()
        {
            // The sequence is created once, here, and is never rebuilt. Pooled reuse therefore
            // continues from wherever the sequence stopped.
            iNext = GetNext();
            eGENERIC = App.Enum.UNIT_GENERIC.BASE_CTRL;
        }

        public App.Enum.UNIT_GENERIC GENERIC { get { return eGENERIC; } }

        public void NextTick(float tick)
        {
            if (isTerminated)
            {
                return;
            }

            _deltaTime = tick;

            CheckTimer(tick);

            // Each tick advances the sequence by exactly one step. The result of MoveNext is
            // ignored, so after the sequence ends, ticks still run the timers.
            iNext.MoveNext();
        }

        protected float TimeScale { get { return _timeScale; } }

        public void SetTimeScale(float value)
        {
            _timeScale = value;
            OnTimeScale();
        }

        protected virtual void CheckTimer(float tick)
        {
            // Timers count scaled time, not raw time. For example, a tick of 0.02 at scale 0.5
            // advances them by 0.01.
            timers.CheckTimeOut(tick * TimeScale);
        }

        protected float deltaTime { get { return _deltaTime; } }
    }
}
