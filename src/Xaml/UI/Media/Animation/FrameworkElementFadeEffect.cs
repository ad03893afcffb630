/*
 * Fades an element by giving FrameworkElementEffect a storyboard that holds one DoubleAnimation on
 * the element's Opacity, running from the given start value to the given end value.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace CALNOREN.Xaml.UI.Media.Animation
{
    public class FrameworkElementFadeEffect : FrameworkElementEffect
    {

        #region Constructors

        /// <summary>
        /// Duration is in milliseconds. For example, (1, 0, 500) takes an element from fully opaque
        /// to transparent over half a second.
        /// </summary>
        public FrameworkElementFadeEffect(Double from, Double to, Double duration)
        {
            this.from = from;
            this.to = to;
            this.duration = duration;
        }

        #endregion

        #region Methods

        protected override Storyboard CreateStoryboard(FrameworkElement target)
        {
            Storyboard storyboard = new Storyboard();

            DoubleAnimation animation = new DoubleAnimation();
            animation.From = this.from;
            animation.To = this.to;
            animation.Duration = TimeSpan.FromMilliseconds(this.duration);

            // The animation is tied to the element object itself, not to an element name.
            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
            storyboard.Children.Add(animation);

            return storyboard;
        }

        #endregion

        #region Field

        private Double from;
        private Double to;
        private Double duration;

        #endregion
    }
}
