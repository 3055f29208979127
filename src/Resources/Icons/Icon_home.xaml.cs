using System.Windows;
using System.Windows.Controls;

namespace EVRINO.PlayHelper.Resources.Icons
{
    /// <summary>
    /// Interaction logic for Icon_home.xaml
    /// </summary>
    public partial class Icon_Home : UserControl
    {
        /// <summary>
        /// InitializeComponent loads Icon_home.xaml; named elements are null before it runs.
        /// </summary>
        public Icon_Home()
        {
            InitializeComponent();
        }
    }
}
