// Stand-in for the Com.Airbnb.Xamarin.Forms.Lottie package (assembly Lottie.Forms, not served by
// any registry): an animation view that keeps its settings and whether it plays; it draws nothing.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public static readonly BindableProperty IsPlayingProperty =
            BindableProperty.Create(nameof(IsPlaying), typeof(bool), typeof(AnimationView), false);

        public string Animation { get; set; }
        public bool AutoPlay { get; set; }
        public bool Loop { get; set; }

        public bool IsPlaying
        {
            get { return (bool)GetValue(IsPlayingProperty); }
            private set { SetValue(IsPlayingProperty, value); }
        }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Pause()
        {
            IsPlaying = false;
        }
    }
}
