// Stand-in for the Gotye SDK (namespace gotye): the types the project's Gotye files use. There is no Gotye service here:
// calls are logged and answered with status codes; the result events of the calls made (login, enter/leave room,
// start/stop talk, send, play) come back a frame later through the project's gotye.DispatchEvents.onDispatchEvents,
// as the SDK raises them. The stand-in's room has no other member: a message sent to a room is received back by the
// sender as a member would receive it. No voice is recorded or played.
using System.Collections.Generic;
using UnityEngine;

namespace gotye
{
    public enum GotyeEventCode
    {
        Login,
        Logout,
        GetProfile,
        GetUserInfo,
        ModifyUserInfo,
        GetFriendList,
        GetBlockedList,
        SearchUserList,
        AddFriend,
        AddBlocked,
        RemoveFriend,
        RemoveBlocked,
        GetRoomList,
        EnterRoom,
        LeaveRoom,
        GetUserList,
        GetHistoryMessageList,
        SearchGroup,
        CreateGroup,
        JoinGroup,
        LeaveGroup,
        DismissGroup,
        KickoutUser,
        ChangeGroupOwner,
        UserJoinGroup,
        UserLeaveGroup,
        UserDismissGroup,
        UserKickedFromGroup,
        GetGroupList,
        ModifyGroupInfo,
        GetGroupInfo,
        GetGroupUserList,
        ReceiveNotify,
        GetOfflineMessageList,
        SendMessage,
        ReceiveMessage,
        DownloadMessage,
        StartTalk,
        StopTalk,
        DownloadMedia,
        PlayStart,
        RealPlayStart,
        Playing,
        PlayStop,
        Report,
        DecodeFinished,
        SendNotify,
        Reconnecting,
        SetGroupMsgConfig,
        GetGroupMsgConfig,
        GetOfflineMessages,
        StartAPNS,
        StopAPNS,
        UpdateUnreadMessageCount,
        GetLocalRoomList,
        GetRoomDetail,
        GetRoomStatus,
        GetRoomRealtimeSupport,
        GetUnreadNotifyCount,
        GetNotifyList,
        GetLastMessage,
        GetSessionList,
        GetUnreadMessageCount,
        GetTotalUnreadMessageCount,
        GetTotalUnreadMessageCountOfTypes,
    }

    public enum GotyeStatusCode
    {
        CodeOK = 0,
        CodeWaitingCallback = 1,
        CodeNotLoginYet = 2,
    }

    public enum GotyeGroupMsgConfig
    {
        ReceiveAndNotify = 0,
        ReceiveNotNotify = 1,
        NotReceive = 2,
    }

    public enum GotyeChatTargetType
    {
        User = 0,
        Room = 1,
        Group = 2,
    }

    /// <summary>A chat target: a user (by name) or a room/group (by id).</summary>
    public class GotyeChatTarget
    {
        public GotyeChatTargetType Type;
        public long Id;
        public string Name;

        public override string ToString()
        {
            return Type + "(" + (Type == GotyeChatTargetType.User ? Name : Id.ToString()) + ")";
        }
    }

    public class GotyeUser : GotyeChatTarget
    {
        public GotyeUser(string name)
        {
            Type = GotyeChatTargetType.User;
            Name = name;
        }
    }

    public class GotyeRoom : GotyeChatTarget
    {
        public GotyeRoom(long roomId)
        {
            Type = GotyeChatTargetType.Room;
            Id = roomId;
        }
    }

    public class GotyeGroup : GotyeChatTarget
    {
        public GotyeGroup(long groupId)
        {
            Type = GotyeChatTargetType.Group;
            Id = groupId;
        }
    }

    /// <summary>A message (a recorded voice message here): who sent it, to whom.</summary>
    public class GotyeMessage
    {
        public GotyeUser Sender;
        public GotyeChatTarget Receiver;
    }

    public class GotyeNotify
    {
    }

