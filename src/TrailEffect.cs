/*
 * Draws a trail with the LineRenderer on the same object. The first point follows the object, and
 * each later point smooth-damps toward the point before it plus an offset along a chosen local
 * direction, so the line lags and bends as the object moves.
 */
using UnityEngine;

public class TrailEffect : MonoBehaviour {

	public int trailResolution;

	public enum LocalDirections { XAxis, YAxis, ZAxis };

	private LineRenderer lineRenderer;

	private Vector3[] lineSegmentPositions, lineSegmentVelocities;

	public float offset;

	private Vector3 facingDirection;

	public LocalDirections localDirectionToUse;

	public float lagTime;

	private Vector3 GetDirection()
	{
		switch (localDirectionToUse)
		{
			case LocalDirections.XAxis:
				// The X choice points along negative right, unlike the other two axes.
				return -transform.right;
			case LocalDirections.YAxis:
				return transform.up;
			case LocalDirections.ZAxis:
				return transform.forward;
			default:
				Debug.LogError("The variable 'localDirectionToUse' on the 'ManualTrail' script, located on object " + name + ", was somehow invalid. Please investigate!");
				return Vector3.zero;
		}
	}

	void Start()
	{
		lineRenderer = this.GetComponent<LineRenderer>();

		lineRenderer.positionCount = trailResolution;

		lineSegmentPositions = new Vector3[trailResolution];
		// Each point keeps its own SmoothDamp velocity, which must persist between frames.
		lineSegmentVelocities = new Vector3[trailResolution];

		facingDirection = GetDirection();

		for (int i = 0; i < lineSegmentPositions.Length; i++)
		{
			lineSegmentPositions[i] = new Vector3();
			lineSegmentVelocities[i] = new Vector3();

			if(i == 0)
			{
				lineSegmentPositions[i] = transform.position;
			}
			else
			{
				// The trail starts as a straight line: an offset of 0.5 puts point 3 at 1.5 units
				// out.
				lineSegmentPositions[i] = (transform.position + (facingDirection * (offset * i)));
			}
		}
	}

	void Update()
	{
		facingDirection = GetDirection();

		for (int i = 0; i < lineSegmentPositions.Length; i++)
		{
			if(i == 0)
			{
				lineSegmentPositions[i] = transform.position;
			}
			else
			{
				// lagTime is SmoothDamp's smooth time; larger values make the points trail further
				// behind.
				lineSegmentPositions[i] = Vector3.SmoothDamp(lineSegmentPositions[i], (lineSegmentPositions[i - 1] + (facingDirection * offset)), ref lineSegmentVelocities[i], lagTime);

			}
			lineRenderer.SetPosition(i, lineSegmentPositions[i]);
		}
	}
}
