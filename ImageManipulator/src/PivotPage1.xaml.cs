/*
 * Page whose code-behind only builds its markup-defined components and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace ImageManipulator
{
    public partial class PivotPage1 : PhoneApplicationPage
    {
        // Constructor
        public PivotPage1()
        {
            InitializeComponent();
        }
    }
}
