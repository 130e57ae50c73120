/*
 * Folder names in isolated storage for saved photos and temporary exports.
 */
namespace ImageManipulator
{
    public class MyApplicationSettings
    {
        public string PHOTOS_DIRNAME = "Photos";

        public string TMP_DIRNAME = "TMP_Photos";

    }
}
