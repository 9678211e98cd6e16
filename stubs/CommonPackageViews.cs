// Stand-in for the maker's workspace framework (QuavaNex.VisualStudio.Common.Package.Views), which can't be
// had: the credentials prompt, a plain WPF window, with only the members the package calls.
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace QuavaNex.VisualStudio.Common.Package.Views
{
    public class CredentialView : Window
    {
        private readonly TextBox _UserBox;
        private readonly PasswordBox _PasswordBox;

        public CredentialView()
        {
            Title = "Credentials";
            SizeToContent = SizeToContent.WidthAndHeight;
            _UserBox = new TextBox { MinWidth = 250, Margin = new Thickness(2) };
            _PasswordBox = new PasswordBox { MinWidth = 250, Margin = new Thickness(2) };
            Button ok = new Button { Content = "OK", Width = 75, Margin = new Thickness(2), IsDefault = true };
            Button cancel = new Button { Content = "Cancel", Width = 75, Margin = new Thickness(2), IsCancel = true };
            ok.Click += (s, e) => DialogResult = true;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(cancel);
            buttons.Children.Add(ok);
            StackPanel panel = new StackPanel { Margin = new Thickness(5) };
            panel.Children.Add(new Label { Content = "User name" });
            panel.Children.Add(_UserBox);
            panel.Children.Add(new Label { Content = "Password" });
            panel.Children.Add(_PasswordBox);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public string UserName
        {
            get { return _UserBox.Text; }
            set { _UserBox.Text = value; }
        }

        public SecureString SecurePassword
        {
            get { return _PasswordBox.SecurePassword; }
        }
    }
}
