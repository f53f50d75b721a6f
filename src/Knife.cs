using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A knife that flies up from knifeStartPos when thrown, spins, and falls back there. It lands
/// upright when its turn ends near a whole number of turns. AutoFlip throws it by itself.
/// </summary>
public class Knife : MonoBehaviour
{
	// World units per second squared, speed per world unit of drag, and degrees per second. A
	// 3-unit upward drag (288 px on a 540x960 screen, mass 1) flies 0.9 s and turns once.
	private const float gravity = 20f;

	private const float speedPerDrag = 3f;

	private const float spinSpeed = 400f;

	// A landing within this part of a turn of a whole turn counts as upright.
	private const float uprightTolerance = 0.15f;

	// Seconds from one auto flip to the next; GameManager's idle reward uses it too.
	public const float AutoFlipInterval = 2f;

	public KnifeGridItem gridItem;

	public bool isActiveKnife;

	public bool rotating;

	public Vector2 knifeStartPos;

	private float speed;

	private float airTime;

	private float flightTime;

	public void Start()
	{
		this.knifeStartPos = base.transform.position;
	}

	public void GiveForce(Vector2 force)
	{
		this.Fly(speedPerDrag * force.y / this.gridItem.mass);
	}

	private void Fly(float speed)
	{
		this.speed = speed;
		this.airTime = 2f * speed / gravity;
		this.flightTime = 0f;
		this.rotating = true;
	}

	private void Update()
	{
		if (!this.rotating)
		{
			return;
		}
		this.flightTime += Time.deltaTime;
		if (this.flightTime < this.airTime)
		{
			base.transform.position = this.knifeStartPos + new Vector2(0f, this.speed * this.flightTime - gravity * this.flightTime * this.flightTime / 2f);
			base.transform.eulerAngles = new Vector3(0f, 0f, -spinSpeed * this.flightTime % 360f);
			return;
		}
		double turns = spinSpeed * this.airTime / 360f;
		bool upright = Math.Round(turns) >= 1 && Math.Abs(turns - Math.Round(turns)) <= uprightTolerance;
		this.SetDefaultPositions();
		GameManager.instance.onKnifeLanded(this, upright);
	}

	public void SetDefaultPositions()
	{
		this.rotating = false;
		base.transform.position = this.knifeStartPos;
		base.transform.eulerAngles = Vector3.zero;
	}

	private IEnumerator AutoFlip()
	{
		while (true)
		{
			// The speed whose airtime turns the knife exactly once.
			this.Fly(gravity * 180f / spinSpeed);
			yield return new WaitForSeconds(AutoFlipInterval);
		}
	}
}
