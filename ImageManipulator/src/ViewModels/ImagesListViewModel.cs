/*
 * Backs the saved-photos list by reading the file names in the Photos folder of isolated storage
 * into an observable collection, and deletes the selected file. Names are bare file names, so
 * deleting and opening put the folder in front of them.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using MVVMHelpers;
using System.Windows;

namespace ImageManipulator.ViewModels
{
    public class ImagesListViewModel : BaseViewModel
    {
        private ObservableCollection<String> _imagesList;
        public ObservableCollection<String> ImagesList
        {
            get { return _imagesList; }
            set { _imagesList = value; RaisePropertyChanged(() => ImagesList); }
        }

        
        private String[] GetImagesNamesList()
        {            
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();

            // If the folder does not exist yet, null is returned and RefreshImagesList keeps the
            // current list, which starts as null.
            if (isoStore.DirectoryExists("Photos/"))
            {
                return isoStore.GetFileNames("Photos/*");
            }

            return null;
        }

        internal void RefreshImagesList()
        {
            string[] imagesList = GetImagesNamesList();
            if (imagesList != null)
            {
                ImagesList = new ObservableCollection<string>(imagesList);
            }
        }

        private string _selectedItem;
        public string SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); }
        }

        internal void DeleteSelectedItem()
        {
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
            var pathFile = "Photos/" + SelectedItem;
            if (isoStore.FileExists(pathFile))
                    isoStore.DeleteFile(pathFile);

            // Reads the folder again so the deleted name leaves the list; deleting the last file
            // gives an empty list, since the folder stays.
            RefreshImagesList();
        }
    }
}
