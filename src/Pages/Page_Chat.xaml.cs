/*
 * Shows one conversation, chosen by VarsWin.Selected_RequestID, as a scrolling column of message
 * controls, and lets the user post text or a single file to it. The constructor creates background
 * workers and attaches completion handlers to them. When the page loads, it either redirects an
 * unauthenticated user or fetches the list, marks messages as read and starts a one-second poll.
 * Each poll requests change dates, and the change-date handler reloads the list only when the chat
 * change date differs from the one last recorded. The list handlers rebuild the whole panel each
 * time. The send paths lock the input buttons until an add-message handler restores them and
 * triggers a reload.
 */
#region using

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using EVRINO.PlayHelper.Components;
using EVRINO.PlayHelper.Datas.WebModels;
using EVRINO.PlayHelper.Helpers;
using EVRINO.PlayHelper.Helpers.Backgounds;
using EVRINO.Units_Core;

#endregion using

namespace EVRINO.PlayHelper.Pages
{
    /// <summary>
    /// Логика взаимодействия для Page_Chat
    /// </summary>
    public partial class Page_Chat : Page
    {
        /// <summary>
        /// Фоновый процесс получения дат изменений
        /// </summary>
        private readonly Background_Get_ChangeDates background_Get_ChangeDates;

        /// <summary>
        /// Фоновый процесс получения списка сообщений в чате заявки
        /// </summary>
        private readonly Background_Chat_GetList background_Chat_GetList;

        /// <summary>
        /// Фоновый процесс проставки статуса прочитано в чате заявки
        /// </summary>
        private readonly Background_MarkaAsReaded_AllFromUsers background_Chat_MarkaAsReaded_AllFromUsers;

        /// <summary>
        /// Фоновый процесс добавления сообщения в чат заявки
        /// </summary>
        private readonly Background_Chat_AddMessage background_Chat_AddMessage;

        /// <summary>
        /// Фоновый процесс добавления сообщения вместе с вложением в чат заявки
        /// </summary>
        private readonly Background_Chat_AddMessageWithAttach background_Chat_AddMessageWithAttach;

        /// <summary>
        /// Фоновый процесс получения списка сообщений в диалоге (чат реабилитации)
        /// </summary>
        private readonly Background_Talk_GetList background_Talk_GetList;

        /// <summary>
        /// Фоновый процесс проставки статуса прочитано в диалоге (чат реабилитации)
        /// </summary>
        private readonly Background_Talk_MarkaAsReaded_AllFromUsers background_Talk_MarkaAsReaded_AllFromUsers;

        /// <summary>
        /// Фоновый процесс добавления сообщения в диалог (чат реабилитации)
        /// </summary>
        private readonly Background_Talk_AddMessage background_Talk_AddMessage;

        /// <summary>
        /// Фоновый процесс добавления сообщения вместе с вложением в диалог (чат реабилитации)
        /// </summary>
        private readonly Background_Talk_AddMessageWithAttach background_Talk_AddMessageWithAttach;

        /// <summary>
        /// Таймер обновления
        /// </summary>
        private readonly DispatcherTimer timer_Refresh;

