/*
 * Dialog for choosing or typing a Unix command with its withBTEnv flag, using a saved favorites
 * history. The constructor loads the history and binds the window to itself. On load, the combo
 * box shows the history and selects its first entry, and each selection is copied into a working
 * Favorite that NewCmd and withBTEnv edit. OK puts that copy at the top of the history, trims the
 * list, saves it and closes the dialog with a true result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace QUAVANEX.GalriRex
{
    /// <summary>
    /// Logique d'interaction pour UnixCommandPanel.xaml
    /// </summary>
    public partial class UnixCommandPanel : Window, INotifyPropertyChanged
    {
        // Identification of command
        private ObservableCollection<Favorite> _Favorites;
        private Favorite _selectedItem;

        public UnixCommandPanel()
        {
            InitializeComponent();
            List<Favorite> lFavoriteList = Favorite.LoadFavorites();
            // A null from LoadFavorites gives an empty collection, so the later Count checks and
            // inserts never meet null.
            _Favorites = lFavoriteList != null ? new ObservableCollection<Favorite>(lFavoriteList) : new ObservableCollection<Favorite>();
            this.DataContext = this;
        }
        public String message
        {
            get { return ""; } // Internal use, no display needed
            set { messageTB.Content = value; }
        }
        public Favorite SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Null is ignored, so once an entry is selected, bindings cannot clear it.
                if (value == null)
                    return;
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }
        public Boolean withBTEnv
        {
            get { return _selectedItem != null ? _selectedItem.withBTEnv : false; }
            set
            {
                if (_selectedItem != null)
                    _selectedItem.withBTEnv = value;
                OnPropertyChanged("withBTEnv");
            }
        }
        // The change of selection will trigger a change of command and a change in the log list
        public String NewCmd
        {
            get { return SelectedItem != null ? SelectedItem.Command : ""; }
            // With nothing selected, a non-null command starts a new Favorite through the
            // SelectedItem setter. Its withBTEnv is false, because that getter returns false
            // without a selection.
            set
            {
                if (SelectedItem != null)
                    SelectedItem.Command = value;
                else if (value != null)
                    SelectedItem = new Favorite { Command = value, withBTEnv=withBTEnv };
            }
        }

        // Identification of check status
        public Boolean UnderBTEnvironment
        {
            get
            {
                Boolean? b = BTEnvCB.IsChecked;
                // Null, the indeterminate check state, counts as false.
                return b.GetValueOrDefault() && (b == true);
            }
            private set { }
        }

        // Declare the event 
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedItem == null)
                return;
            if (_Favorites.Count > 0)
            {
                Favorite first = _Favorites[0];
                // Only an exact repeat of the top entry (same command and flag) is skipped;
                // duplicates further down the list stay.
                if (first.Command != _selectedItem.Command || first.withBTEnv != _selectedItem.withBTEnv)
                    _Favorites.Insert(0, _selectedItem);
            }
            else
                _Favorites.Insert(0, _selectedItem);
            // For example, 30 saved entries plus one insert give 31, and removing index 30 drops
            // the oldest entry.
            if (_Favorites.Count > 30)
                _Favorites.RemoveAt(30); // Max Size of Favorites
            Favorite.SaveFavorites(_Favorites.ToList());
            this.DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CmdCB.ItemsSource = _Favorites;
            if(_Favorites.Count > 0)
                CmdCB.SelectedIndex = 0;
        }

        private void CmdCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Favorite f = CmdCB.SelectedItem as Favorite;
            if (f != null)
            {
                // Only the command is copied, so edits leave the history entry untouched until OK
                // inserts the copy. The flag is set next through withBTEnv, which raises its own
                // notification, while setting the field directly raises none for SelectedItem.
                _selectedItem = new Favorite { Command = f.Command};
                withBTEnv = f.withBTEnv;
            }
        }
    }
}
