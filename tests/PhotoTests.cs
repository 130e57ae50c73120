/*
 * Exercises the photo editor through Phone: loading a picked file, rotating and scaling, drawing
 * strokes in a chosen colour, cleaning, saving to isolated storage and the picture library, and
 * deleting saved images. Every test starts a fresh Phone, which empties the photo folders, so
 * saved names restart at image0. Results are checked by decoding the saved JPEGs and sampling
 * single pixels, with colour tests loose enough to allow for compression drift.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SkiaSharp;
using Xunit;

public class PhotoTests
{
    /// <summary>
    /// A margin of 60 over both other channels allows for JPEG drift while still telling blue from
    /// white or red.
    /// </summary>
    private static bool IsBlue(SKColor c) { return c.Blue > c.Red + 60 && c.Blue > c.Green + 60; }
    private static bool IsRed(SKColor c) { return c.Red > c.Blue + 60 && c.Red > c.Green + 60; }

    /// <summary>
    /// Press and release on the same row make a horizontal stroke from x 40 to x 60. Tests later
    /// sample x 50 on that row.
    /// </summary>
    private static void Stroke(Phone phone, int y)
    {
        var image = phone.Find<Image>("image");
        image.RaiseMouse(true, new Point(40, y));
        image.RaiseMouse(false, new Point(60, y));
    }

    [Fact]
    public void LoadDecodesThePickedPhotoWhileCancelAndUnreadablePathsChangeNothing()
    {
        var phone = new Phone();
        // An empty answer acts as a cancelled pick and an unreadable path prints an error. Neither
        // one sets an image source.
        phone.Tap("load", "");
        Assert.Contains("[Error]", Phone.Output(() => phone.Tap("load", "/no/such/picture.jpg")));
        Assert.Null(phone.Find<Image>("image").Source);
        // The load button's command reads the path from standard input, so the input is set
        // directly rather than through Tap.
        Console.SetIn(new StringReader(Phone.Picture()));
        phone.Find<Button>("loadButton").Command.Execute(null);
        Assert.Equal((64, 48), phone.ImageSize);
        // After a successful load, the load button is hidden.
        Assert.Equal(Visibility.Collapsed, phone.Find<Button>("loadButton").Visibility);
    }

    [Fact]
    public void RotateRightAndResizeShowAndApplyToThePixelsOnSave()
    {
        var phone = new Phone();
        phone.Tap("load", Phone.Picture());
        phone.Find<Button>("rotateRightButton").Command.Execute(null);
        phone.Find<Slider>("scaleXSlider").Value = 0.5;
        var transform = (CompositeTransform)phone.Find<Image>("image").RenderTransform;
        // One right turn is 90 degrees, and the slider value becomes ScaleX. Both are shown as a
        // pending transform until the picture is saved.
        Assert.Equal((90, 0.5), (transform.Rotation, transform.ScaleX));
        phone.Tap("save");
        // The pending angle and scale are used up: a second save writes the same picture.
        Assert.Equal((0, 1.0), (transform.Rotation, phone.Find<Slider>("scaleXSlider").Value));
        phone.Tap("save");
        foreach (var saved in new[] { Phone.Saved("Photos/image0.jpeg"), Phone.Saved("Photos/image1.jpeg") })
        {
            // Turned to 48x64, then scaled by the size taken before rotation.
            Assert.Equal((32, 48), (saved.Width, saved.Height));
            // A clockwise turn moves the blue left half to the top, so the top row is blue and the
            // lower rows are not.
            Assert.True(IsBlue(saved.GetPixel(28, 2)));
            Assert.False(IsBlue(saved.GetPixel(28, 45)));
        }
        // A rotation still pending when a new picture loads is dropped, so the new picture shows
        // unrotated.
        phone.Find<Button>("rotateRightButton").Command.Execute(null);
        phone.Tap("load", Phone.Picture());
        Assert.Equal(0, transform.Rotation);
    }

    [Fact]
    public void RotateLeftTurnsTheOtherWay()
    {
        var phone = new Phone();
        phone.Tap("load", Phone.Picture());
        phone.Find<Button>("rotateLeftButton").Command.Execute(null);
        phone.Tap("save");
        var saved = Phone.Saved("Photos/image0.jpeg");
        // A counter-clockwise turn puts the blue half at the bottom of the 48x64 result, the
        // reverse of the right turn.
        Assert.False(IsBlue(saved.GetPixel(5, 2)));
        Assert.True(IsBlue(saved.GetPixel(5, 45)));
    }

    [Fact]
    public void TouchesDrawInTheChosenColourOnlyInDrawMode()
    {
        var phone = new Phone();
        phone.Tap("load", Phone.Picture());
        // This stroke comes before draw mode is on and must leave no mark on row 10.
        Stroke(phone, 10);
        phone.Find<CheckBox>("drawCheckBox").IsChecked = true;
        var colors = phone.Find<ListBox>("colorsList");
        // The third colour entry is the one the final assertion expects to find as red.
        colors.SelectedItem = colors.Items[2];
        Stroke(phone, 30);
        phone.Tap("save");
        var saved = Phone.Saved("Photos/image0.jpeg");
        Assert.False(IsRed(saved.GetPixel(50, 10)));
        Assert.True(IsRed(saved.GetPixel(50, 30)));
    }

    [Fact]
    public void CleanRestoresTheUntouchedPhoto()
    {
        var phone = new Phone();
        phone.Tap("load", Phone.Picture());
        phone.Find<CheckBox>("drawCheckBox").IsChecked = true;
        Stroke(phone, 30);
        phone.Tap("clean");
        phone.Tap("save");
        // The test expects exact white where the stroke was, so clean must restore every drawn
        // pixel at that point.
        Assert.Equal(new SKColor(255, 255, 255), Phone.Saved("Photos/image0.jpeg").GetPixel(50, 30));
    }

    [Fact]
    public void SaveNamesFilesImage0ThenImage1()
    {
        var phone = new Phone();
        phone.Tap("load", Phone.Picture());
        phone.Tap("save");
        phone.Tap("save");
        // Files are numbered from 0 in the order they were saved.
        Assert.Equal(new[] { "image0.jpeg", "image1.jpeg" }, Phone.Store.GetFileNames("Photos/*"));
    }

    [Fact]
    public void SaveToMediaPutsImageJpegIntoThePictureLibrary()
    {
        // DoNotVerify returns the Pictures path even if the folder is missing. A leftover file is
        // deleted first so the check sees only this run's output.
        var library = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify), "Saved Pictures", "Image.jpeg");
        if (File.Exists(library)) File.Delete(library);
        var phone = new Phone();
        phone.Tap("load", Phone.Picture());
        phone.Tap("save to media");
        Assert.True(Phone.Store.FileExists("TMP_Photos/Image.jpeg"));
        // A width of 64 shows that the library copy is the untransformed picture.
        Assert.Equal(64, SKBitmap.Decode(library).Width);
    }

    [Fact]
    public void DeleteNeedsASelectionAndAnOkAnswer()
    {
        var phone = new Phone();
        phone.Tap("load", Phone.Picture());
        phone.Tap("save");
        phone.Tap("images");
        var list = phone.Find<ListBox>("imagesList");
        // With nothing selected, delete shows no confirmation, so the "ok" answer is never asked
        // for.
        Assert.DoesNotContain("Confirmation", Phone.Output(() => phone.Tap("delete", "ok")));
        list.SelectedItem = "image0.jpeg";
        phone.Tap("delete", "cancel");
        Assert.True(Phone.Store.FileExists("Photos/image0.jpeg"));
        phone.Tap("delete", "ok");
        Assert.False(Phone.Store.FileExists("Photos/image0.jpeg"));
        // Deleting the only saved file leaves the list's source empty.
        Assert.Empty(list.ItemsSource);
    }
}
