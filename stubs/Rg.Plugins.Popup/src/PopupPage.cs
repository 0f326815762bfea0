// Stand-in for Rg.Plugins.Popup (not served): only the members the app calls.
// A popup is a ContentPage shown over the current page: PopupNavigation keeps the popups on view
// in Pilha (the last one on top), which the Android stand-in reads to show the top popup. There
// is no renderer here, so the animation is kept as set and not played.
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
        public string PositionIn { get; set; }
        public string PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }

        protected virtual Task OnAppearingAnimationEnd()
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnDisappearingAnimationBegin()
        {
            return Task.CompletedTask;
        }

        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        static readonly List<PopupPage> pilha = new List<PopupPage>();

        public static IReadOnlyList<PopupPage> Pilha
        {
            get { return pilha; }
        }

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            // Parented to the app, so the popup finds App's resources as a page on view does.
            page.Parent = Application.Current;
            pilha.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public static Task PopAsync(bool animate = true)
        {
            var page = pilha[pilha.Count - 1];
            pilha.RemoveAt(pilha.Count - 1);
            page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}
