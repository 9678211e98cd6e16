/*
 * Dialog bound to a workspace model. The path and prerequisites are captured before binding. OK
 * saves the model, then sets PathChanged and PreqChanged by comparing the model with those
 * captured values, for the caller to read after the dialog closes.
 */
using System;
using System.Windows;

namespace QUAVANEX.GalriRex
{
	/// <summary>
	/// Interaction logic for BridgeProperties.xaml
	/// </summary>
	public partial class BridgeProperties : Window
	{
		private string curPreqs = "";
		private string curProjectionPath = "";
		public bool PathChanged = false;
		public bool PreqChanged = false;
		private UnixBridgeWsSaveModel _model;

		public BridgeProperties(UnixBridgeWsSaveModel mod)
		{
			this._model = mod;
			this.curPreqs = mod.WsPrereqs;
			this.curProjectionPath = this._model.WsPath;
			this.InitializeComponent();
			this.DataContext = this._model;
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			if (this._model!=null)
				this._model.Save();
			this.PathChanged = !this.curProjectionPath.Equals(this._model.WsPath);
			this.PreqChanged = !this.curPreqs.Equals(this._model.WsPrereqs);
			this.DialogResult = true;
		}
	}
}
