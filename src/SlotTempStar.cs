/*
 * Flies an element along an upward-bowing quadratic Bezier arc from one point to another at a
 * fixed speed, without changing its size, and finishes exactly on the target.
 */
using UnityEngine;
using System.Collections;

public class SlotTempStar : MonoBehaviour
{
	[SerializeField]
	private float speed;

	public IEnumerator DoFly(Vector2 from, Vector2 to)
	{

		// With no distance to travel the coroutine ends at once and the element is not moved.
		if(to.Equals(from))
		{
			yield break;
		}

		Vector3 direction = to - from;
		float full_distance = direction.magnitude;
		direction.Normalize();
		
		//perpendicular bisector
		Vector3 perpendicular_bisector = Vector3.Cross((to - from).normalized, Vector3.forward) * (Vector3.Distance(from, to) * 0.5f);
		if(from.x <= to.x)
			perpendicular_bisector = -perpendicular_bisector;
		
		//middele point
		Vector3 middle_pnt = perpendicular_bisector + Vector3.Lerp(from, to, 0.5f);
		
		float curr_distance = 0;
		Vector3 move = Vector3.zero;
		Vector3 new_pos = Vector3.zero;
		
		float maxDistanceError = Vector2.Distance(from, to) * 1.05f;
		
		while(true)
		{
            direction = to - from;
            full_distance = direction.magnitude;
            direction.Normalize();
            
			// The step depends on frame time, so the flight takes chord length divided by speed
			// seconds, whatever the frame rate.
			move = direction * speed * Time.deltaTime;
			curr_distance += move.magnitude;
			new_pos = Utils.GetBezier2Point(from, middle_pnt, to, curr_distance / full_distance);

			transform.position = new_pos;
			
			// The 50-unit stop radius is absolute, so a flight shorter than that ends after its
			// first frame.
			if(Vector3.Distance(new_pos, to) < 50)
			{
				break;
			}
			
			if(Vector3.Distance(new_pos, to)  >= maxDistanceError)
			{
				transform.position = to;
				break;
			}
			
			yield return 0;
		}
		
		transform.position = to;
	}
}
