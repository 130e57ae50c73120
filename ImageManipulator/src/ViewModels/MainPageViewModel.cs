/*
 * Holds the editor state: the shown bitmap, a clone used for undo, the pending angle and scale,
 * and the draw colour and mode. A photo comes from the photo chooser or from a stored file. Both
 * paths reset the transforms, compute a centre point from the page's scroll viewer, and keep a
 * clone for ResetChanges. Saving applies the angle and scale to the bitmap, resets them, and
 * writes a JPEG either to a numbered file or to the media library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MVVMHelpers;
using MVVMHelpers.Commands;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;

namespace ImageManipulator.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Set to false while a chooser is open and back to true when it completes.
        /// </summary>
        private bool _choosePhotoTaskCompleted = true;

        private WriteableBitmap _sourceImage;
        public Color ChoosenColor
        {
            get { return _color; }
            set { _color = value; RaisePropertyChanged(() => ChoosenColor); }
        }

        private bool _isDrawMode;

        public bool IsDrawMode
        {
            get { return this._isDrawMode; }
            set { this._isDrawMode = value; RaisePropertyChanged(() => IsDrawMode); }
        }


        /// <summary>
        /// The setter hides the load button once a non-null bitmap arrives.
        /// </summary>
        public WriteableBitmap SourceImage
        {
            get { return _sourceImage; }
            set
            {
                _sourceImage = value;
                RaisePropertyChanged(() => SourceImage);

                //We need to click update layout in order to scroll viewer show it correctly
                if (value != null) LoadBtnVisible = Visibility.Collapsed;
                mainPage.UpdateLayout();
            }
        }

        /// <summary>
        /// Panels registered by MainPage so that all of them can be hidden before one is shown.
        /// </summary>
        public List<FrameworkElement> Menus { get; set; }

        

        private Visibility _loadBtnVisible;
        public Visibility LoadBtnVisible
        {
            get { return _loadBtnVisible; }
            set { _loadBtnVisible = value; RaisePropertyChanged(() => LoadBtnVisible); }
        }

        /// <summary>
        /// Clone of the last loaded photo, restored by ResetChanges; null until a photo is loaded.
        /// </summary>
        private WriteableBitmap _copyImage;


        #region Rotate

        private int _rotateAngle;
        /// <summary>
        /// Pending rotation in degrees, always a multiple of 90; its setter also raises SourceImage
        /// so the image binding is read again.
        /// </summary>
        public int RotateAngle
        {
            get { return _rotateAngle; }
            set { _rotateAngle = value; RaisePropertyChanged(() => RotateAngle); RaisePropertyChanged(() => SourceImage); }
        }
        #endregion

        #region Resize
        /// <summary>
        /// Pending horizontal scale, 1 meaning unchanged; for example, 0.5 on a 400-pixel-wide
        /// image saves 200 pixels wide.
        /// </summary>
        private float _scaleRatioX;
        public float ScaleRatioX
        {
            get { return _scaleRatioX; }
            set { _scaleRatioX = value; RaisePropertyChanged(() => ScaleRatioX); }
        }

        private float _scaleRatioY;
        public float ScaleRatioY
        {
            get { return _scaleRatioY; }
            set { _scaleRatioY = value; RaisePropertyChanged(() => ScaleRatioY); }
        }

        /// <summary>
        /// Page whose scroll viewer gives the centre point and whose layout is updated when the
        /// image changes.
        /// </summary>
        private MainPage mainPage;
        private Color _color; 
        #endregion


        #endregion

        #region Commands


        public ICommand LoadPhotoCommand
        {
            get { return new DelegateCommand(() => LoadPhoto()); }
        }

        public ICommand RotateRightCommand
        {
            get { return new DelegateCommand(() => RotateRigth()); }
        }

        public ICommand RotateLeftCommand
        {
            get { return new DelegateCommand(() => RotateLeft()); }
        }

        #endregion


        #region Commands methods

        private void RotateRigth()
        {
            // Steps by 90 and wraps at 360, so 270 becomes 0.
            RotateAngle = (RotateAngle + 90) % 360;
            SourceImage.Rotate(RotateAngle);
            RaisePropertyChanged(() => SourceImage);
        }

        private void RotateLeft()
        {
            // The C# remainder keeps the sign, so 0 becomes -90 and -270 becomes 0; the angle
            // stays between -270 and 270.
            RotateAngle = (RotateAngle - 90) % 360;
            SourceImage.Rotate(RotateAngle);
        }

        #endregion

        private int _centerX;

        public int CenterX
        {
            get { return _centerX; }
            set { _centerX = value; RaisePropertyChanged(() => CenterX); }
        }

        private int _centerY;

        public int CenterY
        {
            get { return _centerY; }
            set { _centerY = value; RaisePropertyChanged(() => CenterY); }
        }

        public MainPageViewModel()
        {

        }

        public MainPageViewModel(MainPage mainPage)
        {
            this.Menus = new List<FrameworkElement>(5);
            this.LoadBtnVisible = Visibility.Visible;
            this.mainPage = mainPage;
            ScaleRatioX = ScaleRatioY = 1;
            ChoosenColor = Colors.Black;
        }

        private void LoadPhoto()
        {
            // The check and clear happen under the lock, so only one caller gets past; later calls
            // return until the completion handler resets the flag.
            lock (this)
            {
                if (this._choosePhotoTaskCompleted)
                    this._choosePhotoTaskCompleted = false;
                else
                    return;
            }

            PhotoChooserTask photoChooserTask = new PhotoChooserTask();
            photoChooserTask.Completed += new EventHandler<PhotoResult>(photoChooserTask_Completed);
            // Lets the user take a new photo from inside the chooser.
            photoChooserTask.ShowCamera = true;
            photoChooserTask.Show();


        }

        void photoChooserTask_Completed(object sender, PhotoResult e)
        {
            // The finally block reopens LoadPhoto after a cancel, an error or an exception while
            // decoding.
            try
            {

                if (e.Error == null)
                {
                    if (e.TaskResult == TaskResult.OK)
                    {

                        Stream stream = e.ChosenPhoto;
                        if (stream.CanRead)
                        {
                            BitmapImage bitmap = new BitmapImage();
                            bitmap.SetSource(stream);
                            LoadBtnVisible = Visibility.Collapsed;

                            WriteableBitmap bit = new WriteableBitmap(bitmap);


                            // The clone is taken before display, so drawing on SourceImage leaves
                            // the copy for ResetChanges untouched.
                            _copyImage = bit.Clone();
                            // Angle and scale are reset through their properties, so the view's
                            // transform and sliders follow.
                            CleanTransforms();
                            // Maps the root visual's origin into the scroll viewer, then adds half
                            // the viewer's size; for example, an origin of (0, 0) and a 480 by 600
                            // viewer give (240, 300).
                            GeneralTransform gt = Application.Current.RootVisual.TransformToVisual(mainPage.scrollV);
                            Point p = gt.Transform(new Point(0, 0));

                            CenterX = (int)(p.X + mainPage.scrollV.ActualWidth / 2);
                            CenterY = (int)(p.Y + mainPage.scrollV.ActualHeight / 2);
                            
                            // Assigned last, so the setter's layout update runs after the centre
                            // and transforms are set.
                            SourceImage = bit;
                        }
                    }
                }

                else
                {
                    MessageBox.Show(e.Error.Message, "Error", MessageBoxButton.OK);
                }
            }
            finally
            {
                _choosePhotoTaskCompleted = true;
            }
        }

        internal void ResetChanges()
        {
            // Restores a new clone, so the kept copy survives further edits and repeated resets.
            if (_copyImage != null)
                SourceImage = _copyImage.Clone();
        }

        internal void RefreshImage()
        {
            // Drawing writes pixels into the same bitmap object, so the setter never runs; the
            // change is raised here by hand.
            RaisePropertyChanged(() => SourceImage);
        }

        internal void SaveImage()
        {
            if (SourceImage != null)
            {
                // Size is read before rotating, and the scale ratios multiply that size; the
                // direct field writes appear when CleanTransforms sets RotateAngle, which raises
                // SourceImage.
                var height = _sourceImage.PixelHeight;
                var width = _sourceImage.PixelWidth;

                _sourceImage = _sourceImage.Rotate(_rotateAngle);

                _sourceImage = _sourceImage.Resize((int)(_scaleRatioX * width), (int)(_scaleRatioY * height), WriteableBitmapExtensions.Interpolation.Bilinear);
                CleanTransforms();
                var photosPath = App.ApplicationSettings.PHOTOS_DIRNAME + "/";
                var imageNameFormat = "image{0}.jpeg";

               
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();

                if (!isoStore.DirectoryExists(App.ApplicationSettings.PHOTOS_DIRNAME))
                {
                    isoStore.CreateDirectory(App.ApplicationSettings.PHOTOS_DIRNAME);
                }
                // Finds the first free imageN.jpeg; with image0 and image1 present, the loop runs
                // three times and stops at image2.jpeg.
                int index = 0;
                var fileName = String.Format(imageNameFormat, index);                

                while (isoStore.FileExists(photosPath + fileName))
                {
                    fileName = String.Format(imageNameFormat, index);
                    index++;
                }

                using (
                    IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream((photosPath + fileName), System.IO.FileMode.CreateNew, FileAccess.Write, isoStore))
                {
                    SourceImage.SaveJpeg(fileStream, SourceImage.PixelWidth, SourceImage.PixelHeight, 0, 100);                

                }         

            }
        }

        /// <summary>
        /// Takes a bare name as listed by ImagesListViewModel; if the file is missing, the current
        /// image stays.
        /// </summary>
        internal void LoadImage(string imageName)
        {
           
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
            var pathFile = App.ApplicationSettings.PHOTOS_DIRNAME + "/" + imageName;
            if (isoStore.FileExists(pathFile))
            {

                BitmapImage bitmap = new BitmapImage();
                using (IsolatedStorageFileStream stream = isoStore.OpenFile(pathFile, System.IO.FileMode.Open))
                {

                    // Resetting before the new bitmap is shown keeps the previous image's angle
                    // and scale from applying to it.
                    CleanTransforms();
                    bitmap.SetSource(stream);
                    SourceImage = new WriteableBitmap(bitmap);
                    GeneralTransform gt = Application.Current.RootVisual.TransformToVisual(mainPage.scrollV);
                    Point p = gt.Transform(new Point(0, 0));

                    CenterX = (int)(p.X + mainPage.scrollV.ActualWidth / 2);
                    CenterY = (int)(p.Y + mainPage.scrollV.ActualHeight / 2);
                    // Cloned after display, so ResetChanges returns to the image as it was stored.
                    _copyImage = SourceImage.Clone();                    
                }                
                              
            }
        }

        private void CleanTransforms()
        {
            this.RotateAngle = 0;
            this.ScaleRatioX = 1;
            this.ScaleRatioY = 1;
        }

        /// <summary>
        /// Applies the pending rotation and scale to the field directly, then resets them, which
        /// shows the replaced bitmap.
        /// </summary>
        private void Transform()
        {
            // Read before rotation, so the resize target is the unrotated size times the ratios.
            var height = _sourceImage.PixelHeight;
            var width = _sourceImage.PixelWidth;

            _sourceImage = _sourceImage.Rotate(_rotateAngle);

            _sourceImage = _sourceImage.Resize((int)(_scaleRatioX * width), (int)(_scaleRatioY * height), WriteableBitmapExtensions.Interpolation.Bilinear);
            CleanTransforms();
        }

        /// <summary>
        /// The bitmap is written to a temporary JPEG in isolated storage, then opened again for
        /// reading and passed to SavePicture.
        /// </summary>
        internal void SaveImageToMedia()
        {
            if (SourceImage != null)
            {
                Transform();

                var photosPath = App.ApplicationSettings.TMP_DIRNAME + "/";
                var imageName = "Image" + ".jpeg";
                MediaLibrary library = new MediaLibrary();
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();

                if (!isoStore.DirectoryExists(App.ApplicationSettings.TMP_DIRNAME))
                {
                    isoStore.CreateDirectory(App.ApplicationSettings.TMP_DIRNAME);
                }

                // FileMode.Create overwrites the previous export, so the temporary folder holds a
                // single Image.jpeg.
                IsolatedStorageFileStream stream = new IsolatedStorageFileStream((photosPath + imageName), System.IO.FileMode.Create, FileAccess.Write, FileShare.ReadWrite, isoStore);
                _sourceImage.SaveJpeg(stream, _sourceImage.PixelWidth, _sourceImage.PixelHeight, 0, 100);
                stream.Close();

                isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                stream = new IsolatedStorageFileStream((photosPath + imageName), System.IO.FileMode.Open, FileAccess.Read, FileShare.None, isoStore);
                library.SavePicture(imageName, stream);
                stream.Close();
            }
        }
        
    }
}
