/*
 * Declares a MonoBehaviour with no members of its own.
 */
using UnityEngine;

public class ItemGO : MonoBehaviour
{
}
