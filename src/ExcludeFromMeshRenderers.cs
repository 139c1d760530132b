using UnityEngine;

/// <summary>
/// Marks a renderer that Engine.GetBoundsTopPosition leaves out of the stage's bounds.
/// </summary>
public class ExcludeFromMeshRenderers : MonoBehaviour
{
}