        /// <summary>
        /// Конструктор иниициализации страницы
        /// </summary>
        public Page_Chat()
        {
            #region Обработка фоновых процессов

            // The change-date worker drives polling: its completion handler decides whether the
            // message list must be fetched again.
            background_Get_ChangeDates = new Background_Get_ChangeDates();
            background_Get_ChangeDates.EvrinoEv_Complete += Background_Get_ChangeDates_EvrinoEv_Complete;

            // The request-chat list worker gets its own rendering handler. That handler builds the
            // same layout as the dialog list handler.
            background_Chat_GetList = new Background_Chat_GetList();
            background_Chat_GetList.EvrinoEv_Complete += Background_Chat_GetList_EvrinoEv_Complete;

            // No completion handler is attached, so any result of this mark-as-read worker is
            // ignored by the page.
            background_Chat_MarkaAsReaded_AllFromUsers = new Background_MarkaAsReaded_AllFromUsers();

            background_Chat_AddMessage = new Background_Chat_AddMessage();
            background_Chat_AddMessage.EvrinoEv_Complete += Background_Chat_AddMessage_EvrinoEv_Complete;

            // The attachment worker shares the plain-message handler, because both report (Result,
            // Message) and the UI must react in the same way to either one.
            background_Chat_AddMessageWithAttach = new Background_Chat_AddMessageWithAttach();
            background_Chat_AddMessageWithAttach.EvrinoEv_Complete += Background_Chat_AddMessage_EvrinoEv_Complete;

            // The load path, the poll path and both send paths all start this dialog list worker,
            // so its handler is the one that fills the panel in practice.
            background_Talk_GetList = new Background_Talk_GetList();
            background_Talk_GetList.EvrinoEv_Complete += Background_Talk_GetList_EvrinoEv_Complete;

            // The page starts this worker once per load and does not react to its outcome, since
            // no handler is attached.
            background_Talk_MarkaAsReaded_AllFromUsers = new Background_Talk_MarkaAsReaded_AllFromUsers();

            background_Talk_AddMessage = new Background_Talk_AddMessage();
            background_Talk_AddMessage.EvrinoEv_Complete += Background_Talk_AddMessage_EvrinoEv_Complete;

            // Like the request-chat pair, the dialog attachment worker reuses the plain dialog
            // handler. Button restoring and reloading therefore happen the same way for text and
            // file sends.
            background_Talk_AddMessageWithAttach = new Background_Talk_AddMessageWithAttach();
            background_Talk_AddMessageWithAttach.EvrinoEv_Complete += Background_Talk_AddMessage_EvrinoEv_Complete;

            #endregion Обработка фоновых процессов

            #region Обработка таймера авто-обновления

            // The one-second interval only paces change-date requests. A full list fetch happens
            // only when a tick's result shows a new chat change date.
            timer_Refresh = new() { Interval = TimeSpan.FromSeconds(1) };
            timer_Refresh.Tick += Timer_Refresh_Tick;

            #endregion Обработка таймера авто-обновления

            // Bindings declared in the page's XAML resolve against this page instance.
            DataContext = this;
            InitializeComponent();
            // Session-dependent work is done here rather than in the constructor, so it runs again
            // each time the page is loaded. This pairs with the timer stop in Unloaded.
            Loaded += (_, _) =>
            {
                // Both root navigation items are deselected because this page is not one of them.
                Helper_RootNavigation.Unselect_FirstItem();
                Helper_RootNavigation.Unselect_SecondItem();

                // Three-way gate. While authorization is still in progress, the user is sent to
                // the main page with the auth dialog shown. When not authorized, the user is sent
                // to the login page. Only an authorized user gets the chat loaded and polling
                // started.
                if (VarsWin.Flag_IsAuthorizing)
                {
                    (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Main));
                    (Application.Current.MainWindow as MainWindow).contentDialog_Auth.Visibility = Visibility.Visible;
                }
                else if (!VarsWin.Flag_IsAuthorized)
                {
                    (Application.Current.MainWindow as MainWindow)?.RootNavigation.Navigate(typeof(Page_Login));
                }
                else
                {
                    // The current chat change date is recorded before the first load, so the first
                    // poll reloads only if the date has moved since. If ChangeDates or its date is
                    // null, this stays null, and the change-date handler then reloads after every
                    // completed poll.
                    VarsWin.Last_Date_ChatChange = VarsWin.ChangeDates?.Date_ChatChange;

                    // The list fetch and the mark-as-read call are started together and run
                    // independently. Neither waits for the other.
                    background_Talk_GetList.Start(VarsWin.Selected_RequestID);
                    background_Talk_MarkaAsReaded_AllFromUsers.Start(VarsWin.Selected_RequestID);

                    // Polling starts only on the authorized path, so the redirect branches leave
                    // the timer stopped.
                    timer_Refresh.Start();
                }
            };
            // Stopping the timer on unload keeps an off-screen page from requesting change dates.
            // Loaded starts it again on return.
            Unloaded += Page_Chat_Unloaded;
            // Any size change of the page recomputes the chat grid height from the main window
            // height.
            SizeChanged += Page_Chat_SizeChanged;

            // The height is set once during construction so the grid has a sensible size before
            // the first SizeChanged.
            Change_ChatHeight();
        }

        /// <summary>
        /// Обработка фонового процесса получения дат изменений
        /// </summary>
        /// <param name="Data">Даты изменений</param>
        private void Background_Get_ChangeDates_EvrinoEv_Complete(Model_Api_ChangeDates? Data)
        {
            // The check reads the shared VarsWin.ChangeDates instead of the Data argument. A
            // reload happens when nothing has been recorded yet or when the date differs. For
            // example, if the last date is T1 and the current one is T2, T2 is stored and the list
            // reloads; the next tick still seeing T2 does nothing.
            if ((VarsWin.Last_Date_ChatChange == null) || (VarsWin.Last_Date_ChatChange != VarsWin.ChangeDates?.Date_ChatChange))
            {
                // The new date is stored before the fetch starts, so ticks that complete during
                // the fetch do not queue a second reload for the same change.
                VarsWin.Last_Date_ChatChange = VarsWin.ChangeDates?.Date_ChatChange;

                // The reload always goes through the dialog list worker for the selected request.
                background_Talk_GetList.Start(VarsWin.Selected_RequestID);
            }
        }

