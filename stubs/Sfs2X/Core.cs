// Stand-in for the SmartFox client library: events, their names and the listener delegate.
using System.Collections;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public string Type { get; private set; }
		/// <summary>What the event carries, by name: success, user, data, room, cmd, params, invitation, reply, invitee...</summary>
		public Hashtable Params { get; private set; }

		public BaseEvent(string type, Hashtable parameters)
		{
			Type = type;
			Params = parameters ?? new Hashtable();
		}
	}

	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_JOIN_ERROR = "roomJoinError";
		public const string USER_EXIT_ROOM = "userExitRoom";
		public const string EXTENSION_RESPONSE = "extensionResponse";
		public const string INVITATION = "invitation";
		public const string INVITATION_REPLY = "invitationReply";
		public const string INVITATION_REPLY_ERROR = "invitationReplyError";

		public SFSEvent(string type, Hashtable parameters) : base(type, parameters) { }
	}
}

namespace Sfs2X.Logging
{
	/// <summary>The client's log levels (none here): the stand-in logs nothing, the scripts only import the namespace.</summary>
	public enum LogLevel { }
}
