/// <summary>
/// 消息接收者接口，MessageEvent 派发消息时调用
/// </summary>
public interface ICommand
{
    void Execute(Message message);
}
