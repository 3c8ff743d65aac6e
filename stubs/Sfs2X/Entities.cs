// Stand-in for the SmartFox client library: users, rooms and invitations as the events carry them.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities
{
	public interface User
	{
		int Id { get; }
		string Name { get; }
	}

	public class SFSUser : User
	{
		public int Id { get; private set; }
		public string Name { get; private set; }

		public SFSUser(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}

	public interface Room
	{
		int Id { get; }
		string Name { get; }
	}

	public class SFSRoom : Room
	{
		public int Id { get; private set; }
		public string Name { get; private set; }

		public SFSRoom(int id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}

namespace Sfs2X.Entities.Invitation
{
	public enum InvitationReply
	{
		ACCEPT = 0,
		REFUSE = 1,
		EXPIRED = 0xFF
	}

	/// <summary>
	/// SmartFox's Invitation also carries Inviter, Invitee and SecondsForAnswer; this stub keeps
	/// only Id and Params.
	/// </summary>
	public interface Invitation
	{
		int Id { get; }
		ISFSObject Params { get; }
	}

	public class SFSInvitation : Invitation
	{
		public int Id { get; private set; }
		public ISFSObject Params { get; private set; }

		public SFSInvitation(int id, ISFSObject parameters)
		{
			Id = id;
			Params = parameters ?? new SFSObject();
		}
	}
}
