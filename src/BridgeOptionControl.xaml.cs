/*
 * Edits the Unix bridge settings on an options page. The constructor copies the saved tool path,
 * computer, user, key file and synchronisation flag into the controls. Each visibility change
 * writes the control values back and saves the settings. The key file box can also be filled from
 * a file picker.
 */
using System.Windows;
using System.Windows.Controls;

namespace QUAVANEX.GalriRex
{
	/// <summary>
	/// Interaction logic for BridgeOptionControl.xaml
	/// </summary>
	public partial class BridgeOptionControl : UserControl
	{
		public BridgeOptionControl()
		{
			this.InitializeComponent();
			// Insert code required on object creation below this point.
			this.UnixToolPathBox.Text = Properties.UnixBridge.Default.UnixToolPath;
			this._ComputerEBox.Text = Properties.UnixBridge.Default.Computer;
			this._UserEBox.Text = Properties.UnixBridge.Default.User;
			this._SSHEBox.Text = Properties.UnixBridge.Default.SSHKey;
			this._cbWithSync.IsChecked = Properties.UnixBridge.Default.bWithSynchro;
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
		}

		private void UserControl_LostFocus(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Runs on both showing and hiding. An empty tool path box skips the save, leaving the
		/// stored settings unchanged.
		/// </summary>
		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			//avoid disappear of data when user Cancel dialog 
			if (string.IsNullOrEmpty(this.UnixToolPathBox.Text)) return;

		    Properties.UnixBridge.Default.UnixToolPath = this.UnixToolPathBox.Text;
		    Properties.UnixBridge.Default.Computer = this._ComputerEBox.Text;
		    Properties.UnixBridge.Default.SSHKey = this._SSHEBox.Text;
		    Properties.UnixBridge.Default.User = this._UserEBox.Text;
		    // IsChecked is nullable, so an indeterminate box is saved as false.
		    Properties.UnixBridge.Default.bWithSynchro = this._cbWithSync.IsChecked == true;

			Properties.UnixBridge.Default.Save();
		}

		private void _pkkSearchDlg_Click(object sender, RoutedEventArgs e)
		{
			using (System.Windows.Forms.OpenFileDialog of = new System.Windows.Forms.OpenFileDialog())
			{
				of.Filter = "Key file (*.ppk)|*.*|All Files (*.*)|*.*";
				of.Title = "Select identification key file";
				// Any result other than Cancel takes the chosen file name.
				if (of.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
				{
					this._SSHEBox.Text = of.FileName;
				}
			}
		}
	}
}
