// Stand-in for WPF-UI: a WPF TextBox with a placeholder shown while it is empty.
using System.Windows;
using System.Windows.Media;

namespace Wpf.Ui.Controls
{
    public class TextBox : System.Windows.Controls.TextBox
    {
        /// <summary>
        /// Unlike WPF-UI's dependency property, this plain one cannot be bound and does not redraw
        /// when set.
        /// </summary>
        public string PlaceholderText { get; set; } = "";

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (Text.Length > 0 || string.IsNullOrEmpty(PlaceholderText)) return;
            var text = new FormattedText(PlaceholderText, System.Globalization.CultureInfo.CurrentCulture, FlowDirection,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Brushes.Gray,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            drawingContext.DrawText(text, new Point(Padding.Left + BorderThickness.Left + 2, Padding.Top + BorderThickness.Top));
        }
    }
}
