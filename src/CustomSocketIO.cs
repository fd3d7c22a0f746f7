/*
 * Pairs one device's IP with its SocketIO client connection.
 */
using System;

namespace VCUtility
{
    //一台裝置的 SocketIO 連線
    public class CustomSocketIO
    {
        public String IP;
        public SocketIOClient.Client SocketIO;
    }
}
