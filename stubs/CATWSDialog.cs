// Stand-in for the maker's workspace framework (QuavaNex.VisualStudio.CATWSDialog), which can't be had:
// the mkmk options and their dialog, a plain WPF window, with only the members the package calls.
using System.Windows;
using System.Windows.Controls;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    public class MkmkOptions
    {
        private static readonly MkmkOptions _instance = new MkmkOptions();

        public static MkmkOptions Get()
        {
            return _instance;
        }

        public string Options = "";
    }

    /// <summary>
    /// Edits MkmkOptions.Get().Options; OK keeps the text, Cancel leaves the options as they were.
    /// </summary>
    public class XamlMkmkOptionDlg : Window
    {
        private readonly TextBox _OptionsBox;

        public XamlMkmkOptionDlg()
        {
            Title = "mkmk options";
            SizeToContent = SizeToContent.WidthAndHeight;
            _OptionsBox = new TextBox { Text = MkmkOptions.Get().Options, MinWidth = 300, Margin = new Thickness(2) };
            Button ok = new Button { Content = "OK", Width = 75, Margin = new Thickness(2), IsDefault = true };
            Button cancel = new Button { Content = "Cancel", Width = 75, Margin = new Thickness(2), IsCancel = true };
            ok.Click += (s, e) =>
            {
                MkmkOptions.Get().Options = _OptionsBox.Text;
                DialogResult = true;
            };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(cancel);
            buttons.Children.Add(ok);
            StackPanel panel = new StackPanel { Margin = new Thickness(5) };
            panel.Children.Add(new Label { Content = "mkmk options" });
            panel.Children.Add(_OptionsBox);
            panel.Children.Add(buttons);
            Content = panel;
        }
    }
}
