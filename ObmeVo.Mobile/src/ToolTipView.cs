/*
 * A tappable view that shows one tutorial at a time, with its cover, title and description.
 * Assigning Tutorials resets the view to the first entry. Each tap moves to the next entry and
 * reports the new index through ChangeIndex. A tap on the last entry, or on an empty list, calls
 * FinishAction instead.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObmeVo.Mobile.Pages
{
    /// <summary>
    /// Shows the tutorials one at a time; a tap goes to the next, and a tap on the last finishes.
    /// </summary>
    public class ToolTipView : ContentView
    {
        readonly Image _cover = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.FillAndExpand };
        readonly Label _title = new Label { FontSize = 22, HorizontalTextAlignment = TextAlignment.Center };
        readonly Label _description = new Label { FontSize = 16, HorizontalTextAlignment = TextAlignment.Center };
        List<Tutorial> _tutorials = new List<Tutorial>();
        int _index;

        public Action<int> ChangeIndex { get; set; }
        public Action FinishAction { get; set; }

        public List<Tutorial> Tutorials
        {
            get { return _tutorials; }
            set
            {
                _tutorials = value ?? new List<Tutorial>();
                Show(0);
            }
        }

        public ToolTipView()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (_index + 1 < _tutorials.Count)
                {
                    Show(_index + 1);
                    // This runs after Show, so it passes the new index, for example 1 after the
                    // first tap.
                    ChangeIndex?.Invoke(_index);
                }
                else
                {
                    FinishAction?.Invoke();
                }
            };
            GestureRecognizers.Add(tap);
            Content = new StackLayout { Padding = new Thickness(30), Children = { _cover, _title, _description } };
        }

        void Show(int index)
        {
            // The index is stored even when it is past the end, and the old texts stay on screen;
            // with an empty list nothing is shown, and the first tap finishes.
            _index = index;
            if (index >= _tutorials.Count)
                return;
            _cover.Source = _tutorials[index].CoverImgUrl;
            _title.Text = _tutorials[index].Title;
            _description.Text = _tutorials[index].Description;
        }
    }
}
