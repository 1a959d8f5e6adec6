// Stand-in for Steam's P2P networking: datagrams between processes of this machine over UDP on 127.0.0.1 only, reliable sends acked and resent.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Steamworks
{
    public static class SteamNetworking
    {
        // Seconds a reliable datagram may stay unacknowledged before the session fails with k_EP2PSessionErrorTimeout.
        public static double SessionTimeout = 10;

        private const byte Unreliable = 0, Reliable = 1, Ack = 2, Name = 3;
        private const int FragmentSize = 8192, Window = 16, MaxUnreliable = 60000, ReliableHeader = 27;
        private const double ResendAfter = 0.2;

        private class Packet
        {
            public ulong from;
            public byte[] data;
        }

        private class Outgoing
        {
            public uint seq;
            public byte[] datagram;
            public double firstSent = -1, lastSent = -1;
        }

        private class Session
        {
            public bool accepted, acked, hasIn;
            public uint outStream, nextSeq, inStream, expected;
            public readonly List<Outgoing> unacked = new List<Outgoing>();
            public readonly Dictionary<uint, byte[]> early = new Dictionary<uint, byte[]>();
            public MemoryStream assembling;
        }

        private static readonly object sync = new object();
        private static readonly Dictionary<ulong, Session> sessions = new Dictionary<ulong, Session>();
        private static readonly Dictionary<int, List<Packet>> queues = new Dictionary<int, List<Packet>>();
        private static readonly Dictionary<ulong, string> names = new Dictionary<ulong, string>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly Random random = new Random();
        private static Socket socket;
        private static ulong localId;

        internal static int PortOf(ulong steamId) => 27000 + (int)(steamId % 20000);

        public static bool AllowP2PPacketRelay(bool bAllow)
        {
            lock (sync)
            {
                Open();
            }
            return true;
        }

        public static bool SendP2PPacket(CSteamID steamIDRemote, byte[] pubData, uint cubData, EP2PSend eP2PSendType, int nChannel = 0)
        {
            if (!steamIDRemote.IsValid() || pubData == null || cubData > pubData.Length)
            {
                return false;
            }
            byte[] data = new byte[cubData];
            Buffer.BlockCopy(pubData, 0, data, 0, (int)cubData);
            ulong to = steamIDRemote.m_SteamID;
            lock (sync)
            {
                Open();
                if (to == localId)
                {
                    Deliver(to, nChannel, data);
                    return true;
                }
                Session session = GetSession(to, false);
                session.accepted = true;
                if (session.outStream == 0)
                {
                    session.outStream = (uint)random.Next(1, int.MaxValue);
                    BinaryWriter name = Begin(Name);
                    name.Write(Encoding.UTF8.GetBytes(SteamFriends.GetPersonaName()));
                    SendRaw(to, name);
                }
                if (eP2PSendType != EP2PSend.k_EP2PSendReliable)
                {
                    if (data.Length > MaxUnreliable)
                    {
                        return false;
                    }
                    BinaryWriter w = Begin(Unreliable);
                    w.Write(nChannel);
                    w.Write(data);
                    SendRaw(to, w);
                    return true;
                }
                for (int i = 0; i == 0 || i < data.Length; i += FragmentSize)
                {
                    int size = Math.Min(FragmentSize, data.Length - i);
                    Outgoing o = new Outgoing { seq = session.nextSeq++ };
                    BinaryWriter w = Begin(Reliable);
                    w.Write(session.outStream);
                    w.Write(o.seq);
                    w.Write(0u);
                    w.Write(nChannel);
                    w.Write(i == 0);
                    w.Write(i + size >= data.Length);
                    w.Write(data, i, size);
                    o.datagram = ((MemoryStream)w.BaseStream).ToArray();
                    session.unacked.Add(o);
                }
                Pump(to, session, clock.Elapsed.TotalSeconds);
                return true;
            }
        }

        public static bool IsP2PPacketAvailable(out uint pcubMsgSize, int nChannel = 0)
        {
            SteamAPI.RunCallbacks();
            lock (sync)
            {
                Open();
                Packet packet = Next(nChannel, false);
                pcubMsgSize = packet == null ? 0 : (uint)packet.data.Length;
                return packet != null;
            }
        }

        public static bool ReadP2PPacket(byte[] pubDest, uint cubDest, out uint pcubMsgSize, out CSteamID psteamIDRemote, int nChannel = 0)
        {
            SteamAPI.RunCallbacks();
            Packet packet;
            lock (sync)
            {
                Open();
                packet = Next(nChannel, true);
            }
            pcubMsgSize = 0;
            psteamIDRemote = new CSteamID(packet == null ? 0 : packet.from);
            if (packet == null)
            {
                return false;
            }
            pcubMsgSize = (uint)Math.Min(Math.Min(cubDest, pubDest.Length), packet.data.Length);
            Buffer.BlockCopy(packet.data, 0, pubDest, 0, (int)pcubMsgSize);
            return true;
        }

        public static bool AcceptP2PSessionWithUser(CSteamID steamIDRemote)
        {
            lock (sync)
            {
                Session session;
                if (steamIDRemote.m_SteamID == localId)
                {
                    return true;
                }
                if (!sessions.TryGetValue(steamIDRemote.m_SteamID, out session))
                {
                    return false;
                }
                session.accepted = true;
                return true;
            }
        }

        public static bool CloseP2PSessionWithUser(CSteamID steamIDRemote)
        {
            lock (sync)
            {
                return Forget(steamIDRemote.m_SteamID);
            }
        }

        public static bool GetP2PSessionState(CSteamID steamIDRemote, out P2PSessionState_t pConnectionState)
        {
            pConnectionState = new P2PSessionState_t();
            lock (sync)
            {
                Session session;
                if (steamIDRemote.m_SteamID == localId && socket != null)
                {
                    pConnectionState.m_bConnectionActive = 1;
                    return true;
                }
                if (!sessions.TryGetValue(steamIDRemote.m_SteamID, out session))
                {
                    return false;
                }
                bool active = session.acked || session.hasIn;
                pConnectionState.m_bConnectionActive = (byte)(active ? 1 : 0);
                pConnectionState.m_bConnecting = (byte)(!active && session.unacked.Count > 0 ? 1 : 0);
                return true;
            }
        }

        internal static string NameOf(ulong id)
        {
            lock (sync)
            {
                string name;
                return names.TryGetValue(id, out name) ? name : null;
            }
        }

        internal static void Close()
        {
            lock (sync)
            {
                socket?.Close();
                socket = null;
                sessions.Clear();
                queues.Clear();
                names.Clear();
            }
        }

        private static void Open()
        {
            if (socket != null)
            {
                return;
            }
            localId = SteamUser.GetSteamID().m_SteamID;
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.ReceiveBufferSize = 4 << 20;
            try
            {
                socket.Bind(new IPEndPoint(IPAddress.Loopback, PortOf(localId)));
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("SteamNetworking: port " + PortOf(localId) + " of Steam id " + localId + " is taken (" + e.SocketErrorCode + "); nobody can reach this user.");
                socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            }
            Socket s = socket;
            new Thread(() => Receive(s)) { IsBackground = true, Name = "SteamNetworking" }.Start();
        }

        private static void Receive(Socket s)
        {
            byte[] buffer = new byte[65536];
            EndPoint from = new IPEndPoint(IPAddress.Loopback, 0);
            while (true)
            {
                try
                {
                    if (s.Poll(50000, SelectMode.SelectRead))
                    {
                        int length = s.ReceiveFrom(buffer, ref from);
                        lock (sync)
                        {
                            if (s == socket && length >= 9 && IPAddress.IsLoopback(((IPEndPoint)from).Address))
                            {
                                Handle(buffer, length);
                            }
                        }
                    }
                    lock (sync)
                    {
                        if (s != socket)
                        {
                            return;
                        }
                        Tick();
                    }
                }
                catch (SocketException)
                {
                    // Windows reports an unreachable port here; the missing ack fails that session later.
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }
        }

        private static void Handle(byte[] buffer, int length)
        {
            byte kind = buffer[0];
            ulong from = BinaryPrimitives.ReadUInt64LittleEndian(buffer.AsSpan(1));
            Session session;
            if (kind == Name)
            {
                names[from] = Encoding.UTF8.GetString(buffer, 9, length - 9);
                return;
            }
            if (kind == Ack)
            {
                if (length >= 17 && sessions.TryGetValue(from, out session) && session.outStream == BinaryPrimitives.ReadUInt32LittleEndian(buffer.AsSpan(9)))
                {
                    uint next = BinaryPrimitives.ReadUInt32LittleEndian(buffer.AsSpan(13));
                    session.acked = true;
                    session.unacked.RemoveAll(o => o.seq < next);
                    Pump(from, session, clock.Elapsed.TotalSeconds);
                }
                return;
            }
            session = GetSession(from, true);
            if (kind == Unreliable && length >= 13)
            {
                Deliver(from, BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(9)), buffer.AsSpan(13, length - 13).ToArray());
                return;
            }
            if (kind != Reliable || length < ReliableHeader)
            {
                return;
            }
            uint stream = BinaryPrimitives.ReadUInt32LittleEndian(buffer.AsSpan(9));
            uint seq = BinaryPrimitives.ReadUInt32LittleEndian(buffer.AsSpan(13));
            if (!session.hasIn || session.inStream != stream)
            {
                // A new sender, or one that restarted or was forgotten: take up its stream at its oldest unacked datagram.
                session.hasIn = true;
                session.inStream = stream;
                session.expected = BinaryPrimitives.ReadUInt32LittleEndian(buffer.AsSpan(17));
                session.early.Clear();
                session.assembling = null;
            }
            if (seq == session.expected)
            {
                byte[] datagram = buffer.AsSpan(0, length).ToArray();
                while (datagram != null)
                {
                    Assemble(from, session, datagram);
                    session.expected++;
                    session.early.Remove(session.expected, out datagram);
                }
            }
            else if (seq > session.expected)
            {
                session.early[seq] = buffer.AsSpan(0, length).ToArray();
            }
            BinaryWriter ack = Begin(Ack);
            ack.Write(stream);
            ack.Write(session.expected);
            SendRaw(from, ack);
        }

        private static void Assemble(ulong from, Session session, byte[] datagram)
        {
            if (datagram[25] != 0)
            {
                session.assembling = new MemoryStream();
            }
            if (session.assembling == null)
            {
                return;
            }
            session.assembling.Write(datagram, ReliableHeader, datagram.Length - ReliableHeader);
            if (datagram[26] != 0)
            {
                Deliver(from, BinaryPrimitives.ReadInt32LittleEndian(datagram.AsSpan(21)), session.assembling.ToArray());
                session.assembling = null;
            }
        }

        private static void Tick()
        {
            double now = clock.Elapsed.TotalSeconds;
            List<ulong> failed = null;
            foreach (KeyValuePair<ulong, Session> pair in sessions)
            {
                List<Outgoing> unacked = pair.Value.unacked;
                if (unacked.Count > 0 && unacked[0].firstSent >= 0 && now - unacked[0].firstSent > SessionTimeout)
                {
                    (failed ??= new List<ulong>()).Add(pair.Key);
                    continue;
                }
                for (int i = 0; i < unacked.Count && i < Window; i++)
                {
                    if (unacked[i].lastSent >= 0 && now - unacked[i].lastSent > ResendAfter)
                    {
                        Transmit(pair.Key, pair.Value, unacked[i], now);
                    }
                }
            }
            if (failed == null)
            {
                return;
            }
            foreach (ulong id in failed)
            {
                Forget(id);
                SteamAPI.Post(new P2PSessionConnectFail_t { m_steamIDRemote = new CSteamID(id), m_eP2PSessionError = (byte)EP2PSessionError.k_EP2PSessionErrorTimeout });
            }
        }

        private static void Pump(ulong to, Session session, double now)
        {
            for (int i = 0; i < session.unacked.Count && i < Window; i++)
            {
                if (session.unacked[i].lastSent < 0)
                {
                    session.unacked[i].firstSent = now;
                    Transmit(to, session, session.unacked[i], now);
                }
            }
        }

        private static void Transmit(ulong to, Session session, Outgoing o, double now)
        {
            BinaryPrimitives.WriteUInt32LittleEndian(o.datagram.AsSpan(17), session.unacked[0].seq);
            o.lastSent = now;
            SendRaw(to, o.datagram);
        }

        private static Session GetSession(ulong id, bool incoming)
        {
            Session session;
            if (!sessions.TryGetValue(id, out session))
            {
                session = new Session();
                sessions[id] = session;
                if (incoming)
                {
                    SteamAPI.Post(new P2PSessionRequest_t { m_steamIDRemote = new CSteamID(id) });
                }
            }
            return session;
        }

        private static bool Forget(ulong id)
        {
            foreach (List<Packet> queue in queues.Values)
            {
                queue.RemoveAll(p => p.from == id);
            }
            return sessions.Remove(id);
        }

        private static void Deliver(ulong from, int channel, byte[] data)
        {
            List<Packet> queue;
            if (!queues.TryGetValue(channel, out queue))
            {
                queues[channel] = queue = new List<Packet>();
            }
            queue.Add(new Packet { from = from, data = data });
        }

        private static Packet Next(int channel, bool remove)
        {
            List<Packet> queue;
            if (!queues.TryGetValue(channel, out queue))
            {
                return null;
            }
            for (int i = 0; i < queue.Count; i++)
            {
                Session session;
                Packet packet = queue[i];
                if (packet.from == localId || sessions.TryGetValue(packet.from, out session) && session.accepted)
                {
                    if (remove)
                    {
                        queue.RemoveAt(i);
                    }
                    return packet;
                }
            }
            return null;
        }

        private static BinaryWriter Begin(byte kind)
        {
            BinaryWriter w = new BinaryWriter(new MemoryStream());
            w.Write(kind);
            w.Write(localId);
            return w;
        }

        private static void SendRaw(ulong to, BinaryWriter w)
        {
            SendRaw(to, ((MemoryStream)w.BaseStream).ToArray());
        }

        private static void SendRaw(ulong to, byte[] datagram)
        {
            try
            {
                socket.SendTo(datagram, new IPEndPoint(IPAddress.Loopback, PortOf(to)));
            }
            catch (SocketException)
            {
                // Nobody listens there (or the buffer is full): reliable datagrams are resent, unreliable ones are lost.
            }
        }
    }
}
