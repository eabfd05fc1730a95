/*
 * Shows one stored entry, passed in as an ampersand-joined string (name, length code, account,
 * password, optional flag). It opens read-only, and CancelButton_Click turns it into an editable
 * form. In edit mode the password is either produced from a length chosen in the list picker or
 * the custom box, or typed by hand when pl_sign is checked, and the two modes swap which panels
 * are visible. chang_OKButton_Click rebuilds the same ampersand format into application state
 * under "change_back" and closes the popup, while OKButton_Click closes without writing anything.
 * The TextChanged filters strip the separator characters as the user types, so saved fields cannot
 * split in the wrong place.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;


namespace password_wp
{
    public partial class Get_View : UserControl
    {
        /// <summary>
        /// Raw entry string as received; the shown code splits it only once, in the constructor.
        /// </summary>
        String read_All = "";
        /// <summary>
        /// Length in display form: "8", "6", "16", the digits-only label, or any other text for a
        /// custom length. Which of these it holds decides whether the picker or the custom box is
        /// shown.
        /// </summary>
        String p_l_in = "";


        /// <summary>
        /// Order matters: length_item maps picker indices 0 to 4 onto these positions, and
        /// pw_length_list_SelectionChanged treats index 4 as the custom entry.
        /// </summary>
        string[] length_list = { "8", "6", "16", "6位纯数字", "自定义" };

        public Get_View(string read)
        {
            InitializeComponent();

            read_All = read;

            pw_length_list.ItemsSource = length_list;

            // At least four fields are required, since a shorter string makes the indexing below
            // throw IndexOutOfRangeException. Example: "mail&6s&me&abc" gives name "mail", length
            // code "6s", account "me" and password "abc".
            string[] arr_all = read_All.Split('&');
            url_name.Text = arr_all[0];
            p_l_in = arr_all[1];
            // An empty length code with no password (a new entry) means the default of 8, and "6s"
            // is the stored code for the digits-only label, so both cases end up matching an entry
            // of length_list. With a password, the empty code marks one typed by hand and stays.
            if (p_l_in == "" && arr_all[3] == "")
            {
                p_l_in = "8";
            }
            else if (p_l_in == "6s")
            {
                p_l_in = "6位纯数字";
            }
            url_id.Text = arr_all[2];
            // Shown in upper case; pw_limit_TextChanged also upper-cases when it strips a
            // separator.
            password.Text = arr_all[3].ToUpper();

            // Starts in the read-only view with the length controls hidden.
            this.url_name.IsReadOnly = true;
            this.url_id.IsReadOnly = true;
            this.password.IsReadOnly = true;
            this.pw_lenth_gui.Visibility = System.Windows.Visibility.Collapsed;

            //return from cacle "sf"=look
            if (arr_all.Length == 5 && arr_all[4]=="sf")
            {
                // A fifth field equal to "sf" opens the entry straight in edit mode by running the
                // handler that switches to the change panel. Null sender and args are passed
                // because that handler never reads them.
                CancelButton_Click(null, null);
                // A listed length leaves manual password entry off and returns early.
                if (length_list.Contains(p_l_in))
                {
                    this.pl_sign.IsChecked = false;
                    return;
                }
                else if (p_l_in == "")
                {
                    this.pl_sign.IsChecked = true;
                }
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            //新加popup取消命令
            this.CloseMeAsPopup();
        }
        /// <summary>
        /// Switches from the look panel to the change panel, unlocks name and account, and shows
        /// the length controls in place of the password box. A listed length is selected in the
        /// picker; anything else, such as "12", is put in the custom box instead. A password typed
        /// by hand (empty length code) checks pl_sign, so it is edited by hand again.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            look.Visibility = Visibility.Collapsed;
            change.Visibility = Visibility.Visible;

            this.url_name.IsReadOnly = false;
            this.url_id.IsReadOnly = false;

            this.pass_word_gui.Visibility = Visibility.Collapsed;
            this.pw_lenth_sign_gui.Visibility = Visibility.Visible;
            this.pw_lenth_gui.Visibility = System.Windows.Visibility.Visible;

            if (length_list.Contains(p_l_in))
            {
                this.pw_length_list.Visibility = Visibility.Visible;
                this.pw_length_custom.Visibility = Visibility.Collapsed;
                this.pw_length_list.SelectedItem = p_l_in;
            }
            else
            {
                // Index 4 is the custom entry, so chang_OKButton_Click reads the custom box.
                this.pw_length_list.SelectedIndex = 4;
                this.pw_length_list.Visibility = Visibility.Collapsed;
                this.pw_length_custom.Visibility = Visibility.Visible;
                this.pw_length_custom.Text = p_l_in;
            }
            if (p_l_in == "")
            {
                this.pl_sign.IsChecked = true;
            }

            url_name.Focus();
        }

        private void url_id_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            url_id.SelectAll();
        }

        private void url_name_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            url_name.SelectAll();
        }

        /// <summary>
        /// When read-only, focusing selects the whole password. While editing, the account row is
        /// hidden until password_LostFocus shows it again.
        /// </summary>
        private void password_GotFocus(object sender, RoutedEventArgs e)
        {
            if (password.IsReadOnly)
            {
                password.SelectAll();
            }
            else
            {
                url_id_gui.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Manual password mode hides the length controls, unlocks the password box and focuses it,
        /// which runs the editable branch of password_GotFocus.
        /// </summary>
        private void pl_sign_Checked(object sender, RoutedEventArgs e)
        {
            this.pw_lenth_gui.Visibility = System.Windows.Visibility.Collapsed;

            this.pass_word_gui.Visibility = System.Windows.Visibility.Visible;
            this.password.IsReadOnly = false;

            password.Focus();
        }

        /// <summary>
        /// Returns to generated mode. Typed text stays in the box, but chang_OKButton_Click ignores
        /// it while pl_sign is unchecked.
        /// </summary>
        private void pl_sign_Unchecked(object sender, RoutedEventArgs e)
        {
            this.pw_lenth_gui.Visibility = System.Windows.Visibility.Visible;

            this.pass_word_gui.Visibility = System.Windows.Visibility.Collapsed;
            this.password.IsReadOnly = true;
        }

        private void password_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!password.IsReadOnly)
            {
                url_id_gui.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Only index 4, the custom entry, reacts. It swaps the picker for the custom box and fills
        /// it with placeholder text, which pw_length_custom_TextChanged then focuses and selects so
        /// that typing replaces it.
        /// </summary>
        private void pw_length_list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pw_length_list.SelectedIndex == 4)
            {
                pw_length_custom.Visibility = Visibility.Visible;
                pw_length_list.Visibility = Visibility.Collapsed;
                pw_length_custom.Text = "输入";

            }

        }

        /// <summary>
        /// Text that Convert.ToInt16 cannot parse (including the placeholder and values over 32767)
        /// is cleared, as is a negative number. An empty box then falls back through pl_change to
        /// picker index 0. Example: "abc" becomes "" and the picker shows "8"; "0" is kept here,
        /// but length_item later turns it into "8".
        /// </summary>
        private void pw_length_custom_LostFocus(object sender, RoutedEventArgs e)
        {
            url_id_gui.Visibility = Visibility.Visible; //when custom length, no use!
            try
            {
                if (Convert.ToInt16(pw_length_custom.Text) < 0)
                {
                    pw_length_custom.Text = "";
                }

            }
            catch
            {
                pw_length_custom.Text = "";
            }
            if (pw_length_custom.Text == "")
            {
                pl_change();
            }
        }

        /// <summary>
        /// Resets to the first list entry. If the index changes, SelectionChanged fires, and that
        /// handler ignores index 0.
        /// </summary>
        public void pl_change()
        {
            pw_length_list.Visibility = Visibility.Visible;
            pw_length_custom.Visibility = Visibility.Collapsed;
            pw_length_list.SelectedIndex = 0;
        }

        private void pw_length_custom_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (pw_length_custom.Text == "输入")
            {
                pw_length_custom.Focus();
                pw_length_custom.SelectAll();
            }
        }

        private void pw_length_custom_GotFocus(object sender, RoutedEventArgs e)
        {
            url_id_gui.Visibility = Visibility.Collapsed; //when custom length, no use!
        }

        /// <summary>
        /// While the name is empty, nothing is saved and the popup stays open. Exactly one of
        /// length and password is filled: a typed password leaves length empty, and a generated one
        /// leaves password empty. Example: name "mail", account "me" and the digits-only entry give
        /// "mail&amp;6s&amp;me&amp;".
        /// </summary>
        private void chang_OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (url_name.Text == "")
            {
                return;
            }
            String length = "";
            String password_str = "";
            if (pl_sign.IsChecked == true)
            {
                password_str = password.Text;
            }
            else
            {
                length = length_item(pw_length_list.SelectedIndex.ToString()).ToLower();
            }

            // Field order matches what the constructor splits.
            string total_write = url_name.Text + "&" + length + "&" + url_id.Text + "&" + password_str;
            PhoneApplicationService.Current.State["change_back"] = total_write;

            change.Visibility = Visibility.Collapsed;
            look.Visibility = Visibility.Visible;
            this.CloseMeAsPopup();
        }
        /// <summary>
        /// Turns a picker index, passed as a string, into the stored length code. Indices 0 to 2
        /// return the listed numbers and 3 returns "6s". Index 4 returns the trimmed custom text
        /// when it parses to a positive Int16, otherwise "8". Any other index shows a message and
        /// also returns "8", so the result is never empty.
        /// </summary>
        public String length_item(string index)
        {
            switch (index)
            {
                case "0":
                    return length_list[0];
                case "1":
                    return length_list[1];
                case "2":
                    return length_list[2];
                case "3":
                    return "6s";
                case "4":
                    String pw_length = pw_length_custom.Text.Trim();
                    try
                    {
                        if (Convert.ToInt16(pw_length) > 0)
                        {
                            return pw_length;
                        }
                        else
                        {
                            return "8";
                        }
                    }
                    catch
                    {
                        return "8";
                    }
                default:
                    MessageBox.Show("无此项？listpicker");
                    return "8";
            }
        }
        /// <summary>
        /// Requests focus for this control whenever text input reaches the entry.
        /// </summary>
        private void entry_TextInput(object sender, TextCompositionEventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// Removes "&amp;", which would split the field when saved, and "·". The assignment raises
        /// TextChanged again, which finds no separators and stops. Lower-casing happens only on the
        /// pass that strips a character.
        /// </summary>
        private void limited_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox t = sender as TextBox;

            if (t.Text.Contains("&") || t.Text.Contains("·"))
            {
                t.Text = t.Text.Replace("&", "").ToLower();
                t.Text = t.Text.Replace("·", "").ToLower();
            }
        }
        /// <summary>
        /// Same filter for the password box, upper-casing instead to match the upper-case display.
        /// </summary>
        private void pw_limit_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox t = sender as TextBox;

            if (t.Text.Contains("&") || t.Text.Contains("·"))
            {
                t.Text = t.Text.Replace("&", "").ToUpper();
                t.Text = t.Text.Replace("·", "").ToUpper();
            }
        }
    }
}
