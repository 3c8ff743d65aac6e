/*
 * Obsolete room states, from None through Active, Refuse and UnInited.
 */
using System;

[Obsolete]
public enum RoomStatus
{
	None,
	Invating,
	FindGame,
	Connecting,
	Active,
	Refuse,
	UnInited,
}
