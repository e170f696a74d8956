/*
 * An empty component that only adds an entry to Unity's add-component menu.
 */
using UnityEngine;

[AddComponentMenu("RPG Kit/Controls/No Camera Control")]
public class NoCameraControl : MonoBehaviour
{
}
