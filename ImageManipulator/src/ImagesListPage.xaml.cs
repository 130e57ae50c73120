/*
 * Lists the photos saved in isolated storage and lets the user open one in the editor or delete it
 * after a confirmation. The list is read from storage again each time the page is shown.
 */
using ImageManipulator.ViewModels;
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace ImageManipulator
{
    public partial class ImagesListPage : PhoneApplicationPage
    {
        private ImagesListViewModel _viewModel;

        // Constructor
        public ImagesListPage()
        {
            _viewModel = new ImagesListViewModel();
            InitializeComponent();
            this.DataContext = _viewModel;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            _viewModel.RefreshImagesList();
        }

        private void loadImage(object sender, EventArgs e)
        {
            // Drops the back entry for the page this list was opened from, so going back from the
            // reopened editor returns here rather than to the older editor.
            NavigationService.RemoveBackEntry();
            NavigationService.Navigate(new Uri(String.Format("/MainPage.xaml?imageName={0}", _viewModel.SelectedItem), UriKind.Relative));
        }

        private void deleteImages(object sender, EventArgs e)
        {
            // With nothing selected, the delete does nothing and shows no prompt.
            if (!String.IsNullOrEmpty(_viewModel.SelectedItem))
            {
                if (MessageBox.Show("Are you sure, you want delete " + _viewModel.SelectedItem + " photo ?", "Confirmation", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    _viewModel.DeleteSelectedItem();
            }
        }
        
    }
}
