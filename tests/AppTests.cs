/*
 * Checks the app's screens the way a person reaches them. Each test builds a new Phone, taps
 * things by name and reads controls back with Find. The main page starts with the load button and
 * its menus hidden, and showing one menu hides the others. The images list shows saved files, and
 * opening one returns to the editor with it loaded.
 */
using System.Windows;
using System.Windows.Controls;
using ImageManipulator;
using Xunit;

public class AppTests
{
    /// <summary>
    /// These are the tap names of the option menus. Each menu's grid is found as its name plus
    /// Grid, so resize is checked through resizeGrid.
    /// </summary>
    private static readonly string[] Menus = { "resize", "rotate", "draw" };

    [Fact]
    public void StartShowsMainPageWithTheLoadButtonAndHiddenMenus()
    {
        var phone = new Phone();
        Assert.Same(phone.App.RootFrame, phone.App.RootVisual);
        Assert.IsType<MainPage>(phone.Page);
        Assert.Equal(Visibility.Visible, phone.Find<Button>("loadButton").Visibility);
        Assert.All(Menus, m => Assert.Equal(Visibility.Collapsed, phone.Find<Grid>(m + "Grid").Visibility));
    }

    [Fact]
    public void EachOptionShowsItsMenuAloneAndHideCollapsesAll()
    {
        var phone = new Phone();
        foreach (var menu in Menus)
        {
            phone.Tap(menu);
            Assert.All(Menus, m => Assert.Equal(m == menu ? Visibility.Visible : Visibility.Collapsed, phone.Find<Grid>(m + "Grid").Visibility));
        }
        phone.Tap("hide");
        Assert.All(Menus, m => Assert.Equal(Visibility.Collapsed, phone.Find<Grid>(m + "Grid").Visibility));
    }

    [Fact]
    public void ImagesListShowsTheSavedFilesAndBackReturnsToTheEditor()
    {
        var phone = new Phone();
        var editor = phone.Page;
        // The file is put straight into the Photos folder, so the list should show exactly that
        // one entry without a save in the editor.
        Phone.Store.CreateDirectory("Photos");
        Phone.Store.CreateFile("Photos/a.jpeg").Dispose();
        phone.Tap("images");
        Assert.IsType<ImagesListPage>(phone.Page);
        Assert.Equal(new[] { "a.jpeg" }, phone.Find<ListBox>("imagesList").ItemsSource);
        // Going back is done on the frame itself, not by a tap. The page expected afterwards is
        // the same editor instance, not a new one.
        phone.App.RootFrame.GoBack();
        Assert.Same(editor, phone.Page);
    }

    [Fact]
    public void OpeningASavedImageFromTheListLoadsItIntoTheEditor()
    {
        var phone = new Phone();
        phone.Tap("load", Phone.Picture());
        phone.Tap("save");
        phone.Tap("images");
        // Setting SelectedItem stands for the person's choice before open is tapped. image0.jpeg
        // is the name the first save is expected to produce.
        phone.Find<ListBox>("imagesList").SelectedItem = "image0.jpeg";
        phone.Tap("open");
        Assert.IsType<MainPage>(phone.Page);
        Assert.Equal("image0.jpeg", phone.Page.NavigationContext.QueryString["imageName"]);
        // After the save and reload, the opened image has to come back at 64 by 48 pixels.
        Assert.Equal((64, 48), phone.ImageSize);
    }
}
