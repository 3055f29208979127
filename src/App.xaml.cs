/*
 * Sets up logging and the app config file while the WPF application object is being constructed.
 * The constructor writes a fresh log4net XML config and registers log4net with a generic host's
 * logging. It hands the host's logger factory to AppLog, so later CreateLogger calls use it. It
 * then makes sure a config file exists and passes its path to AppConfigWin_Helpers. Finally it
 * logs unhandled exceptions. The logger must exist before the config step, because that step
 * reports its errors through it.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Log4Net.AspNetCore;
using System;
using System.IO;
using System.Text;
using System.Windows;
using EVRINO.PlayHelper.Helpers;
using EVRINO.PlayHelper.Datas.Prefs;

namespace EVRINO.PlayHelper
{
    public partial class App : Application
    {
        private readonly ILogger _log;

        public App()
        {
            var builder = Host.CreateDefaultBuilder();
            var log_path = VarsWin.FilePath_log4net_config;
            var dir = Path.GetDirectoryName(log_path);
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // The existing file is deleted so the check below always passes and the built-in
                // content is rewritten on every start. Manual edits to the file on disk do not
                // survive a restart.
                if (File.Exists(log_path))
                {
                    File.Delete(log_path);
                }

                if (!File.Exists(log_path))
                {
                    // Size-based rolling at 8MB with maxSizeRollBackups -1, which log4net treats
                    // as no limit on old files. The root level INFO drops Debug messages.
                    var xml_content = 
                        "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" +
                        "<log4net debug=\"true\">\r\n" +
                        "	<appender name=\"RollingFileAppender\" type=\"log4net.Appender.RollingFileAppender\">\r\n" +
                        "		" +
                        "<file value=\"${AppData}/PlayHelper/log/logfile.log\" />" +
                        "\r\n" +
                        "		<appendToFile value=\"true\" />\r\n" +
                        "		<rollingStyle value=\"Size\" />\r\n" +
                        "		<maximumFileSize value=\"8MB\" />\r\n" +
                        "		<maxSizeRollBackups value=\"-1\" />\r\n" +
                        "		<layout type=\"log4net.Layout.PatternLayout\">\r\n" +
                        "			<conversionPattern value=\"[%date{dd.MM.yyyy HH:mm:ss,fff}] (%level) ~%logger - %message %newline\" />\r\n" +
                        "		</layout>\r\n" +
                        "	</appender>\r\n" +
                        "	<root>\r\n" +
                        "		<level value=\"INFO\" />\r\n" +
                        "		<appender-ref ref=\"RollingFileAppender\" />\r\n" +
                        "	</root>\r\n" +
                        "</log4net>";

                    File.WriteAllText(log_path, xml_content, Encoding.UTF8);
                }
            }
            catch
            {
                // After this message, startup still continues, and log4net is pointed at the same
                // path.
                System.Windows.MessageBox.Show($"Ошибка создания файла настроек {log_path}. Собрана статистика по приложению. Вы можете ее отправить по запросу разработчиков");
            }

            builder.ConfigureLogging(logging =>
            {
                logging.AddLog4Net(log_path);
            });

            // The host is built but never started; only its service provider is used. If no
            // factory is found, AppLog keeps whatever factory it already had.
            var provider = builder.Build().Services.GetService<ILoggerFactory>();
            if (provider != null)
            {
                AppLog.LoggerFactory = provider;
            }

            this._log = AppLog.CreateLogger(this.GetType());

            // Создание пустого файла конфигурации, если его нет
            var config_path = VarsWin.FilePath_EVRINO_Config;
            var config_dir = Path.GetDirectoryName(config_path);
            try
            {
                if (!Directory.Exists(config_dir))
                {
                    Directory.CreateDirectory(config_dir);
                }

                if (!File.Exists(config_path))
                {
                    // File.Create returns an open stream. Disposing it closes the handle and
                    // leaves an empty file.
                    File.Create(config_path).Dispose();
                }

                // Reached only if the steps above succeed. After an exception, ConfigPath is left
                // unset.
                AppConfigWin_Helpers.ConfigPath = config_path;
            }
            catch (Exception e)
            {
                this._log.LogError(e, $"{VarsWin.Version_Str} Ошибка инициализации Config");
            }

            // Subscribed last, so exceptions thrown earlier in this constructor are not handled
            // here.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // If ExceptionObject is not an Exception, the cast yields null and only the message
            // text is logged.
            this._log.LogError(e.ExceptionObject as Exception, $"{VarsWin.Version_Str} UnhandledException");
            System.Windows.MessageBox.Show($"Собрана статистика по приложению. Вы можете ее отправить по запросу разработчиков ");
        }
    }
}
