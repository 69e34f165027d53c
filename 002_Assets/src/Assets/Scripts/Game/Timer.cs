using UnityEngine;

/// <summary>
/// 座位上的倒计时（GamePlayerView 只用到它的 gameObject）
/// </summary>
public class Timer : MonoBehaviour
{
}
