/*
 * Places platform prefabs along a cursor transform. AddPlatform spawns a platform at the cursor,
 * raised by whole platform heights, and then moves the cursor right by one platform offset from
 * PlatformPlacerUI.
 */
using UnityEngine;
public class ObjectBuilderScript : MonoBehaviour
{
	public GameObject platform;

	public Transform currentPosition;

	public Transform objParent;

	public float platformHeight = 1f;

	public Color gizmoColor = Color.blue;

	public void AddPlatform(int height)
	{
		// With height 3 and platformHeight 1, the platform spawns 3 units above the cursor.
		GameObject newPlatform = Instantiate(platform, currentPosition.position + new Vector3(0f, platformHeight * height, 0f), Quaternion.identity);
		if (objParent != null)
		{
			newPlatform.transform.SetParent(objParent);
		}
		ChangeCurPosition(1);
	}

	/// <summary>
	/// Moves the cursor along x by xoffset platform offsets. Negative values move it left.
	/// </summary>
	public virtual void ChangeCurPosition(int xoffset)
	{
		float offsetX = xoffset * PlatformPlacerUI.GetPlatformOffset(platform);
		currentPosition.position += new Vector3(offsetX, 0f, 0f);
	}

	/// <summary>
	/// Editor gizmo: a vertical line five platform heights tall, with a tick one platform offset
	/// wide at each height.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		if (currentPosition != null)
		{
			Gizmos.color = gizmoColor;
			Gizmos.DrawLine(currentPosition.position, currentPosition.position + Vector3.up * 5f * platformHeight);
			for (int i = 1; i <= 5; i++)
			{
				Gizmos.DrawLine(currentPosition.position + Vector3.up * i * platformHeight, currentPosition.position + Vector3.up * i * platformHeight + Vector3.right * PlatformPlacerUI.GetPlatformOffset(platform));
			}
		}
	}
}