    public class GotyeMedia
    {
    }

    internal static class GotyeLog
    {
        public static void Write(string text)
        {
            Debug.Log("[Gotye stand-in] " + text);
        }
    }

    /// <summary>The SDK's event receiver: every callback logs; a client overrides the ones it needs.</summary>
    public class GotyeDelegateImp
    {
        public virtual void onLogin(GotyeStatusCode code, GotyeUser user)
        {
            GotyeLog.Write("onLogin" + " " + code + " " + user);
        }

        public virtual void onLogout(GotyeStatusCode code)
        {
            GotyeLog.Write("onLogout" + " " + code);
        }

        public virtual void onGetProfile(GotyeStatusCode code, GotyeUser user)
        {
            GotyeLog.Write("onGetProfile" + " " + code + " " + user);
        }

        public virtual void onGetUserDetail(GotyeStatusCode code, GotyeUser user)
        {
            GotyeLog.Write("onGetUserDetail" + " " + code + " " + user);
        }

        public virtual void onModifyUserInfo(GotyeStatusCode code, GotyeUser user)
        {
            GotyeLog.Write("onModifyUserInfo" + " " + code + " " + user);
        }

        public virtual void onGetFriendList(GotyeStatusCode code, List<GotyeUser> users)
        {
            GotyeLog.Write("onGetFriendList" + " " + code + " " + users);
        }

        public virtual void onGetBlockedList(GotyeStatusCode code, List<GotyeUser> users)
        {
            GotyeLog.Write("onGetBlockedList" + " " + code + " " + users);
        }

        public virtual void onSearchUserList(GotyeStatusCode code, int pageIndex, List<GotyeUser> curPageList, List<GotyeUser> allList)
        {
            GotyeLog.Write("onSearchUserList" + " " + code + " " + pageIndex + " " + curPageList + " " + allList);
        }

        public virtual void onAddFriend(GotyeStatusCode code, GotyeUser user)
        {
            GotyeLog.Write("onAddFriend" + " " + code + " " + user);
        }

        public virtual void onAddBlocked(GotyeStatusCode code, GotyeUser user)
        {
            GotyeLog.Write("onAddBlocked" + " " + code + " " + user);
        }

        public virtual void onRemoveFriend(GotyeStatusCode code, GotyeUser user)
        {
            GotyeLog.Write("onRemoveFriend" + " " + code + " " + user);
        }

        public virtual void onRemoveBlocked(GotyeStatusCode code, GotyeUser user)
        {
            GotyeLog.Write("onRemoveBlocked" + " " + code + " " + user);
        }

        public virtual void onGetRoomList(GotyeStatusCode code, int pageIndex, List<GotyeRoom> curPageList, List<GotyeRoom> allList)
        {
            GotyeLog.Write("onGetRoomList" + " " + code + " " + pageIndex + " " + curPageList + " " + allList);
        }

        public virtual void onEnterRoom(GotyeStatusCode code, GotyeRoom room)
        {
            GotyeLog.Write("onEnterRoom" + " " + code + " " + room);
        }

        public virtual void onLeaveRoom(GotyeStatusCode code, GotyeRoom room)
        {
            GotyeLog.Write("onLeaveRoom" + " " + code + " " + room);
        }

        public virtual void onGetRoomMemberList(GotyeStatusCode code, GotyeRoom room, int pageIndex, List<GotyeUser> curPageList, List<GotyeUser> allList)
        {
            GotyeLog.Write("onGetRoomMemberList" + " " + code + " " + room + " " + pageIndex + " " + curPageList + " " + allList);
        }

        public virtual void onGetHistoryMessageList(GotyeStatusCode code, List<GotyeMessage> messages)
        {
            GotyeLog.Write("onGetHistoryMessageList" + " " + code + " " + messages);
        }

