using System.ComponentModel;

namespace password_wp
{
    public class ItemViewModel : INotifyPropertyChanged
    {
       
        private string _lineOne;
        /// <summary>
        /// 示例 ViewModel 属性；这在 Windows Phone 上为绑定到某个 UI 元素 
        /// 的字符串。
        /// </summary>
        public string LineOne
        {
            get
            {
                return _lineOne;
            }
            set
            {
                if (value != _lineOne)
                {
                    _lineOne = value;
                    NotifyPropertyChanged("LineOne");
                }
            }
        }

        private string _lineTwo;
        /// <summary>
        /// Sample ViewModel property; this is a string in this sample that is shown in the main page
        /// and in the second page.
        /// </summary>
        public string LineTwo
        {
            get
            {
                return _lineTwo;
            }
            set
            {
                if (value != _lineTwo)
                {
                    _lineTwo = value;
                    NotifyPropertyChanged("LineTwo");
                }
            }
        }

        private string _lineThree;
        /// <summary>
        /// Sample ViewModel property; this is a string in this sample that is shown in the main page
        /// and in the second page.
        /// </summary>
        public string LineThree
        {
            get
            {
                return _lineThree;
            }
            set
            {
                if (value != _lineThree)
                {
                    _lineThree = value;
                    NotifyPropertyChanged("LineThree");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        // 此模型上发生了属性更改。
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
