/*
 * Component whose Start is empty, so attaching it adds no behavior.
 */
using UnityEngine;

public class RateThisApp : MonoBehaviour 
{
	void Start () {

	}
}