        public virtual void onGetMessageList(GotyeStatusCode code, List<GotyeMessage> messages)
        {
            GotyeLog.Write("onGetMessageList" + " " + code + " " + messages);
        }

        public virtual void onGetOfflineMessageList(GotyeStatusCode code, List<GotyeMessage> messages)
        {
            GotyeLog.Write("onGetOfflineMessageList" + " " + code + " " + messages);
        }

        public virtual void onSearchGroupList(GotyeStatusCode code, int pageIndex, List<GotyeGroup> curPageList, List<GotyeGroup> allList)
        {
            GotyeLog.Write("onSearchGroupList" + " " + code + " " + pageIndex + " " + curPageList + " " + allList);
        }

        public virtual void onCreateGroup(GotyeStatusCode code, GotyeGroup group)
        {
            GotyeLog.Write("onCreateGroup" + " " + code + " " + group);
        }

        public virtual void onJoinGroup(GotyeStatusCode code, GotyeGroup group)
        {
            GotyeLog.Write("onJoinGroup" + " " + code + " " + group);
        }

        public virtual void onLeaveGroup(GotyeStatusCode code, GotyeGroup group)
        {
            GotyeLog.Write("onLeaveGroup" + " " + code + " " + group);
        }

        public virtual void onDismissGroup(GotyeStatusCode code, GotyeGroup group)
        {
            GotyeLog.Write("onDismissGroup" + " " + code + " " + group);
        }

        public virtual void onModifyGroupInfo(GotyeStatusCode code, GotyeGroup group)
        {
            GotyeLog.Write("onModifyGroupInfo" + " " + code + " " + group);
        }

        public virtual void onGetGroupDetail(GotyeStatusCode code, GotyeGroup group)
        {
            GotyeLog.Write("onGetGroupDetail" + " " + code + " " + group);
        }

        public virtual void onKickoutGroupMember(GotyeStatusCode code, GotyeGroup group, GotyeUser user)
        {
            GotyeLog.Write("onKickoutGroupMember" + " " + code + " " + group + " " + user);
        }

        public virtual void onChangeGroupOwner(GotyeStatusCode code, GotyeGroup group, GotyeUser user)
        {
            GotyeLog.Write("onChangeGroupOwner" + " " + code + " " + group + " " + user);
        }

        public virtual void onUserJoinGroup(GotyeGroup group, GotyeUser user)
        {
            GotyeLog.Write("onUserJoinGroup" + " " + group + " " + user);
        }

        public virtual void onUserLeaveGroup(GotyeGroup group, GotyeUser user)
        {
            GotyeLog.Write("onUserLeaveGroup" + " " + group + " " + user);
        }

        public virtual void onUserDismissGroup(GotyeGroup group, GotyeUser user)
        {
            GotyeLog.Write("onUserDismissGroup" + " " + group + " " + user);
        }

        public virtual void onUserKickedFromGroup(GotyeGroup group, GotyeUser kicked, GotyeUser actor)
        {
            GotyeLog.Write("onUserKickedFromGroup" + " " + group + " " + kicked + " " + actor);
        }

        public virtual void onGetGroupList(GotyeStatusCode code, List<GotyeGroup> groups)
        {
            GotyeLog.Write("onGetGroupList" + " " + code + " " + groups);
        }

        public virtual void onGetGroupMemberList(GotyeStatusCode code, GotyeGroup group, int pageIndex, List<GotyeUser> curPageList, List<GotyeUser> allList)
        {
            GotyeLog.Write("onGetGroupMemberList" + " " + code + " " + group + " " + pageIndex + " " + curPageList + " " + allList);
        }

        public virtual void onReceiveNotify(GotyeStatusCode code, GotyeNotify notify)
        {
            GotyeLog.Write("onReceiveNotify" + " " + code + " " + notify);
        }

        public virtual void onSendNotify(GotyeStatusCode code, GotyeNotify notify)
        {
            GotyeLog.Write("onSendNotify" + " " + code + " " + notify);
        }

