using EVRINO.PlayHelper.Datas.Prefs;
using EVRINO.PlayHelper.Helpers;
using EVRINO.Units_Core;

namespace PlayHelper.Tests
{
    public class HelperTests
    {
        [Fact]
        public void Phone_mask_follows_typing_and_stops_at_the_full_mask()
        {
            var value = "";
            // Feeds one digit at a time, as typing does: each call gets the last masked text plus
            // one new digit, and the eleventh digit, the final 8, is dropped once the mask is
            // full.
            foreach (var c in "99912345678")
                value = Helper_Mask.GetPhoneByMask(value + c);

            Assert.Equal("+7 (999) 123-45-67", value);
            Assert.Equal(18, value.Length);
            // A lone 9 gets the "+7 (" prefix, while a leading 7 is taken as the country code:
            // "799912" becomes "+7 (999) 12".
            Assert.Equal("+7 (9", Helper_Mask.GetPhoneByMask("9"));
            Assert.Equal("+7 (999) 12", Helper_Mask.GetPhoneByMask("799912"));
        }

        [Fact]
        public void Phone_secure_stars_the_middle_digits_and_clear_phone_keeps_digits()
        {
            // The five digits after the area code become stars and the last two stay, from
            // "79991234567" to "+7 (999) ***-**-67".
            Assert.Equal("+7 (999) ***-**-67", Helper_Mask.GetPhoneSecure("79991234567"));
            Assert.Equal("79991234567", Helper_Mask.Get_ClearPhone("+7 (999) 123-45-67"));
        }

        [Fact]
        public void Convert_gives_values_for_good_text_and_null_for_bad()
        {
            // ToInt_Nullable also works as an extension on string.
            Assert.Equal(42, "42".ToInt_Nullable());
            Assert.Null("4x".ToInt_Nullable());
            Assert.Null(EVRINO_Convert.ToInt_Nullable(null));
            Assert.True(EVRINO_Convert.ToBool_Nullable("true"));
            // Only "true"-style text parses; "yes" gives null.
            Assert.Null(EVRINO_Convert.ToBool_Nullable("yes"));
            // An ISO 8601 date-time string parses to the same fields; free text gives null.
            Assert.Equal(new DateTime(2026, 12, 13, 10, 5, 0), EVRINO_Convert.ToDateTime_Nullable("2026-12-13T10:05:00"));
            Assert.Null(EVRINO_Convert.ToDateTime_Nullable("not a date"));
        }

        [Fact]
        public void AppConfig_reads_an_empty_file_as_no_login_and_keeps_a_login_in_its_file()
        {
            // Writing the file directly stands in for a fresh start, and the getters must pick up
            // what it holds.
            File.WriteAllText(AppConfigWin_Helpers.ConfigPath!, "");
            Assert.Equal("", AppConfig.Client_Login);
            Assert.Equal("", AppConfig.Client_Guid);

            AppConfig.Client_Login = "12";
            // A salt holding "=" must read back whole after the file is written and read again.
            AppConfig.Client_Guid = "a=b";
            var saved = File.ReadAllText(AppConfigWin_Helpers.ConfigPath!);

            // A restart reads the same file again.
            File.WriteAllText(AppConfigWin_Helpers.ConfigPath!, saved);
            Assert.Equal("12", AppConfig.Client_Login);
            Assert.Equal("a=b", AppConfig.Client_Guid);

            // Clearing the login leaves the salt in the file untouched.
            AppConfig.Client_Login = "";
            Assert.Equal("", AppConfig.Client_Login);
            Assert.Equal("a=b", AppConfig.Client_Guid);
        }

        [Fact]
        public void LocalFiles_round_trip_and_refusals()
        {
            var data = new byte[] { 1, 2, 3 };
            // An ID with no cached file gives null; adding returns 1, and reading then gives the
            // same bytes.
            Assert.Null(LocalFiles.Get_ChatMessageAttachment(9001));
            Assert.Equal(1, LocalFiles.Add_ChatMessageAttachment(data, 9001));
            Assert.Equal(data, LocalFiles.Get_ChatMessageAttachment(9001));

            // Null data or an attachment ID of 0 is refused with -1.
            Assert.Equal(-1, LocalFiles.Add_ChatMessageAttachment(null, 9002));
            Assert.Equal(-1, LocalFiles.Add_ChatMessageAttachment(data, 0));
        }
    }
}
