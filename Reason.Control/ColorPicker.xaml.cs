/*
 * Lets the user choose a colour from palette swatches or typed text, and reports the choice
 * through events. Swatch clicks and SetColor go through ShowColor, which sets _color, the preview
 * and the text box. Typing updates _color and the preview only when the text parses. A missing or
 * unreadable stored value shows the reset colour. Parse serves both the setter and the text box,
 * so both accept the same forms.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Reason.Control
{
    public delegate void ColorSelectedEventHandler(Color color);

    public delegate void ClosedEventHandler();

    /// <summary>
    /// Lets the user pick a colour from a palette or as "#RRGGBB". OK raises ColorSelected with the
    /// colour shown, Reset raises it with the reset colour, Cancel raises Closed.
    /// </summary>
    public partial class ColorPicker : UserControl
    {
        private static readonly string[] PaletteColors =
        {
            "#000000", "#404040", "#808080", "#C0C0C0", "#FFFFFF", "#800000", "#FF0000", "#FF8000",
            "#FFFF00", "#808000", "#00FF00", "#008000", "#00FFFF", "#008080", "#0000FF", "#000080",
            "#FF00FF", "#800080", "#FFC0CB", "#A52A2A"
        };

        private Color _color = Colors.Black;
        /// <summary>
        /// True when the last SetColor value parsed; SetResetColor then leaves that stored colour
        /// on show.
        /// </summary>
        private bool _hasColor;
        private Color _resetColor = Colors.Black;

        public event ColorSelectedEventHandler ColorSelected;

        public event ClosedEventHandler Closed;

        public ColorPicker()
        {
            InitializeComponent();
            foreach (var text in PaletteColors)
            {
                var color = (Color)ColorConverter.ConvertFromString(text);
                var swatch = new Button { Width = 20, Height = 20, Margin = new Thickness(1), Background = new SolidColorBrush(color), ToolTip = text };
                // The lambda captures this iteration's color, so each swatch shows its own palette
                // entry.
                swatch.Click += (sender, e) => ShowColor(color);
                Palette.Children.Add(swatch);
            }
        }

        public string Heading
        {
            set { HeadingText.Text = value; }
        }

        /// <summary>
        /// Shows a stored colour: "#RRGGBB", the shorter "#rrggbb" without leading zeros that
        /// stored numbers convert to (e.g. "#ff" is blue), "#AARRGGBB" or a colour name. An empty
        /// or unreadable value shows the reset colour.
        /// </summary>
        public void SetColor(string color)
        {
            var parsed = Parse(color);
            _hasColor = parsed.HasValue;
            ShowColor(parsed ?? _resetColor);
        }

        public void SetResetColor(System.Drawing.KnownColor knownColor)
        {
            var color = System.Drawing.Color.FromKnownColor(knownColor);
            // Alpha is copied too, so a transparent known colour stays transparent.
            _resetColor = Color.FromArgb(color.A, color.R, color.G, color.B);
            if (!_hasColor)
            {
                ShowColor(_resetColor);
            }
        }

        private static Color? Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            text = text.Trim();
            uint value;
            // Up to six hex digits are read as one number whose low three bytes are R, G and B:
            // "#ff" gives 0x0000FF, which is blue, and "#fff" gives R 0, G 0x0F, B 0xFF.
            // Eight-digit ARGB values and names fall through to the converter.
            if (text.StartsWith("#") && text.Length <= 7 && uint.TryParse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return Color.FromRgb((byte)(value >> 16), (byte)(value >> 8), (byte)value);
            }
            try
            {
                return (Color)ColorConverter.ConvertFromString(text);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private void ShowColor(Color color)
        {
            _color = color;
            Preview.Background = new SolidColorBrush(color);
            var hex = $"#{color.R:X2}{color.G:X2}{color.B:X2}";
            // The text is rewritten only when it does not already read as this colour, so typed
            // forms such as "#ff" or a name stay as typed; the hex written drops the alpha.
            if (Parse(HexText.Text) != color)
            {
                HexText.Text = hex;
            }
        }

        private void HexText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var parsed = Parse(HexText.Text);
            // Unreadable text leaves _color at the last readable value, which OK then reports.
            if (parsed.HasValue)
            {
                _color = parsed.Value;
                Preview.Background = new SolidColorBrush(_color);
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            ColorSelected?.Invoke(_color);
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            // Reports the reset colour without changing what is shown.
            ColorSelected?.Invoke(_resetColor);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Closed?.Invoke();
        }
    }
}
