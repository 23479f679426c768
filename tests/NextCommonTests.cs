using System;
using System.Runtime.InteropServices;
using Steamworks;
using Xunit;

public class NextCommonTests
{
    // In the game a Steam transport derives from NextCommon.
    private class Transport : NextCommon
    {
        public EResult Send(HSteamNetConnection conn, byte[] data, int channelId) => SendSocket(conn, data, channelId);
        public (byte[] msg, int ch) Process(IntPtr message) => ProcessMessage(message);
        /// <summary>
        /// Fills an array of MAX_MESSAGES and shrinks it to the count returned, for example 2 after
        /// two sends.
        /// </summary>
        public IntPtr[] Receive(HSteamNetConnection conn)
        {
            IntPtr[] messages = new IntPtr[MAX_MESSAGES];
            Array.Resize(ref messages, SteamNetworkingSockets.ReceiveMessagesOnConnection(conn, messages, MAX_MESSAGES));
            return messages;
        }
    }

    [Fact]
    public void BytesComeBackWithTheirChannelAndReliability()
    {
        Transport transport = new Transport();
        // Any nonzero handle is accepted, and handle 7 gets its own queue.
        HSteamNetConnection conn = new HSteamNetConnection(7);
        Assert.Equal(EResult.k_EResultOK, transport.Send(conn, new byte[] { 1, 2, 3 }, 0));
        Assert.Equal(EResult.k_EResultOK, transport.Send(conn, new byte[] { 4, 5 }, 1));
        IntPtr[] messages = transport.Receive(conn);

        Assert.Equal(2, messages.Length);
        // Channel 0 goes out with Steam's reliable send flag, 8, and channel 1 with the unreliable
        // flag, 0.
        Assert.Equal(8, Marshal.PtrToStructure<SteamNetworkingMessage_t>(messages[0]).m_nFlags);
        Assert.Equal(0, Marshal.PtrToStructure<SteamNetworkingMessage_t>(messages[1]).m_nFlags);
        (byte[] reliable, int reliableChannel) = transport.Process(messages[0]);
        (byte[] unreliable, int unreliableChannel) = transport.Process(messages[1]);
        Assert.Equal(new byte[] { 1, 2, 3 }, reliable);
        Assert.Equal(0, reliableChannel);
        Assert.Equal(new byte[] { 4, 5 }, unreliable);
        Assert.Equal(1, unreliableChannel);
    }

    [Fact]
    public void ASendOnTheInvalidHandleFails()
    {
        Assert.Equal(EResult.k_EResultInvalidParam, new Transport().Send(new HSteamNetConnection(0), new byte[] { 1 }, 0));
    }
}
