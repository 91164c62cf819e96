/*
 * Base for the actions a tween runs. OnInit binds the owning tween, Go captures start values when
 * the tween starts, and Update applies the eased progress t on every frame.
 */
namespace UAnimation
{
    public abstract class IAction
    {
        public Tween tween { get; private set; }

        internal virtual void OnInit(Tween tween)
        {
            this.tween = tween;
        }

        /// <summary>
        /// 当根Tween开始时被调用
        /// </summary>
        internal virtual void Go()
        {

        }

        /// <summary>
        /// 每帧被调用
        /// </summary>
        internal virtual void Update(float t)
        {

        }
    }
}
