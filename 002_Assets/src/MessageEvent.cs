/*
 * Queues named messages and delivers them, one per physics step, to ICommand receivers registered
 * under each name. Message is the envelope, with a fixed name and a body and type that can be
 * changed. MessageEvent is a MonoBehaviour that keeps the first instance to wake as Instance.
 * SendMessage enqueues a message, then FixedUpdate dequeues it and HandleEvent calls Execute on
 * each receiver registered for that name. Registration, removal and the dequeue step share one
 * lock.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class Message
{
    private string m_name;  //name
    private string m_type;  //type
    private object m_body;  //body

    /// <summary>
    /// Both shorter constructors chain to the three-argument one, leaving type null and, here, body
    /// null as well.
    /// </summary>
    public Message(string name)
        : this(name, null, null)
    {
    }

    public Message(string name, object body)
        : this(name, body, null)
    {
    }

    public Message(string name, object body, string type)
    {
        m_name = name;
        m_body = body;
        m_type = type;
    }

    /// <summary>
    /// Puts name, body and type on separate lines, writing "null" for a missing body or type.
    /// </summary>
    public string ToString()
    {
        string msg = "Notification Name: " + Name;
        msg += "\nBody:" + ((Body == null) ? "null" : Body.ToString());
        msg += "\nType:" + ((Type == null) ? "null" : Type);
        return msg;
    }

    public string Name
    {
        get { return m_name; }
    }

    public object Body
    {
        get { return m_body; }
        set { this.m_body = value; }
    }

    public string Type
    {
        get { return m_type; }
        set { this.m_type = value; }
    }
}

public class MessageEvent : MonoBehaviour
{
    //当前实例
    private static MessageEvent m_Instance;

    //Lock对象 用于线程安全
    private object m_RsyncLocker = new object();

    //存储事件MAP
    private Dictionary<string, List<ICommand>> m_Receivers = new Dictionary<string, List<ICommand>>();

    //事件队列
    private static Queue m_EventQueue = new Queue();

    public static MessageEvent Instance
    {
        get
        {
            return m_Instance;
        }
    }


    void Awake()
    {
        //同步当前实例
        if (m_Instance == null)
        {
            m_Instance = this;
        }
    }

    void Start()
    {
    }


    void Update()
    {
    }

    void FixedUpdate()
    {
        //每针从事件队列中取出一个事件来处理
        lock (m_RsyncLocker)
        {
            // At most one message is handled per FixedUpdate, so a burst of five messages takes
            // five physics steps to drain.
            if (m_EventQueue.Count > 0)
            {
                HandleEvent((Message)m_EventQueue.Dequeue());
            }
        }
    }

    private void HandleEvent(Message msg)
    {
        // A message whose name has no receivers is still dequeued and then dropped.
        if (m_Receivers.ContainsKey(msg.Name) && m_Receivers[msg.Name] != null)
        {
            // 可能在执行过程中又派发新的事件 新的事件这次不执行
            List<ICommand> eventList = new List<ICommand>(m_Receivers[msg.Name].ToArray());

            foreach (ICommand receiver in eventList)
            {
                // Execute runs while the lock is held. C# locks are reentrant, so a receiver can
                // call RegCmd or RemoveCmd on the same thread without blocking.
                receiver.Execute(msg);
            }
        }
    }

    //派发事件
    public void SendMessage(string name, object body = null)
    {
        Message msg = new Message(name, body);
        m_EventQueue.Enqueue(msg);
    }

    //注册事件
    public void RegCmd(string name, ICommand receiver)
    {
        lock (m_RsyncLocker)
        {
            if (m_Receivers.ContainsKey(name))
            {
                // A receiver already registered under a name is not added again, so it runs at
                // most once per message.
                if (!m_Receivers[name].Contains(receiver))
                {
                    m_Receivers[name].Add(receiver);
                }
            }
            else
            {
                m_Receivers.Add(name, new List<ICommand>() { receiver });
            }
        }
    }

    public void RegMultiCmd(ICommand receiver, string[] names)
    {
        foreach (string name in names)
        {
            RegCmd(name, receiver);
        }
    }

    public void RegMultiCmd(string name, ICommand[] receivers)
    {
        foreach (ICommand cmd in receivers)
        {
            RegCmd(name, cmd);
        }
    }

    //销毁事件
    public void RemoveCmd(string name, ICommand receiver)
    {
        lock (m_RsyncLocker)
        {
            if (m_Receivers.ContainsKey(name) && m_Receivers[name].Contains(receiver))
            {

                m_Receivers[name].Remove(receiver);
                // Deleting an emptied entry keeps names with no receivers out of the map.
                if (m_Receivers[name].Count <= 0) { m_Receivers.Remove(name); }
            }
        }
    }

    public void RemoveMultiCmd(ICommand receiver, string[] names)
    {
        foreach (string name in names)
        {
            RemoveCmd(name, receiver);
        }
    }

    public void RemoveMultiCmd(string name, ICommand[] receivers)
    {
        foreach (ICommand cmd in receivers)
        {
            RemoveCmd(name, cmd);
        }
    }

}
