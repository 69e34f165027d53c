/*
 * Static event hub for a card game table. Each event has a delegate type, a public static
 * multicast field holding its subscribers, and a raise, add and remove trio of static methods.
 * Game and UI objects subscribe with the add methods and unsubscribe with the remove methods.
 * Other code raises an event through its Event... method, which runs every subscriber
 * synchronously on the caller's thread, in the order they were added. Input-driven events carry
 * ints or GameObjects, and the rest forward a raw byte[] payload without looking at it. Because
 * the fields are static, a subscription lasts for the whole run until it is removed.
 */
using UnityEngine;

//游戏事件派发器
class EventGameDispatcher
{
    //取消胡牌
    public delegate void GameCancelHuEventHandler();
    /// <summary>
    /// The field is public, so code can also write gameCancelHuEventHandler = x, which drops every
    /// earlier subscriber, or set it to null. The add and remove methods below only use += and -=,
    /// so they never clear other subscribers.
    /// </summary>
    public static GameCancelHuEventHandler gameCancelHuEventHandler;

    //用户右键操作出牌
    public delegate void GameUserRightClickOutCardEventHandler(int value);
    /// <summary>
    /// The int is handed to subscribers as is; nothing in this class checks its range or meaning.
    /// </summary>
    public static GameUserRightClickOutCardEventHandler gameUserRightClickOutCardEventHandler;

    //选中牌
    public delegate void GameSelectCardEventHandler(GameObject card);
    /// <summary>
    /// The card GameObject reaches subscribers unchanged and may be null or already destroyed; any
    /// such check is left to the subscribers.
    /// </summary>
    public static GameSelectCardEventHandler gameSelectCardEventHandler;

    //进入游戏桌
    public delegate void GameEnterGameEventHandler();
    public static GameEnterGameEventHandler gameEnterGameEventHandler;

    //换桌
    public delegate void GameChangeTableEventHandler();
    public static GameChangeTableEventHandler gameChangeTableEventHandler;

    //返回大厅
    public delegate void GameReturnEventHandler();
    /// <summary>
    /// Events with no arguments, like this one, only signal that something happened, so subscribers
    /// must read any details they need from elsewhere.
    /// </summary>
    public static GameReturnEventHandler gameReturnEventHandler;

    //退出游戏
    public delegate void GameExitEventHandler();
    public static GameExitEventHandler gameExitEventHandler;

    //游戏准备
    public delegate void GameReadyEventHandler();
    public static GameReadyEventHandler gameReadyEventHandler;

    //拖动牌到指定位置
    public delegate void DragDropCardEndEventHandler(GameObject src, GameObject dst);
    /// <summary>
    /// Order matters: handlers receive the dragged object first and the drop target second, exactly
    /// as they were passed to DragDropCardEndEvent.
    /// </summary>
    public static DragDropCardEndEventHandler dragDropCardEndEventHandler;

    //藏结束
    public delegate void GameCangOverEvnetHandler(int opCode, int opCard);
    /// <summary>
    /// This has the same (opCode, opCard) shape as GameOperateOverEventHandler below, but the two
    /// delegate types are distinct. A method group fits both, while a delegate variable stored as
    /// one type cannot be added to the other.
    /// </summary>
    public static GameCangOverEvnetHandler gameCangOverEvnetHandler;

    //操作结束
    public delegate void GameOperateOverEventHandler(int opCode, int opCard);
    public static GameOperateOverEventHandler gameOperateOverEventHandler;

    //托管
    public delegate void GameTuoGuanEventHandler(byte[] data);
    /// <summary>
    /// From here on, each event carries a byte[] that this class never reads, copies or checks for
    /// null. Its layout is whatever the raiser and the subscribers agree on.
    /// </summary>
    public static GameTuoGuanEventHandler gameTuoGuanEventHandler;

    //玩家得分
    public delegate void GameEndScoreEventHandler(byte[] data);
    public static GameEndScoreEventHandler gameEndScoreEventHandler;

    //摆牌结果
    public delegate void GameTableCardEventHandler(byte[] data);
    public static GameTableCardEventHandler gameTableCardEventHandler;

    //结束
    public delegate void GameEndEventHandler(byte[] data);
    public static GameEndEventHandler gameEndEventHandler;

    //操作结果
    public delegate void GameOperateResultEventHandler(byte[] data);
    public static GameOperateResultEventHandler gameOperateResultEventHandler;

    //操作提示
    public delegate void GameOperateNotifyEventHandler(byte[] data);
    /// <summary>
    /// Notify and result are separate events with separate subscriber lists; raising one never
    /// reaches the handlers of the other.
    /// </summary>
    public static GameOperateNotifyEventHandler gameOperateNotifyEventHandler;

