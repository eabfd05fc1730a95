/*
 * A PIN popup either checks the unlock code against a stored hash or, in setup mode, has the user
 * enter a new code twice. Once the code is checked or set, it writes "code&flag" into
 * PhoneApplicationService state under "pin_get" and closes itself through PopupManager. The Cancel
 * button checks the current code, saves it under "pin_get_old" and switches to setup mode. Too
 * many wrong entries, or the reset button, call reset(), which deletes the saved data and sets the
 * flag to "1". The set_pin field is a wrong-entry counter in check mode and a step counter in
 * setup mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.Text;
using Microsoft.Phone.Shell;

namespace password_wp
{
    public partial class check_in : UserControl
    {
        /// <summary>
        /// True means setup mode, where a new code is entered twice rather than checked against
        /// pin_read.
        /// </summary>
        private bool f_r = false;
        //判断是否重复设置
        private int set_pin = 0;
        //加载解锁码
        private string pin_read = "";
        //获得解锁码
        private string pin_get = "";
        //是否重置数据
        private string reset_sign = "0";
        /// <summary>
        /// An empty pin_cache forces setup mode even when first_run is false. Setup mode disables
        /// Cancel and reset, since there is no code yet to check.
        /// </summary>
        public check_in(bool first_run, string pin_cache)
        {
            
            InitializeComponent();
            //获得存储的解锁码
            pin_read = pin_cache;
            f_r = first_run;
            //软件首次运行
            if (pin_read == "")
            {
                f_r = true;
            }
            //软件首次运行
            if (f_r == true)
            {
                check_name.Text = "请设置软件的解锁码:";
                check_cancel.IsEnabled = false;
                check_reset.IsEnabled = false;
            }
        }

        /// <summary>
        /// The typed code is trimmed, lowercased, UTF-8 encoded and MD5 hashed, then turned into
        /// lowercase hex without dashes. For example, hash bytes AB 01 give "AB-01", then "ab01".
        /// pin_read must be stored in that same form to match.
        /// </summary>
        private void check_ok_Click(object sender, RoutedEventArgs e)
        {
            //解锁码为空
            if (pin_box_gui.Text.Trim() == "")
            {
                pin_box_gui.Focus();
                return;
            }
            //非首次运行
            if (f_r == false)
            {
                //输入的解锁与软件存储的是否相同
                byte[] byte_pin = Encoding.UTF8.GetBytes(pin_box_gui.Text.Trim().ToLower());
                byte[] hash = MD5Core.GetHash(byte_pin);
                string pin_hash = BitConverter.ToString(hash).Replace("-", "").Trim().ToLower();
                if (pin_read == pin_hash)
                {
                     //将输入的解锁码和重置状态传到主窗口
                     pin_get = pin_box_gui.Text.Trim().ToLower();
                     // The value is "code&flag", e.g. "1234&0". The flag is "1" only after reset()
                     // has run in this popup.
                     PhoneApplicationService.Current.State["pin_get"] = pin_get + "&" + reset_sign;
                     PopupManager.CloseMeAsPopup(this);
                }
                else
                {
                    //验证不成功
                    if (set_pin < 9)
                    {
                        // set_pin counts wrong entries from 0 up to 9, so nine retries are
                        // allowed. The tenth wrong entry runs reset().
                        check_name.Text = "解锁码错误，请重新输入：";
                        pin_box_gui.Text = "";
                        set_pin = set_pin + 1;
                        pin_box_gui.Focus();
                    }
                    //验证失败10次，让数据失效
                    else
                    {
                        //重置数据
                        reset();
                        MessageBox.Show("数据已重置，请按返回键退出程序！", "提示", MessageBoxButton.OK);
                    }
                }
            }
            //软件首次运行
            else
            {
                //输入解锁
                if (set_pin == 0)
                {
                    // At step 0 the first entry is kept as plain text in pin_get, and the popup
                    // moves to step 1 to ask for confirmation.
                    pin_get = pin_box_gui.Text.Trim().ToLower();
                    check_name.Text = "请再次输入解锁码：";
                    pin_box_gui.Text = "";
                    set_pin = 1;
                    pin_box_gui.Focus();
                }
                else
                {
                    check_name.Text = "请输入软件的解锁码：";
                    //验证两次解锁是否相同
                    if (pin_get == pin_box_gui.Text.Trim().ToLower())
                    {
                        MessageBox.Show("设置成功，请牢记本软件的解锁码！", "提示", MessageBoxButton.OK);
                        //退出窗口,并将解锁码传到主窗口
                        PhoneApplicationService.Current.State["pin_get"] = pin_get + "&" + reset_sign;
                        PopupManager.CloseMeAsPopup(this);
                    }
                    else
                    {
                        // On a mismatch, both pin_get and the step are cleared, so the user must
                        // enter the code twice again.
                        MessageBox.Show("设置失败，两次输入不同，重新输入!", "提示", MessageBoxButton.OK);
                        pin_box_gui.Text = "";
                        pin_get = "";
                        pin_box_gui.Focus();
                        set_pin = 0;
                    }//end if提示
                }//end if 验证解锁码 
            }//end if 是否是首次运行
        }


        /// <summary>
        /// Uses the same hashing as check_ok_Click. set_pin is shared with it, so wrong OK entries
        /// also count here. For example, after three wrong OK entries, two wrong Cancel entries
        /// trigger reset().
        /// </summary>
        private void check_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (pin_box_gui.Text.Trim() == "")
            {
                pin_box_gui.Focus();
                return;
            }
            byte[] byte_pin = Encoding.UTF8.GetBytes(pin_box_gui.Text.Trim().ToLower());
            byte[] hash = MD5Core.GetHash(byte_pin);
            string pin_hash = BitConverter.ToString(hash).Replace("-", "").Trim().ToLower();
            if (pin_read == pin_hash)
            {
                //保存旧解锁码，并进入设置新解锁码的状态
                PhoneApplicationService.Current.State["pin_get_old"] = pin_box_gui.Text.Trim().ToLower();
                
                check_name.Text = "请设置软件的解锁码:";
                pin_box_gui.Text = "";
                check_cancel.IsEnabled = false;
                // The counter returns to 0 so that the setup flow in check_ok_Click starts at its
                // first-entry step.
                set_pin = 0;
                f_r = true;
                pin_box_gui.Focus();
            }
            else
            {
                //验证不成功
                if (set_pin < 4)
                {
                    check_name.Text = "解锁码错误，请重新输入：";
                    pin_box_gui.Text = "";
                    set_pin = set_pin + 1;
                    pin_box_gui.Focus();
                }
                //验证失败5次，让数据失效
                else
                {
                    //重置数据
                    reset();
                    MessageBox.Show("数据已重置，请按返回键退出程序！", "提示", MessageBoxButton.OK);
                }
            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            pin_box_gui.Focus();
        }

        private void pin_box_gui_KeyDown(object sender, KeyEventArgs e)
        {
            // A key other than Backspace is swallowed once the box already holds 8 or more
            // characters, so typing stops at 8.
            if(pin_box_gui.Text.Length>7 && e.Key != Key.Back)
                e.Handled = true;
        }

        private void check_reset_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dr = MessageBox.Show("将删除所有保存的信息，是否继续？", "警告", MessageBoxButton.OKCancel);
            if (dr == MessageBoxResult.OK)
            {
                //重置数据
                reset();
            }
        }
        /// <summary>
        /// The flag is set before the storage work, so it stays "1" even if deletion fails.
        /// </summary>
        public void reset()
        {
            reset_sign = "1";
            pin_box_gui.Text = "";
            set_pin = 0;
            //重置所有数据
            try
            {
                using IsolatedStorageFile pfs = IsolatedStorageFile.GetUserStoreForApplication();
                if (pfs.DirectoryExists("User_data"))
                {
                    // The settings file is deleted before its folder, because
                    // IsolatedStorageFile.DeleteDirectory removes only empty directories.
                    if (pfs.FileExists("User_data\\password_set.ini"))
                    {
                        pfs.DeleteFile("User_data\\password_set.ini");
                    }
                    pfs.DeleteDirectory("User_data");
                }
                // The switch to setup mode happens only when deletion succeeds. If an exception is
                // thrown, the message box shows it and the popup stays in its current mode.
                f_r = true;
                check_name.Text = "请设置软件的解锁码:";
                check_cancel.IsEnabled = false;
                check_reset.IsEnabled = false;
            }
            //文件操作被打断
            catch (Exception ex_set)
            {
                MessageBox.Show(ex_set.ToString(), "提示", MessageBoxButton.OK);
            }
        }

    }
}
