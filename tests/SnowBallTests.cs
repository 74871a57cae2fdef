/*
 * Checks snowball behaviour in the shared scene by sending the collision and trigger messages
 * physics would send, then running frames. Each test first clears saved data and enters Title,
 * which puts back any active balls. Ended balls and effects return to their pools, and later Rent
 * calls confirm this.
 */
using HyperCasual;
using UnityEngine;
using Xunit;

public class SnowBallTests
{
	private readonly Scene scene = World.Scene;

	public SnowBallTests() => World.NewRound();

	/// <summary>
	/// Every ball starts at the player's anchor, (0, 0, 1), whichever holder owns it.
	/// </summary>
	private SnowBall MakeBall(float size, BallHolderController holder = null) => (holder ?? scene.Player).MakeSnowBall(scene.PlayerAnchor, size);

	private static void Hit(SnowBall ball, GameObject other)
	{
		// The contact faces back along -z and the relative speed is one unit along +z, as in a
		// head-on hit.
		var contact = new ContactPoint { normal = -Vector3.forward };
		ball.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = other, relativeVelocity = Vector3.forward, contacts = new[] { contact } });
	}

	[Fact]
	public void HeldBallStaysOnTheAnchor()
	{
		var anchor = new GameObject("Hand").transform;
		var ball = scene.Player.MakeSnowBall(anchor, 0.5f);
		anchor.position = Vector3.one;
		World.Frames(1);
		Assert.Equal(anchor.position, ball.transform.position);
		Assert.Equal(Vector3.one * 0.5f, ball.transform.localScale);
	}

	[Fact]
	public void RollingMovesGrowsAndTurnsTheBall()
	{
		var ball = MakeBall(0.5f);
		var model = ball.transform.GetChild(0);
		var turn = model.rotation;
		ball.HolderAnchor = null;
		ball.SizeUpRatio = 0.2f;
		ball.AccelDirection = Vector3.forward;
		World.Frames(1);
		// At 0.02 s per frame the ball moves 0.28 along z, to 1.28, and its scale grows by 0.2 ×
		// 0.28 / 0.6 ≈ 0.0933, to about 0.5933.
		Assert.Equal(scene.PlayerAnchor.position.z + 0.28f, ball.transform.position.z, 4);
		Assert.Equal(0.5f + 0.2f * 0.28f / 0.6f, ball.transform.localScale.x, 4);
		Assert.NotEqual(turn, model.rotation);
	}

	/// <summary>
	/// With bounce on, a size-2 ball breaks a size-1 ball, and size 1 against 1.2 leaves both
	/// intact. With bounce off, 1.5 breaks 1, but 1 against 1.1 breaks both.
	/// </summary>
	[Theory]
	[InlineData(true, 2f, 1f, true, false)]
	[InlineData(true, 1f, 1.2f, true, true)]
	[InlineData(false, 1.5f, 1f, true, false)]
	[InlineData(false, 1f, 1.1f, false, false)]
	public void BallAgainstBall(bool bounce, float size, float otherSize, bool stays, bool otherStays)
	{
		SettingManager.Instance.EnableSnowballBounce = bounce;
		var ball = MakeBall(size);
		var other = MakeBall(otherSize, scene.Enemy);
		Hit(ball, other.gameObject);
		Hit(other, ball.gameObject);
		Assert.Equal(stays, ball.gameObject.activeSelf);
		Assert.Equal(otherStays, other.gameObject.activeSelf);
		Assert.Equal(stays && otherStays, ball.HolderAnchor == null && ball.GetComponent<Rigidbody>().velocity.y > 0f);
		World.Frames(36);
		// FindObjectOfType sees only active objects, so this shows that every crash effect is back
		// in its pool within 36 frames.
		Assert.Null(Object.FindObjectOfType<CrashEffect>());
	}

	[Fact]
	public void BallKnocksTheEnemyBackAndCountsTheKill()
	{
		var body = scene.Enemy.GetComponent<Rigidbody>();
		var before = body.velocity;
		var ball = MakeBall(0.5f);
		Hit(ball, scene.Enemy.gameObject);
		Assert.True(body.velocity.y > before.y && body.velocity.z > before.z);
		Assert.Equal(1, ScoreManager.Instance.KillPerOneGame);
		// The pool is last in, first out, so the spent ball is the next one rented.
		Assert.Same(ball, PoolManager.Instance.snowballPool.Rent());
	}

	[Fact]
	public void OwnBodyIsIgnoredAndOnlyTheUsersHitsCount()
	{
		var ball = MakeBall(0.5f);
		var enemyBall = MakeBall(0.5f, scene.Enemy);
		Hit(ball, scene.Player.gameObject);
		Hit(enemyBall, scene.Player.gameObject);
		Assert.True(ball.gameObject.activeSelf && !enemyBall.gameObject.activeSelf);
		// With no holder, the ball still crashes on the enemy but counts no kill.
		ball.Init(null, scene.PlayerAnchor, 0.5f);
		Hit(ball, scene.Enemy.gameObject);
		Assert.False(ball.gameObject.activeSelf);
		Assert.Equal(0, ScoreManager.Instance.KillPerOneGame);
	}

	[Fact]
	public void DeadAreaCrashesTheBallAndTheEffectPlaysForItsTime()
	{
		var effects = PoolManager.Instance.crashEffectPool;
		// Renting and returning one effect puts it on top of the stack, so the crash uses this
		// very instance.
		var effect = effects.Rent();
		effects.Return(effect);
		var ball = MakeBall(2f);
		ball.gameObject.SendMessage("OnTriggerEnter", scene.DeadArea);
		Assert.False(ball.gameObject.activeSelf);
		Assert.Equal(ball.transform.GetChild(0).position - Vector3.forward, effect.transform.position);
		Assert.Equal(ball.transform.localScale * 0.3f, effect.transform.localScale);
		// These checks bound the effect's time at 0.02 s a frame: still active after 34 frames
		// (0.68 s) and back in the pool within 36 (0.72 s).
		World.Frames(34);
		Assert.True(effect.gameObject.activeSelf);
		World.Frames(2);
		Assert.Same(effect, effects.Rent());
	}

	[Fact]
	public void TitleStartReturnsActiveBalls()
	{
		var balls = new[] { MakeBall(1f), MakeBall(1f, scene.Enemy) };
		StateManager.Change(StateManager.Title);
		Assert.All(balls, ball => Assert.False(ball.gameObject.activeSelf));
	}
}
