/*
 * Weak event manager for a DbConnection's StateChange event: StartListeningTo hooks the base
 * class's DeliverEvent to the source connection, and StopListeningTo removes that same handler.
 */
using System.Data.Common;

namespace DBHandler
{
    /// <summary>
    /// 数据库连接状态的变化
    /// </summary>
    public sealed class DBConnectStateChangeEventManager : Net.DalbeTor.SOLLETIX.Datapage.HelperLib.WeakEventManagerBase<DBConnectStateChangeEventManager>
    {
        protected sealed override void StartListeningTo(object source)
        {
            (source as DbConnection).StateChange += base.DeliverEvent;
        }

        protected sealed override void StopListeningTo(object source)
        {
            (source as DbConnection).StateChange -= base.DeliverEvent;
        }
    }
}
