/*
 * Declares a singleton component with no members of its own.
 */
using UnityEngine;

public class LevelController : ALRORIOSingleton<LevelController>
{
}
