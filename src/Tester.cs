/*
 * Component that only exposes a level number in the inspector.
 */
using UnityEngine;

public class Tester : MonoBehaviour
{
	public int level;
}
