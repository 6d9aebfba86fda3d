// Stand-in for the Unity engine's Ping: an ICMP echo to an IP address, handed on to
// System.Net.NetworkInformation.Ping and answered asynchronously. A string that is not an IP address is not
// looked up; it fails. isDone waits for the answer up to one frame time of real time, so that the player's
// clock, which runs faster than real time, does not outrun the network. time is the round trip in
// milliseconds, -1 when the ping failed (no answer within a second, or the address refused).
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        readonly System.Net.NetworkInformation.Ping sender = new System.Net.NetworkInformation.Ping();
        readonly Task<int> answer;

        public Ping(string address)
        {
            ip = address;
            answer = Send(address);
        }

        public string ip { get; }

        public bool isDone { get { return answer.Wait(TimeSpan.FromSeconds(Player.frameTime)); } }

        public int time { get { return answer.IsCompleted ? answer.Result : -1; } }

        public void DestroyPing() { sender.Dispose(); }

        async Task<int> Send(string address)
        {
            IPAddress target;
            if (!IPAddress.TryParse(address, out target)) return -1;
            try
            {
                var reply = await sender.SendPingAsync(target, 1000).ConfigureAwait(false);
                return reply.Status == IPStatus.Success ? (int)reply.RoundtripTime : -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