    //出牌
    public delegate void GameOutCardEventHandler(byte[] data);
    public static GameOutCardEventHandler gameOutCardEventHandler;

    //牌局开始发牌
    public delegate void GameSendCardEventHandler(byte[] data);
    public static GameSendCardEventHandler gameSendCardEventHandler;

    //藏牌信息
    public delegate void GameCangInfoEventHandler(byte[] data);
    public static GameCangInfoEventHandler gameCangInfoEventHandler;

    //发藏牌
    public delegate void GameSendCangCardEventHandler(byte[] data);
    public static GameSendCangCardEventHandler gameSendCangCardEventHandler;

    //藏结果
    public delegate void GameCangResultEventHandler(byte[] data);
    public static GameCangResultEventHandler gameCangResultEventHandler;

    //牌局开始 - 普通
    public delegate void GameStartPlayEventHandler(byte[] data);
    /// <summary>
    /// This field is named ...Callback rather than ...Handler, unlike the add and remove methods
    /// that target it, so direct access must use this field name.
    /// </summary>
    public static GameStartPlayEventHandler gameStartPlayEventCallback;

    //牌局开始 - 藏
    public delegate void GameStartCangEventHandler(byte[] data);
    public static GameStartCangEventHandler gameStartCangEventCallback;

    //取消胡牌 - EventGameCancelHu
    public static void EventGameCancelHu()
    {
        // A multicast delegate field is null when nobody is subscribed, so raising with no
        // listeners does nothing instead of throwing NullReferenceException.
        if (gameCancelHuEventHandler != null)
        {
            // Subscribers run synchronously in the order they were added. If one throws, the
            // exception goes back to the raiser and the remaining subscribers are skipped.
            gameCancelHuEventHandler();
        }
    }

    //取消胡牌 - addGameCancelHuEventHandler
    public static void addGameCancelHuEventHandler(GameCancelHuEventHandler func)
    {
        // += does not check for duplicates: adding the same method twice makes it run twice on
        // every raise.
        gameCancelHuEventHandler += func;
    }

    //取消胡牌 - removeGameCancelHuEventHandler
    public static void removeGameCancelHuEventHandler(GameCancelHuEventHandler func)
    {
        // -= removes only the last matching entry, so one remove undoes one add. Removing a method
        // that was never added changes nothing, and removing the final subscriber sets the field
        // back to null.
        gameCancelHuEventHandler -= func;
    }

    //用户右键操作出牌 - EventGameUserRightClickOutCard
    public static void EventGameUserRightClickOutCard(int value)
    {
        if (gameUserRightClickOutCardEventHandler != null)
        {
            // For example, EventGameUserRightClickOutCard(5) calls each subscriber with value 5,
            // one after another, before it returns.
            gameUserRightClickOutCardEventHandler(value);
        }
    }

    //用户右键操作出牌 - addGameUserRightClickOutCardEventHandler
    public static void addGameUserRightClickOutCardEventHandler(GameUserRightClickOutCardEventHandler func)
    {
        // The static field keeps the subscriber's target object referenced beyond the life of any
        // scene. A subscriber being destroyed has to call the matching remove method, or it will
        // still be invoked.
        gameUserRightClickOutCardEventHandler += func;
    }

    //用户右键操作出牌 - removeGameUserRightClickOutCardEventHandler
    public static void removeGameUserRightClickOutCardEventHandler(GameUserRightClickOutCardEventHandler func)
    {
        gameUserRightClickOutCardEventHandler -= func;
    }

    //牌选中 - EventGameSelectCard
    public static void EventGameSelectCard(GameObject card)
    {
        if (gameSelectCardEventHandler != null)
        {
            // The card is passed by reference, so every subscriber sees the same GameObject and
            // any change one makes to it is visible to the next.
            gameSelectCardEventHandler(card);
        }
    }

    //牌选中 - addGameSelectCardEventHandler
    public static void addGameSelectCardEventHandler(GameSelectCardEventHandler func)
    {
        gameSelectCardEventHandler += func;
    }

    //牌选中 - removeGameSelectCardEventHandler
    public static void removeGameSelectCardEventHandler(GameSelectCardEventHandler func)
    {
        gameSelectCardEventHandler -= func;
    }

    //进入游戏桌 - EventGameEnter
    public static void EventGameEnter()
    {
        if (gameEnterGameEventHandler != null)
        {
            // Raises are neither queued nor deferred, so a subscriber added after this call never
            // sees an earlier raise.
            gameEnterGameEventHandler();
        }
    }

