/// <summary>
/// 上传/下载进度条用到的状态
/// </summary>
public static class DefineFactory
{
    /// <summary>
    /// Nested in a static class, so it is named DefineFactory.IsLoad.
    /// </summary>
    public enum IsLoad
    {
        IsNone,
        IsLoading,
        IsFinish
    }
}
