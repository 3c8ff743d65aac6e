// Stand-in for the SmartFox client library: the requests the scripts send, each turned into one
// message of the stand-in protocol (see Sfs2X.Protocol.Wire).
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public abstract class BaseRequest
	{
		/// <summary>The message sent to the server: an SFSObject whose "c" names the kind.</summary>
		internal abstract ISFSObject Message();

		internal static ISFSObject New(string kind)
		{
			SFSObject o = new SFSObject();
			o.PutUtfString("c", kind);
			return o;
		}
	}

	public class ExtensionRequest : BaseRequest
	{
		private readonly string cmd;
		private readonly ISFSObject parameters;
		private readonly Room room;

		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null)
		{
			cmd = extCmd;
			this.parameters = parameters ?? new SFSObject();
			this.room = room;
		}

		internal override ISFSObject Message()
		{
			ISFSObject o = New("ext");
			o.PutUtfString("cmd", cmd);
			o.PutSFSObject("p", parameters);
			o.PutInt("r", room != null ? room.Id : -1);
			return o;
		}
	}

	public class LoginRequest : BaseRequest
	{
		private readonly string userName, password, zoneName;
		private readonly ISFSObject parameters;

		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
		{
			this.userName = userName ?? string.Empty;
			this.password = password ?? string.Empty;
			this.zoneName = zoneName ?? string.Empty;
			this.parameters = parameters ?? new SFSObject();
		}

		internal override ISFSObject Message()
		{
			ISFSObject o = New("login");
			o.PutUtfString("u", userName);
			o.PutUtfString("p", password);
			o.PutUtfString("z", zoneName);
			o.PutSFSObject("d", parameters);
			return o;
		}
	}

	/// <summary>Joins the room by name; the server leaves the room the user was in first.</summary>
	public class JoinRoomRequest : BaseRequest
	{
		private readonly string roomName;

		public JoinRoomRequest(string roomName)
		{
			this.roomName = roomName ?? string.Empty;
		}

		internal override ISFSObject Message()
		{
			ISFSObject o = New("join");
			o.PutUtfString("n", roomName);
			return o;
		}
	}

	/// <summary>Leaves the room the user is in.</summary>
	public class LeaveRoomRequest : BaseRequest
	{
		internal override ISFSObject Message()
		{
			return New("leave");
		}
	}
}

namespace Sfs2X.Requests.Game
{
	public class InviteUsersRequest : BaseRequest
	{
		private readonly List<object> invitedUsers;
		private readonly int secondsForAnswer;
		private readonly ISFSObject parameters;

		/// <summary>invitedUsers holds User objects; only their ids travel.</summary>
		public InviteUsersRequest(List<object> invitedUsers, int secondsForAnswer, ISFSObject parameters)
		{
			// A null list is sent as an invitation to nobody here, whereas SmartFox's client
			// refuses to send an invite request with no users.
			this.invitedUsers = invitedUsers ?? new List<object>();
			this.secondsForAnswer = secondsForAnswer;
			this.parameters = parameters ?? new SFSObject();
		}

		internal override ISFSObject Message()
		{
			List<int> ids = new List<int>();
			foreach (object u in invitedUsers)
			{
				// Only User entries give an id and anything else is skipped, whereas SmartFox's
				// request also accepts Buddy objects.
				if (u is User user) ids.Add(user.Id);
			}
			ISFSObject o = New("invite");
			o.PutIntArray("ids", ids.ToArray());
			o.PutInt("s", secondsForAnswer);
			o.PutSFSObject("p", parameters);
			return o;
		}
	}

	public class InvitationReplyRequest : BaseRequest
	{
		private readonly Sfs2X.Entities.Invitation.Invitation invitation;
		private readonly Sfs2X.Entities.Invitation.InvitationReply reply;

		public InvitationReplyRequest(Sfs2X.Entities.Invitation.Invitation invitation, Sfs2X.Entities.Invitation.InvitationReply reply)
		{
			this.invitation = invitation;
			this.reply = reply;
		}

		internal override ISFSObject Message()
		{
			ISFSObject o = New("reply");
			// A null invitation goes out as id -1, whereas SmartFox's client refuses to send a
			// reply without an invitation.
			o.PutInt("i", invitation != null ? invitation.Id : -1);
			o.PutInt("a", (int)reply);
			return o;
		}
	}
}
