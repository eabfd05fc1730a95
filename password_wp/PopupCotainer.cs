/*
 * Shows an element in a Popup above a phone page. Show adds the element to content_grid and opens
 * the popup, while Close hides the popup, detaches the Back handler and focuses the page.
 * BackKeyPress is hooked only in "no_check" mode, and its handler cancels the key and then closes
 * the popup.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;

namespace password_wp
{
    //悬浮窗口：内容放在三层Grid的最里层（PopupManager.CloseMeAsPopup按此查找），用Popup显示在页面之上
    //"check"：解锁窗口，返回键不关闭它（返回键退出程序）；"no_check"：返回键关闭窗口并取消退出
    public class PopupCotainer : UserControl
    {
        private PhoneApplicationPage page;
        private string mode;
        private Popup popup = new Popup();
        private Grid content_grid = new Grid();

        public PopupCotainer(PhoneApplicationPage page, string mode)
        {
            this.page = page;
            this.mode = mode;
            Grid outer = new Grid();
            Grid middle = new Grid();
            outer.Children.Add(middle);
            middle.Children.Add(content_grid);
            Content = outer;
            popup.Child = this;
        }

        //显示悬浮窗口
        public void Show(FrameworkElement content)
        {
            content_grid.Children.Add(content);
            if (mode == "no_check")
            {
                page.BackKeyPress += page_BackKeyPress;
            }
            popup.IsOpen = true;
        }

        //关闭悬浮窗口，焦点回到页面（页面的GotFocus读取State中的值）
        public void Close()
        {
            popup.IsOpen = false;
            // Removing a handler that was never added, as in "check" mode, does nothing, so Close
            // works the same way in both modes.
            page.BackKeyPress -= page_BackKeyPress;
            page.Focus();
        }

        private void page_BackKeyPress(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Close();
        }
    }
}
