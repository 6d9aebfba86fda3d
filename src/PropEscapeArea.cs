using UnityEngine;

/// <summary>
/// The exit of a stage, opened when the stage lets the hero leave.
/// </summary>
public class PropEscapeArea : MonoBehaviour
{
}
