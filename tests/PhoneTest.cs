using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Xunit;

// The phone's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace password_wp.Tests
{
    // Starts the app on the stand-in phone and drives it as a user does; each test starts from an empty store.
    public abstract class PhoneTest
    {
        protected const string SetPin = "type pin_box_gui 1234\ntap check_ok\ntype pin_box_gui 1234\ntap check_ok\n";
        protected const string Unlock = "type pin_box_gui 1234\ntap check_ok\n";
        // default account, master password, then two sites from the generator: gmail (16) and 谷歌 (8)
        protected const string Data = "type id_gui myself\ntype pw_gui secret\ntap save_default\n"
            + "pick pivot_main 1\ntype tg_gui gmail\npick pw_length_list 2\ntap url_add\npick pivot_main 1\ntype tg_gui 谷歌\ntap url_add\n";
        protected const string Ini = "User_data\\password_set.ini";

        protected PhoneTest() { IsolatedStorageFile.GetUserStoreForApplication().Remove(); }

        protected static IsolatedStorageFile Store { get { return IsolatedStorageFile.GetUserStoreForApplication(); } }

        // Runs the host on the commands; returns what it printed, cut at each "show" (part 0 is before the first).
        protected static string[] Phone(string commands)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader(commands));
            int code = PhoneHost.Program.Main(new string[0]);
            Assert.True(code == 0, output.ToString());
            return output.ToString().Split("> show\n");
        }

        protected static string Read(string path)
        {
            using (var reader = new StreamReader(Store.OpenFile(path, FileMode.Open))) return reader.ReadToEnd();
        }

        protected static string Repeat(string commands, int times) { return string.Concat(Enumerable.Repeat(commands, times)); }
    }
}
