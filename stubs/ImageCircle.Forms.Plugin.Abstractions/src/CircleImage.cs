// Stand-in for Xam.Plugins.Forms.ImageCircle (not served): only the members the app uses.
// CircleImage is an Image with a border; with no renderer here, it is shown as a plain image.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(CircleImage), 0);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleImage), Color.Default);

        public int BorderThickness
        {
            get { return (int)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
    }
}

namespace ImageCircle.Forms.Plugin.Droid
{
    // The Android renderer's start-up call, which the Android head makes: there is nothing to
    // register here.
    public static class ImageCircleRenderer
    {
        public static void Init()
        {
        }
    }
}
