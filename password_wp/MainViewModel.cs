/*
 * LoadData only sets IsDataLoaded to true, and the class holds no other data.
 */
namespace password_wp
{
    //App.ViewModel：激活时如果没有加载就调用LoadData
    public class MainViewModel
    {
        public bool IsDataLoaded { get; private set; }

        //加载数据，并标记为已加载
        public void LoadData()
        {
            IsDataLoaded = true;
        }
    }
}