        public virtual void onSendMessage(GotyeStatusCode code, GotyeMessage message)
        {
            GotyeLog.Write("onSendMessage" + " " + code + " " + message);
        }

        public virtual void onDownloadMediaInMessage(GotyeStatusCode code, GotyeMessage message)
        {
            GotyeLog.Write("onDownloadMediaInMessage" + " " + code + " " + message);
        }

        public virtual void onPlayStart(GotyeStatusCode code, GotyeMessage message)
        {
            GotyeLog.Write("onPlayStart" + " " + code + " " + message);
        }

        public virtual void onReport(GotyeStatusCode code, GotyeMessage message)
        {
            GotyeLog.Write("onReport" + " " + code + " " + message);
        }

        public virtual void onDecodeMessage(GotyeStatusCode code, GotyeMessage message)
        {
            GotyeLog.Write("onDecodeMessage" + " " + code + " " + message);
        }

        public virtual void onReceiveMessage(GotyeMessage message)
        {
            GotyeLog.Write("onReceiveMessage" + " " + message);
        }

        public virtual void onStartTalk(GotyeStatusCode code, GotyeChatTarget target, bool isRealTime)
        {
            GotyeLog.Write("onStartTalk" + " " + code + " " + target + " " + isRealTime);
        }

        public virtual void onStopTalk(GotyeStatusCode code, bool canceled, GotyeMessage message)
        {
            GotyeLog.Write("onStopTalk" + " " + code + " " + canceled + " " + message);
        }

        public virtual void onDownloadMedia(GotyeStatusCode code, GotyeMedia media)
        {
            GotyeLog.Write("onDownloadMedia" + " " + code + " " + media);
        }

        public virtual void onPlayStartReal(GotyeStatusCode code, GotyeRoom room, GotyeUser user)
        {
            GotyeLog.Write("onPlayStartReal" + " " + code + " " + room + " " + user);
        }

        public virtual void onPlaying(GotyeStatusCode code, int position)
        {
            GotyeLog.Write("onPlaying" + " " + code + " " + position);
        }

        public virtual void onPlayStop()
        {
            GotyeLog.Write("onPlayStop");
        }

        public virtual void onReconnecting(GotyeStatusCode code, GotyeUser user)
        {
            GotyeLog.Write("onReconnecting" + " " + code + " " + user);
        }

        public virtual void onSetGroupMsgConfig(GotyeStatusCode code, GotyeGroup group, GotyeGroupMsgConfig config)
        {
            GotyeLog.Write("onSetGroupMsgConfig" + " " + code + " " + group + " " + config);
        }

        public virtual void onGetGroupMsgConfig(GotyeStatusCode code, GotyeGroup group, GotyeGroupMsgConfig config)
        {
            GotyeLog.Write("onGetGroupMsgConfig" + " " + code + " " + group + " " + config);
        }

        public virtual void onStartAPNS(GotyeStatusCode code)
        {
            GotyeLog.Write("onStartAPNS" + " " + code);
        }

        public virtual void onStopAPNS(GotyeStatusCode code)
        {
            GotyeLog.Write("onStopAPNS" + " " + code);
        }

        public virtual void onUpdateUnreadMessageCount(GotyeStatusCode code)
        {
            GotyeLog.Write("onUpdateUnreadMessageCount" + " " + code);
        }

        public virtual void onGetLocalRoomList(List<GotyeRoom> rooms)
        {
            GotyeLog.Write("onGetLocalRoomList" + " " + rooms);
        }

        public virtual void onGetRoomDetail(GotyeStatusCode code, GotyeRoom room)
        {
            GotyeLog.Write("onGetRoomDetail" + " " + code + " " + room);
        }

        public virtual void onGetRoomStatus(GotyeRoom room, bool inRoom)
        {
            GotyeLog.Write("onGetRoomStatus" + " " + room + " " + inRoom);
        }

