/*
 * Checks what Back writes and what the next start reads back, plus the sleep and wake commands.
 */
using System.IO;
using Xunit;

namespace password_wp.Tests
{
    // Saving on Back with the live tile, reloading on start, and the lifecycle.
    public class SaveTests : PhoneTest
    {
        [Fact]
        public void Back_saves_encrypted_and_updates_tile_and_start_reloads()
        {
            // '=' in the password and in a site name must survive the saved file and the reload,
            // as the later assertions show.
            string[] show = Phone(SetPin + Data.Replace("secret", "se=cret").Replace("gmail", "g=mail") + "back\n");
            Assert.Contains("tile: 芝麻开门Live | back: PasswordManag | back image: isostore:/Shared/ShellContent/tiles/LiveTile.jpg", show[0]);
            using (Stream jpeg = Store.OpenFile("Shared/ShellContent/tiles/LiveTile.jpg", FileMode.Open))
                Assert.Equal(new[] { 0xFF, 0xD8 }, new[] { jpeg.ReadByte(), jpeg.ReadByte() });
            string saved = Read(Ini);
            // Neither the account, the master password, the site names nor the PIN appears as
            // plain text in the file.
            foreach (string plain in new[] { "myself", "se=cret", "g=mail", "谷歌", "1234" })
                Assert.DoesNotContain(plain, saved);

            show = Phone(Unlock + "show\npick pivot_main 2\nshow\nback\n");
            Assert.Contains("[0] g=mail\n    [1] 谷歌\n", show[1]);
            Assert.Contains("id_gui: \"myself\" (read-only)\n  pw_gui: \"●●●●●●●\" (disabled)\n  save_default: 保存默认账号和密码 [x]", show[2]);
            // Backing out after an unchanged unlock writes the same text again.
            Assert.Equal(saved, Read(Ini));
        }

        [Fact]
        public void Sleep_and_wake_load_the_view_model()
        {
            Assert.False(App.ViewModel.IsDataLoaded);
            string[] show = Phone("sleep\nwake\nshow\n");
            Assert.True(App.ViewModel.IsDataLoaded);
            Assert.Contains("check_name: 请设置软件的解锁码:", show[1]);
        }
    }
}
