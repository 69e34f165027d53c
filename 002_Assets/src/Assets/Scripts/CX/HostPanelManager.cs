/// <summary>
/// 房主查询方式
/// </summary>
public enum SearchHostEnum
{
    allHost = 0,    //全部房主：群主名下的全部成员
}

/// <summary>
/// 群主面板的房主管理页：群主名下的成员列表，分页与成员页相同（HostUserManager）
/// </summary>
public class HostPanelManager : HostUserManager
{
    public void StartSearch(int searchType)
    {
        SearchUser(1);
    }
}
