using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// One worker thread that runs queued work in order, and a queue of work that Update runs on
    /// the main thread. The Invoke methods run the work at once when called on the thread it is
    /// meant for and queue it otherwise; the Add methods always queue it behind what is waiting.
    /// </summary>
    public class CThreadController : MonoBehaviour
    {
        /// <summary>
        /// Longest wait, in milliseconds, for the worker to finish the queued work on shutdown.
        /// </summary>
        private const int C_STOP_TIMEOUT_MS = 10000;

        private readonly object asyncLock = new object();
        private readonly Queue<KeyValuePair<WaitCallback, object>> asyncQueue = new Queue<KeyValuePair<WaitCallback, object>>();
        private Thread asyncThread;
        private bool stopRequested;

        private readonly object mainLock = new object();
        private List<Action> mainQueue = new List<Action>();
        private List<Action> mainRunning = new List<Action>();
        private int mainThreadId = -1;

        private void Awake()
        {
            RememberMainThread();
        }

        /// <summary>
        /// Starts the worker; work queued before this waits for it.
        /// </summary>
        public void StartAsyncThread()
        {
            // Unity calls this from the main thread, possibly before this component's Awake.
            RememberMainThread();
            lock (asyncLock)
            {
                if (asyncThread != null)
                {
                    return;
                }
                stopRequested = false;
                asyncThread = new Thread(AsyncLoop);
                asyncThread.IsBackground = true;
                asyncThread.Name = "CThreadController";
                asyncThread.Start();
            }
        }

        /// <summary>
        /// Runs pCallback on the worker: at once when called from the worker, otherwise queued.
        /// Work run at once is a plain call, so its exceptions reach the caller; queued work that
        /// throws is logged.
        /// </summary>
        public void InvokeAsync(WaitCallback pCallback, object pState)
        {
            if (Thread.CurrentThread == asyncThread)
            {
                pCallback(pState);
                return;
            }
            AddToAsyncThread(pCallback, pState);
        }

        /// <summary>
        /// Queues pCallback behind all work already waiting for the worker. Once the worker has
        /// stopped, the work runs at once on the calling thread, so nothing queued late is lost.
        /// </summary>
        public void AddToAsyncThread(WaitCallback pCallback, object pState)
        {
            lock (asyncLock)
            {
                if (!stopRequested)
                {
                    asyncQueue.Enqueue(new KeyValuePair<WaitCallback, object>(pCallback, pState));
                    Monitor.PulseAll(asyncLock);
                    return;
                }
            }
            pCallback(pState);
        }

        /// <summary>
        /// Runs pAction on the main thread: at once when called from it, otherwise in the next
        /// Update.
        /// </summary>
        public void InvokeMain(Action pAction)
        {
            if (Thread.CurrentThread.ManagedThreadId == mainThreadId)
            {
                pAction();
                return;
            }
            AddToMainThread(pAction);
        }

        /// <summary>
        /// Queues pAction for the next Update, even when called from the main thread.
        /// </summary>
        public void AddToMainThread(Action pAction)
        {
            lock (mainLock)
            {
                mainQueue.Add(pAction);
            }
        }

        private void Update()
        {
            lock (mainLock)
            {
                if (mainQueue.Count == 0)
                {
                    return;
                }
                // Swapped so work queued while this batch runs waits for the next Update.
                List<Action> swap = mainRunning;
                mainRunning = mainQueue;
                mainQueue = swap;
            }
            for (int i = 0; i < mainRunning.Count; i++)
            {
                RunMain(mainRunning[i]);
            }
            mainRunning.Clear();
        }

        private void OnApplicationQuit()
        {
            StopAsyncThread();
        }

        private void OnDestroy()
        {
            StopAsyncThread();
        }

        /// <summary>
        /// Lets the worker finish the queued work, then ends it.
        /// </summary>
        private void StopAsyncThread()
        {
            Thread thread;
            lock (asyncLock)
            {
                stopRequested = true;
                Monitor.PulseAll(asyncLock);
                thread = asyncThread;
            }
            if (thread != null && thread != Thread.CurrentThread && !thread.Join(C_STOP_TIMEOUT_MS))
            {
                CDebug.LogError("CThreadController: the worker did not finish its queue in time");
            }
        }

        private void AsyncLoop()
        {
            while (true)
            {
                KeyValuePair<WaitCallback, object> work;
                lock (asyncLock)
                {
                    while (asyncQueue.Count == 0 && !stopRequested)
                    {
                        Monitor.Wait(asyncLock);
                    }
                    if (asyncQueue.Count == 0)
                    {
                        return;
                    }
                    work = asyncQueue.Dequeue();
                }
                Run(work.Key, work.Value);
            }
        }

        private void RememberMainThread()
        {
            if (mainThreadId < 0)
            {
                mainThreadId = Thread.CurrentThread.ManagedThreadId;
            }
        }

        private static void Run(WaitCallback pCallback, object pState)
        {
            try
            {
                pCallback(pState);
            }
            catch (Exception e)
            {
                CDebug.LogError("Async work failed: " + e);
            }
        }

        private static void RunMain(Action pAction)
        {
            try
            {
                pAction();
            }
            catch (Exception e)
            {
                CDebug.LogError("Main thread work failed: " + e);
            }
        }
    }
}
