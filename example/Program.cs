/*
 * Runs a short game in place of the engine: four player snowballs roll at the enemy frame by
 * frame, each is handed an enemy collision by message, and then the game ends in first place.
 */
using System;
using HyperCasual;
using UnityEngine;

//Plays Unity's part: runs frames and hands in the contacts physics would find
var scene = Scene.Load();
var enemy = scene.Enemy.transform;
for (int round = 0; round < 4; round++)
{
	var ball = scene.Player.MakeSnowBall(scene.PlayerAnchor, 0.3f);
	ball.SizeUpRatio = 0.5f;
	ball.HolderAnchor = null;
	ball.AccelDirection = Vector3.forward;
	// Frames run until the gap between ball and enemy is no more than half the ball's size plus
	// 0.5.
	while ((ball.transform.position - enemy.position).magnitude > ball.Size / 2f + 0.5f)
		PlayerLoop.Frame();
	Console.WriteLine($"Rolled ball: position {ball.transform.position}, size {ball.Size:F2}");
	ball.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = enemy.gameObject });
	Console.WriteLine($"Enemy knock-back: velocity {enemy.GetComponent<Rigidbody>().velocity}");
}
var score = ScoreManager.Instance;
Console.WriteLine($"Kills: {score.KillPerOneGame} in this game, {score.TotalKillCount} in all");
// Set before entering Success, because the start of Success reads it.
score.playerOrder = 1;
StateManager.Change(StateManager.Success);
PlayerLoop.Frame();
PlayerLoop.Frame();
