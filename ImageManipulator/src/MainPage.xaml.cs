/*
 * Code-behind for the image editor page. It passes button taps to MainPageViewModel, shows one
 * option panel at a time, and turns touch drags into lines drawn on the bitmap. The view model is
 * given this page because it reads the scroll viewer and refreshes the layout. When the page is
 * opened with an imageName query, as the images list does, it loads that stored file.
 */
using ImageManipulator.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;

namespace ImageManipulator
{
    public partial class MainPage : PhoneApplicationPage
    {

        private MainPageViewModel _viewModel;

        /// <summary>
        /// Last touch position in the image's coordinates; each move draws from the old point to
        /// the current one.
        /// </summary>
        private Point _currentPoint;
        private Point _oldPoint;

        // Constructor
        public MainPage()
        {
            InitializeComponent();
            _viewModel = new MainPageViewModel(this);
            this.DataContext = _viewModel;
            // Registering the panels lets CollapseMenus hide all three, so at most one options
            // panel is visible.
            _viewModel.Menus.Add(drawGrid);
            _viewModel.Menus.Add(resizeGrid);
            _viewModel.Menus.Add(rotateGrid);
        }

        private void resizeOptionClick(object sender, EventArgs e)
        {
            CollapseMenus();
            resizeGrid.Visibility = System.Windows.Visibility.Visible;
        }

        private void CollapseMenus()
        {
            foreach (var _element in _viewModel.Menus)
            {
                _element.Visibility = System.Windows.Visibility.Collapsed;
            }            
        }


        private void rotateOptionClick(object sender, EventArgs e)
        {
            CollapseMenus();
            rotateGrid.Visibility = System.Windows.Visibility.Visible;
        }

        private void drawOptionClick(object sender, EventArgs e)
        {
            CollapseMenus();
            drawGrid.Visibility = System.Windows.Visibility.Visible;
        }

        private void collapseMenu(object sender, EventArgs e)
        {
            CollapseMenus();
        }

        private void cleanImageClick(object sender, EventArgs e)
        {
            _viewModel.ResetChanges();
        }

        private void loadImageClick(object sender, EventArgs e)
        {
            // Opens the photo chooser unless one is already open.
            _viewModel.LoadPhotoCommand.Execute(null);
        }

        private void saveImageClick(object sender, EventArgs e)
        {
            _viewModel.SaveImage();
        }


        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_viewModel.IsDrawMode)
            {
                // Starting both points at the touch position keeps the first move from drawing
                // from a stale point.
                _currentPoint = e.GetPosition(image);
                _oldPoint = _currentPoint;                
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {            
            // Loads only on navigations started inside the app that carry a non-empty imageName;
            // returning from the photo chooser, for example, keeps the current image.
            if (e.IsNavigationInitiator)
            {
                if (this.NavigationContext.QueryString.ContainsKey("imageName"))
                {
                    string imageName = this.NavigationContext.QueryString["imageName"];
                    if (!String.IsNullOrEmpty(imageName))
                    {
                        _viewModel.LoadImage(imageName);
                    }
                }
            }            
            
        }

        private void Image_MouseMove(object sender, MouseEventArgs e)
        {
            if (_viewModel.IsDrawMode)
            {
                _currentPoint = e.GetPosition(image);
                // Joining the last point to the current one keeps fast drags connected; the bitmap
                // changes in place, so RefreshImage raises the change.
                _viewModel.SourceImage.DrawLine((int)_currentPoint.X, (int)_currentPoint.Y, (int)_oldPoint.X, (int)_oldPoint.Y, _viewModel.ChoosenColor);
                _viewModel.RefreshImage();
                _oldPoint = _currentPoint;                
            }
        }

        private void showImagesList(object sender, EventArgs e)
        {
            // Choosing an image in the list comes back here with an imageName query.
            NavigationService.Navigate(new Uri("/ImagesListPage.xaml", UriKind.Relative));
        }

        private void saveImageToMediaClick(object sender, EventArgs e)
        {
            _viewModel.SaveImageToMedia();
        }

        

    }
}
