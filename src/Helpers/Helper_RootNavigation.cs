/*
 * Marks the first or second entry of MainWindow's RootNavigation menu as the current page. Select
 * sets IsActive and disables the entry. Unselect reverses both. Pages call Unselect on the other
 * entry before calling Select on their own, so only one entry looks active. Each method stops
 * after touching at most one entry. If the main window is not a MainWindow or the menu has too few
 * entries, the method does nothing.
 */
using System.Windows;
using Wpf.Ui.Controls;

namespace EVRINO.PlayHelper.Helpers
{
    public static class Helper_RootNavigation
    {
        public static void Select_FirstItem()
        {
            var items = (Application.Current.MainWindow as MainWindow)?.RootNavigation.MenuItems;

            // Only the first element is visited. The break after it, or inside the catch, ends the
            // loop whether or not anything was changed.
            if (items != null && items.Count > 0)
                foreach (var item in items)
                {
                    try
                    {
                        // A null first entry is skipped, and the break still runs, so nothing else
                        // is tried.
                        if (item != null)
                        {
                            (item as NavigationViewItem).IsEnabled = false;
                            (item as NavigationViewItem).IsActive = true;
                        }

                        break;
                    }
                    catch { break; }
                }
        }

        public static void Unselect_FirstItem()
        {
            var items = (Application.Current.MainWindow as MainWindow)?.RootNavigation.MenuItems;

            if (items != null && items.Count > 0)
                foreach (var item in items)
                {
                    try
                    {
                        if (item != null)
                        {
                            (item as NavigationViewItem).IsEnabled = true;
                            (item as NavigationViewItem).IsActive = false;
                        }

                        break;
                    }
                    catch { break; }
                }
        }

        public static void Select_SecondItem()
        {
            var items = (Application.Current.MainWindow as MainWindow)?.RootNavigation.MenuItems;

            // The second entry needs at least two menu items. The counter skips index 0 so that
            // the entry at index 1 is handled.
            if (items != null && items.Count > 1)
            {
                var count = -1;
                foreach (var item in items)
                {
                    count++;

                    if (count != 0)
                    {
                        try
                        {
                            if (item != null)
                            {
                                (item as NavigationViewItem).IsEnabled = false;
                                (item as NavigationViewItem).IsActive = true;
                            }

                            break;
                        }
                        catch { break; }
                    }
                }
            }
        }

        public static void Unselect_SecondItem()
        {
            var items = (Application.Current.MainWindow as MainWindow)?.RootNavigation.MenuItems;

            // Uses the same index-1 walk as Select_SecondItem, but re-enables the entry and clears
            // IsActive.
            if (items != null && items.Count > 1)
            {
                var count = -1;
                foreach (var item in items)
                {
                    count++;

                    if (count != 0)
                    {
                        try
                        {
                            if (item != null)
                            {
                                (item as NavigationViewItem).IsEnabled = true;
                                (item as NavigationViewItem).IsActive = false;
                            }

                            break;
                        }
                        catch { break; }
                    }
                }
            }
        }
    }
}
