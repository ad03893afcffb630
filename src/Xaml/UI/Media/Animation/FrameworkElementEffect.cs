/*
 * Plays a one-shot storyboard against a FrameworkElement. Start records a resource key and a
 * target. Attach has the subclass build the storyboard, hooks its Completed event and stores it in
 * the target's Resources under that key, then Begin plays it. Natural completion and Stop both end
 * in Detach, which removes the resource by the same key and clears the fields.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace CALNOREN.Xaml.UI.Media.Animation
{
    public abstract class FrameworkElementEffect
    {

        #region Constructors

        protected FrameworkElementEffect()
        {

        }

        #endregion

        #region Properties

        public FrameworkElement Target
        {
            get { return this._target; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Subclasses build their animations here; the returned storyboard must not be null,
        /// because Attach subscribes to it and stores it straight away.
        /// </summary>
        protected abstract Storyboard CreateStoryboard(FrameworkElement target);

        protected virtual void Attach()
        {
            this._storyboard = this.CreateStoryboard(this._target);
            this._storyboard.Completed += this.OnCompleted;
            this._target.Resources.Add(this._targetKey, this._storyboard);
        }

        /// <summary>
        /// The null checks let Detach run once after completion and again from Stop without
        /// touching a cleared target; Target reads null afterwards.
        /// </summary>
        protected virtual void Detach()
        {
            if (this._target != null)
            {
                this._target.Resources.Remove(this._targetKey);
                this._target = null;
            }
            if (this._storyboard != null)
            {
                this._storyboard = null;
            }
        }

        public virtual void Start(string targetKey, FrameworkElement target)
        {
            this._targetKey = targetKey;
            this._target = target;
            this.Attach();
            this._storyboard.Begin();
        }

        public virtual void Stop()
        {
            if (this._storyboard != null)
            {
                this._storyboard.Stop();
            }
            this.Detach();
        }

        /// <summary>
        /// Subscribers are told of completion before Detach runs, so Target and the stored resource
        /// are still in place during their handlers.
        /// </summary>
        protected virtual void OnCompleted(object sender, EventArgs e)
        {
            EventHandler eventHandler = this.Completed;
            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
            this.Detach();
        }

        #endregion

        #region Event

        public event EventHandler Completed;

        #endregion

        #region Field

        private Storyboard _storyboard;
        private string _targetKey;
        private FrameworkElement _target;

        #endregion
    }
}
