using System.Windows.Controls;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// Логика взаимодействия для UC_Chat_Offset.xaml
    /// </summary>
    public partial class UC_Chat_Offset : UserControl
    {
        /// <summary>
        /// Has no content, so its spacing comes only from the size or margin it is given.
        /// </summary>
        public UC_Chat_Offset()
        {
            InitializeComponent();
        }
    }
}
