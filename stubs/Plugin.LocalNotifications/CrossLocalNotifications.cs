// Stand-in for Plugin.LocalNotifications on the phone stand-in: keeps the scheduled notifications by id
// and prints each one scheduled.
using System;
using System.Collections.Generic;

namespace Plugin.LocalNotifications
{
    public class LocalNotifications
    {
        public Dictionary<int, string> Scheduled { get; } = new Dictionary<int, string>();

        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            Scheduled[id] = $"{notifyTime:yyyy-MM-dd HH:mm} {title} {body}";
            Console.WriteLine($"phone: notification {id} at {Scheduled[id]}");
        }

        public void Cancel(int id) => Scheduled.Remove(id);
    }

    public static class CrossLocalNotifications
    {
        public static LocalNotifications Current { get; set; } = new LocalNotifications();
    }
}
