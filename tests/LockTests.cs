using Xunit;

namespace password_wp.Tests
{
    // Start, and the lock popup (check_in) over MainPage.
    public class LockTests : PhoneTest
    {
        [Fact]
        public void Start_shows_the_first_run_lock_over_MainPage()
        {
            string[] show = Phone("show\n");
            Assert.Contains("popup:\n", show[1]);
            Assert.Contains("check_name: 请设置软件的解锁码:", show[1]);
            // With no PIN set yet, the change (修改) and reset (重置) buttons are shown disabled.
            Assert.Contains("check_cancel: 修改 (disabled)", show[1]);
            Assert.Contains("check_reset: 重置 (disabled)", show[1]);
            Assert.Contains("page:\n  LayoutRoot:\n  pivot_main: #0", show[1]);
        }

        [Fact]
        public void Set_pin_twice_opens_the_settings_page()
        {
            string[] show = Phone("tap check_ok\nshow\ntype pin_box_gui 123456789⌫0\nshow\ntap check_ok\ntype pin_box_gui 1111\ntap check_ok\nshow\n"
                + SetPin + "show\n");
            Assert.Contains("check_name: 请设置软件的解锁码:", show[1]);
            // The box ends as 12345670, eight characters, after nine digits, a ⌫ and a 0 were
            // typed; the failure message in this part comes from then confirming with 1111.
            Assert.Contains("pin_box_gui: \"12345670\"", show[2]);
            Assert.Contains("[提示] 设置失败", show[2]);
            Assert.Contains("pin_box_gui: \"\"", show[3]);
            Assert.Contains("[提示] 设置成功", show[3]);
            Assert.DoesNotContain("popup:", show[4]);
            Assert.Contains("pivot_main: #2", show[4]);
        }

        [Fact]
        public void Unlock_loads_the_data_and_ten_wrong_pins_reset_it()
        {
            Phone(SetPin + Data + "back\n");
            string saved = Read(Ini);
            // A second start that only backs out while still locked prints the tile but leaves the
            // saved file's text exactly as it was.
            Assert.Contains("tile:", Phone("back\n")[0]);
            Assert.Equal(saved, Read(Ini));

            string[] show = Phone("type pin_box_gui 9999\ntap check_ok\nshow\n" + Unlock + "show\npick pivot_main 2\nshow\n");
            // 9999 is refused and the prompt asks again; 1234 then unlocks.
            Assert.Contains("check_name: 解锁码错误，请重新输入：", show[1]);
            Assert.DoesNotContain("popup:", show[2]);
            Assert.Contains("[0] 谷歌\n    [1] gmail", show[2]);
            Assert.Contains("id_gui: \"myself\" (read-only)", show[3]);
            Assert.Contains("pw_gui: \"●●●●●●\" (disabled)", show[3]);
            Assert.Contains("save_default: 保存默认账号和密码 [x]", show[3]);

            // Ten wrong PINs in one run: after nine, no reset is printed; the tenth prints 数据已重置
            // (data reset), and the first-run prompt returns.
            show = Phone(Repeat("type pin_box_gui 0000\ntap check_ok\n", 9) + "show\ntype pin_box_gui 0000\ntap check_ok\nshow\n");
            Assert.DoesNotContain("数据已重置", show[0]);
            Assert.Contains("[提示] 数据已重置", show[1]);
            Assert.Contains("check_name: 请设置软件的解锁码:", show[2]);
            Assert.False(Store.FileExists(Ini));
        }

        [Fact]
        public void Change_pin_keeps_the_data_under_the_new_pin()
        {
            Phone(SetPin + Data + "back\n");
            // Entering the current PIN and tapping 修改 instead of OK opens the set-PIN prompt; 5678
            // typed twice replaces 1234.
            string[] show = Phone("type pin_box_gui 1234\ntap check_cancel\nshow\ntype pin_box_gui 5678\ntap check_ok\ntype pin_box_gui 5678\ntap check_ok\n"
                + "pick pivot_main 2\nshow\nback\n");
            Assert.Contains("check_name: 请设置软件的解锁码:", show[1]);
            Assert.Contains("id_gui: \"myself\" (read-only)", show[2]);

            // The old PIN 1234 is now wrong, and 5678 unlocks the same two sites.
            show = Phone(Unlock + "show\ntype pin_box_gui 5678\ntap check_ok\nshow\n");
            Assert.Contains("check_name: 解锁码错误，请重新输入：", show[1]);
            Assert.Contains("[0] 谷歌\n    [1] gmail", show[2]);
        }

        [Fact]
        public void Five_wrong_current_pins_on_change_reset_the_data()
        {
            Phone(SetPin + "back\n");
            // Changing the PIN allows five wrong current PINs, not ten: four leave the data, and
            // the fifth resets it.
            string[] show = Phone(Repeat("type pin_box_gui 0000\ntap check_cancel\n", 4) + "show\ntype pin_box_gui 0000\ntap check_cancel\nshow\n");
            Assert.DoesNotContain("数据已重置", show[0]);
            Assert.Contains("check_name: 解锁码错误，请重新输入：", show[1]);
            Assert.Contains("[提示] 数据已重置", show[1]);
            Assert.False(Store.FileExists(Ini));
        }

        [Fact]
        public void Reset_deletes_the_data_after_ok_only()
        {
            Phone(SetPin + Data + "back\n");
            // cancel answers the warning with no, so the data still unlocks; ok in the next run
            // deletes the file, and the app starts over with an empty account and list.
            string[] show = Phone("tap check_reset\ncancel\n" + Unlock + "show\n");
            Assert.Contains("[警告] 将删除所有保存的信息，是否继续？", show[0]);
            Assert.Contains("[0] 谷歌\n    [1] gmail", show[1]);

            show = Phone("tap check_reset\nok\nshow\n" + SetPin + "show\npick pivot_main 0\nshow\n");
            Assert.False(Store.FileExists(Ini));
            Assert.Contains("check_name: 请设置软件的解锁码:", show[1]);
            Assert.Contains("id_gui: \"\"", show[2]);
            Assert.Contains("pivot_main: #2", show[2]);
            Assert.DoesNotContain("[0]", show[3]);
        }
    }
}
