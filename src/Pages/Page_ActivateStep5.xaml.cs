/*
 * The page shows the login and password of the currently selected request and lets the user copy
 * either one to the clipboard. On load it moves the root navigation highlight from the second menu
 * item to the first and fills the two text boxes from the request whose ID matches
 * VarsWin.Selected_RequestID. Its button opens the main window's content dialog and listens for
 * that dialog's OK event. Unloading detaches the listener so the main window stops calling into
 * this page.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EVRINO.PlayHelper.Pages;

//**************************************************************************************************************************
public partial class Page_ActivateStep5 : Page
{
    //----------------------------------------------------------------------------------------------------------------------
    public Page_ActivateStep5()
    {
        InitializeComponent();
        //------------------------------------------------------------------------------------------------------------------
        Loaded += (_, _) =>
        {
            //-------------------------------
            // highlight menu
            //-------------------------------
            PlayHelper.Helpers.Helper_RootNavigation.Unselect_SecondItem();
            PlayHelper.Helpers.Helper_RootNavigation.Select_FirstItem();
            //-------------------------------
            // account of the selected request
            //-------------------------------
            var request = PlayHelper.Helpers.VarsWin.List_Request.FirstOrDefault(r => r.ID == PlayHelper.Helpers.VarsWin.Selected_RequestID);
            // With no matching ID, FirstOrDefault returns null and the text boxes keep whatever
            // they already held; with duplicate IDs the first match in List_Request wins.
            if (request != null)
            {
                // Only the Turkish account fields of the request are shown.
                textBox_Login.Text = request.Account_Login_Turkish;
                textBox_Pass.Text = request.Account_Password_Turkish;
            }
        };
        // Removing a handler that was never added does nothing in C#, so this is harmless when
        // Button_Click never ran.
        Unloaded += (_, _) =>
        {
            // If the main window is not a MainWindow, nothing is detached here.
            if (Application.Current.MainWindow is MainWindow window)
                window.EvrinoEv_ContentDialog_Main_ClickOk -= Page_ActivateStep5_EvrinoEv_ContentDialog_Main_ClickOk;
        };
    }//Page_ActivateStep5
    //----------------------------------------------------------------------------------------------------------------------
    private void Button_Click(object sender, RoutedEventArgs e)
    {
        //show dlg yes-no
        if (Application.Current.MainWindow is MainWindow)
        {
            (Application.Current.MainWindow as MainWindow).contentDialog_Main.Visibility = Visibility.Visible;
            // Subscribed once however often the button is clicked, and dropped when the page unloads.
            (Application.Current.MainWindow as MainWindow).EvrinoEv_ContentDialog_Main_ClickOk -= Page_ActivateStep5_EvrinoEv_ContentDialog_Main_ClickOk;
            (Application.Current.MainWindow as MainWindow).EvrinoEv_ContentDialog_Main_ClickOk += Page_ActivateStep5_EvrinoEv_ContentDialog_Main_ClickOk;
        }
    }
    /// <summary>
    /// Runs on each OK click while this page is subscribed, and only writes to the console.
    /// </summary>
    private void Page_ActivateStep5_EvrinoEv_ContentDialog_Main_ClickOk()
    {
        Console.WriteLine("test");
    }
    //----------------------------------------------------------------------------------------------------------------------
    private void Button_LoginCopy_Click(object sender, RoutedEventArgs e)
    {
        // The text boxes are read-only, so this copies exactly what the page put there;
        // Clipboard.SetText throws if another process holds the clipboard open, and then nothing
        // is copied.
        try { Clipboard.SetText(textBox_Login.Text); }
        catch (System.Runtime.InteropServices.ExternalException) { }
    }
    private void Button_PassCopy_Click(object sender, RoutedEventArgs e)
    {
        // Works like the login copy: a failed clipboard write is ignored and nothing is copied.
        try { Clipboard.SetText(textBox_Pass.Text); }
        catch (System.Runtime.InteropServices.ExternalException) { }
    }
    //----------------------------------------------------------------------------------------------------------------------
}//Page_ActivateStep5
//**************************************************************************************************************************
