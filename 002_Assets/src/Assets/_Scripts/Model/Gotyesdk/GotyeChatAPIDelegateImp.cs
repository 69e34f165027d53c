/*
 * Routes finished chat-SDK work results to callbacks. A worker packs a status code and
 * event-specific values into a WorkerUserState. onDispatchEvents reads the event code, unpacks
 * Args by position and casts each slot to the type the matching GotyeDelegateImp callback expects.
 * Args[0] is always read as the status code, so every state must carry a boxed int there, even for
 * events whose callback takes no code. A wrong count or type throws IndexOutOfRangeException or
 * InvalidCastException inside the dispatcher, and an event code with no case produces no callback.
 */
using UnityEngine;
using gotye;
using System.Collections.Generic;

namespace gotye
{
    /// <summary>
    /// Holds only the static dispatcher; instances carry no state.
    /// </summary>
    public class DispatchEvents
    {
        public DispatchEvents()
        {
        }

        /// <summary>
        /// The state's Args layout must match the event code. The casts in each case fix that
        /// layout, with Args[0] the status code and the later slots the payload.
        /// </summary>
        public static void onDispatchEvents(GotyeEventCode eventCode, WorkerUserState userState)
        {
            // Unboxes to int before converting to the enum, so Args[0] must be a boxed int; a
            // boxed long or short there throws InvalidCastException.
            GotyeStatusCode code = (GotyeStatusCode)(int)userState.Args[0];
            // Uses the delegate registered on the GotyeAPI singleton. When none is set, a fresh
            // GotyeDelegateImp handles this one dispatch and is then dropped.
            GotyeDelegateImp del = GotyeAPI.GetInstance().delegateImpl;
            if (del == null)
            {
                del = new GotyeDelegateImp();
            }

            // del is assigned in both branches above, so it is never null here and every null
            // check in the cases below passes.
            switch (eventCode)
            {
                // Login, profile and user-info events carry the status code plus one GotyeUser in
                // Args[1].
                case GotyeEventCode.Login:
                    del.onLogin(code, (GotyeUser)userState.Args[1]);
                    break;
                case GotyeEventCode.Logout:
                    del.onLogout(code);
                    break;
                case GotyeEventCode.GetProfile:
                    del.onGetProfile(code,(GotyeUser)userState.Args[1]);
                    break;
                case GotyeEventCode.GetUserInfo:
                    del.onGetUserDetail(code, (GotyeUser)userState.Args[1]);
                    break;
                case GotyeEventCode.ModifyUserInfo:
                    del.onModifyUserInfo(code, (GotyeUser)userState.Args[1]);
                    break;
                // List slots are cast directly, so the worker must supply a List<GotyeUser>
                // itself, not an array or another collection.
                case GotyeEventCode.GetFriendList:
                    del.onGetFriendList(code, (List<GotyeUser>)userState.Args[1]);
                    break;
                case GotyeEventCode.GetBlockedList:
                    del.onGetBlockedList(code, (List<GotyeUser>)userState.Args[1]);
                    break;
                // Paged searches put an int in Args[1], passed as the callback's first number, and
                // two user lists in Args[2] and Args[3].
                case GotyeEventCode.SearchUserList:
                    if (del != null)
                    {
                        del.onSearchUserList(code, (int)userState.Args[1], (List<GotyeUser>)userState.Args[2], (List<GotyeUser>)userState.Args[3]);
                    }
                    break;
                case GotyeEventCode.AddFriend:
                    if (del != null)
                    {
                        del.onAddFriend(code, (GotyeUser)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.AddBlocked:
                    if (del != null)
                    {
                        del.onAddBlocked(code, (GotyeUser)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.RemoveFriend:
                    if (del != null)
                    {
                        del.onRemoveFriend(code, (GotyeUser)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.RemoveBlocked:
                    if (del != null)
                    {
                        del.onRemoveBlocked(code, (GotyeUser)userState.Args[1]);
                    }
                    break;
                // Room lists use the same layout as the user search: an int, then two room lists.
                case GotyeEventCode.GetRoomList:
                    if (del != null)
                    {
                        del.onGetRoomList(code, (int)userState.Args[1], (List<GotyeRoom>)userState.Args[2], (List<GotyeRoom>)userState.Args[3]);
                    }
                    break;
                case GotyeEventCode.EnterRoom:
                    if (del != null)
                    {
                        del.onEnterRoom(code, (GotyeRoom)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.LeaveRoom:
                    if (del != null)
                    {
                        del.onLeaveRoom(code, (GotyeRoom)userState.Args[1]);
                    }
                    break;
                // Member lists put the room in Args[1] ahead of the int and the two lists, which
                // shifts those to Args[2] through Args[4].
                case GotyeEventCode.GetUserList:
                    if (del != null)
                    {
                        del.onGetRoomMemberList(code, (GotyeRoom)userState.Args[1], (int)userState.Args[2],
                            (List<GotyeUser>)userState.Args[3], (List<GotyeUser>)userState.Args[4]);
                    }
                    break;
                // One history result fires two callbacks in turn with the same list object:
                // onGetHistoryMessageList first, then onGetMessageList. A change the first handler
                // makes to the list is seen by the second.
                case GotyeEventCode.GetHistoryMessageList:
                    if (del != null)
                    {
                        del.onGetHistoryMessageList(code, (List<GotyeMessage>)userState.Args[1]);
                    }
                    if (del != null)
                    {
                        del.onGetMessageList(code, (List<GotyeMessage>)userState.Args[1]);
                    }
                    break;
                // Here the int comes last: the two group lists sit in Args[1] and Args[2] and the
                // int in Args[3], though the callback still takes the int before the lists.
                case GotyeEventCode.SearchGroup:
                    if (del != null)
                    {
                        del.onSearchGroupList(code, (int)userState.Args[3],
                            (List<GotyeGroup>)userState.Args[1], (List<GotyeGroup>)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.CreateGroup:
                    if (del != null)
                    {
                        del.onCreateGroup(code, (GotyeGroup)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.JoinGroup:
                    if (del != null)
                    {
                        del.onJoinGroup(code, (GotyeGroup)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.LeaveGroup:
                    if (del != null)
                    {
                        del.onLeaveGroup(code, (GotyeGroup)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.DismissGroup:
                    if (del != null)
                    {
                        del.onDismissGroup(code, (GotyeGroup)userState.Args[1]);
                    }
                    break;
                // Kick and owner-change results pass the group in Args[1] and the affected user in
                // Args[2].
                case GotyeEventCode.KickoutUser:
                    if (del != null)
                    {
                        del.onKickoutGroupMember(code, (GotyeGroup)userState.Args[1], (GotyeUser)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.ChangeGroupOwner:
                    if (del != null)
                    {
                        del.onChangeGroupOwner(code, (GotyeGroup)userState.Args[1], (GotyeUser)userState.Args[2]);
                    }
                    break;
                // Group notifications about other users pass no status code to the callback, yet
                // Args[0] is still read above, so it must be present.
                case GotyeEventCode.UserJoinGroup:
                    if (del != null)
                    {
                        del.onUserJoinGroup((GotyeGroup)userState.Args[1], (GotyeUser)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.UserLeaveGroup:
                    if (del != null)
                    {
                        del.onUserLeaveGroup((GotyeGroup)userState.Args[1], (GotyeUser)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.UserDismissGroup:
                    {
                        if (del != null)
                        {
                            del.onUserDismissGroup((GotyeGroup)userState.Args[1], (GotyeUser)userState.Args[2]);
                        }
                        break;
                    }
                // Takes three payload slots: the group and two users in Args[1] through Args[3].
                case GotyeEventCode.UserKickedFromGroup:
                    {
                        if (del != null)
                        {
                            del.onUserKickedFromGroup((GotyeGroup)userState.Args[1],
                                (GotyeUser)userState.Args[2], (GotyeUser)userState.Args[3]);
                        }
                        break;
                    }
                case GotyeEventCode.GetGroupList:
                    if (del != null)
                    {
                        del.onGetGroupList(code, (List<GotyeGroup>)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.ModifyGroupInfo:
                    if (del != null)
                    {
                        del.onModifyGroupInfo(code, (GotyeGroup)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.GetGroupInfo:
                    if (del != null)
                    {
                        del.onGetGroupDetail(code, (GotyeGroup)userState.Args[1]);
                    }
                    break;
                // Uses the same five-slot layout as room members, with the group in place of the
                // room.
                case GotyeEventCode.GetGroupUserList:
                    if (del != null)
                    {
                        del.onGetGroupMemberList(code, (GotyeGroup)userState.Args[1], (int)userState.Args[2],
                            (List<GotyeUser>)userState.Args[3], (List<GotyeUser>)userState.Args[4]);
                    }
                    break;
                case GotyeEventCode.ReceiveNotify:
                    if (del != null)
                    {
                        del.onReceiveNotify(code, (GotyeNotify)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.GetOfflineMessageList:
                    if (del != null)
                    {
                        del.onGetOfflineMessageList(code, (List<GotyeMessage>)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.SendMessage:
                    if (del != null)
                    {
                        del.onSendMessage(code, (GotyeMessage)userState.Args[1]);
                    }
                    break;
                // An incoming message reaches its callback without the status code.
                case GotyeEventCode.ReceiveMessage:
                    if (del != null)
                    {
                        del.onReceiveMessage((GotyeMessage)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.DownloadMessage:
                    if (del != null)
                    {
                        del.onDownloadMediaInMessage(code, (GotyeMessage)userState.Args[1]);
                    }
                    break;
                // Args[2] must be a boxed bool; a null there throws NullReferenceException on
                // unboxing, unlike the StopTalk case below.
                case GotyeEventCode.StartTalk:
                    if (del != null)
                    {
                        del.onStartTalk(code, (GotyeChatTarget)userState.Args[1], (bool)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.StopTalk:
                    if (del != null)
                    {

                        // Both payload slots may be null. Each is read as an object and cast only
                        // when present, so a missing message leaves msg null and a missing flag
                        // leaves canceled false.
                        object canceledObj = userState.Args[1];
                        object msgobj = userState.Args[2];

                        GotyeMessage msg = null;
                        bool canceled = false;

                        if (msgobj != null)
                        {
                            msg = (GotyeMessage)msgobj;
                        }

                        if (canceledObj != null)
                        {
                            // A flag that is present must still be a boxed bool, or the cast
                            // throws.
                            canceled = (bool)canceledObj;
                        }

                        del.onStopTalk(code, canceled, msg);

                    }
                    break;
                case GotyeEventCode.DownloadMedia:
                    if (del != null)
                    {
                        del.onDownloadMedia(code, (GotyeMedia)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.PlayStart:
                    if (del != null)
                    {
                        del.onPlayStart(code, (GotyeMessage)userState.Args[1]);
                    }
                    break;
                // Realtime playback start passes a room and a user instead of a message.
                case GotyeEventCode.RealPlayStart:
                    if (del != null)
                    {
                        del.onPlayStartReal(code, (GotyeRoom)userState.Args[1], (GotyeUser)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.Playing:
                    if (del != null)
                    {
                        del.onPlaying(code, (int)userState.Args[1]);
                    }
                    break;
                // Stop passes nothing to its callback, not even the status code, though Args[0] is
                // still required above.
                case GotyeEventCode.PlayStop:
                    if (del != null)
                    {
                        del.onPlayStop();
                    }
                    break;
                case GotyeEventCode.Report:
                    if (del != null)
                    {
                        del.onReport(code, (GotyeMessage)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.DecodeFinished:
                    if (del != null)
                    {
                        del.onDecodeMessage(code, (GotyeMessage)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.SendNotify:
                    if (del != null)
                    {
                        del.onSendNotify(code, (GotyeNotify)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.Reconnecting:
                    if (del != null)
                    {
                        del.onReconnecting(code, (GotyeUser)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.SetGroupMsgConfig:
                    if (del != null)
                    {
                        // The config arrives as a boxed int and is converted to
                        // GotyeGroupMsgConfig without a range check, so an int with no named
                        // member passes through.
                        del.onSetGroupMsgConfig(code, (GotyeGroup)userState.Args[1], (GotyeGroupMsgConfig)(int)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.GetGroupMsgConfig:
                    if (del != null)
                    {
                        del.onGetGroupMsgConfig(code, (GotyeGroup)userState.Args[1], (GotyeGroupMsgConfig)(int)userState.Args[2]);
                    }
                    break;
                // Routes to the same onGetOfflineMessageList callback as GetOfflineMessageList
                // with the same list layout, so the handler cannot tell which code produced the
                // call.
                case GotyeEventCode.GetOfflineMessages:
                    if (del != null)
                    {
                        del.onGetOfflineMessageList(code, (List<GotyeMessage>)userState.Args[1]);
                    }
                    break;
                // APNS start and stop and unread-count updates carry only the status code, so Args
                // may hold Args[0] alone.
                case GotyeEventCode.StartAPNS:
                    if (del != null)
                    {
                        del.onStartAPNS(code);
                    }
                    break;
                case GotyeEventCode.StopAPNS:
                    if (del != null)
                    {
                        del.onStopAPNS(code);
                    }
                    break;
                case GotyeEventCode.UpdateUnreadMessageCount:
                    if (del != null)
                    {
                        del.onUpdateUnreadMessageCount(code);
                    }
                    break;
                // The local room list, notify list and session list pass only the list in Args[1],
                // without the code.
                case GotyeEventCode.GetLocalRoomList:
                    if (del != null)
                    {
                        del.onGetLocalRoomList((List<GotyeRoom>)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.GetRoomDetail:
                    if (del != null)
                    {
                        del.onGetRoomDetail(code, (GotyeRoom)userState.Args[1]);
                    }
                    break;
                // Room status and realtime support need a boxed bool in Args[2]; a null there
                // throws on unboxing.
                case GotyeEventCode.GetRoomStatus:
                    if (del != null)
                    {
                        del.onGetRoomStatus((GotyeRoom)userState.Args[1], (bool)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.GetRoomRealtimeSupport:
                    if (del != null)
                    {
                        del.onGetRoomRealtimeStatus((GotyeRoom)userState.Args[1], (bool)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.GetUnreadNotifyCount:
                    if (del != null)
                    {
                        del.onGetUnreadNotifyCount((int)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.GetNotifyList:
                    if (del != null)
                    {
                        del.onGetNotifyList((List<GotyeNotify>)userState.Args[1]);
                    }
                    break;
                // Last message and unread count are keyed by the chat target in Args[1], with the
                // message or the int count in Args[2].
                case GotyeEventCode.GetLastMessage:
                    if (del != null)
                    {
                        del.onGetLastMessage((GotyeChatTarget)userState.Args[1], (GotyeMessage)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.GetSessionList:
                    if (del != null)
                    {
                        del.onGetSessionList((List<GotyeChatTarget>)userState.Args[1]);
                    }
                    break;
                case GotyeEventCode.GetUnreadMessageCount:
                    if (del != null)
                    {
                        del.onGetUnreadMessageCount((GotyeChatTarget)userState.Args[1], (int)userState.Args[2]);
                    }
                    break;
                case GotyeEventCode.GetTotalUnreadMessageCount:
                    {
                        if (del != null)
                        {
                            del.onGetTotalUnreadMessageCount((int)userState.Args[1]);
                        }
                    }
                    break;
                // Args[1] must be a List<GotyeChatTargetType>, and Args[2] is the int total passed
                // after it.
                case GotyeEventCode.GetTotalUnreadMessageCountOfTypes:
                    {
                        if (del != null)
                        {
                            del.onGetTotalUnreadMessageCountOfTypes((List<GotyeChatTargetType>)userState.Args[1], (int)userState.Args[2]);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Carries the positional payload from the worker to onDispatchEvents. A new instance has Args
    /// null until SetArgs runs, and dispatching it in that state throws on the Args[0] read.
    /// </summary>
    public class WorkerUserState
    {
        public WorkerUserState()
        {
        }

        /// <summary>
        /// Stores the params array and returns this, so a state can be built in one expression, for
        /// example new WorkerUserState().SetArgs(code, user). Passing an existing object[] stores
        /// that same array, so later writes to it show through to the dispatcher.
        /// </summary>
        public WorkerUserState SetArgs(params object[] args)
        {
            this.Args = args;
            return this;
        }

        public object[] Args;
    }
}
