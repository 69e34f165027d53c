/*
 * Sets up log4net with a file appender that writes "date message" lines to game.log under
 * Application.persistentDataPath, and exposes the first awakened component through GetLogger.
 * WriteLog logs at Info level; GetLogger returns null until some instance's Awake has run, so
 * nothing can be logged through it before then.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using UnityEngine;

/// <summary>
/// 游戏日志：写入persistentDataPath下的game.log
/// </summary>
public class Log4netHelper : MonoBehaviour
{
    private static Log4netHelper _instance;

    private ILog m_Log;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        FileAppender appender = new FileAppender();
        appender.File = Application.persistentDataPath + "/game.log";
        appender.Layout = new PatternLayout("%date %message%newline");
        appender.ActivateOptions();
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log4netHelper).Assembly), appender);
        m_Log = LogManager.GetLogger(typeof(Log4netHelper));
    }

    public static Log4netHelper GetLogger()
    {
        return _instance;
    }

    public void WriteLog(string msg)
    {
        m_Log.Info(msg);
    }
}
