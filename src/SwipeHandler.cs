/*
 * Declares a MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using RibotFramework;

public class SwipeHandler : MonoBehaviour
{
}
