// Stand-in for the robot host's Api.Framework.SDK and Api.Framework.Events: the config attribute,
// the host's events and their arguments. The host stand-in raises the events through Raise.
using Api.Framework.Enums;
using Api.Framework.Events;
using Api.Framework.Model;
using System;

namespace Api.Framework.SDK
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public static class SDK
    {
        public static event EventHandler<ReciveIMEvent> ReciveIMEvent;
        public static event EventHandler<OrderNoticeEvent> OrderNoticeEvent;
        public static event EventHandler<MemberPointChangeEvent> MemberPointChangeEvent;

        public static void Raise(ReciveIMEvent e)
        {
            ReciveIMEvent?.Invoke(null, e);
        }

        public static void Raise(OrderNoticeEvent e)
        {
            OrderNoticeEvent?.Invoke(null, e);
        }

        public static void Raise(MemberPointChangeEvent e)
        {
            MemberPointChangeEvent?.Invoke(null, e);
        }
    }
}

namespace Api.Framework.Events
{
    public class ReciveIMEvent : EventArgs
    {
        public string Message { get; set; }
        public string Username { get; set; }
        public string NickName { get; set; }
        public ChatType ChatType { get; set; }
        public bool Cancel { get; set; }

        /// <summary>
        /// The host replies in the chat the message came from; the stand-in prints the reply.
        /// </summary>
        public void SendMessage(string text, bool at)
        {
            Console.WriteLine("[回复][" + Username + "] " + text);
        }
    }

    public class OrderNoticeEvent : EventArgs
    {
        public fl_member_info Member { get; set; }
        public object Order { get; set; }
        public CpsType ChatType { get; set; }
        public OrderNoticeType OrderNoticeType { get; set; }
    }

    public class MemberPointChangeEvent : EventArgs
    {
        public fl_point_hist Point { get; set; }
    }
}