        public virtual void onGetRoomRealtimeStatus(GotyeRoom room, bool support)
        {
            GotyeLog.Write("onGetRoomRealtimeStatus" + " " + room + " " + support);
        }

        public virtual void onGetUnreadNotifyCount(int count)
        {
            GotyeLog.Write("onGetUnreadNotifyCount" + " " + count);
        }

        public virtual void onGetNotifyList(List<GotyeNotify> notifies)
        {
            GotyeLog.Write("onGetNotifyList" + " " + notifies);
        }

        public virtual void onGetLastMessage(GotyeChatTarget target, GotyeMessage message)
        {
            GotyeLog.Write("onGetLastMessage" + " " + target + " " + message);
        }

        public virtual void onGetSessionList(List<GotyeChatTarget> sessions)
        {
            GotyeLog.Write("onGetSessionList" + " " + sessions);
        }

        public virtual void onGetUnreadMessageCount(GotyeChatTarget target, int count)
        {
            GotyeLog.Write("onGetUnreadMessageCount" + " " + target + " " + count);
        }

        public virtual void onGetTotalUnreadMessageCount(int count)
        {
            GotyeLog.Write("onGetTotalUnreadMessageCount" + " " + count);
        }

        public virtual void onGetTotalUnreadMessageCountOfTypes(List<GotyeChatTargetType> types, int count)
        {
            GotyeLog.Write("onGetTotalUnreadMessageCountOfTypes" + " " + types + " " + count);
        }
    }

    /// <summary>
    /// The SDK entry point: the session state (user, rooms, recording) and the result events.
    /// </summary>
    public class GotyeAPI
    {
        private static GotyeAPI _instance;
        private static System.Reflection.MethodInfo s_Dispatch;
        private static System.Type s_UserStateType;

        private GotyeUser m_User;
        private readonly List<long> m_Rooms = new List<long>();
        private GotyeChatTarget m_TalkTarget;

        public GotyeDelegateImp delegateImpl;

        public static GotyeAPI GetInstance()
        {
            if (_instance == null)
            {
                _instance = new GotyeAPI();
            }
            return _instance;
        }

        /// <summary>Logged out, no rooms (a new session, for the host between runs).</summary>
        public static void ResetState() { _instance = null; }

        /// <summary>1 online, 0 offline, -1 not logged in.</summary>
        public int IsOnLine()
        {
            return m_User == null ? -1 : 1;
        }

        public GotyeStatusCode Login(string username, string password)
        {
            GotyeLog.Write("Login " + username);
            if (string.IsNullOrEmpty(username)) return GotyeStatusCode.CodeNotLoginYet;
            m_User = new GotyeUser(username);
            Raise(GotyeEventCode.Login, GotyeStatusCode.CodeOK, m_User);
            return GotyeStatusCode.CodeWaitingCallback;
        }

        public GotyeStatusCode EnterRoom(GotyeRoom room)
        {
            GotyeLog.Write("EnterRoom " + room);
            if (m_User == null) return GotyeStatusCode.CodeNotLoginYet;
            if (!m_Rooms.Contains(room.Id)) m_Rooms.Add(room.Id);
            Raise(GotyeEventCode.EnterRoom, GotyeStatusCode.CodeOK, room);
            return GotyeStatusCode.CodeWaitingCallback;
        }

        public GotyeStatusCode LeaveRoom(GotyeRoom room)
        {
            GotyeLog.Write("LeaveRoom " + room);
            if (m_User == null) return GotyeStatusCode.CodeNotLoginYet;
            m_Rooms.Remove(room.Id);
            Raise(GotyeEventCode.LeaveRoom, GotyeStatusCode.CodeOK, room);
            return GotyeStatusCode.CodeWaitingCallback;
        }

        public GotyeStatusCode ClearCache()
        {
            GotyeLog.Write("ClearCache");
            return GotyeStatusCode.CodeOK;
        }

