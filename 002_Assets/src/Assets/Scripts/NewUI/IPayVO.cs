/// <summary>
/// 支付数据的标记接口
/// </summary>
public interface IPayVO
{
}
