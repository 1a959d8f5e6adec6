// Stand-in for Steamworks' callbacks: events are queued from any thread and handed to the registered handlers when the game thread runs them.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> registered = new List<Callback<T>>();
        private readonly DispatchDelegate func;

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            lock (registered)
            {
                registered.Add(callback);
            }
            return callback;
        }

        internal static void Raise(T param)
        {
            Callback<T>[] list;
            lock (registered)
            {
                list = registered.ToArray();
            }
            foreach (Callback<T> callback in list)
            {
                try
                {
                    callback.func(param);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }
    }

    public static class SteamAPI
    {
        private static readonly List<Action> pending = new List<Action>();
        private static bool running;

        internal static void Post<T>(T param)
        {
            lock (pending)
            {
                pending.Add(() => Callback<T>.Raise(param));
            }
        }

        // The game never calls this itself: SteamNetworking.IsP2PPacketAvailable/ReadP2PPacket do, and a host may each frame.
        public static void RunCallbacks()
        {
            if (running)
            {
                return;
            }
            running = true;
            try
            {
                while (true)
                {
                    Action[] batch;
                    lock (pending)
                    {
                        batch = pending.ToArray();
                        pending.Clear();
                    }
                    if (batch.Length == 0)
                    {
                        return;
                    }
                    foreach (Action action in batch)
                    {
                        action();
                    }
                }
            }
            finally
            {
                running = false;
            }
        }

        public static void Shutdown()
        {
            SteamNetworking.Close();
        }
    }
}
