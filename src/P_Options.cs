/*
 * Options panel with no members beyond its GuiALRORIO base.
 */
using UnityEngine;

public class P_Options : GuiALRORIO<P_Options>
{
}
