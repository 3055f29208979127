/*
 * WPF user control showing one text value, which a property reads from and writes to its main text
 * block.
 */
using System.Windows.Controls;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// Логика взаимодействия для UC_Chat_Date.xaml
    /// </summary>
    public partial class UC_Chat_Date : UserControl
    {
        public UC_Chat_Date()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plain property, not a dependency property, so it cannot be a binding target; it works
        /// only after InitializeComponent has created textBlock_Main.
        /// </summary>
        public string EvrinoProp_Value
        {
            get
            {
                return this.textBlock_Main.Text;
            }
            set
            {
                this.textBlock_Main.Text = value;
            }
        }
    }
}
