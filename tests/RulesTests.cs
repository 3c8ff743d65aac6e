/*
 * Checks rules held in static code without a scene: experience and levels, Team's clamping and
 * bonuses, and Session's move and touch rights by mode and turn. Parallel runs are off for the
 * whole assembly because tests here and elsewhere set shared static state, such as Session's mode
 * and turn.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Rules that need no scene: levels from experience, team bonuses, who may touch and move in each mode.
public class RulesTests
{
	[Fact]
	public void LevelsGrowByTenMoreExperienceEachLevel()
	{
		// Level 1 starts at 50 and level 2 at 110, so 49 and 109 stay one level lower; a total of
		// 60 is 10 into level 1.
		Assert.Equal(0, Stats.GetLevelFromExp(49));
		Assert.Equal(1, Stats.GetLevelFromExp(50));
		Assert.Equal(1, Stats.GetLevelFromExp(109));
		Assert.Equal(2, Stats.GetLevelFromExp(110));
		Assert.Equal(110, Stats.GetExpFromLevel(2));
		Assert.Equal(0, Stats.GetExpFromLevel(0));
		Assert.Equal(60, Stats.GetLevelExpFromTotalExp(60));
		Assert.Equal(10, Stats.GetCurrentExpFromExp(60));
	}

	[Fact]
	public void TeamStatsAreClampedAndGiveTheirBonuses()
	{
		// An empty name, aim 9 and time 0 come back as the default name, 5 and 1; time 1 adds
		// nothing while time 5 adds 8.
		Team t = new Team("", 9, 0, 3);
		Assert.Equal("Star Blue", t.Name);
		Assert.Equal(5, t.Aim);
		Assert.Equal(1, t.Time);
		Assert.Equal(0, t.GetAddTime());
		Assert.Equal(24f, t.GetAddForce());
		Assert.Equal(1.32f, t.GetAddAim(), 3);
		Assert.Equal(8, new Team("Star Red", 1, 5, 1).GetAddTime());
	}

	[Theory]
	[InlineData(Session.eType.trening, Player.eType.Player1, true, true)]
	[InlineData(Session.eType.trening, Player.eType.Player2, true, false)]
	[InlineData(Session.eType.vs2players, Player.eType.Player2, true, true)]
	[InlineData(Session.eType.blitz, Player.eType.Player1, true, true)]
	[InlineData(Session.eType.blitz, Player.eType.Player2, false, false)]
	[InlineData(Session.eType.invite, Player.eType.Player2, false, false)]
	public void WhoMayMoveAndTouchDependsOnTheMode(Session.eType mode, Player.eType turn, bool move, bool touch)
	{
		Session.SetInstanceType(mode);
		Session.isStartGame = true;
		Session.isEndGame = false;
		Session.CurrentPlayer = turn;
		Assert.Equal(move, Session.GetTryMove());
		Assert.Equal(touch, Session.GetTryTouch());
		Assert.Equal(move, Session.GetTryMove(turn));
		Session.isEndGame = true;
		Assert.False(Session.GetTryMove());
		Assert.False(Session.GetTryTouch());
	}
}