    //进入游戏桌 - addGameEnterGameEventHandler
    public static void addGameEnterGameEventHandler(GameEnterGameEventHandler func)
    {
        gameEnterGameEventHandler += func;
    }

    //进入游戏桌 - removeGameEnterGameEventHandler
    public static void removeGameEnterGameEventHandler(GameEnterGameEventHandler func)
    {
        gameEnterGameEventHandler -= func;
    }

    //换桌 - EventGameChangeTable
    public static void EventGameChangeTable()
    {
        if (gameChangeTableEventHandler != null)
        {
            gameChangeTableEventHandler();
        }
    }

    //换桌 - addGameChangeTableEventHandler
    public static void addGameChangeTableEventHandler(GameChangeTableEventHandler func)
    {
        gameChangeTableEventHandler += func;
    }

    //换桌 - removeGameChangeTableEventHandler
    public static void removeGameChangeTableEventHandler(GameChangeTableEventHandler func)
    {
        gameChangeTableEventHandler -= func;
    }

    //返回大厅 - EventGameReturn
    public static void EventGameReturn()
    {
        if (gameReturnEventHandler != null)
        {
            gameReturnEventHandler();
        }
    }

    //返回大厅 - addGameReturnEventHandler
    public static void addGameReturnEventHandler(GameReturnEventHandler func)
    {
        gameReturnEventHandler += func;
    }

    //返回大厅 - removeGameReturnEventHandler
    public static void removeGameReturnEventHandler(GameReturnEventHandler func)
    {
        gameReturnEventHandler -= func;
    }

    //退出游戏 - EventGameExit
    public static void EventGameExit()
    {
        if (gameExitEventHandler != null)
        {
            // A subscriber that removes itself during this raise still lets the raise finish over
            // the full list. Delegates are immutable, and the list being invoked was read before
            // the call began.
            gameExitEventHandler();
        }
    }

    //退出游戏 - addGameExitEventHandler
    public static void addGameExitEventHandler(GameExitEventHandler func)
    {
        gameExitEventHandler += func;
    }

    //退出游戏 - removeGameExitEventHandler
    public static void removeGameExitEventHandler(GameExitEventHandler func)
    {
        gameExitEventHandler -= func;
    }

    //游戏准备 - EventGameReady
    public static void EventGameReady()
    {
        if (gameReadyEventHandler != null)
        {
            // For the same reason, a subscriber added while this raise is running is first called
            // on the next raise.
            gameReadyEventHandler();
        }
    }

    //游戏准备 - addGameReadyEventHandler
    public static void addGameReadyEventHandler(GameReadyEventHandler func)
    {
        gameReadyEventHandler += func;
    }

    //游戏准备 - removeGameReadyEventHandler
    public static void removeGameReadyEventHandler(GameReadyEventHandler func)
    {
        gameReadyEventHandler -= func;
    }

    //拖动牌到指定位置  - DragDropCardEndEvent
    public static void DragDropCardEndEvent(GameObject src, GameObject dst)
    {
        if(dragDropCardEndEventHandler != null)
        {
            // src and dst are forwarded in that order, and either may be null.
            dragDropCardEndEventHandler(src, dst);
        }
    }

    //拖动牌到指定位置 - addDragDropCardEndEventHandler
    public static void addDragDropCardEndEventHandler(DragDropCardEndEventHandler func)
    {
        dragDropCardEndEventHandler += func;
    }

    //拖动牌到指定位置 - removeDragDropCardEndEventHandler
    public static void removeDragDropCardEndEventHandler(DragDropCardEndEventHandler func)
    {
        dragDropCardEndEventHandler -= func;
    }

    //藏结束 - EventGameCangOver
    public static void EventGameCangOver(int opCode, int opCard)
    {
        if (gameCangOverEvnetHandler != null)
        {
            // opCode and opCard are forwarded untouched; their meaning is set by whoever raises
            // the event.
            gameCangOverEvnetHandler(opCode, opCard);
        }
    }

    //藏结束 - addGameCangOverEvnetHandler
    public static void addGameCangOverEvnetHandler(GameCangOverEvnetHandler func)
    {
        gameCangOverEvnetHandler += func;
    }

    //藏结束 - removeGameCangOverEvnetHandler
    public static void removeGameCangOverEvnetHandler(GameCangOverEvnetHandler func)
    {
        gameCangOverEvnetHandler -= func;
    }

    //操作结束 - EventGameOperateOver
    public static void EventGameOperateOver(int opCode, int opCard)
    {
        if (gameOperateOverEventHandler != null)
        {
            gameOperateOverEventHandler(opCode, opCard);
        }
    }

