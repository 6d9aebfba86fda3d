/*
 * Declares an empty scroll view component with no fields or methods.
 */
using UnityEngine;

public class UICheatScrollView : MonoBehaviour  
{
}
