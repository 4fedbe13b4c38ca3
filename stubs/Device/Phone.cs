// Part of stubs/Device, the stand-in for the phone (a device and Xamarin.Forms' platform
// renderers, which can't be had here; no served package stands in for them). It starts the app,
// does what a renderer does for the pages it shows (IsPlatformEnabled, Appearing and Disappearing,
// alerts answered with their button, popups over the page) and shows the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObmeVo.Device
{
    public sealed class Phone : IDisposable
    {
        static readonly TimeSpan CommandLimit = TimeSpan.FromSeconds(60);
        readonly MainThread _main;
        readonly TextWriter _out;
        readonly SynchronizationContext _previous;
        Page _shownPage;
        List<PopupPage> _shownPopups = new List<PopupPage>();

        Phone(TextWriter output)
        {
            _out = output;
            _previous = SynchronizationContext.Current;
            _main = new MainThread();
            SynchronizationContext.SetSynchronizationContext(_main);
            _main.Crashed += ex => Print($"crash: {ex.GetType().Name}: {ex.Message}");
            var services = new PlatformServices(_main, Print);
            // Installs this stub's platform services and device info where a platform project's
            // Forms.Init would set them, and fixes the idiom to Phone.
            Xamarin.Forms.Device.PlatformServices = services;
            Xamarin.Forms.Device.Info = new PhoneInfo();
            Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(services);
            // On a phone an alert waits for the user's choice; here every alert is answered at
            // once. It takes its Cancel button where there is one, which gives false, and
            // otherwise Accept, which gives true.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                Print($"alert: {alert.Title} | {alert.Message} | [{alert.Cancel ?? alert.Accept}]");
                alert.SetResult(alert.Cancel == null);
            });
        }

        /// <summary>
        /// Creates the app on this thread, which becomes the phone's main thread, and starts it as
        /// a platform project's LoadApplication does.
        /// </summary>
        public static Phone Start(Func<Application> createApp, TextWriter output)
        {
            var phone = new Phone(output);
            phone._main.Post(_ =>
            {
                var app = createApp();
                Application.Current = app;
                app.SendStart();
            }, null);
            phone.WaitForIdle();
            return phone;
        }

        /// <summary>
        /// Runs one typed command: show, tap WORD, type NAME TEXT, pick NAME ITEM, back. Answers
        /// false for quit.
        /// </summary>
        public bool Run(string line)
        {
            var parts = (line ?? "quit").Trim().Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "":
                    return true;
                case "show":
                    Show();
                    break;
                case "tap":
                    OnMain(() => Tap(arg));
                    break;
                case "type":
                    OnMain(() => Type(arg));
                    break;
                case "pick":
                    OnMain(() => Pick(arg));
                    break;
                case "back":
                    OnMain(Back);
                    break;
                default:
                    Print("commands: show, tap WORD, type NAME TEXT, pick NAME ITEM, back, quit");
                    break;
            }
            return true;
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            _main.Dispose();
            SynchronizationContext.SetSynchronizationContext(_previous);
        }

        void Print(string line)
        {
            lock (_out)
                _out.WriteLine(line);
        }

        void OnMain(Action action)
        {
            _main.Post(_ => action(), null);
            WaitForIdle();
        }

        void WaitForIdle()
        {
            Render();
            // Pages get Appearing and Disappearing only when Render runs, which is before the
            // command and after each work item, not when a platform actually draws them.
            if (!_main.RunUntilIdle(Render, CommandLimit))
                Print("(the app is still busy)");
        }

        #region Renderer
        /// <summary>
        /// What a renderer does as pages come and go: the page shown and each open popup get
        /// IsPlatformEnabled and their Appearing; those that went get their Disappearing.
        /// </summary>
        void Render()
        {
            var root = Application.Current?.MainPage;
            if (root == null)
                return;
            var page = ShownPage(root);
            if (page != _shownPage)
            {
                _shownPage?.SendDisappearing();
                _shownPage = page;
                Enable(page);
                page.SendAppearing();
            }
            var popups = PopupNavigation.Instance.PopupStack.ToList();
            foreach (var gone in _shownPopups.Except(popups))
                gone.SendDisappearing();
            foreach (var added in popups.Except(_shownPopups))
            {
                added.Parent = Application.Current;
                Enable(added);
                added.SendAppearing();
            }
            _shownPopups = popups;
        }

        static Page ShownPage(Page root)
        {
            var page = root.Navigation.ModalStack.LastOrDefault() ?? root;
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            return page;
        }

        static void Enable(Element element)
        {
            // Marks the element and every ancestor as platform-enabled, which a platform's
            // renderers would do as each one is rendered.
            for (var e = element; e != null; e = e.Parent)
                if (e is VisualElement visual)
                    visual.IsPlatformEnabled = true;
        }

        Page TopScreen => (Page)_shownPopups.LastOrDefault() ?? _shownPage;
        #endregion

        #region Screen
        void Show()
        {
            var screen = TopScreen;
            if (screen == null)
            {
                Print("(nothing on the screen)");
                return;
            }
            var names = NamesOf(screen);
            Print($"== {(screen is PopupPage ? "popup " : "")}{screen.GetType().Name}");
            foreach (var (element, depth) in Visible(screen, 0))
            {
                var line = Describe(element, names);
                if (line != null)
                    Print(new string(' ', depth * 2) + line);
            }
        }

        static string Describe(Element element, Dictionary<object, string> names)
        {
            names.TryGetValue(element, out var name);
            var named = name == null ? "" : name + " ";
            switch (element)
            {
                case Label label:
                    // A long text shows its first line.
                    var text = (label.Text ?? label.FormattedText?.ToString())?.Trim();
                    var lines = text?.Split('\n');
                    return string.IsNullOrEmpty(text) ? null : $"label {named}\"{lines[0].Trim()}\"{(lines.Length > 1 ? " ..." : "")}";
                case Entry entry:
                    return $"entry {named}({entry.Placeholder}): {entry.Text}";
                case Editor editor:
                    return $"editor {named}({editor.Placeholder}): {editor.Text}";
                case Button button:
                    return $"button {named}\"{button.Text}\"";
                case Image image:
                    var source = SourceOf(image.Source);
                    return source == null ? null : $"image {named}{source}";
                case Picker picker:
                    return $"picker {named}{string.Join(" | ", picker.Items)} (picked: {picker.SelectedItem})";
                case ItemsView _:
                case ListView _:
                    return $"list {named}";
            }
            var isChecked = element.GetType().GetProperty("IsChecked");
            if (isChecked?.PropertyType == typeof(bool))
                return $"check {named}[{((bool)isChecked.GetValue(element) ? "x" : " ")}]";
            return null;
        }

        static string SourceOf(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case null: return null;
                default: return "(" + source.GetType().Name + ")";
            }
        }

        /// <summary>
        /// The visible elements in tree order; a list's items are built from its item template
        /// with the item as binding context, as a phone builds the rows it shows.
        /// </summary>
        static IEnumerable<(Element, int)> Visible(Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return (element, depth);
            IEnumerable<Element> children = element.LogicalChildren;
            if (element is ItemsView items)
                children = Rows(element, items.ItemsSource, items.ItemTemplate);
            else if (element is ListView list)
                children = Rows(element, list.ItemsSource, list.ItemTemplate);
            // Only a list's rows are indented.
            var childDepth = element is ItemsView || element is ListView ? depth + 1 : depth;
            foreach (var child in children.ToList())
                foreach (var shown in Visible(child, childDepth))
                    yield return shown;
        }

        static IEnumerable<Element> Rows(Element list, IEnumerable source, DataTemplate template)
        {
            foreach (var item in source ?? new object[0])
            {
                var content = (template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template)?.CreateContent();
                var row = content is ViewCell cell ? cell.View : content as View ?? new Label { Text = item?.ToString() };
                row.BindingContext = item;
                row.Parent = list;
                yield return row;
            }
        }

        /// <summary>
        /// x:Name of each named element of a page, from the fields its layout fills.
        /// </summary>
        static Dictionary<object, string> NamesOf(Page page)
        {
            var names = new Dictionary<object, string>();
            for (var type = page.GetType(); type != null && type != typeof(Page); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(page) is Element element && !names.ContainsKey(element))
                        names[element] = field.Name;
            return names;
        }

        /// <summary>
        /// The element with that x:Name or showing that text: on the top popup, then, where the
        /// popup does not show it, on the page beneath.
        /// </summary>
        Element Find(string word, Func<Element, bool> kind = null)
        {
            foreach (var screen in new[] { TopScreen, _shownPage }.Where(s => s != null).Distinct())
            {
                var named = NamesOf(screen).Where(n => n.Value == word).Select(n => n.Key).OfType<Element>().FirstOrDefault(e => kind == null || kind(e));
                if (named != null && (!(named is VisualElement v) || v.IsVisible))
                    return named;
                var shown = Visible(screen, 0).Select(s => s.Item1).Where(e => kind == null || kind(e)).ToList();
                var found = shown.FirstOrDefault(e => Shows(e, word, StringComparison.Ordinal))
                    ?? shown.FirstOrDefault(e => Shows(e, word, StringComparison.OrdinalIgnoreCase));
                if (found != null)
                    return found;
            }
            return null;
        }

        static bool Shows(Element element, string word, StringComparison comparison)
        {
            switch (element)
            {
                case Label label: return string.Equals(label.Text ?? label.FormattedText?.ToString(), word, comparison);
                case Button button: return string.Equals(button.Text, word, comparison);
                case Entry entry: return string.Equals(entry.Placeholder, word, comparison);
                case Image image: return string.Equals(SourceOf(image.Source), word, comparison);
                default: return false;
            }
        }

        void Tap(string word)
        {
            var element = Find(word);
            switch (element)
            {
                case null:
                    Print($"nothing shows \"{word}\"");
                    return;
                case Button button:
                    button.SendClicked();
                    return;
                case TapGestureRecognizer recognizer:
                    recognizer.SendTapped((View)recognizer.Parent);
                    return;
            }
            for (var e = element; e != null; e = e.Parent)
            {
                var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped((View)e);
                    return;
                }
            }
            Print($"\"{word}\" does not answer a tap");
        }

        void Type(string arg)
        {
            var parts = arg.Split(new[] { ' ' }, 2);
            // A named view that is no entry itself, such as a colour picker, takes the text in its
            // first entry.
            var found = Find(parts[0]);
            if ((found is InputView ? found : found == null ? null : Visible(found, 0).Select(v => v.Item1).FirstOrDefault(e => e is InputView)) is InputView input)
                input.Text = parts.Length > 1 ? parts[1] : "";
            else
                Print($"no entry named \"{parts[0]}\"");
        }

        void Pick(string arg)
        {
            var parts = arg.Split(new[] { ' ' }, 2);
            var item = parts.Length > 1 ? parts[1] : "";
            if (!(Find(parts[0], e => e is Picker) is Picker picker))
            {
                Print($"no picker named \"{parts[0]}\"");
                return;
            }
            var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, item, StringComparison.OrdinalIgnoreCase)));
            if (index < 0)
                Print($"\"{parts[0]}\" has no item \"{item}\"");
            else
                picker.SelectedIndex = index;
        }

        /// <summary>
        /// The phone's back button: the top popup first, then the modal and navigation stacks.
        /// </summary>
        void Back()
        {
            var popup = _shownPopups.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return;
            }
            var root = Application.Current?.MainPage;
            var modal = root?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    root.Navigation.PopModalAsync();
                return;
            }
            if (root != null && !root.SendBackButtonPressed())
                Print("(the app goes to the background)");
        }
        #endregion
    }
}