    //操作结束 - addGameOperateOverEventHandler
    public static void addGameOperateOverEventHandler(GameOperateOverEventHandler func)
    {
        gameOperateOverEventHandler += func;
    }

    //操作结束 - removeGameOperateOverEventHandler
    public static void removeGameOperateOverEventHandler(GameOperateOverEventHandler func)
    {
        gameOperateOverEventHandler -= func;
    }

    //托管 - EventGameTuoGuan
    public static void EventGameTuoGuan(byte[] data)
    {
        if(gameTuoGuanEventHandler != null)
        {
            // Every subscriber receives the same array instance, so a subscriber that changes its
            // bytes changes what later subscribers read.
            gameTuoGuanEventHandler(data);
        }
    }

    //托管 - addGameTuoGuanEventHandler
    public static void addGameTuoGuanEventHandler(GameTuoGuanEventHandler func)
    {
        gameTuoGuanEventHandler += func;
    }

    //托管 - removeGameTuoGuanEventHandler
    public static void removeGameTuoGuanEventHandler(GameTuoGuanEventHandler func)
    {
        gameTuoGuanEventHandler -= func;
    }

    //玩家得分 - EventGameEndScore
    public static void EventGameEndScore(byte[] data)
    {
        if(gameEndScoreEventHandler != null)
        {
            gameEndScoreEventHandler(data);
        }
    }

    //玩家得分 - addGameEndScoreEventHandler
    public static void addGameEndScoreEventHandler(GameEndScoreEventHandler func)
    {
        gameEndScoreEventHandler += func;
    }

    //玩家得分 - removeGameEndScoreEventHandler
    public static void removeGameEndScoreEventHandler(GameEndScoreEventHandler func)
    {
        gameEndScoreEventHandler -= func;
    }

    //摆牌结果 - EventGameTableCard
    public static void EventGameTableCard(byte[] data)
    {
        if(gameTableCardEventHandler != null)
        {
            gameTableCardEventHandler(data);
        }
    }

    //摆牌结果 - addGameTableCardEventHandler
    public static void addGameTableCardEventHandler(GameTableCardEventHandler func)
    {
        gameTableCardEventHandler += func;
    }

    //摆牌结果 - removeGameTableCardEventHandler
    public static void removeGameTableCardEventHandler(GameTableCardEventHandler func)
    {
        gameTableCardEventHandler -= func;
    }

    //结束 - EventGameEnd
    public static void EventGameEnd(byte[] data)
    {
        // This assignment runs on every call, whether or not anyone is subscribed, and before the
        // subscribers run, so they already see the new Global.MatchMsg value. It is the only raise
        // method here that does anything besides invoking its delegate.
        Global.MatchMsg = "其他玩家游戏还在进行，请稍等";
        if (gameEndEventHandler != null)
        {
            gameEndEventHandler(data);
        }
    }

    //结束 - addGameEndEventHandler
    public static void addGameEndEventHandler(GameEndEventHandler func)
    {
        gameEndEventHandler += func;
    }

    //结束 - removeGameEndEventHandler
    public static void removeGameEndEventHandler(GameEndEventHandler func)
    {
        gameEndEventHandler -= func;
    }

    //操作结果 - EventGameOperateResult
    public static void EventGameOperateResult(byte[] data)
    {
        if (gameOperateResultEventHandler != null)
        {
            gameOperateResultEventHandler(data);
        }
    }

    //操作结果 - addGameOperateResultEventHandler
    public static void addGameOperateResultEventHandler(GameOperateResultEventHandler func)
    {
        gameOperateResultEventHandler += func;
    }

    //操作结果 - removeGameOperateResultEventHandler
    public static void removeGameOperateResultEventHandler(GameOperateResultEventHandler func)
    {
        gameOperateResultEventHandler -= func;
    }
    
    //操作提示 - EventGameOperateNotify
    public static void EventGameOperateNotify(byte[] data)
    {
        if(gameOperateNotifyEventHandler != null)
        {
            gameOperateNotifyEventHandler(data);
        }
    }

    //操作提示 - addGameOperateNotifyEventHandler
    public static void addGameOperateNotifyEventHandler(GameOperateNotifyEventHandler func)
    {
        gameOperateNotifyEventHandler += func;
    }

    //操作提示 - removeGameOperateNotifyEventHandler
    public static void removeGameOperateNotifyEventHandler(GameOperateNotifyEventHandler func)
    {
        gameOperateNotifyEventHandler -= func;
    }

    //出牌 - EventGameOutCard
    public static void EventGameOutCard(byte[] data)
    {
        if (gameOutCardEventHandler != null)
        {
            gameOutCardEventHandler(data);
        }
    }

