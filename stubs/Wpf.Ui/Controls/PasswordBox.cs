// Stand-in for WPF-UI: a TextBox whose Password is the text typed into it. Unlike WPF-UI, it
// does not mask what is typed.
namespace Wpf.Ui.Controls
{
    public class PasswordBox : TextBox
    {
        public string Password => Text;
    }
}
