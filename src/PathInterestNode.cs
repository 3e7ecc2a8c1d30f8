using UnityEngine;

/// <summary>
/// A point of interest, such as a patrol point, that is not to be visited again before NextVisitTime.
/// </summary>
public class PathInterestNode : MonoBehaviour
{
    public float NextVisitTime { get; set; }
}
