/*
 * Lets each derived manager expose static AddListener and RemoveListener without writing its own
 * singleton code; the type argument names the derived class itself.
 */
using System.Windows;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Base of the weak event managers: one manager per type, which subscribes to a source while it
    /// has listeners.
    /// </summary>
    public abstract class WeakEventManagerBase<TManager> : WeakEventManager where TManager : WeakEventManagerBase<TManager>, new()
    {
        public static void AddListener(object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// WPF calls this when the first listener for a source is added. Sealing it routes every
        /// derived class to StartListeningTo.
        /// </summary>
        protected sealed override void StartListening(object source)
        {
            StartListeningTo(source);
        }

        /// <summary>
        /// WPF calls this once the last listener for a source has been removed.
        /// </summary>
        protected sealed override void StopListening(object source)
        {
            StopListeningTo(source);
        }

        protected abstract void StartListeningTo(object source);

        protected abstract void StopListeningTo(object source);

        private static TManager CurrentManager
        {
            get
            {
                // The manager is looked up by its own type. On first use it is created through the
                // new() constraint and registered, so later calls get the same instance.
                TManager manager = (TManager)GetCurrentManager(typeof(TManager));
                if (manager == null)
                {
                    manager = new TManager();
                    SetCurrentManager(typeof(TManager), manager);
                }
                return manager;
            }
        }
    }
}
