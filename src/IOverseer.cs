/*
 * A worker source whose GetFreeWorkers coroutine gathers a count of workers for a target Node.
 */
using System.Collections;
using System.Collections.Generic;

public interface IOverseer
{
    IEnumerator GetFreeWorkers(int countWorkers, Node target, List<Resource> needResources = null);
    int CountWorkers { get; }
}
