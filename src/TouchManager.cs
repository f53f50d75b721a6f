/*
 * Turns a mouse or touch drag into a throw for the active knife. A press sets the start point,
 * holding moves the end point and the guide dots, and release passes the drag vector to
 * Knife.GiveForce. Input is ignored while there is no active knife or it is rotating, and while
 * the pointer is below world y -1.68.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchManager : MonoBehaviour
{
	

	private Vector2 startPosition;

	private Vector2 endPosition;

	/// <summary>
	/// Set by an accepted press and cleared by Deactivate.
	/// </summary>
	private bool pressAccepted;

	public Transform startPoint;

	public Transform endPoint;

	public Knife activeKnife;
	
	public List<Transform> middlePoints;
	
	public static TouchManager instance;
	
	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		Deactivate();
	}
	
	private void Update()
	{
		if (activeKnife == null || activeKnife.rotating) 
		{
			return;
		}
		if (Input.GetMouseButtonDown(0)) 
		{          
            if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y < -1.68f) 
			{
				return;
			}
			this.pressAccepted = true;
			this.startPoint.gameObject.SetActive(true);
			this.endPoint.gameObject.SetActive(true);
			this.startPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			startPoint.position = this.startPosition;
		}
		// A drag or release counts only after a press that was taken.
		if (!this.pressAccepted)
		{
			return;
		}
		if (Input.GetMouseButton(0)) 
		{
			if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y < -1.68f) 
			{
				return;
			}
			this.endPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			this.ShowNavigation();
		}
		if (Input.GetMouseButtonUp(0)) 
		{
			if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y < -1.68f) 
			{
				Deactivate();
				return;
			}
			this.endPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			this.startPoint.gameObject.SetActive(false);
			this.endPoint.gameObject.SetActive(false);
			Vector2 force = this.endPosition - this.startPosition;
			// Only upward drags throw: a drag from (0,0) to (1,2) gives force (1,2), while a
			// downward or flat drag is dropped.
			if (force.y > 0f) 
			{
				this.activeKnife.GiveForce(force);
				UImanager.instance.tutorial.SetActive(false);
			}
			Deactivate();
		}
	}

	private void ShowNavigation()
	{
		this.endPoint.position = this.endPosition;
		// The spacing is one ninth of the drag length, so with nine middle points the last dot
		// sits on the end point; a 4.5-unit drag places dots 0.5 apart.
		float dotSpacing = (this.endPosition - this.startPosition).magnitude / 9f;
		Vector2 direction = (this.endPosition - this.startPosition).normalized;
		for (int i = 0; i < this.middlePoints.Count; i++)
		{
			this.middlePoints[i].position = this.startPosition + direction * dotSpacing * (i + 1);
		}
	}
	
	/// <summary>
	/// Parks every marker at (100,100) to keep it out of view until the next drag.
	/// </summary>
	private void Deactivate()
	{
		this.pressAccepted = false;
		this.startPoint.position = new Vector3(100f, 100f, 0f);
		this.endPoint.position = new Vector3(100f, 100f, 0f);
		foreach (Transform middlePoint in this.middlePoints)
		{
			middlePoint.position = new Vector3(100f, 100f, 0f);
		}
	}

	
}
