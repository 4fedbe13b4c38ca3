// Stand-in for the Rg.Plugins.Popup package (not served by any registry): popup pages, their
// scale animation settings and the stack of open popups. It draws nothing; stubs/Device shows the
// top popup over the page.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// How a popup scales in and out; kept as settings only.
    /// </summary>
    public class ScaleAnimation
    {
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
        public Enums.MoveAnimationOptions PositionIn { get; set; }
        public Enums.MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A page shown over the current page.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> _stack = new List<PopupPage>();

        /// <summary>
        /// The open popups, the top one last.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack => _stack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            _stack.Add(page);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the top popup; with none open there is nothing to close.
        /// </summary>
        public Task PopAsync(bool animate = true)
        {
            if (_stack.Count > 0)
                _stack.RemoveAt(_stack.Count - 1);
            return Task.CompletedTask;
        }
    }
}
