/*
 * Empty component that runs in edit mode and has no behavior of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour
{
}
