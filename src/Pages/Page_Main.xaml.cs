/*
 * Shows the key-type picker. It lets the user pick one type, shows its first letter, and passes
 * the choice on to activation or to login. When the page loads, it renders any cached
 * VarsWin.List_KeyType right away and then starts a background fetch. Each non-empty fetch result
 * replaces the cached list and rebuilds the buttons. Choosing a type stores it in
 * VarsWin.Selected_KeyType, enables Confirm and collapses the list. Confirm sends unauthorized
 * users to Page_Login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Wpf.Ui.Appearance;
using EVRINO.PlayHelper.Components;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.PlayHelper.Helpers;
using EVRINO.PlayHelper.Helpers.Backgounds;

namespace EVRINO.PlayHelper.Pages
{
    public partial class Page_Main : Page
    {
        #region Objects, Variables, Properties

        /// <summary>
        /// Created in the constructor. Its Complete event is wired there, before Start is called in
        /// Loaded, so the first result is not missed.
        /// </summary>
        public Background_ConsoleType_GetList _background_ConsoleType_GetList;

        #endregion

        #region Base

        public Page_Main()
        {
            _background_ConsoleType_GetList = new Background_ConsoleType_GetList();
            _background_ConsoleType_GetList.EvrinoEv_Complete += _background_ConsoleType_GetList_EvrinoEv_Complete;

            // The page acts as its own binding source for the XAML.
            this.DataContext = this;

            this.InitializeComponent();

            this.Loaded += (_, _) => {

                // The second menu entry is cleared before the first is selected, so only this
                // page's entry appears active.
                Helper_RootNavigation.Unselect_SecondItem();
                Helper_RootNavigation.Select_FirstItem();

                ApplicationThemeManager.Apply(Wpf.Ui.Appearance.ApplicationTheme.Dark, Wpf.Ui.Controls.WindowBackdropType.Mica, true);

                // Key types cached from an earlier visit are shown at once rather than waiting for
                // the background fetch.
                if (VarsWin.List_KeyType.Any())
                    Refresh_List_ConsoleType();

                VarsWin.Last_Date_KeyTypeChange = VarsWin.ChangeDates?.Date_KeyData_TypeChange;

                _background_ConsoleType_GetList.Start();
            };
        }

        #endregion

        #region Other

        /// <summary>
        /// Builds one button per key type. A type with a blank Name still gets a button, but its
        /// EvrinoProp_Value is never assigned.
        /// </summary>
        private void Refresh_List_ConsoleType()
        {
            // Clearing first stops repeated refreshes from stacking duplicate buttons.
            stackPanel_Buttons.Children.Clear();

            foreach (var item in VarsWin.List_KeyType)
            {
                var uc = new UC_ButtonCode2();

                if (!string.IsNullOrWhiteSpace(item.Name))
                    uc.EvrinoProp_Value = item;

                uc.EvrinoEv_Click += Button_EvrinoEv_Click;

                stackPanel_Buttons.Children.Add(uc);
            }
        }

        #endregion

        #region Events

        private void _background_ConsoleType_GetList_EvrinoEv_Complete(List<Model_Api_KeyType> Data)
        {
            // A null or empty result keeps the current list and buttons as they are.
            if (Data != null && Data.Any())
            {
                // The change date is filled in only if it is still blank, so a value already
                // recorded is kept.
                if (string.IsNullOrWhiteSpace(VarsWin.Last_Date_KeyTypeChange))
                    VarsWin.Last_Date_KeyTypeChange = VarsWin.ChangeDates?.Date_KeyData_TypeChange;

                VarsWin.List_KeyType = Data;

                Refresh_List_ConsoleType();
            }
        }

        private void Button_EvrinoEv_Click(Model_Api_KeyType Value)
        {
            if (!string.IsNullOrWhiteSpace(Value.Name))
            {
                // Both code text blocks show the first character of the name. For example, "PS5"
                // shows "P". A blank name shows "?".
                textBlock_CodeDown.Text = Value.Name?.First().ToString();
                textBlock_CodeUp.Text = Value.Name?.First().ToString();
            }
            else
            {
                textBlock_CodeDown.Text = "?";
                textBlock_CodeUp.Text = "?";
            }

            VarsWin.Selected_KeyType = Value;

            // Confirm stays disabled until a type has been picked.
            button_Confirm.IsEnabled = true;

            // Calls the collapse handler directly with null arguments, which that handler never
            // reads, to hide the list after a pick.
            button_CodeUp_Click(null, null);
        }

        #region Click

        private void button_CodeDown_Click(object sender, RoutedEventArgs e)
        {
            button_CodeDown.Visibility = Visibility.Collapsed;
            button_CodeUp.Visibility = Visibility.Visible;
            border_Codes.Visibility = Visibility.Visible;

            // The expanded background is used only when there is more than one button.
            if (stackPanel_Buttons.Children.Count > 1)
                imageBrush_Main.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Assets/bg-block4.png"));
        }

        private void button_CodeUp_Click(object sender, RoutedEventArgs e)
        {
            button_CodeDown.Visibility = Visibility.Visible;
            button_CodeUp.Visibility = Visibility.Collapsed;
            border_Codes.Visibility = Visibility.Collapsed;
            // Collapsing always restores the default background.
            imageBrush_Main.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Assets/bg-block.png"));
        }

        private void Button_Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Is authorized
            if (!VarsWin.Flag_IsAuthorized)
            {
                (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Login));
                return;
            }

            // Navigate
            (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_ActivateStep2));
        }

        private void Button_LinkBuy_Click(object sender, RoutedEventArgs e)
        {
            // A blank buy link shows the wait message instead of opening anything.
            Helper_Link.OpenLink(VarsWin.LinkForBuy);
        }

        #endregion

        #endregion
    }
}