        /// <summary>
        /// Выгрузка страницы
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        private void Page_Chat_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only the timer is stopped here; any fetch already running still completes and
            // renders.
            timer_Refresh.Stop();
        }

        /// <summary>
        /// Выполнение авто-обновления
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        private void Timer_Refresh_Tick(object sender, EventArgs e)
        {
            // A tick is skipped while a list fetch is running, so change-date requests cannot
            // stack up behind a slow load. While logged out the timer keeps ticking but sends
            // nothing.
            if (VarsWin.Flag_IsAuthorized && (!background_Talk_GetList.IsBusy()))
            {
                background_Get_ChangeDates.Start();
            }
        }

        /// <summary>
        /// Обработка фонового процесса получения списка сообщений в чате заявки
        /// </summary>
        /// <param name="Data">Сообщения</param>
        private void Background_Chat_GetList_EvrinoEv_Complete(List<Model_Api_ChatMessage>? Data)
        {
            // The panel is cleared first so the screen matches Data exactly. When Data is null the
            // chat is left empty but is still scrolled to the bottom.
            stackPanel_Main.Children.Clear();

            if (Data != null)
            {
                // The flag records which side produced the previous rendered message. It starts as
                // client, so the first staff message always gets a spacer and a sender header.
                bool flag_CurrentIsClient = true;
                // This holds the last date label shown. It starts empty, so the first message with
                // a parsable date always produces a label.
                string lastDate = "";

                foreach (var item in Data)
                {
                    // Entries flagged as a new order render as a request card only. They skip the
                    // date and sender logic and leave lastDate and the side flag unchanged.
                    if (item.Flag_NewOrder == true)
                    {
                        var item_Control_NewOrder = new UC_Chat_AdminRequest();
                        if (!string.IsNullOrWhiteSpace(item.Message))
                        {
                            item_Control_NewOrder.EvrinoProp_Value = item.Message ?? "";
                        }

                        stackPanel_Main.Children.Add(item_Control_NewOrder);
                    }
                    else
                    {
                        // An unparsable or missing date gives null. Such a message adds no date
                        // separator, and its time is shown as "00:00".
                        var itemDate = EVRINO_Convert.ToDateTime_Nullable(item.Date_Msg);
                        string itemDatePart;
                        if (itemDate.HasValue)
                        {
                            // The label is today, yesterday or a day-and-month string, compared
                            // against local DateTime.Now. A separator is added only when the label
                            // changes; for example, messages dated 3 May, 3 May and 4 May produce
                            // two labels.
                            if (itemDate.Value.Date == DateTime.Now.Date)
                            {
                                itemDatePart = "Сегодня";
                            }
                            else if (itemDate.Value.Date == DateTime.Now.AddDays(-1).Date)
                            {
                                itemDatePart = "Вчера";
                            }
                            else
                            {
                                // string.Format with no provider uses the current culture, so the
                                // month name follows the thread's culture.
                                itemDatePart = string.Format("{0:dd MMMM}", itemDate);
                            }

                            if (itemDatePart != lastDate)
                            {
                                lastDate = itemDatePart;

                                var item_Control_Date = new UC_Chat_Date();
                                item_Control_Date.EvrinoProp_Value = lastDate;

                                stackPanel_Main.Children.Add(item_Control_Date);
                            }
                        }

                        // A positive UserID routes the message to the admin-styled controls. A
                        // null, zero or negative UserID falls through to the client-styled branch.
                        if ((item.UserID != null) && (item.UserID > 0))
                        {
                            // On a switch from client to staff side, a spacer and a header are
                            // added. The header shows the sender name, or "Администратор" when it
                            // is null, plus an icon when icon bytes exist. Consecutive staff
                            // messages share that single header.
                            if (flag_CurrentIsClient)
                            {
                                var item_Control_Offset = new UC_Chat_Offset();
                                stackPanel_Main.Children.Add(item_Control_Offset);

                                flag_CurrentIsClient = false;

                                var item_Control_AdminInfo = new UC_Chat_AdminInfo();
                                item_Control_AdminInfo.EvrinoProp_Value = item.User ?? "Администратор";
                                if ((item.UserImg_Icon != null) && item.UserImg_Icon.Any())
                                {
                                    item_Control_AdminInfo.EvrinoProp_Image = Helper_Image.Get_BitmapImage_FromBytes(item.UserImg_Icon);
                                }

                                stackPanel_Main.Children.Add(item_Control_AdminInfo);
                            }

                            // Whitespace-only text adds no bubble, so a message carrying only
                            // attachments shows just its file and image controls.
                            if (!string.IsNullOrWhiteSpace(item.Message))
                            {
                                var item_Control_AdminMessage = new UC_Chat_AdminMessage();
                                item_Control_AdminMessage.EvrinoProp_Value = item.Message ?? "";
                                // The bubble time is HH:mm from the parsed date, or the literal
                                // "00:00" when parsing failed.
                                item_Control_AdminMessage.EvrinoProp_Date = itemDate.HasValue ? string.Format("{0:HH:mm}", itemDate) : "00:00";

                                stackPanel_Main.Children.Add(item_Control_AdminMessage);
                            }

                            // Attachments are split into two groups. Entries whose Flag_IsImage is
                            // not true, including null, become file rows first. Entries flagged
                            // true follow as image rows.
                            if ((item.List_Attachments != null) && item.List_Attachments.Any())
                            {
                                foreach (var item_file in item.List_Attachments.Where(p => p.Flag_IsImage != true).ToList())
                                {
                                    var item_Control_AdminFile = new UC_Chat_AdminFile();
                                    item_Control_AdminFile.EvrinoProp_Value = item_file.FileName ?? "Файл";
                                    item_Control_AdminFile.EvrinoProp_Date = itemDate.HasValue ? string.Format("{0:HH:mm}", itemDate) : "00:00";
                                    item_Control_AdminFile.EvrinoProp_File = item_file;

                                    stackPanel_Main.Children.Add(item_Control_AdminFile);
                                }

                                var file_Images = item.List_Attachments.Where(p => p.Flag_IsImage == true).ToList();
                                var file_Count = file_Images.Count;
                                // Images are laid out two per row by stepping i by 2. For example,
                                // three images give rows (0,1) and (2), and only the first row
                                // gets IsTwo. A slot whose FileData is null stays empty, but the
                                // row control is still added.
                                for (int i = 0; i < file_Count; i += 2)
                                {
                                    var item_Control_AdminImages = new UC_Chat_AdminImages();
                                    if (i < file_Count)
                                    {
                                        if (file_Images[i].FileData != null)
                                        {
                                            item_Control_AdminImages.EvrinoProp_Image1 = Helper_Image.Get_BitmapImage_FromBytes(file_Images[i].FileData!);
                                            item_Control_AdminImages.EvrinoProp_File1 = file_Images[i];
                                        }

                                        if (((i + 1) < file_Count) && (file_Images[i + 1].FileData != null))
                                        {
                                            item_Control_AdminImages.EvrinoProp_Image2 = Helper_Image.Get_BitmapImage_FromBytes(file_Images[i + 1].FileData!);
                                            item_Control_AdminImages.EvrinoProp_File2 = file_Images[i + 1];
                                            item_Control_AdminImages.EvrinoProp_IsTwo = true;
                                        }

                                        stackPanel_Main.Children.Add(item_Control_AdminImages);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Returning from the staff side adds a spacer. Client messages get no
                            // sender header, and consecutive client messages add no spacer between
                            // them.
                            if (!flag_CurrentIsClient)
                            {
                                var item_Control_Offset = new UC_Chat_Offset();
                                stackPanel_Main.Children.Add(item_Control_Offset);
                            }
                            flag_CurrentIsClient = true;

                            if (!string.IsNullOrWhiteSpace(item.Message))
                            {
                                var item_Control_ClientMessage = new UC_Chat_ClientMessage();
                                item_Control_ClientMessage.EvrinoProp_Value = item.Message ?? "";
                                item_Control_ClientMessage.EvrinoProp_Date = itemDate.HasValue ? string.Format("{0:HH:mm}", itemDate) : "00:00";

                                stackPanel_Main.Children.Add(item_Control_ClientMessage);
                            }

                            // Client attachments follow the same split as staff ones: file rows
                            // first, then images paired into rows.
                            if ((item.List_Attachments != null) && item.List_Attachments.Any())
                            {
                                foreach (var item_file in item.List_Attachments.Where(p => p.Flag_IsImage != true).ToList())
                                {
                                    var item_Control_ClientFile = new UC_Chat_ClientFile();
                                    item_Control_ClientFile.EvrinoProp_Value = item_file.FileName ?? "Файл";
                                    item_Control_ClientFile.EvrinoProp_Date = itemDate.HasValue ? string.Format("{0:HH:mm}", itemDate) : "00:00";
                                    item_Control_ClientFile.EvrinoProp_File = item_file;

                                    stackPanel_Main.Children.Add(item_Control_ClientFile);
                                }

                                var file_Images = item.List_Attachments.Where(p => p.Flag_IsImage == true).ToList();
                                var file_Count = file_Images.Count;
                                // The same pairing applies as on the staff side. With 1 image, i
                                // takes only the value 0 and the row shows a single image.
                                for (int i = 0; i < file_Count; i += 2)
                                {
                                    var item_Control_ClientImages = new UC_Chat_ClientImages();
                                    if (i < file_Count)
                                    {
                                        if (file_Images[i].FileData != null)
                                        {
                                            item_Control_ClientImages.EvrinoProp_Image1 = Helper_Image.Get_BitmapImage_FromBytes(file_Images[i].FileData!);
                                            item_Control_ClientImages.EvrinoProp_File1 = file_Images[i];
                                        }

                                        if (((i + 1) < file_Count) && (file_Images[i + 1].FileData != null))
                                        {
                                            item_Control_ClientImages.EvrinoProp_Image2 = Helper_Image.Get_BitmapImage_FromBytes(file_Images[i + 1].FileData!);
                                            item_Control_ClientImages.EvrinoProp_File2 = file_Images[i + 1];
                                            item_Control_ClientImages.EvrinoProp_IsTwo = true;
                                        }

                                        stackPanel_Main.Children.Add(item_Control_ClientImages);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            scrollViewer_Main.ScrollToBottom();
        }

        /// <summary>
        /// Обработка фонового процесса получения списка сообщений в диалоге (чат реабилитации)
        /// </summary>
        /// <param name="Data">Сообщения</param>
        private void Background_Talk_GetList_EvrinoEv_Complete(List<Model_Api_ChatMessage>? Data)
        {
            // Rendering here matches Background_Chat_GetList_EvrinoEv_Complete step for step. Any
            // change to the message layout must be made in both handlers to keep them consistent.
            stackPanel_Main.Children.Clear();

            if (Data != null)
            {
                // The side flag and the last date label are local to this rebuild, so each reload
                // starts from the client side with no label shown yet.
                bool flag_CurrentIsClient = true;
                string lastDate = "";

                foreach (var item in Data)
                {
                    if (item.Flag_NewOrder == true)
                    {
                        var item_Control_NewOrder = new UC_Chat_AdminRequest();
                        if (!string.IsNullOrWhiteSpace(item.Message))
                        {
                            item_Control_NewOrder.EvrinoProp_Value = item.Message ?? "";
                        }

                        stackPanel_Main.Children.Add(item_Control_NewOrder);
                    }
                    else
                    {
                        // The same date rules apply as above: null gives no separator and a time
                        // of "00:00".
                        var itemDate = EVRINO_Convert.ToDateTime_Nullable(item.Date_Msg);
                        string itemDatePart;
                        if (itemDate.HasValue)
                        {
                            if (itemDate.Value.Date == DateTime.Now.Date)
                            {
                                itemDatePart = "Сегодня";
                            }
                            else if (itemDate.Value.Date == DateTime.Now.AddDays(-1).Date)
                            {
                                itemDatePart = "Вчера";
                            }
                            else
                            {
                                itemDatePart = string.Format("{0:dd MMMM}", itemDate);
                            }

                            if (itemDatePart != lastDate)
                            {
                                lastDate = itemDatePart;

                                var item_Control_Date = new UC_Chat_Date();
                                item_Control_Date.EvrinoProp_Value = lastDate;

                                stackPanel_Main.Children.Add(item_Control_Date);
                            }
                        }

                        // The positive-UserID test selects the staff-styled branch, exactly as in
                        // the request-chat handler.
                        if ((item.UserID != null) && (item.UserID > 0))
                        {
                            if (flag_CurrentIsClient)
                            {
                                var item_Control_Offset = new UC_Chat_Offset();
                                stackPanel_Main.Children.Add(item_Control_Offset);

                                flag_CurrentIsClient = false;

                                var item_Control_AdminInfo = new UC_Chat_AdminInfo();
                                item_Control_AdminInfo.EvrinoProp_Value = item.User ?? "Администратор";
                                if ((item.UserImg_Icon != null) && item.UserImg_Icon.Any())
                                {
                                    item_Control_AdminInfo.EvrinoProp_Image = Helper_Image.Get_BitmapImage_FromBytes(item.UserImg_Icon);
                                }

                                stackPanel_Main.Children.Add(item_Control_AdminInfo);
                            }

                            if (!string.IsNullOrWhiteSpace(item.Message))
                            {
                                var item_Control_AdminMessage = new UC_Chat_AdminMessage();
                                item_Control_AdminMessage.EvrinoProp_Value = item.Message ?? "";
                                item_Control_AdminMessage.EvrinoProp_Date = itemDate.HasValue ? string.Format("{0:HH:mm}", itemDate) : "00:00";

                                stackPanel_Main.Children.Add(item_Control_AdminMessage);
                            }

                            if ((item.List_Attachments != null) && item.List_Attachments.Any())
                            {
                                foreach (var item_file in item.List_Attachments.Where(p => p.Flag_IsImage != true).ToList())
                                {
                                    var item_Control_AdminFile = new UC_Chat_AdminFile();
                                    item_Control_AdminFile.EvrinoProp_Value = item_file.FileName ?? "Файл";
                                    item_Control_AdminFile.EvrinoProp_Date = itemDate.HasValue ? string.Format("{0:HH:mm}", itemDate) : "00:00";
                                    item_Control_AdminFile.EvrinoProp_File = item_file;

                                    stackPanel_Main.Children.Add(item_Control_AdminFile);
                                }

                                var file_Images = item.List_Attachments.Where(p => p.Flag_IsImage == true).ToList();
                                var file_Count = file_Images.Count;
                                // Images are paired two per row. For example, four images give
                                // rows (0,1) and (2,3), both with IsTwo set.
                                for (int i = 0; i < file_Count; i += 2)
                                {
                                    var item_Control_AdminImages = new UC_Chat_AdminImages();
                                    if (i < file_Count)
                                    {
                                        if (file_Images[i].FileData != null)
                                        {
                                            item_Control_AdminImages.EvrinoProp_Image1 = Helper_Image.Get_BitmapImage_FromBytes(file_Images[i].FileData!);
                                            item_Control_AdminImages.EvrinoProp_File1 = file_Images[i];
                                        }

                                        if (((i + 1) < file_Count) && (file_Images[i + 1].FileData != null))
                                        {
                                            item_Control_AdminImages.EvrinoProp_Image2 = Helper_Image.Get_BitmapImage_FromBytes(file_Images[i + 1].FileData!);
                                            item_Control_AdminImages.EvrinoProp_File2 = file_Images[i + 1];
                                            item_Control_AdminImages.EvrinoProp_IsTwo = true;
                                        }

                                        stackPanel_Main.Children.Add(item_Control_AdminImages);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A spacer marks the switch back from staff to client, and the flag
                            // then stays client until the next staff message.
                            if (!flag_CurrentIsClient)
                            {
                                var item_Control_Offset = new UC_Chat_Offset();
                                stackPanel_Main.Children.Add(item_Control_Offset);
                            }
                            flag_CurrentIsClient = true;

                            if (!string.IsNullOrWhiteSpace(item.Message))
                            {
                                var item_Control_ClientMessage = new UC_Chat_ClientMessage();
                                item_Control_ClientMessage.EvrinoProp_Value = item.Message ?? "";
                                item_Control_ClientMessage.EvrinoProp_Date = itemDate.HasValue ? string.Format("{0:HH:mm}", itemDate) : "00:00";

                                stackPanel_Main.Children.Add(item_Control_ClientMessage);
                            }

                            if ((item.List_Attachments != null) && item.List_Attachments.Any())
                            {
                                foreach (var item_file in item.List_Attachments.Where(p => p.Flag_IsImage != true).ToList())
                                {
                                    var item_Control_ClientFile = new UC_Chat_ClientFile();
                                    item_Control_ClientFile.EvrinoProp_Value = item_file.FileName ?? "Файл";
                                    item_Control_ClientFile.EvrinoProp_Date = itemDate.HasValue ? string.Format("{0:HH:mm}", itemDate) : "00:00";
                                    item_Control_ClientFile.EvrinoProp_File = item_file;

                                    stackPanel_Main.Children.Add(item_Control_ClientFile);
                                }

                                var file_Images = item.List_Attachments.Where(p => p.Flag_IsImage == true).ToList();
                                var file_Count = file_Images.Count;
                                for (int i = 0; i < file_Count; i += 2)
                                {
                                    var item_Control_ClientImages = new UC_Chat_ClientImages();
                                    if (i < file_Count)
                                    {
                                        if (file_Images[i].FileData != null)
                                        {
                                            item_Control_ClientImages.EvrinoProp_Image1 = Helper_Image.Get_BitmapImage_FromBytes(file_Images[i].FileData!);
                                            item_Control_ClientImages.EvrinoProp_File1 = file_Images[i];
                                        }

                                        if (((i + 1) < file_Count) && (file_Images[i + 1].FileData != null))
                                        {
                                            item_Control_ClientImages.EvrinoProp_Image2 = Helper_Image.Get_BitmapImage_FromBytes(file_Images[i + 1].FileData!);
                                            item_Control_ClientImages.EvrinoProp_File2 = file_Images[i + 1];
                                            item_Control_ClientImages.EvrinoProp_IsTwo = true;
                                        }

                                        stackPanel_Main.Children.Add(item_Control_ClientImages);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Scrolling after the rebuild keeps the newest message in view, even when the list
            // came back empty.
            scrollViewer_Main.ScrollToBottom();
        }

        /// <summary>
        /// Изменение размера StackPanel чата
        /// </summary>
        private void Change_ChatHeight()
        {
            // The height comes from the main window, falling back to 1000 when there is none. The
            // net result is window height minus 322: a 1002 window gives 680, a 1200 window gives
            // 878, and no main window gives 678.
            var size = (Application.Current.MainWindow as MainWindow)?.Height ?? 1000d;

            size -= 1002d;

            grid_Chat.Height = 680d + size;
        }

        /// <summary>
        /// Изменение размера окна (основного)
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        private void Page_Chat_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The new height is derived from the main window height, not from this page's NewSize.
            Change_ChatHeight();
        }

        /// <summary>
        /// Выбор вложения
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        private void Button_Attachment_Click(object sender, RoutedEventArgs e)
        {
            // Both locals start empty. The file name is filled only after a successful read that
            // passes the size check.
            byte[]? file_Data = null;
            string file_FileName = "";

            if (file_Data == null)
            {
                // The dialog has no filter set, and cancelling it leaves the page unchanged.
                Microsoft.Win32.OpenFileDialog dialog = new();
                if (dialog.ShowDialog() == true)
                {
                    try
                    {
                        // The whole file is read into memory. Any exception is swallowed by the
                        // empty catch, which leaves file_Data null and leads to the "file not
                        // found" dialog below.
                        file_Data = File.ReadAllBytes(dialog.FileName);

                        // Проверка файла
                        if (file_Data.Length > 5242880)
                        {
                            // Files over 5242880 bytes (5 × 1024 × 1024, the 5 MB in the message)
                            // are rejected before upload. The early return needs no button
                            // restore, because the buttons have not been hidden yet.
                            if (Application.Current.MainWindow is MainWindow window)
                            {
                                window.contentDialog_Info.Visibility = Visibility.Visible;
                                window.textBlock_ModalInfo_Error_Title.Text = "Ошибка отправки файла";
                                window.textBlock_ModalInfo_Error_Content.Text = "Файл должен быть не более 5 Мбайт";
                            }
                            return;
                        }

                        // The full path is kept here. It is used for the extension test, and
                        // Path.GetFileName later strips the directory for the upload.
                        file_FileName = dialog.FileName;
                    }
                    catch { }

                    // Reaching this point with null data means the read threw.
                    if (file_Data == null)
                    {
                        if (Application.Current.MainWindow is MainWindow window)
                        {
                            window.contentDialog_Info.Visibility = Visibility.Visible;
                            window.textBlock_ModalInfo_Error_Title.Text = "Ошибка отправки файла";
                            window.textBlock_ModalInfo_Error_Content.Text = "Файл не найден";
                        }
                        return;
                    }

                    #region Проверка на изображение

                    bool file_IsImage = false;
                    // The extension is the text after the last dot, in any case: "photo.jpg" and
                    // "photo.JPG" count as images, but a name without a dot does not.
                    var file_arr = file_FileName.Split('.');
                    var file_ext = file_arr[file_arr.Length - 1].ToLowerInvariant();

                    // Only these three extensions set the image flag that goes with the upload.
                    // Any other type, for example .gif or .pdf, is sent with the flag false.
                    if ((file_ext == "png") || (file_ext == "jpg") || (file_ext == "jpeg"))
                    {
                        file_IsImage = true;
                    }

                    #endregion Проверка на изображение

                    // Input is locked by hiding attach, showing the progress ring and collapsing
                    // send. Only Background_Talk_AddMessage_EvrinoEv_Complete undoes this, because
                    // the attachment worker shares that handler.
                    button_Attachment.Visibility = Visibility.Hidden;
                    progressRing_Send.Visibility = Visibility.Visible;
                    button_Send.Visibility = Visibility.Collapsed;
                    // The upload goes to the dialog attachment worker with the bare file name, the
                    // bytes and the image flag.
                    background_Talk_AddMessageWithAttach.Start(VarsWin.Selected_RequestID,
                        Path.GetFileName(file_FileName),
                        file_Data, file_IsImage);
                }
            }
        }

        /// <summary>
        /// Отправка сообщения
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        private void Button_Send_Click(object? sender, RoutedEventArgs? e)
        {
            // Text that is empty or whitespace after trimming is ignored, and the text actually
            // sent is the trimmed form.
            if (string.IsNullOrWhiteSpace(textBox_Main.Text.Trim()))
            {
                return;
            }

            // The same lock is used as for attachments. It stays until the dialog add-message
            // handler runs.
            button_Attachment.Visibility = Visibility.Hidden;
            progressRing_Send.Visibility = Visibility.Visible;
            button_Send.Visibility = Visibility.Collapsed;
            background_Talk_AddMessage.Start(VarsWin.Selected_RequestID, textBox_Main.Text.Trim());
        }

        /// <summary>
        /// Нажата кнопка в поле ввода сообщения
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        private void textBox_Main_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter on key-up sends just like the button. Passing null for sender and
            // args is why Button_Send_Click takes nullable parameters.
            if (e.Key == Key.Enter)
            {
                Button_Send_Click(null, null);
            }
        }

        /// <summary>
        /// Обработка фонового процесса добавления сообщения в чат заявки
        /// </summary>
        /// <param name="Result">Идентификатор созданного сообщения</param>
        /// <param name="Message">Сообщение об ошибке</param>
        private void Background_Chat_AddMessage_EvrinoEv_Complete(int Result, string Message)
        {
            // The buttons are restored before the result is checked, so they come back on both
            // failure and success.
            button_Attachment.Visibility = Visibility.Visible;
            progressRing_Send.Visibility = Visibility.Hidden;
            button_Send.Visibility = Visibility.Visible;

            // Result carries the new message id, and zero or negative means the send failed. The
            // error dialog is shown and the input text is kept so the user can resend.
            if (Result <= 0)
            {
                if (Application.Current.MainWindow is MainWindow window)
                {
                    window.contentDialog_Info.Visibility = Visibility.Visible;
                    window.textBlock_ModalInfo_Error_Title.Text = "Ошибка отправки сообщения";
                    window.textBlock_ModalInfo_Error_Content.Text = "Попробуйте отправить сообщение еще раз";
                }
                return;
            }

            // On success the input is cleared, the currently known change date is recorded, and
            // the list is reloaded through the dialog list worker.
            textBox_Main.Text = "";
            VarsWin.Last_Date_ChatChange = VarsWin.ChangeDates?.Date_ChatChange;
            background_Talk_GetList.Start(VarsWin.Selected_RequestID);
        }

        /// <summary>
        /// Обработка фонового процесса добавления сообщения в диалог (чат реабилитации)
        /// </summary>
        /// <param name="Result">Идентификатор созданного сообщения</param>
        /// <param name="Message">Сообщение об ошибке</param>
        private void Background_Talk_AddMessage_EvrinoEv_Complete(int Result, string Message)
        {
            // This handler is shared by the plain and attachment dialog workers, so it also ends
            // the file-upload lock.
            button_Attachment.Visibility = Visibility.Visible;
            progressRing_Send.Visibility = Visibility.Hidden;
            button_Send.Visibility = Visibility.Visible;

            // Failure is any Result at or below zero, reported with the same dialog text as the
            // request-chat handler.
            if (Result <= 0)
            {
                if (Application.Current.MainWindow is MainWindow window)
                {
                    window.contentDialog_Info.Visibility = Visibility.Visible;
                    window.textBlock_ModalInfo_Error_Title.Text = "Ошибка отправки сообщения";
                    window.textBlock_ModalInfo_Error_Content.Text = "Попробуйте отправить сообщение еще раз";
                }
                return;
            }

            // Clearing the input only after success keeps failed text available for another
            // attempt.
            textBox_Main.Text = "";
            // The change date the page currently knows is stored before reloading. The poll
            // handler then reloads again only when a later date arrives, not because of this
            // send's own refresh.
            VarsWin.Last_Date_ChatChange = VarsWin.ChangeDates?.Date_ChatChange;
            background_Talk_GetList.Start(VarsWin.Selected_RequestID);
        }
    }
}
