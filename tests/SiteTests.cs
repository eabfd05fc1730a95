using password_cal_mobile;
using Xunit;

namespace password_wp.Tests
{
    // Default account, generator, site list, viewer/editor (Get_View) and search.
    public class SiteTests : PhoneTest
    {
        /// <summary>
        /// The screen shows passwords upper-cased, so the expected values are upper-cased too.
        /// </summary>
        static string Cal(string id, string name, string password, string custom)
        {
            Password_cal_Im im = new Password_cal { Id = id, Name = name, Password = password, Custom = custom };
            return im.password_DAT().ToUpper();
        }

        [Fact]
        public void Default_account_locks_when_saved_and_refuses_empty()
        {
            // An empty save leaves the box unchecked; & and · are dropped from typed text, so
            // a&b·c becomes abc and x&y· shows two bullets; a third tap unchecks the box and
            // unlocks both fields.
            string[] show = Phone(SetPin + "tap save_default\nshow\ntype id_gui a&b·c\ntype pw_gui x&y·\ntap save_default\nshow\ntap save_default\nshow\n");
            Assert.Contains("save_default: 保存默认账号和密码 [ ]", show[1]);
            Assert.Contains("id_gui: \"abc\" (read-only)", show[2]);
            Assert.Contains("pw_gui: \"●●\" (disabled)", show[2]);
            Assert.Contains("save_default: 保存默认账号和密码 [x]", show[2]);
            Assert.Contains("id_gui: \"abc\"\n  pw_gui: \"●●\"\n  save_default: 保存默认账号和密码 [ ]", show[3]);
        }

        [Fact]
        public void Generator_shows_each_length_of_the_password()
        {
            // Custom "0" gives the four parts to compare against: list index 0 shows part 1 (8
            // chars), index 1 part 3, index 2 part 0 (16), and index 3 part 2 (the digits); index
            // 4 opens the custom box with its 输入 placeholder, and a custom length of abc puts the
            // list back to 0 and shows part 1.
            string[] parts = Cal("myself", "谷歌", "secret", "0").Split('&');
            string[] show = Phone(SetPin + "type id_gui myself\ntype pw_gui secret\npick pivot_main 1\ntype tg_gui 谷歌\n"
                + "tap pw_cal_button\nshow\npick pw_length_list 1\ntap pw_cal_button\nshow\npick pw_length_list 2\ntap pw_cal_button\nshow\n"
                + "pick pw_length_list 3\ntap pw_cal_button\nshow\npick pw_length_list 4\nshow\ntype pw_length_custom 12\ntap pw_cal_button\nshow\n"
                + "type pw_length_custom 20\ntap pw_cal_button\nshow\ntype pw_length_custom abc\ntap pw_cal_button\nshow\n");
            Assert.Contains("password_show: \"" + parts[1] + "\"", show[1]);
            Assert.Contains("password_show: \"" + parts[3] + "\"", show[2]);
            Assert.Contains("password_show: \"" + parts[0] + "\"", show[3]);
            Assert.Contains("password_show: \"" + parts[2] + "\"", show[4]);
            Assert.Contains("pw_length_custom: \"输入\"", show[5]);
            Assert.Contains("password_show: \"" + Cal("myself", "谷歌", "secret", "12") + "\"", show[6]);
            Assert.Contains("password_show: \"" + Cal("myself", "谷歌", "secret", "20") + "\"", show[7]);
            Assert.Contains("pw_length_list: #0", show[8]);
            Assert.Contains("password_show: \"" + parts[1] + "\"", show[8]);
        }

        [Fact]
        public void Add_from_generator_lists_and_saves_new_names_only()
        {
            // url_add with no name stays on pivot 1; with a name it lists the site, moves to pivot
            // 0 and clears the generator; repeating the name stays on pivot 1, and the restart
            // shows one entry.
            string[] show = Phone(SetPin + "pick pivot_main 1\ntap url_add\nshow\ntype tg_gui 谷歌\npick pw_length_list 2\ntap url_add\nshow\n"
                + "pick pivot_main 1\nshow\ntype tg_gui 谷歌\ntap url_add\nshow\n");
            Assert.Contains("pivot_main: #1", show[1]);
            Assert.Contains("pivot_main: #0", show[2]);
            Assert.Contains("[0] 谷歌", show[2]);
            Assert.Contains("tg_gui: \"\"\n  pw_length_list: #0", show[3]);
            Assert.Contains("pivot_main: #1", show[4]);
            show = Phone(Unlock + "pick pivot_main 0\nshow\n");
            Assert.Contains("[0] 谷歌\n", show[1]);
            Assert.DoesNotContain("[1]", show[1]);
        }

        [Fact]
        public void Add_with_editor_saves_a_named_site()
        {
            string[] show = Phone(SetPin + "type id_gui myself\ntype pw_gui secret\ntap save_default\npick pivot_main 0\ntap url_creat\nshow\n"
                + "tap chang_OKButton\nshow\ntype url_name gmail\npick pw_length_list 2\ntap chang_OKButton\nshow\n");
            // The editor fills url_id from the saved default account; OK with an empty name keeps
            // the popup open.
            Assert.Contains("url_id: \"myself\"", show[1]);
            Assert.Contains("chang_OKButton: 确定", show[1]);
            Assert.Contains("popup:", show[2]);
            Assert.DoesNotContain("popup:", show[3]);
            Assert.Contains("[0] gmail", show[3]);
            show = Phone(Unlock + "show\n");
            Assert.Contains("[0] gmail", show[1]);
        }

