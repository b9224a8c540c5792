/*
 * Moves a UI element along a quadratic Bezier arc from one point to another at a fixed speed,
 * resizing it from a start size to an end size as it goes, and ends exactly on the target at the
 * target size.
 */
using UnityEngine;
using System.Collections;

public class SlotTempGem : MonoBehaviour
{
    [SerializeField]
    private float speed;

	public IEnumerator DoFly(Vector2 from, Vector2 to, Vector2 fromScale, Vector2 toScale)
	{
		
		// Equal points would make the chord length zero, so the element is left as it is.
		if(to.Equals(from))
		{
			yield break;
		}

		Vector3 direction = to - from;
		float full_distance = direction.magnitude;
		direction.Normalize();

		//perpendicular bisector
		Vector3 perpendicular_bisector = Vector3.Cross((to - from).normalized, Vector3.forward) * (Vector3.Distance(from, to) * 0.5f);
		// The control point sits half the chord off the midpoint, and the flip keeps the arc
		// bowing upward: from (0,0) to (200,0) gives control point (100,100).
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

			move = direction * speed * Time.deltaTime;
			curr_distance += move.magnitude;
			// Progress is distance along the straight chord divided by its length; at speed 1000,
			// a 0.02 s frame and a 400-unit chord, t grows by 0.05 per frame.
			new_pos = Utils.GetBezier2Point(from, middle_pnt, to, curr_distance / full_distance);
			transform.GetComponent<RectTransform>().sizeDelta = Vector3.Lerp(fromScale, toScale, curr_distance / full_distance);

			transform.position = new_pos;

			if(Vector3.Distance(new_pos, to) < 50)
			{
				break;
			}
			
			// Stops once the point is at least 105% of the starting distance from the target, e.g.
			// 210 for a 200-unit chord.
			if(Vector3.Distance(new_pos, to)  >= maxDistanceError)
			{
				transform.position = to;
				break;
			}
			
			yield return 0;
		}

		// Both loop exits land exactly on the target, at the target size.
		transform.position = to;
		transform.GetComponent<RectTransform>().sizeDelta = toScale;
	}
}
