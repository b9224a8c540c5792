/*
 * Flies a UI element from a start point to a target transform along a quadratic Bezier arc while
 * resizing its RectTransform. Each frame DoFly adds speed times frame time to the travelled
 * length, divides it by the current start-to-target distance to get the curve parameter, and
 * places and sizes the element there. The target is re-read every frame, so a moving target is
 * followed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingChestElement : MonoBehaviour
{
    [SerializeField] float speed;

    public IEnumerator DoFly(Vector2 from, Transform to, Vector2 fromScale, Vector2 toScale)
    {
        // A zero distance would make the curve parameter divide by zero, so the coroutine ends at
        // once and the element is neither moved nor resized.
        if(((Vector2)to.position).Equals(from))
        {
            yield break;
        }
        Vector3 direction = ((Vector2)to.position - from);
        float distance = direction.magnitude;
        direction.Normalize();
        Vector3 moveDirection = direction;
        // The control point sits off the midpoint, perpendicular to the path, by half the
        // distance: from (0,0) to (100,0) the cross product gives (0,-50,0), the flip below turns
        // it into (0,50,0), and the middle point is (50,50).
        Vector3 middle_shift = 
            Vector3.Cross(((Vector2)to.position - from).normalized, Vector3.forward)
            *
            (Vector3.Distance(from, (Vector2)to.position) * 0.5f);
        if(from.x <= to.position.x)
        {
            middle_shift *= -1;
        }
        Vector3 middle_pnt = middle_shift + Vector3.Lerp(from, (Vector2)to.position, 0.5f);
        float curr_distance = 0f;
        Vector3 move = Vector3.zero;
        Vector3 curr = Vector3.zero;
        // Straying 25% beyond the starting distance (125 units for a 100-unit flight) ends the
        // flight with a snap to the target.
        float maxDistanceError = Vector2.Distance(from, to.position)  * 1.25f;
        while (true)
        {
            direction = ((Vector2)to.position - from);
            distance = direction.magnitude;
            direction.Normalize();
            moveDirection = direction;
            move = direction * speed * Time.deltaTime;
            curr_distance += move.magnitude;
            curr = Utils.GetBezier2Point(from, middle_pnt, (Vector2)to.position, curr_distance / distance);
            transform.GetComponent<RectTransform>().sizeDelta = Vector3.Lerp(fromScale, toScale, curr_distance / distance);
            moveDirection = curr - transform.position;
            moveDirection.Normalize();
            transform.position = curr;
            bool horizontalOut = false;
            bool verticalOut = false;
            if(moveDirection.x > 0 && curr.x >= to.position.x || moveDirection.x < 0 && curr.x <= to.position.x)
            {
                horizontalOut = true;
            }
            if (moveDirection.y > 0 && curr.y >= to.position.y || moveDirection.y < 0 && curr.y <= to.position.y)
            {
                verticalOut = true;
            }
            if (horizontalOut && verticalOut)
            {
                break;
            }
            else if (Vector3.Distance(curr, (Vector2)to.position) < 25)
            {
                transform.position = (Vector2)to.position;
                break;
            }
            else if(Vector3.Distance(curr, (Vector2)to.position) >= maxDistanceError)
            {
                transform.position = (Vector2)to.position;
                break;
            }
            yield return 0;
        }
        // Every exit lands exactly on the target, at the target size, whichever check ended the loop.
        transform.position = (Vector2)to.position;
        transform.GetComponent<RectTransform>().sizeDelta = toScale;
    }
}
