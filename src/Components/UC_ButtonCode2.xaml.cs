/*
 * A WPF button control that holds one key-type model, shows the first character of its name, and
 * passes that model to click subscribers.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EVRINO.PlayHelper.Components
{
    /// <summary>
    /// UC_ButtonCode2.xaml의 상호 작용 논리
    /// </summary>
    public partial class UC_ButtonCode2 : UserControl
    {
        public event EvHandler? EvrinoEv_Click;
        public delegate void EvHandler(Datas.WebModels.Model_Api_KeyType Value);
        
        private Datas.WebModels.Model_Api_KeyType _evrinoProp_Value = new();
        public Datas.WebModels.Model_Api_KeyType EvrinoProp_Value
        {
            get => _evrinoProp_Value;
            set
            {
                // A null or blank name leaves the previous text on screen while the model is still
                // replaced; a name "Enter" shows "E".
                if (!string.IsNullOrWhiteSpace(value.Name))
                    textBlock_Main.Text = value.Name?.First().ToString();
                
                _evrinoProp_Value = value;
            }
        }

        public UC_ButtonCode2()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Without subscribers the click does nothing.
            EvrinoEv_Click?.Invoke(EvrinoProp_Value);
        }
    }
}