        [Fact]
        public void Viewer_shows_computed_or_typed_password()
        {
            // bing, with a typed password, lands at [0], which pushes gmail to [2].
            string[] show = Phone(SetPin + Data + "tap url_creat\ntype url_name bing\ntap pl_sign\ntype password mypw\ntap chang_OKButton\n"
                + "tap url_list 2 HubTile\nshow\ntap OKButton\ntap url_list 0 HubTile\nshow\nback\nshow\n"
                + "tap url_list 0 HubTile\ntap CancelButton\ntype url_name gmail\ntap chang_OKButton\nshow\ntype url_name bing\ntap chang_OKButton\ntap url_list 0 HubTile\nshow\n");
            Assert.Contains("url_name: \"gmail\" (read-only)", show[1]);
            Assert.Contains("url_id: \"myself\" (read-only)", show[1]);
            Assert.Contains("password: \"" + Cal("myself", "gmail", "secret", "0").Split('&')[0] + "\" (read-only)", show[1]);
            Assert.Contains("url_name: \"bing\" (read-only)", show[2]);
            // A typed password is shown upper-cased, like a computed one.
            Assert.Contains("password: \"MYPW\" (read-only)", show[2]);
            Assert.DoesNotContain("url_name: \"gmail\"", show[2]);
            Assert.DoesNotContain("popup:", show[3]);
            Assert.Contains("page:", show[3]);
            // CancelButton turns the viewer into the editor; renaming bing to gmail is refused and
            // the editor stays open, while keeping its own name, bing, saves.
            Assert.Contains("password: \"MYPW\"\n  pw_lenth_sign_gui:\n  pl_sign: 手动输入密码 [x]", show[4]);
            Assert.Contains("password: \"MYPW\" (read-only)", show[5]);
        }

        [Fact]
        public void Edit_replaces_the_site_and_refuses_a_listed_name()
        {
            string[] show = Phone(SetPin + Data + "pick pivot_main 0\ntap url_list 0 HubTile\ntap CancelButton\ntype url_name 百度\ntype url_id other\n"
                + "pick pw_length_list 4\ntype pw_length_custom 12\ntap chang_OKButton\nshow\ntap url_list 0 HubTile\ntap CancelButton\ntype url_name gmail\n"
                + "tap chang_OKButton\nshow\ntype url_name 必应\ntap chang_OKButton\nshow\ntap url_list 0 HubTile\nshow\n");
            Assert.Contains("[0] 百度\n    [1] gmail\n", show[1]);
            // This message comes from the later rename to gmail, which is refused while the site
            // keeps the name 百度.
            Assert.Contains("[保存不成功] 已经存在此网站！", show[1]);
            Assert.Contains("url_name: \"gmail\"\n", show[2]);
            // The refused edit keeps the editor open with the custom length 12 still set.
            Assert.Contains("pw_length_custom: \"12\"", show[2]);
            Assert.Contains("[0] 必应\n    [1] gmail\n", show[3]);
            Assert.Contains("url_id: \"other\" (read-only)", show[4]);
            // The expected password is computed from myself, the default account, not from the
            // site's url_id, other.
            Assert.Contains("password: \"" + Cal("myself", "必应", "secret", "12") + "\" (read-only)", show[4]);
            show = Phone(Unlock + "show\n");
            Assert.Contains("[0] 必应\n    [1] gmail\n", show[1]);
        }

        [Fact]
        public void Delete_from_context_menu_removes_and_saves()
        {
            // Holding list item 1 and choosing 删除 (delete) removes gmail, and the next start
            // confirms that the removal was saved.
            string[] show = Phone(SetPin + Data + "pick pivot_main 0\nhold url_list 1 删除\nshow\n");
            Assert.Contains("[0] 谷歌\n", show[1]);
            Assert.DoesNotContain("gmail", show[1]);
            show = Phone(Unlock + "show\n");
            Assert.DoesNotContain("gmail", show[1]);
        }

        [Fact]
        public void Search_by_text_and_by_pinyin_initials()
        {
            string[] show = Phone(SetPin + Data + "pick pivot_main 0\nshow\ntype url_search mai\nshow\ntype url_search gg\nshow\n"
                + "type url_search \nshow\ntap url_creat\nshow\n");
            // With an empty query, the box shows its 搜索 placeholder and the full list.
            Assert.Contains("url_search: \"搜索\"", show[1]);
            Assert.Contains("[0] 谷歌\n    [1] gmail\n", show[1]);
            Assert.Contains("[0] gmail\n", show[2]);
            Assert.DoesNotContain("谷歌", show[2]);
            // gg matches 谷歌 by its pinyin initials GG, so the match ignores case; mai matches
            // gmail as a substring.
            Assert.Contains("[0] 谷歌\n", show[3]);
            Assert.DoesNotContain("gmail", show[3]);
            Assert.Contains("[0] 谷歌\n    [1] gmail\n", show[4]);
            // An empty query restores both sites, and opening the editor leaves the box on its
            // placeholder.
            Assert.Contains("url_search: \"搜索\"", show[5]);
        }
    }
}
