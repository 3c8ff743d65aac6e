/*
 * Keeps an in-memory log of chat messages and tells listeners as each one arrives. Incoming
 * messages, given as separate values or as an SFSObject read by key, become Message objects, are
 * appended, announced through OnReciveMessage, and the oldest is dropped once the log passes 100.
 * SendMessage goes the other way, packing the fields plus the Stats counters into an SFSObject for
 * Fox.Instance.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using System.Linq;

public static class Chat
{
    private static List<Chat.Message> messages = new List<Chat.Message>();

    public static Action<Chat.Message> OnReciveMessage = delegate (Chat.Message a) { };

    public static void AddMessage(string id, string text, string lang, string login, string name, int level, int games, int wins, int goals)
    {
        Message m = new Chat.Message(id, text, lang, login, name, level, games, wins, goals);
        messages.Add(m);
        // Listeners run before trimming, so at that moment the list can hold 101 messages.
        OnReciveMessage(m);
        // Only one entry is removed per call, so the log settles at 100: the 101st add drops the
        // first message.
        if (messages.Count > 100)
        {
            messages.RemoveAt(0);
        }
    }

    public static void AddMessage(SFSObject obj)
    {
        // The keys match those written by SendMessage, so a sent object can be read back through
        // this overload.
        Chat.AddMessage(obj.GetUtfString("id"), obj.GetUtfString("text"), obj.GetUtfString("lang"), obj.GetUtfString("login"), obj.GetUtfString("name"), obj.GetInt("level"), obj.GetInt("games"), obj.GetInt("wins"), obj.GetInt("goals"));
    }

    public static void SendMessage(string id, string text, string lang, string login, string name, int level)
    {
        SFSObject data = new SFSObject();
        data.PutUtfString("id", id);
        data.PutUtfString("text", text);
        data.PutUtfString("lang", lang);
        data.PutUtfString("login", login);
        data.PutUtfString("name", name);
        // wins, goals and games come from Stats rather than from parameters; only level is passed
        // in.
        data.PutInt("wins", Stats.countWins);
        data.PutInt("goals", Stats.countGoals);
        data.PutInt("games", Stats.countGames);
        data.PutInt("level", level);
        Fox.Instance.SendMessageToChat(data);
    }

    public static List<Chat.Message> GetMessages()
    {
        // Hands out the live list, so callers see later additions and removals and can change the
        // log.
        return messages;
    }

    public static Chat.Message GetLastMessages(string id)
    {
        Chat.Message result = null;
        if (messages.Count > 0)
        {
            // Returns the last matching entry, which is the most recent message with that id, or
            // null when none match.
            result = Enumerable.LastOrDefault<Chat.Message>(messages
            , (Chat.Message mess) => mess.id == id);
        }
        return result;
    }

    public static void Clear()
    {
        messages.Clear();
    }

    public class Message
    {
        public string id;
        public string text;
        public string lang;
        public string login;
        public string name;
        public string time;
        public int level;
        public int goals;
        public int wins;
        public int games;

        public Message(string id, string text, string lang, string login, string name, int level, int games, int wins, int goals)
        {
            this.id = id;
            this.text = text;
            this.lang = lang;
            this.login = login;
            this.name = name;
            this.level = level;
            this.games = games;
            this.goals = goals;
            this.wins = wins;
            // Local time of creation as HH:mm, e.g. 9:05 becomes "09:05", from one reading of the clock.
            DateTime now = DateTime.Now;
            this.time = now.Hour.ToString("00") + ":" + now.Minute.ToString("00");
        }
    }
}