        public GotyeStatusCode StartTalk(GotyeChatTarget target, bool realtime, int maxDurationMs)
        {
            GotyeLog.Write("StartTalk " + target + " realtime=" + realtime + " max=" + maxDurationMs);
            if (m_User == null) return GotyeStatusCode.CodeNotLoginYet;
            if (target.Type == GotyeChatTargetType.Room && !m_Rooms.Contains(target.Id)) return GotyeStatusCode.CodeNotLoginYet;
            m_TalkTarget = target;
            Raise(GotyeEventCode.StartTalk, GotyeStatusCode.CodeOK, target, realtime);
            return GotyeStatusCode.CodeWaitingCallback;
        }

        /// <summary>Ends the recording: StopTalk event with the recorded message (not canceled).</summary>
        public GotyeStatusCode StopTalk()
        {
            GotyeLog.Write("StopTalk");
            if (m_TalkTarget == null) return GotyeStatusCode.CodeOK;
            GotyeMessage message = new GotyeMessage { Sender = m_User, Receiver = m_TalkTarget };
            m_TalkTarget = null;
            Raise(GotyeEventCode.StopTalk, GotyeStatusCode.CodeOK, false, message);
            return GotyeStatusCode.CodeWaitingCallback;
        }

        public GotyeStatusCode SendMessage(GotyeMessage message)
        {
            GotyeLog.Write("SendMessage to " + message.Receiver);
            if (m_User == null) return GotyeStatusCode.CodeNotLoginYet;
            Raise(GotyeEventCode.SendMessage, GotyeStatusCode.CodeOK, message);
            if (message.Receiver != null && message.Receiver.Type == GotyeChatTargetType.Room && m_Rooms.Contains(message.Receiver.Id))
            {
                Raise(GotyeEventCode.ReceiveMessage, GotyeStatusCode.CodeOK, message);
            }
            return GotyeStatusCode.CodeWaitingCallback;
        }

        public GotyeStatusCode PlayMessage(GotyeMessage message)
        {
            GotyeLog.Write("PlayMessage from " + message.Sender);
            // Only PlayStart is raised here. The SDK's delegate also has onPlaying with a position
            // and onPlayStop for the end of playback, but no Playing or PlayStop event follows
            // this call.
            Raise(GotyeEventCode.PlayStart, GotyeStatusCode.CodeOK, message);
            return GotyeStatusCode.CodeOK;
        }

        /// <summary>Next frame: gotye.DispatchEvents.onDispatchEvents(code, new WorkerUserState().SetArgs((int)status, args...)).</summary>
        private static void Raise(GotyeEventCode eventCode, GotyeStatusCode status, params object[] args)
        {
            object[] all = new object[args.Length + 1];
            all[0] = (int)status;
            System.Array.Copy(args, 0, all, 1, args.Length);
            HostSchedule.Schedule(0f, null, () => Dispatch(eventCode, all));
        }

        private static void Dispatch(GotyeEventCode eventCode, object[] args)
        {
            if (s_Dispatch == null)
            {
                foreach (System.Reflection.Assembly a in System.AppDomain.CurrentDomain.GetAssemblies())
                {
                    System.Type t = a.GetType("gotye.DispatchEvents");
                    if (t == null) continue;
                    s_Dispatch = t.GetMethod("onDispatchEvents");
                    s_UserStateType = a.GetType("gotye.WorkerUserState");
                    break;
                }
            }
            if (s_Dispatch == null || s_UserStateType == null)
            {
                GotyeLog.Write("event " + eventCode + ": no gotye.DispatchEvents");
                return;
            }
            object state = System.Activator.CreateInstance(s_UserStateType);
            s_UserStateType.GetMethod("SetArgs").Invoke(state, new object[] { args });
            try
            {
                s_Dispatch.Invoke(null, new object[] { eventCode, state });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
