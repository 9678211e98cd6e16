/*
 * A Visual Studio options page whose whole content is a WPF BridgeOptionControl.
 */
using System;
using QUAVANEX;
using Microsoft.VisualStudio.Shell;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows;

namespace QUAVANEX.GalriRex
{
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("69DF56BB-EA2D-42C2-889B-B337420E269C")]
    public class UnixBridgeOption : UIElementDialogPage
    {
        protected override UIElement Child
        {
            get
            {
                // A new control is built on each read of Child.
                return new BridgeOptionControl();
            }
        }
    }
}
