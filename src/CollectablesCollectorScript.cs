/*
 * Editor gizmo that draws seven small spheres, for i from 0 to 6, stacked one platform height
 * apart.
 */
using UnityEngine;
public class CollectablesCollectorScript : ObjectBuilderScript
{
	private void OnDrawGizmosSelected()
	{
		if (currentPosition != null)
		{
			Gizmos.color = gizmoColor;
			for (int i = 0; i <= 6; i++)
			{
				Gizmos.DrawSphere(currentPosition.position + Vector3.up * i * platformHeight, 0.15f);
			}
		}
	}
}
