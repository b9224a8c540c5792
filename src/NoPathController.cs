/*
 * Pulses a list of path objects: all of them grow together until the first one's scale reaches 1,
 * then all shrink until it reaches 0. DestroyPath removes them after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoPathController : MonoBehaviour
{
    public IEnumerator NoPathWorker(List<GameObject> path, float growSpeed, float shrinkSpeed)
    {
        if(path.Count.Equals(0))
        {
            yield break;
        }
        // This is only a start value below 1 so that the growth loop runs; from then on the value
        // is read from path[0] each frame.
        float curr_size = 0.8f;
        while(curr_size < 1)
        {
            for(int i = 0; i < path.Count; i++)
            {
                path[i].transform.localScale += Vector3.one * growSpeed * Time.deltaTime;
            }
            curr_size = path[0].transform.localScale.x;
            yield return null;
        }
        while (curr_size > 0)
        {
            for (int i = 0; i < path.Count; i++)
            {
                path[i].transform.localScale -= Vector3.one * shrinkSpeed * Time.deltaTime;
            }
            curr_size = path[0].transform.localScale.x;
            yield return null;
        }
    }

    public IEnumerator DestroyPath(List<GameObject> path, float delay)
    {
        yield return new WaitForSeconds(delay);
        foreach (GameObject obj in path)
        {
            Destroy(obj);
        }
        // Clearing empties the caller's own list.
        path.Clear();
    }
}