    //出牌 - addGameOutCardEventHandler
    public static void addGameOutCardEventHandler(GameOutCardEventHandler func)
    {
        gameOutCardEventHandler += func;
    }

    //出牌 - removeGameOutCardEventHandler
    public static void removeGameOutCardEventHandler(GameOutCardEventHandler func)
    {
        gameOutCardEventHandler -= func;
    }

    //牌局开始发牌 - EventGameSendCard
    public static void EventGameSendCard(byte[] data)
    {
        if (gameSendCardEventHandler != null)
        {
            gameSendCardEventHandler(data);
        }
    }

    //牌局开始发牌 - addGameSendCardEventHandler
    public static void addGameSendCardEventHandler(GameSendCardEventHandler func)
    {
        gameSendCardEventHandler += func;
    }

    //牌局开始发牌 - removeGameSendCardEventHandler
    public static void removeGameSendCardEventHandler(GameSendCardEventHandler func)
    {
        gameSendCardEventHandler -= func;
    }

    //藏牌信息 - EventGameCangInfo
    public static void EventGameCangInfo(byte[] data)
    {
        if (gameCangInfoEventHandler != null)
        {
            gameCangInfoEventHandler(data);
        }
    }

    //藏牌信息 - addGameCangInfoEventHandler
    public static void addGameCangInfoEventHandler(GameCangInfoEventHandler func)
    {
        gameCangInfoEventHandler += func;
    }

    //藏牌信息 - removeGameCangInfoEventHandler
    public static void removeGameCangInfoEventHandler(GameCangInfoEventHandler func)
    {
        gameCangInfoEventHandler -= func;
    }

    //发藏牌 - EventGameSendCangCard
    public static void EventGameSendCangCard(byte[] data)
    {
        if (gameSendCangCardEventHandler != null)
        {
            gameSendCangCardEventHandler(data);
        }
    }

    //发藏牌 - addGameSendCangCardEventHandler
    public static void addGameSendCangCardEventHandler(GameSendCangCardEventHandler func)
    {
        gameSendCangCardEventHandler += func;
    }

    //发藏牌 - removeGameSendCangCardEventHandler
    public static void removeGameSendCangCardEventHandler(GameSendCangCardEventHandler func)
    {
        gameSendCangCardEventHandler -= func;
    }

    //藏结果 - EventGameCangResult
    public static void EventGameCangResult(byte[] data)
    {
        if (gameCangResultEventHandler != null)
        {
            // The Cang info, send, result and over events each use their own field, so subscribing
            // to one does not deliver the others.
            gameCangResultEventHandler(data);
        }
    }

    //藏结果 - addGameCangResultEventHandler
    public static void addGameCangResultEventHandler(GameCangResultEventHandler func)
    {
        gameCangResultEventHandler += func;
    }

    //藏结果 - removeGameCangResultEventHandler
    public static void removeGameCangResultEventHandler(GameCangResultEventHandler func)
    {
        gameCangResultEventHandler -= func;
    }

    //牌局开始 - EventGameStartPlay
    public static void EventGameStartPlay(byte[] data)
    {
        if (gameStartPlayEventCallback != null)
        {
            // Start-play and start-Cang are separate events. A listener that must react to both
            // kinds of start has to subscribe through both add methods.
            gameStartPlayEventCallback(data);
        }
    }

    //牌局开始 - addGameStartPlayEventHandler
    public static void addGameStartPlayEventHandler(GameStartPlayEventHandler func)
    {
        // This adds to gameStartPlayEventCallback, the field whose name does not follow the
        // Handler pattern.
        gameStartPlayEventCallback += func;
    }

    //牌局开始 - removeGameStartPlayEventHandler
    public static void removeGameStartPlayEventHandler(GameStartPlayEventHandler func)
    {
        gameStartPlayEventCallback -= func;
    }

    //牌局开始 - EventGameStartCang
    public static void EventGameStartCang(byte[] data)
    {
        if (gameStartCangEventCallback != null)
        {
            gameStartCangEventCallback(data);
        }
    }

    //牌局开始 - addGameStartCangEventHandler
    public static void addGameStartCangEventHandler(GameStartCangEventHandler func)
    {
        gameStartCangEventCallback += func;
    }

    //牌局开始 - removeGameStartCangEventHandler
    public static void removeGameStartCangEventHandler(GameStartCangEventHandler func)
    {
        // As with every remove method here, a different delegate instance wrapping the same method
        // and target still matches, because delegate equality compares target and method.
        gameStartCangEventCallback -= func;
    }
}
