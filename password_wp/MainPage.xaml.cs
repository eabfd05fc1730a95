/*
 * Runs the main page of a password generator that keeps a per-site list in one isolated-storage
 * file. The constructor reads that file, decodes the hashed PIN line and opens a PIN popup. The
 * first successful page GotFocus then takes the entered PIN from application state, decodes the
 * rest of the file with it, and fills in the default account fields and the site list. Site
 * entries live in url_list_back and travel as 'name&length&id&password' strings between this page
 * and the Get_View popup, with edits coming back through the "change_back" state key. Adding,
 * editing or deleting an entry, or pressing Back, calls save_ini, which re-encodes everything and
 * rewrites the file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using password_cal_mobile;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Text;

namespace password_wp
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Set when there is no file or no stored PIN, or when a reset is requested. It sends the
        /// first GotFocus to the setup pivot instead of decoding, and it is passed to the check_in
        /// popup.
        /// </summary>
        bool first_run = false;                                         //记录是否第一次运行
        /// <summary>
        /// The PIN read from state on first focus. It is the key for encoding the file body, and
        /// save_ini writes nothing while it is empty.
        /// </summary>
        String pin_get = "";                                            //存储当前输入的pin
        /// <summary>
        /// Holds the file text with its PIN line decoded after the constructor, then the decoded
        /// body after first focus, and after each write in save_ini the exact encoded text written,
        /// which lets an unchanged save be skipped.
        /// </summary>
        String read_content = "";                                       //暂时寄存从配置文件读取的字符串
        /// <summary>
        /// Default account id, lowercased. It is also filled into the popup string for entries that
        /// have no id of their own.
        /// </summary>
        String id = "";                                                 //查看id，id有个checkbox记忆功能
        /// <summary>
        /// Default password, lowercased. It is the Password input when computing any entry that has
        /// no stored password.
        /// </summary>
        String pw_ini = "";                                             //查看pw，pw有个checkbox记忆功能
        /// <summary>
        /// The master list of site entries. bindlist only shows it or a filtered subset, and
        /// save_ini writes it out.
        /// </summary>
        List<url_list_collect> url_list_back = new List<url_list_collect>();            //url_list的内容暂存
        /// <summary>
        /// The entry the popup is editing. save_c_a removes it by reference before adding the
        /// edited copy, so for a new entry (a fresh object not in the list) nothing is removed.
        /// </summary>
        url_list_collect select_item = new url_list_collect();          //记录当前pw的调用
        /// <summary>
        /// The four-field string last sent to Get_View. save_c_a compares it with what comes back
        /// to detect an unchanged edit.
        /// </summary>
        String transfer = "";                                           //传输调用
        /// <summary>
        /// Stays 0 until the first GotFocus has read the PIN and loaded the data; after that,
        /// GotFocus only checks for returned edits.
        /// </summary>
        int focus_sign = 0;//焦点改变标志位 
        // 构造函数
        public MainPage()
        {
            InitializeComponent();

            String pin = "";//临时存放pin

            //加载配置文件并继续初始化
            String path = "User_data" + "\\" + "password_set.ini";
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();//处理文件
            //第一次运行
            if (!isoStore.FileExists(path))
            {
                //页面变量
                first_run = true;
                //文件
                isoStore.CreateDirectory("User_data");
                // An empty file is created so later starts take the else branch; with no PIN line,
                // pin stays empty and first_run remains true.
                IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(path, System.IO.FileMode.Create, isoStore);
                isoStream.Close();
            }
            else
            {
                //得到真实的密码
                try
                {
                    IsolatedStorageFileStream isoStream = isoStore.OpenFile(path, System.IO.FileMode.Open, FileAccess.ReadWrite);
                    //预定义变量
                    String input = "";
                    String one_line = "";
                    //读取pin_cache信息
                    using (StreamReader sr = new StreamReader(isoStream, Encoding.UTF8))
                    {
                        // The whole text is kept so the decoded PIN line can be put back into it
                        // below; GotFocus later strips that line from read_content by pattern.
                        read_content = sr.ReadToEnd();//读取所有内容到缓存
                        if (read_content != null && read_content != "")//如果读取不为空
                        {
                            try
                            {
                                // Rewinds so the text can be scanned line by line for the PIN line
                                // after ReadToEnd has reached the end.
                                sr.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                                do
                                {
                                    one_line = sr.ReadLine().ToLower();
                                    // The PIN line is encoded on its own with the one-character
                                    // key "8", so each line can be tried separately before any PIN
                                    // is known.
                                    input = read_secret(one_line, "8");
                                    if (input.Contains("pin_cache="))
                                    {
                                        // Takes the text after '=' with dashes removed, which is
                                        // the lowercase MD5 hex of the PIN written by save_ini,
                                        // and passes it to check_in below.
                                        pin = input.Trim().Split('=')[1].Replace("-", "");
                                        // Putting the decoded line back lets the pattern
                                        // pin_cache=...\r\n in GotFocus match it and remove it.
                                        read_content = read_content.Replace(one_line, input);
                                        break;
                                    }
                                } while (input != null && pin == "");
                            }
                            catch (System.InvalidCastException real_excep)
                            {
                                MessageBox.Show("无法识别缓存文件！\n" + real_excep.ToString());
                            }
                            sr.Close();
                        }
                    }
                    //得到真实的密码结束
                }
                catch (System.InvalidCastException real_excep)
                {
                    MessageBox.Show("无法读取缓存文件！\n" + real_excep.ToString());
                }
            }
            
            // A file that exists but holds no PIN line is treated as a first run too.
            if (pin.Trim() == "")
            {
                first_run = true;
            }

            //悬浮真正重点开始
            PopupCotainer con = new PopupCotainer(this, "check");
            // The popup is shown here, but the PIN it collects is read later, in
            // PhoneApplicationPage_GotFocus, from application state.
            con.Show(new check_in(first_run, pin));
            //悬浮真正重点结束

            //初始化pw_length_list
            string[] pl_source = new string[] { "8", "6", "16", "6位纯数字", "自定义" };
            // The order matters: length_item maps indices 0 to 4 to these same positions, with
            // index 3 turned into "6s".
            pw_length_list.ItemsSource = pl_source;
            
        }
        //点击生成，运行密码计算
        private void pw_cal_button_Click(object sender, RoutedEventArgs e)
        {
            // Computes a password from the current form values and shows it uppercased.
            // password_DAT returns several variants joined by '&', and each preset picks one: 16
            // takes part 0, 8 part 1, the digit-only option part 2, and 6 part 3.
            Password_cal_Im im = new Password_cal();//调用Password_cal
            // The picker index becomes a length name, and a custom entry comes back as its own
            // number, so a custom value of 6, 8 or 16 goes down the preset branch.
            string pw_length = length_item(pw_length_list.SelectedIndex.ToString());//得到长度名

            //选择预设和生成密码开始
            if (pw_length == "6" || pw_length == "8" || pw_length == "16" || pw_length == "6位纯数字" || pw_length == "6s")//电脑端独有的两个预定义，计算密码
            {
                    //生成密码
                    im.Id = id_gui.Text.Trim().ToLower();
                    im.Name = tg_gui.Text.Trim().ToLower();
                    im.Password = pw_gui.Password.Trim().ToLower();//填入文件：之后加进去
                    switch (pw_length)
                    {
                        case "6":
                            password_show.Text = im.password_DAT().Trim().Split('&')[3].ToUpper();
                            break;
                        case "8":
                            password_show.Text = im.password_DAT().Trim().Split('&')[1].ToUpper();
                            break;
                        case "16":
                            password_show.Text = im.password_DAT().Trim().Split('&')[0].ToUpper();
                            break;
                        case "6位纯数字":
                            password_show.Text = im.password_DAT().Trim().Split('&')[2].ToUpper();
                            break;
                        case "6s":
                            password_show.Text = im.password_DAT().Trim().Split('&')[2].ToUpper();
                            break;
                    }
            }
            else//计算自定义长度密码
            {
                // Custom lengths start from "5", and a value that parses as a positive Int16
                // replaces it. Example: "12" parses to 12 > 0, so Custom becomes "12"; a failed
                // parse leaves value at "5".
                String value = "5";//最终送去计算的密码长度，即使遇到缺陷也设有备份
                try
                {
                    if (Convert.ToInt16(pw_length) > 0)
                    {
                        value = pw_length;
                    }
                }
                catch
                {
                    pw_length = "5";//最终送去计算的密码长度，即使遇到缺陷也设有备份
                }

                //生成密码
                im.Id = id_gui.Text.Trim().ToLower();
                im.Name = tg_gui.Text.Trim().ToLower();
                im.Password = pw_gui.Password.Trim().ToLower();//填入文件：之后加进去
                im.Custom = value;
                // With Custom set, the whole password_DAT result is used rather than one '&' part.
                password_show.Text = im.password_DAT().Trim().ToUpper();
            }
            //选择预设和生成密码结束
        }
        //悬浮窗的焦点函数：打开悬浮窗口应该用GotFocus的bug？
        private void PhoneApplicationPage_GotFocus(object sender, RoutedEventArgs e)
        {
            // The first focus after the PIN popup reads that popup's result from state; later
            // focus events only look for an edited entry.
            if (focus_sign == 0)//第一次焦点：用来输入检测密码和设置
            {
                //提取State中的值并存储开始
                object get_input;
                PhoneApplicationService.Current.State.TryGetValue("pin_get", out get_input);
                //提取State中的值并存储结束
                object pin_get_input;
                PhoneApplicationService.Current.State.TryGetValue("pin_get_old", out pin_get_input);
                //接收pin值并赋给全局变量开始
                string reset_sign;
                if (get_input != null)
                {
                    // The state value has the form "pin&flag". An empty PIN returns without
                    // setting focus_sign, so the next focus tries again.
                    pin_get = Convert.ToString(get_input).Split('&')[0].Trim().ToLower();
                    if (pin_get == "")
                    {
                        return;
                    }
                    reset_sign = Convert.ToString(get_input).Split('&')[1].Trim().ToLower();
                    // A flag of "1" drops the loaded text and treats the run as a first one, so
                    // old data is not decoded and the setup pivot opens.
                    if (reset_sign == "1")
                    {
                        read_content = "";
                        first_run = true;
                    }
                }
                //接收pin值并赋给全局变量结束
                String pin_get_old = "";
                //接收旧pin值用于转换文件开始
                if (pin_get_input != null && pin_get_input.ToString() != "")
                {
                    // Only used to decode the file once after a PIN change; the next save_ini
                    // re-encodes the body with pin_get.
                    pin_get_old = Convert.ToString(pin_get_input);
                }
                //接收旧pin值用于转换文件结束
                //文件处理开始
                if (first_run)//为第一次设置
                {
                    // On a first run the settings pivot (index 2) is shown and nothing is decoded.
                    pivot_main.SelectedIndex = 2;
                }
                else
                {
                    //加载缓存并覆盖全局变量开始
                    if (pin_get_old != "")
                    {
                        // The PIN line is removed first because save_ini encodes the body as one
                        // string starting at position 0, so decoding must start at the body's
                        // first character for key positions to line up. While pin_get_old is set,
                        // the body is still encoded with the old PIN.
                        read_content = read_secret(Regex.Replace(read_content, @"pin_cache\=[\S]+\r\n", ""), pin_get_old);//更换pin且未更改配置时候，用旧pin解密
                    }
                    else
                    {
                        read_content = read_secret(Regex.Replace(read_content, @"pin_cache\=[\S]+\r\n", ""), pin_get);//不更换用新的pin解密
                    }
                    // Lines are split by turning each \r\n into '·', which the text inputs strip
                    // out, so it cannot appear inside values.
                    string[] cnt = Regex.Replace(read_content, @"\r\n", "·").Split('·');
                    //记录默认账号密码
                    foreach (string item in cnt)
                    {
                        if (item.Contains("user_id="))
                        {
                            // Splitting with a limit of 2 keeps any further '=' inside the value.
                            id = item.Trim().ToLower().Split(new char[] { '=' }, 2)[1];
                            id_gui.Text = id;
                        }
                        else if (item.Contains("user_password="))
                        {
                            pw_ini = item.Trim().ToLower().Split(new char[] { '=' }, 2)[1];
                            pw_gui.Password = pw_ini;
                        }
                        else if (item.Contains("url="))
                        {
                            String url_name_userid_length_password = item.Trim().ToLower().Split(new char[] { '=' }, 2)[1];
                            // The fields follow save_ini's order, name&length&id&password; a url
                            // line with fewer than four parts throws IndexOutOfRangeException
                            // here.
                            string[] real_data = url_name_userid_length_password.Split('&');
                            //构造url_list_collect
                            url_list_collect url_each = new url_list_collect();
                            url_each.url_name = real_data[0];
                            url_each.length = real_data[1];
                            url_each.url_id_user = real_data[2];
                            url_each.url_pw_user = real_data[3];
                            url_list_back.Add(url_each);
                            
                        }

                    }
                    // The save checkbox shows whether any default account was stored.
                    if (id == "" && pw_ini == "")
                    {
                        save_default.IsChecked = false;
                    }
                    else
                    {
                        save_default.IsChecked = true;
                    }

                    // With no default account the settings pivot (2) opens; with an account but no
                    // sites, pivot 1 opens; otherwise the pivot is left unchanged.
                    if (id == "" && pw_ini == "")
                    {
                        pivot_main.SelectedIndex = 2;
                    }
                    else if(url_list_back.Count == 0)
                    {
                        pivot_main.SelectedIndex = 1;
                    }
                    bindlist(url_list_back);
                    //加载缓存并覆盖全局变量结束
                }//文件处理结束
                focus_sign = 1;
            }
            else
            {
                //接受修改值并赋值开始
                object change_get_input;
                // A non-empty change_back holds an entry string to apply.
                PhoneApplicationService.Current.State.TryGetValue("change_back", out change_get_input);
                //接收修改值并赋值结束
                //保存修改值？改变界面开始
                if (change_get_input != null && change_get_input.ToString() != "")
                {
                    // Passes the transfer string and select_item that were set when the popup was
                    // opened.
                    save_c_a(this.transfer, select_item);//将修改值保存并更新
                }
                //保存修改值？改变界面结束
            }
        }
        //搜索框焦点进入函数
        private void url_search_GotFocus(object sender, RoutedEventArgs e)
        {
            url_search.Text = "";//调用搜索的时候清零
        }
        //搜索框焦点离开函数
        private void url_search_LostFocus(object sender, RoutedEventArgs e)
        {
            //如果没有东西，提示向导
            if (url_search.Text.Trim() == "")
            {
                url_search.Text = "搜索";
            }
        }
        //返回键函数
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Back updates the tile and saves; the event is not cancelled, so navigation
            // continues.
            fresh();//更新磁贴
            save_ini();//保存配置
        }
        //这个是全局使用的清空堆栈函数，对android到达2个程序引用造成的不能清除而设置的。
        public void exit()
        {
            // Removes every back-stack entry before calling GoBack.
            while (NavigationService.BackStack.Any())
            {
                NavigationService.RemoveBackEntry();
            }
            NavigationService.GoBack();
        }
        //保存配置
        public void save_ini()
        {
            // Nothing is written until a PIN has been entered, because the body is encoded with
            // it.
            if(pin_get == "")
            {
                return;
            }
            string input = "";//用于输出的字符变量，要先转换格式再写入
            String pin_save = "";//待输出的cache
            String default_name_pass = "";//待输出的defalut name password
            
            //md5转码需要的直接输入及输出字符变量
            byte[] result;//md5的输出
            byte[] inputBytes;//md5的输入

            //检测各个需要保存的值并处理：pin
            inputBytes = Encoding.UTF8.GetBytes(pin_get.Trim().ToLower());
            // Only the MD5 hash of the trimmed, lowercased PIN is stored, as lowercase hex without
            // dashes. Its line is encoded with the fixed key "8" so the constructor can read it
            // before any PIN is known.
            result = MD5Core.GetHash(inputBytes);
            pin_save = secret("pin_cache=" + BitConverter.ToString(result).Replace("-", "").Trim().ToLower(), "8") + "\r\n";
            //检测pin值结束
            //检测是否设置默认账密，如果设置则记录进ini
            if (save_default.IsChecked == true)
            {
                // When unchecked, the keys are still written with empty values, so a later load
                // finds id and password empty.
                default_name_pass = "user_id=" + id.Trim().ToLower() + "\r\nuser_password=" + pw_ini.Trim().ToLower();
            }
            else
            {
                default_name_pass = "user_id=" + "\r\nuser_password=";
            }
            //检测是否设置有密码not null
            foreach (url_list_collect url_each in url_list_back)
            {
                // Each entry becomes a url= line in the field order GotFocus parses; values cannot
                // hold '&' because the inputs strip it.
                String url_name_userid_length_password = url_each.url_name + "&" + url_each.length + "&" + url_each.url_id_user + "&" + url_each.url_pw_user;
                default_name_pass = default_name_pass + "\r\nurl=" + url_name_userid_length_password.Trim().ToLower();
            }
            //检测是否设置有密码not null结束
            //检测各个需要保存的值并处理结束，并附带加密处理
            input = pin_save + secret(default_name_pass, pin_get);

            //判断文件夹是否存在，不存在则创建
            using IsolatedStorageFile isoStro = IsolatedStorageFile.GetUserStoreForApplication();
            if (!isoStro.DirectoryExists("User_data"))
            {
                isoStro.CreateDirectory("User_data");
            }

            //写入文件开始
            string path = "User_data" + "\\" + "password_set.ini";
            if (!isoStro.FileExists(path))
            {
                first_run = true;
                using (StreamWriter outputFile = new StreamWriter(new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write, isoStro)))
                {
                    outputFile.Write(input);
                    outputFile.Close();
                }
            }
            else
            {
                try
                {
                    // read_content equals input only after a previous write of the same text, so
                    // an identical save is skipped.
                    if (input == read_content)
                    {
                        return;
                    }
                    // FileMode.Create truncates the existing file, so no old bytes remain past the
                    // new end.
                    IsolatedStorageFileStream fileStream = isoStro.OpenFile(path, FileMode.Create, FileAccess.Write);
                    using (StreamWriter outputFile = new StreamWriter(fileStream))
                    {
                        outputFile.Write(input);
                        outputFile.Close();
                        // Kept equal to the written text so the comparison above can skip an
                        // identical save.
                        read_content = input;
                    }
                }
                catch (System.InvalidCastException real_excep)
                {
                    MessageBox.Show("无法保存文件！\n" + real_excep.ToString());
                }
            }
        }
        private void url_add_Click(object sender, RoutedEventArgs e)
        {
            // Adds the site name typed in tg_gui with the chosen length and an empty id and
            // password, so the entry later uses the default account and a computed password.
            string tg_name_add = tg_gui.Text.Trim().ToLower();
            string pl_name_add = length_item(pw_length_list.SelectedIndex.ToString()).ToLower();
            string userid_name_add = "";
            string userpw_name_add = "";
            if (tg_name_add != "" && tg_name_add != null)
            {
                foreach (url_list_collect url_check in url_list_back)
                {
                    // Duplicates are matched on the trimmed, lowercased name, and a duplicate
                    // returns without any message.
                    if (url_check.url_name.Trim().ToLower().Equals(tg_name_add))
                    {
                        return;//如果名字相似不运行添加
                    }
                }
                //如果不相似才会运行添加语句开始
                url_list_collect url_collect = new url_list_collect();
                url_collect.url_name = tg_name_add;
                url_collect.length = pl_name_add;
                url_collect.url_id_user = userid_name_add;
                url_collect.url_pw_user = userpw_name_add;
                url_list_back.Add(url_collect);
                //应用默认账户密码开始
                id = id_gui.Text.Trim().ToLower();
                //应用默认账户密码结束
                //绑定listbox开始
                bindlist(url_list_back);
                //绑定listbox结束
                //更换pivot值
                pivot_main.SelectedIndex = 0;
                //清空内容
                tg_gui.Text = "";
                // Resets the picker to index 0 ("8") and hides the custom length box.
                pl_change();
                //保存ini文件开始
                save_ini();
                //保存ini文件结束
            //如果不相似才会运行添加语句结束
            }
        }
        //listbox以下开始
        //添加网站链接
        private void url_creat_Click(object sender, RoutedEventArgs e)
        {
            // Opens Get_View for a new entry with an empty name, length and password and the
            // default id. select_item becomes a fresh object, so save_c_a removes nothing and only
            // adds.
            PopupCotainer con = new PopupCotainer(this, "no_check");//调用不带有OK的悬浮窗口
            transfer = "&"+"&"+id+"&";
            select_item = new url_list_collect();
            // The extra "&sf" field is appended when opening for a new entry here and when
            // save_c_a reopens the popup after a rejected duplicate.
            con.Show(new Get_View(transfer+"&sf"));
        }
        //绑定网站列表
        private void bindlist(List<url_list_collect> bl)
        {
            //得到列表开始
            ObservableCollection<url_list_collect> url_list_bind = new ObservableCollection<url_list_collect>();
            // Copies the list into an ObservableCollection and binds a sorted query; the order
            // comes from Chinese_firstchar.GetCharSpellCode on each name.
            foreach (url_list_collect url_each in bl)
            {
                url_list_bind.Add(url_each);
            }
            //得到列表结束
            //最终绑定开始
            url_list.ItemsSource = from t in url_list_bind//创建匿名类型进行列表排序：t名称可自定义
                                   orderby Chinese_firstchar.GetCharSpellCode(t.url_name)//对所有t进行url_name提取并使用 判定阿拉伯数字的类方法进行转换
                                   select t;//按照orderby判定的值排序
            //最终绑定结束
        }
        //搜索结构的计算
        private void url_search_TextChanged(object sender, TextChangedEventArgs e)
        {
            //处理搜索内容，判断是否为搜索提示输入（上一个功能关闭）
            if (url_search.Text == "搜索")
            {
                // The placeholder text set on focus loss must not be searched.
                return;
            }
            String url_name_key = url_search.Text.Trim().ToLower();
            if (url_name_key == "")//无搜索内容，回归最初的循环
            {
                bindlist(url_list_back);
                return;
            }
            //如果url_name字符串包含搜索字符列队（用户输入的搜索内容循环），将其输出并绑定开始
            List<url_list_collect> search_url = new List<url_list_collect>();
            //用首字母法寻找的变量定义开始
            List<url_list_collect> search_url_start = new List<url_list_collect>();
            //用首字母法寻找的变量定义结束
            if (url_list_back.Count != 0)
            {
                foreach (url_list_collect url_one in url_list_back)
                {
                    // A plain substring match on the lowercased name.
                    if (url_one.url_name.Contains(url_name_key))
                    {
                        search_url.Add(url_one);
                    }
                    //如果连续赋值首字母计算开始
                    String name_change = "";//用来输出首字母
                    foreach (char i in url_one.url_name)//循环名称的每个字 pc版不确定
                    {
                        // Builds a string of GetCharSpellCode results for each character of the
                        // name and, below, of the key. The entry also matches when the key's
                        // string is contained in the name's string.
                        name_change += Chinese_firstchar.GetCharSpellCode(i.ToString());
                    }
                    String key_change = "";//用来输出首字母搜索
                    foreach (char i in url_name_key)//循环名称的每个字
                    {
                        key_change += Chinese_firstchar.GetCharSpellCode(i.ToString());
                    }
                    if(name_change.Contains(key_change))//检测连续的首字母搜索是否一致
                    {
                        search_url_start.Add(url_one);
                    }
                    //如果连续赋值首字母计算结束（如果网站搜索值的完整首字母在网站名字库的首字母存在则判定为正确值）
                }
                // Substring matches take priority, and spell-code matches, possibly an empty list,
                // are shown only when there are none. With an empty master list nothing is
                // rebound.
                if (search_url.Count != 0)
                {
                    bindlist(search_url);
                }
                else
                {
                    bindlist(search_url_start);
                }
                
            }
            //如果url_name字符串包含搜索字符列队（用户输入的搜索内容循环），将其输出并绑定结束
        }
        //url_list hubtile调用
        private void hubTile_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Opens Get_View for the tapped entry with its fields filled in, computing the
            // password when none is stored.
            HubTile ht = sender as HubTile;
            if (ht == null)
            {
                return;//调试所用
            }
            //计算里面的值开始
            foreach (url_list_collect url_tar in url_list_back)
            {
                // The last entry whose name equals the tile title is used; with no match,
                // select_item keeps its previous value.
                if (url_tar.url_name == ht.Title)
                {
                    select_item = url_tar;//记录被点击的list
                }
            }
            
            // transfer is built as name&length&id&password, the same four fields save_c_a expects
            // back.
            transfer = select_item.url_name + "&";
            //判断长度是否设置
            string model = "8";
            // An entry with no length keeps an empty length field, but if its password must be
            // computed, the default model "8" is used.
            if (select_item.length == "" || select_item.length == null)
            {
                transfer += "&";//手动输入的密码没有长度，修改时仍为手动输入
            }
            else
            {
                model = select_item.length;
                transfer += model + "&";
            }
            //检测是否设置默认id开始
            if (select_item.url_id_user == "" || select_item.url_id_user == null)
            {
                transfer += id + "&";
            }
            else
            {
                transfer += select_item.url_id_user + "&";
            }
            //检测是否设置默认id开始结束
            //检测密码开始
            if (select_item.url_pw_user == "" || select_item.url_pw_user == null)
            {
                //计算密码开始
                string cal_pin = "";
                Password_cal_Im im = new Password_cal();
                
                // Uses the same part selection as pw_cal_button_Click, but with the default id and
                // password and the entry's name.
                if (model.Trim() == "6" || model.Trim() == "8" || model.Trim() == "16" || model.Trim() == "6位纯数字" || model.Trim() == "6s")//因为使用全局变量,内部要传字符串进行处理
                {
                    
                    im.Id = id.Trim().ToLower();
                    im.Name = select_item.url_name.Trim().ToLower();
                    im.Password = pw_ini.Trim().ToLower();//填入文件：之后加进去
                    switch (model.Trim())
                    {
                        case "6":
                            cal_pin = im.password_DAT().Trim().Split('&')[3].ToUpper();
                            break;
                        case "8":
                            cal_pin = im.password_DAT().Trim().Split('&')[1].ToUpper();
                            break;
                        case "16":
                            cal_pin = im.password_DAT().Trim().Split('&')[0].ToUpper();
                            break;
                        case "6位纯数字":
                            cal_pin = im.password_DAT().Trim().Split('&')[2].ToUpper();
                            break;
                        case "6s":
                            cal_pin = im.password_DAT().Trim().Split('&')[2].ToUpper();
                            break;
                    }
                }
                else
                {
                    // Stored lengths that are not presets go through the same positive-Int16 check
                    // and fall back to "5".
                    String value = "5";//最终送去计算的密码长度，即使遇到缺陷也设有备份
                    try
                    {
                        if (Convert.ToInt16(model.Trim()) > 0)
                        {
                            value = model.Trim();
                        }
                    }
                    catch
                    {
                        value = "5";//最终送去计算的密码长度，即使遇到缺陷也设有备份
                    }

                    //生成密码
                    im.Id = id.Trim().ToLower();
                    im.Name = select_item.url_name.Trim().ToLower();
                    im.Password = pw_ini.Trim().ToLower();//填入文件：之后加进去
                    im.Custom = value;
                    cal_pin = im.password_DAT().Trim().ToUpper();
                }
                transfer += cal_pin;
                //计算密码结束
            }
            //检测密码结束
            else
            {
                // A stored password is passed on unchanged.
                transfer += select_item.url_pw_user;
            }
            PopupCotainer con = new PopupCotainer(this, "no_check");//调用不带有OK的悬浮窗口
            con.Show(new Get_View(transfer));
        }
        //在full_code函数里修改并且保存的函数
        public void save_c_a(String transfer,url_list_collect select_item)
        {
            // Applies the change_back string as name&length&id&password by replacing select_item
            // with a new entry, then rebinding and saving. "&&&" means all four fields are empty
            // and is ignored, and a string equal to transfer means nothing changed.
            object change_get_input;
            PhoneApplicationService.Current.State.TryGetValue("change_back", out change_get_input);
            //如果提取的东西不为null并且不为''开始
            if (change_get_input != null && change_get_input.ToString() != "" && change_get_input.ToString() != "&&&")
            {
                String change_get_output = Convert.ToString(change_get_input);
                if (change_get_output == transfer) return;
                url_list_collect url_update = new url_list_collect();
                foreach (url_list_collect url_check in url_list_back)//逐个核对看看有没有相同的网站
                {
                    // Another entry with the same name is refused: change_back is cleared and the
                    // popup reopens with the edited values so they can be corrected.
                    if (url_check.url_name == change_get_output.Split('&')[0].Trim().ToLower() && url_check != select_item)//名称相同且不是当前选择值
                    {
                        MessageBox.Show("已经存在此网站！", "保存不成功", MessageBoxButton.OK);
                        PhoneApplicationService.Current.State["change_back"] = "";
                        PopupCotainer con = new PopupCotainer(this, "no_check");
                        con.Show(new Get_View(change_get_output + "&sf"));//有相同的则停止对数据的加载
                        return;
                    }
                }
                if (change_get_output.Split('&')[0].Trim().ToLower() == "")//网站名称为空则不保存
                {
                    return;
                }
                //如果过了相同网站名称检查
                url_update.url_name = change_get_output.Split('&')[0].Trim().ToLower();
                url_update.length = change_get_output.Split('&')[1].Trim().ToLower();
                url_update.url_id_user = change_get_output.Split('&')[2].Trim().ToLower();
                url_update.url_pw_user = change_get_output.Split('&')[3].Trim().ToLower();
                // Clearing change_back stops the next GotFocus from applying the same edit again.
                PhoneApplicationService.Current.State["change_back"] = "";//重置变量并进行下一步
                // Removes by reference; a new entry's select_item is not in the list, so only Add
                // takes effect.
                url_list_back.Remove(select_item);
                url_list_back.Add(url_update);
                bindlist(url_list_back);
                save_ini();
            }
            //如果提取的东西不为null并且不为''结束
        }
        //删除文件
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            //得到文件开始
            url_list_collect file_del = url_list.SelectedItem as url_list_collect;//查找被点击的并获取
            
            // SelectedItem is set by TextBlock_MouseLeftButtonDown from the pressed name; a null
            // or unknown item leaves the list unchanged.
            url_list_back.Remove(file_del);//移除url_list_back列表中的元素（已删除点击的）
            //重绑定开始
            bindlist(url_list_back);
            //重绑定结束
            save_ini();
        }
        //listbox其他开始
        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
            {
                return;//调试所用
            }
            // Selects the entry whose name matches the pressed text, so MenuItem_Click deletes
            // that entry; with no match, a new empty object is selected instead.
            url_list_collect url_tar = new url_list_collect();
            foreach (url_list_collect url in url_list_back)
            {
                if (url.url_name == tb.Text)
                {
                    url_tar = url;//记录被点击的list
                }
            }

            url_list.SelectedItem = url_tar;
        }

        //listbox以上结束
        public String length_item(String index)//对长度造成的选择判定
        {
            String[] pl_item = new String[] { "8", "6", "16", "6位纯数字", "自定义" };
            // Maps the picker index, given as a string, to a length name. Index 3 becomes "6s",
            // which callers treat like the digit-only preset. Index 4 reads the custom box: "12"
            // returns "12", while "0", "-3", "abc" or "40000" (outside Int16) all return "8". Any
            // other index, such as "-1" for no selection, shows a message and returns "8".
            switch (index)
            {
                case "0":
                    return pl_item[0];
                case "1":
                    return pl_item[1];
                case "2":
                    return pl_item[2];
                case "3":
                    return "6s";
                case "4"://如果选择了元素4
                    string pw_length = "8";//判定用户输入的值
                    string pw_length_l = pw_length_custom.Text.Trim();//最终送去计算的密码长度，即使遇到缺陷也设有备份
                    try
                    {
                        if (Convert.ToInt16(pw_length_l) > 0)
                        {
                            pw_length = pw_length_l;
                        }
                        else
                        {
                            pw_length = "8";//最终送去计算的密码长度，即使遇到缺陷也设有备份
                        }
                    }
                    catch
                    {
                        pw_length = "8";//最终送去计算的密码长度，即使遇到缺陷也设有备份
                    }
                    return pw_length;
                default:
                    MessageBox.Show("无此项？listpicker");
                    return "8";
            }
        }
        //强制长度框内只可输入数字
        private void pw_length_custom_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears negative or non-numeric text, including the "输入" placeholder, while "0"
                // is kept. An empty box then switches back to the picker.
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
        //使长度hidden，手动非选择时进行调用
        public void pl_change()
        {
            // Shows the picker, hides the custom box and selects index 0, which is "8".
            pw_length_list.Visibility = System.Windows.Visibility.Visible;
            pw_length_custom.Visibility = System.Windows.Visibility.Collapsed;
            pw_length_list.SelectedIndex = 0;
        }
        //使自定义长度显示
        private void pw_length_list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 4 is the custom option: the box replaces the picker and gets the placeholder,
            // which pw_length_custom_TextChanged selects so typing replaces it.
            if (pw_length_list.SelectedIndex == 4)
            {
                pw_length_custom.Visibility = System.Windows.Visibility.Visible;
                pw_length_list.Visibility = System.Windows.Visibility.Collapsed;
                pw_length_custom.Text = "输入";
                
            }
        }
        //进行一次磁贴更新
        private void fresh()
        {
            // Updates the first active tile with a back image built by CreateBackground.
            ShellTile TileToFind = ShellTile.ActiveTiles.First();
            if (TileToFind != null)
            {
                // Create the data for the Application tile.
                StandardTileData NewTileData = new StandardTileData
                {
                    BackgroundImage = new Uri("/Background.png", UriKind.Relative),
                    Title = "芝麻开门Live",
                    BackBackgroundImage = new Uri(CreateBackground()),
                    BackTitle = "PasswordManag",
                };
                if (TileToFind != null) TileToFind.Update(NewTileData);
            }
        }
        //保存live磁贴背面图片
        public static String CreateBackground()
        {
            // 创建页面元素
            var totalSize = new Grid { Background = new ImageBrush { ImageSource = new BitmapImage(new Uri("/Images/BackBg.png", UriKind.Relative)) { CreateOptions = BitmapCreateOptions.IgnoreImageCache } }, Width = 173, Height = 173 };
            // A 173x173 grid with a background brush and one image; Arrange gives it its size
            // before WriteableBitmap renders it.
            totalSize.Children.Add(new Image { Height = 173, Width = 173, Source = new BitmapImage(new Uri("/Images/justforfun.jpg", UriKind.Relative)) { CreateOptions = BitmapCreateOptions.IgnoreImageCache } });
            totalSize.Arrange(new Rect(0, 0, 173, 173));

            // 将可视化呈现保存到新的 WriteableBitmap 中
            var backTileImage = new WriteableBitmap(totalSize, null);

            // 将 WriteableBitmap 保存到隔离存储中
            var folderName = "Shared/ShellContent/tiles";
            // Tile images read from isolated storage must be under Shared/ShellContent, which the
            // returned isostore:/ URI points to.
            var filename = folderName + "/LiveTile.jpg";

            IsolatedStorageFile isStore = IsolatedStorageFile.GetUserStoreForApplication();
            try
            {
                if (!isStore.DirectoryExists(folderName))
                    isStore.CreateDirectory(folderName);
                // Saved as a 173x173 JPEG at quality 100, reusing the same file name on every
                // call.
                using (var stream = isStore.OpenFile(filename, System.IO.FileMode.OpenOrCreate))
                    backTileImage.SaveJpeg(stream, 173, 173, 0, 100);
            }
            finally
            {
                if (isStore != null)
                    isStore.Dispose();
            }

            // 返回隔离存储图像的 URI
            return "isostore:/" + filename;

        }
        //长度焦点进入事件
        private void pw_length_custom_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Selecting the placeholder means the first typed character replaces it.
            if (pw_length_custom.Text == "输入")
            {
                pw_length_custom.Focus();
                pw_length_custom.SelectAll();
            }
        }
        //取消选择高亮
        private void grid_list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection removes the highlight and lets the same item be chosen again.
            grid_list.SelectedIndex = -1;
        }
        //保存设置默认密码
        private void save_default_Checked(object sender, RoutedEventArgs e)
        {
            // Checking is refused while both id and password are empty; otherwise both fields are
            // locked while they are kept as defaults.
            if(id_gui.Text == "" && pw_gui.Password == "")
            {
                save_default.IsChecked = false;
                return;
            }
            id_gui.IsReadOnly = true;
            pw_gui.IsEnabled = false;
        }
        //清除默认密码设置
        private void save_default_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unlocks both fields so the defaults can be edited again.
            id_gui.IsReadOnly = false;
            pw_gui.IsEnabled = true;
        }
        //防止输入和解析冲突的字母
        private void limited_TextChanged(object sender, TextChangedEventArgs e)
        {
            // '&' separates fields in entries and state strings, and '·' is used to split lines on
            // load, so both are removed from typed text. Assigning Text raises this handler again,
            // which then finds nothing to remove.
            TextBox t = sender as TextBox;
            if (t.Text.Contains("&") || t.Text.Contains("·"))
            {
                t.Text = t.Text.Replace("&", "").Replace("·", "");
            }
        }
        //防止输入和解析冲突的字母
        private void pw_gui_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Applies the same '&' and '·' removal to the password box.
            PasswordBox t = sender as PasswordBox;
            if (t.Password.Contains("&") || t.Password.Contains("·"))
            {
                t.Password = t.Password.Replace("&", "").Replace("·", "");
            }
        }
        //文件加密函数
        public string secret(string secret, string key)
        {

            // Encodes by adding to each character the key character at (i + 1) % key.Length. With
            // key "xy", positions 0, 1 and 2 use 'y', 'x' and 'y'; a one-character key such as "8"
            // shifts every character by the same amount. Convert.ToChar throws OverflowException
            // if a sum passes 65535.
            char[] secret_sub = secret.ToCharArray();//这是需要被混淆的称呼
            char[] key_sub = key.ToCharArray();//这个是使用的key
            for (int i = 0; i < secret.Length; i++)
            {
                secret_sub[i] = Convert.ToChar(secret_sub[i] + key_sub[(i + 1) % key.Length]);//用不定长的k被字符串取模对字符串的每一个字进行枚举，加上k中偏移一位的数
            }
            return new string(secret_sub);
        }
        //文件读取函数
        public string read_secret(string secret, string key)
        {

            // Reverses secret by subtracting the same key characters, so the text must start at
            // the same character it was encoded from, which is why GotFocus removes the PIN line
            // first. A difference below zero makes Convert.ToChar throw OverflowException.
            char[] secret_sub = secret.ToCharArray();//这是需要被混淆的称呼
            char[] key_sub = key.ToCharArray();//这个是使用的key
            for (int i = 0; i < secret.Length; i++)
            {
                secret_sub[i] = Convert.ToChar(secret_sub[i] - key_sub[(i + 1) % key.Length]);//用不定长的k被字符串取模对字符串的每一个字进行枚举，减去k中偏移一位的数
            }
            return new string(secret_sub);
        }
        //id textbox的离开更新避免最后一次的id被抛离（抛离：无更新但是显示修改）
        private void id_gui_LostFocus(object sender, RoutedEventArgs e)
        {
            // Stored lowercased but not trimmed; save_ini trims it when writing.
            id = id_gui.Text.ToLower();
        }
        //pw PassWordBox的离开更新避免最后一次的password被抛离（抛离：无更新但是显示修改）
        private void pw_gui_LostFocus(object sender, RoutedEventArgs e)
        {
            // Stored lowercased but not trimmed; save_ini trims it when writing.
            pw_ini = pw_gui.Password.ToLower();
        }
        //储存url全局变量的类
        public class url_list_collect
        {
            /// <summary>
            /// The field order (name, length, id, password) matches the url= line format. An empty
            /// id or password means the default id or a computed password is used when the entry is
            /// opened.
            /// </summary>
            public String url_name { get; set; }

            public String length { get; set; }

            public String url_id_user { get; set; }

            public String url_pw_user { get; set; }
        }
    }
}
